/// <summary>
/// Pairs a coin type with an amount; Clone copies both fields into a new instance.
/// </summary>
public class ActivityCoin
{
    public ActivityCoinSet.CoinType m_coinType;
    public int m_amount;

    public ActivityCoin()
    {
    }

    public ActivityCoin Clone()
    {
        return new ActivityCoin() { m_coinType = this.m_coinType, m_amount = this.m_amount };
    }
}
