/// <summary>
/// Models a talent tree as nine rows of three nodes, all created up front so no slot is null. Each
/// node names the attribute it raises and turns a level into a CharacterAttribute bonus with only
/// that field set.
/// </summary>
public class TalentTreeNode
{
    public TalentTreeAttribute m_attribute;
    public bool m_needPrevious;
    public short m_maxLevel = 10;

    /// <summary>
    /// Multiplies the level by a fixed step per attribute: level 3 Vitality gives m_vitality 150,
    /// and level 3 Fire gives m_firePower 12. Ring, bracer and necklace take the level as it is.
    /// Empty or unlisted attributes return a default CharacterAttribute.
    /// </summary>
    public CharacterAttribute ToAttribute(short level)
    {
        CharacterAttribute a = new CharacterAttribute();
        switch (m_attribute)
        {
            case TalentTreeAttribute.Empty: break;
            case TalentTreeAttribute.Capacity: a = new CharacterAttribute() { m_strength = (short)(level * 2) }; break;
            case TalentTreeAttribute.Vitality: a = new CharacterAttribute() { m_vitality = (short)(level * 50) }; break;
            case TalentTreeAttribute.Dexterity: a = new CharacterAttribute() { m_dexterity = (short)(level * 10) }; break;
            case TalentTreeAttribute.Nature: a = new CharacterAttribute() { m_naturePower = (short)(level * 4) }; break;
            case TalentTreeAttribute.Fire: a = new CharacterAttribute() { m_firePower = (short)(level * 4) }; break;
            case TalentTreeAttribute.Earth: a = new CharacterAttribute() { m_earthPower = (short)(level * 4) }; break;
            case TalentTreeAttribute.Water: a = new CharacterAttribute() { m_waterPower = (short)(level * 4) }; break;
            case TalentTreeAttribute.Dark: a = new CharacterAttribute() { m_darkPower = (short)(level * 4) }; break;
            case TalentTreeAttribute.Ring: a = new CharacterAttribute() { m_ring = level }; break;
            case TalentTreeAttribute.Bracer: a = new CharacterAttribute() { m_bracer = level }; break;
            case TalentTreeAttribute.Necklace: a = new CharacterAttribute() { m_necklace = level }; break;
        }
        return a;
    }
}

public class TalentTreeRow
{
    /// <summary>
    /// Exactly three nodes per row, each filled in by the constructor.
    /// </summary>
    public TalentTreeNode[] m_node = new TalentTreeNode[3];

    public TalentTreeRow()
    {
        for (int i = 0; i < 3; i++)
        {
            m_node[i] = new TalentTreeNode();
        }
    }
}

public class TalentTree
{
    /// <summary>
    /// Nine rows, each built in the constructor with its own three nodes.
    /// </summary>
    public TalentTreeRow[] m_row = new TalentTreeRow[9];

    public TalentTree()
    {
        for (int i = 0; i < 9; i++)
        {
            m_row[i] = new TalentTreeRow();
        }
    }
}
