/// <summary>
/// Base sorcery whose default cast is Attack; UnknownSorcery subclasses it unchanged.
/// </summary>
public abstract class Sorcery : Card
{
    public Sorcery()
    {
    }

    public override void Initialize(PropertyField field)
    {
        base.Initialize(field);
    }

    protected override Response ToPlaceAfterCast(Response response)
    {
        // Only a successful cast of an Immortal card returns to the library; everything else lands
        // in the pile.
        if (Macro.IsResponseOK(response) && (CalcAbility() & CardAbility.CA_Immortal) != 0)
            return PlaceLibraryRandomly();
        return PlacePile();
    }

    protected override void CastImpl()
    {
        Attack();
    }
}

public class UnknownSorcery : Sorcery
{
    public UnknownSorcery()
    {
    }
}
