// 卡片篩選用的旗標 (每個選項一個位元, All 為全選)
public static class CustomFlagDefinition
{
    [System.Flags]
    public enum CardTypeFlag
    {
        None = 0,
        Creature = 1,
        Sorcery = 2,
        Enchantment = 4,
        Trap = 8,
        Ritual = 16,
        /// <summary>
        /// 31 is 1+2+4+8+16, every option bit, so a bit added later falls outside All unless All is
        /// raised too.
        /// </summary>
        All = 31,
    }

    [System.Flags]
    public enum CardCostFlag
    {
        None = 0,
        Below100 = 1,
        From101To200 = 2,
        From201To300 = 4,
        From301To400 = 8,
        /// <summary>
        /// The cost ranges are separate bits, so 101 to 300 is From101To200 | From201To300, which
        /// is 6.
        /// </summary>
        Over400 = 16,
        All = 31,
    }

    [System.Flags]
    public enum CardRarityFlag
    {
        None = 0,
        Common = 1,
        Rare = 2,
        Miracle = 4,
        Legendary = 8,
        /// <summary>
        /// Only four rarities exist here, so All is 1+2+4+8, which is 15.
        /// </summary>
        All = 15,
    }

    [System.Flags]
    public enum CardAbleFlag
    {
        None = 0,
        Cycle = 1,
        Attack = 2,
        Cast = 4,
        /// <summary>
        /// 1+2+4 is 7.
        /// </summary>
        All = 7,
    }
}
