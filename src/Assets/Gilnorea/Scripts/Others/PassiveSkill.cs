// 飾品被動技能編號 (Functions.GetPassiveString 依此決定說明文字中 {0} 的數值).
// 目前的 PassiveData 以 CasterPassive 類別為單位編號, 沒有用到這一段編號.
public static class PassiveSkill
{
    /// <summary>
    /// Each constant is a short, numbered one per name from 9001 to 9028 with no gaps or
    /// duplicates, so a number names exactly one skill; the class holds only these constants and no
    /// logic.
    /// </summary>
    public const short PS_AngelBlessing = 9001;
    public const short PS_DemonBlessing = 9002;
    public const short PS_FortuneFavor = 9003;
    public const short PS_Gratitude = 9004;
    public const short PS_FindWeaknessOn = 9005;
    public const short PS_Concentrate = 9006;
    public const short PS_DrawSkill = 9007;
    public const short PS_Evasion = 9008;
    public const short PS_GodfireBlessing = 9009;
    public const short PS_BrokenFateApart = 9010;
    public const short PS_Charge = 9011;
    public const short PS_DoubleSkill = 9012;
    public const short PS_SoulExtraction = 9013;
    public const short PS_ChainPray = 9014;
    public const short PS_PowerMend = 9015;
    public const short PS_ForceSkill = 9016;
    public const short PS_ReStart = 9017;
    public const short PS_Cover = 9018;
    public const short PS_FortuneMind = 9019;
    public const short PS_DispossessOwner = 9020;
    public const short PS_BreathingDrain = 9021;
    public const short PS_FortuneDarkness = 9022;
    public const short PS_ActiveConcentrate = 9023;
    public const short PS_ChangeMind = 9024;
    public const short PS_EnchantFactory = 9025;
    public const short PS_PowerStolen = 9026;
    public const short PS_ReStoration = 9027;
    public const short PS_DancingMagicStone = 9028;
}
