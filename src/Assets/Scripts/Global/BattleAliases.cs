// 舊名稱: 畫面與技能腳本中仍在使用的名稱, 對應到目前戰鬥的型別與數值

// 隊伍 (ProgressManager: 玩家所在的隊伍)
public static class TeamID
{
    public const Team.TeamID TID_PLAYER = Team.TeamID.TID_Host;
}

// 場所 (ProgressManager)
public static class PlaceID
{
    public const BattlePlace PID_GROUND = BattlePlace.BP_Ground;
}

// 元素 (PassiveAbility)
public static class UI_CardElement
{
    /// <summary>
    /// The nested class shares the global enum's name, so global:: is needed to reach the real
    /// CardElement.
    /// </summary>
    public static class CardElement
    {
        public const global::CardElement CE_Nature = global::CardElement.CE_Nature;
        public const global::CardElement CE_Dark = global::CardElement.CE_Dark;
    }
}
