/*
 * Plain containers pairing a character slot with its owner's player id, level and match details.
 * PvPData reads m_playerID, m_parameter and m_lastTimeRegen when rebuilding its defense list.
 */
using System;

public class CharacterPackData
{
    public enum CharacterType
    {
        CurrentUsed = 0,
        Reinforce,
        Defender,
        Others,
    }

    public CharacterData m_characterData;
    public uint m_playerID;
    public CharacterType m_type;
    public short m_level;
    public PvPData m_pvpData;
    public int m_parameter;
    public DateTime m_lastTimeRegen = TimeUtility.StandardDateTime;
}

public class CharacterPvPData
{
    public CharacterData m_characterData;
    public uint m_playerID;
    public short m_level;
    public int m_win;
    public int m_lose;
    public int m_score;
    public int m_equippedMedal;
}
