/*
 * Tracks how many of each activity coin type a player owns, in a serialized dictionary, and
 * reports every change through m_evt_CoinChanged. Gain adds and returns the new total, and Spend
 * refuses when the balance is short. The ActivityCoin overloads forward to the typed versions.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class ActivityCoinSet
{
    [JsonProperty]
    private Dictionary<CoinType, int> m_owned = new Dictionary<CoinType, int>();
    /// <summary>
    /// Starts with a no-op handler, so raising it needs no null check.
    /// </summary>
    public event CoinChangedDelegate m_evt_CoinChanged = (coinType, amount) => { };

    public ActivityCoinSet()
    {
    }

    public static string ConvertCoinTypeToIconName(ActivityCoinSet.CoinType type)
    {
        switch (type)
        {
            case ActivityCoinSet.CoinType.Lucifer:
                return "IconLucifer";

            case ActivityCoinSet.CoinType.Mammon:
                return "IconMammon";

            case ActivityCoinSet.CoinType.Sammael:
                return "IconSammael";

            case ActivityCoinSet.CoinType.Belphegor:
                return "IconBelphegor";

            case ActivityCoinSet.CoinType.Baal:
                return "IconBaal";

            case ActivityCoinSet.CoinType.Heides:
                return "IconHeides";
        }
        // None yields an empty icon name.
        return string.Empty;
    }

    public ActivityCoinSet Clone()
    {
        var cloned = new ActivityCoinSet();
        // Only balances are copied; the clone keeps its own default handler, not this set's
        // subscribers.
        foreach (var pair in this.m_owned)
            cloned.m_owned.Add(pair.Key, pair.Value);
        return cloned;
    }

    public int Gain(CoinType type, int amount)
    {
        int num = 0;
        if (this.m_owned.ContainsKey(type))
        {
            num = this.m_owned[type] + amount;
            this.m_owned[type] = num;
        }
        else
        {
            num = amount;
            this.m_owned.Add(type, amount);
        }
        // The event receives the change in amount, not the new total.
        this.m_evt_CoinChanged(type, amount);
        return num;
    }

    public int Gain(ActivityCoin coin)
    {
        if (coin != null)
        {
            return this.Gain(coin.m_coinType, coin.m_amount);
        }
        return 0;
    }

    public int Get(CoinType type)
    {
        return (this.m_owned.ContainsKey(type) ? this.m_owned[type] : 0);
    }

    public bool Spend(CoinType type, int amount)
    {
        if (this.m_owned.ContainsKey(type))
        {
            int num = this.m_owned[type];
            // Example: owning 5 and spending 6 fails with no change and no event; spending 5
            // leaves 0.
            if (amount > num)
            {
                return false;
            }
            this.m_owned[type] = num - amount;
        }
        else if (amount > 0)
        {
            return false;
        }
        this.m_evt_CoinChanged(type, -amount);
        return true;
    }

    public bool Spend(ActivityCoin coin)
    {
        if (coin != null)
        {
            return this.Spend(coin.m_coinType, coin.m_amount);
        }
        // A null coin costs nothing, so it reports success.
        return true;
    }

    public delegate void CoinChangedDelegate(ActivityCoinSet.CoinType coinType, int amount);

    public enum CoinType
    {
        None,
        Lucifer,
        Mammon,
        Sammael,
        Belphegor,
        Baal,
        Heides
    }
}
