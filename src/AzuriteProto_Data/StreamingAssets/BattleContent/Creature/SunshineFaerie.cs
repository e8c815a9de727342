/// <summary>
/// Creature card whose only behavior is starting with the FireHealing_I ability.
/// </summary>
public class SunshineFaerie : Creature
{
    public SunshineFaerie() : base()
    {
        _SetAbility(CardAbility.CA_FireHealing_I);
    }
}
