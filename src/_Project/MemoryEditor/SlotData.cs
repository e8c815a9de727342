/*
 * Holds one caster slot's setup: GUID, player ID, an optional FixData, original slot index, slot
 * type, flag bits and CharacterPackData.
 */
using System;

public class SlotData
{
    [Flags]
    public enum OtherFlags
    {
        Reinforce = 1,
    }

    public Guid m_guid;
    public uint m_playerID = 0;
    public uint m_tid;
    public FixData m_fixData = null;
    public int m_origSlot;
    public CasterSlotType m_slotType;
    public OtherFlags m_otherFlags = 0;

    public CharacterPackData m_pvpData;

    public SlotData()
    {
    }
}
