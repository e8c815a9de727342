/// <summary>
/// Base for enchantment cards: casting runs Attack, and activation and deactivation first run the
/// base Card handling, then the subclass's EffectOnImpl or EffectOffImpl to install or remove its
/// effects.
/// </summary>
public abstract class Enchantment : Card {

    #region actions

    public Enchantment ()
    {
    }

    public override void Initialize (PropertyField field)
    {
        base.Initialize (field);
    }

    protected override void CastImpl ()
    {
        Attack ();
    }
    #endregion

    protected override void OnActivated ()
    {
        base.OnActivated ();
        EffectOnImpl ();
    }

    protected override void OnDeactivated ()
    {
        base.OnDeactivated ();
        EffectOffImpl ();
    }

    protected abstract void EffectOnImpl ();
    protected abstract void EffectOffImpl ();

}
