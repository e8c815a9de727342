/// <summary>
/// Attaches behaviour to one card at a time. SetTarget runs the detach hook for the old card before
/// storing and attaching the new one, and passing null only detaches. PlaceTo forwards placement
/// requests to the subclass hook.
/// </summary>
public abstract class CardComponent
{
    protected abstract void OnAttachToTarget(Card target);
    protected abstract void OnDetachFromTarget(Card target);
    protected abstract Response OnPlaceTo(Place newPlace, PlaceMethod method, int param);

    public Card m_target { get; private set; }

    public void SetTarget(Card target)
    {
        if (m_target != null)
        {
            OnDetachFromTarget(m_target);
        }
        m_target = target;
        if (m_target != null)
        {
            OnAttachToTarget(m_target);
        }
    }

    public Response PlaceTo(Place newPlace, PlaceMethod method, int param)
    {
        return OnPlaceTo(newPlace, method, param);
    }
}
