// 天賦樹節點的屬性 (存於 CharacterField.m_talentTree, 順序不可更動)
public enum TalentTreeAttribute
{
    /// <summary>
    /// Empty is 0, so a default value reads as Empty.
    /// </summary>
    Empty,
    Capacity,
    Vitality,
    Dexterity,
    Nature,
    Fire,
    Earth,
    Water,
    Dark,
    Ring,
    Bracer,
    Necklace,
}
