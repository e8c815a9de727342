/*
 * Manages one battle portrait slot on a stage. SetData creates a portrait from a shared template
 * under the slot, fills it according to the runtime type of the data (character, fixed, PvP pack,
 * or empty), then turns the slot effect on. FXEnable plays a boss or chief effect only on team-2
 * slots of stages with those enemy types, and destroys it when turned off. SetTarget stretches and
 * turns the slot's arrow sprite toward another slot's "Target" marker.
 */
using UnityEngine;
using System;

public class Sprite_Slot : MonoBehaviour
{
    #region datamember

    private Sprite_Portrait m_portraitScript;
    private UIParticle m_playingFX = null;
    private bool m_fxEnable = false;

    #endregion

    #region property

    public Sprite_Stage m_parent { get; private set; }

    public Sprite_Portrait PortraitScript
    {
        get
        {
            return m_portraitScript;
        }
        set
        {
            m_portraitScript = value;
        }
    }

    public int m_slot { get; private set; }
    public CasterSlotType m_slotType { get; private set; }

    public bool FXEnable
    {
        get
        {
            return m_fxEnable;
        }
        set
        {
            // Setting the current value again does nothing, so repeated sets never spawn a second
            // effect.
            if (m_fxEnable != value)
            {
                // Enable FX.
                if (value)
                {
                    // Play FX.
                    if (m_playingFX == null)
                    {
                        // Only team-2 slots on Boss or Chief stages get an effect. Other slots
                        // still record m_fxEnable as true, with no effect playing. This needs
                        // m_parent, so SetData must have run.
                        if (m_parent.m_dataNode.m_stageData.m_enemyType == StageData.EnemyType.Boss && (m_slotType & CasterSlotType.CST_TEAM2) != 0)
                        {
                            m_playingFX = UIParticle.Play("Prefabs/Effect/UI/VsBoss", transform.Find("Portrait"), null);
                        }
                        else if (m_parent.m_dataNode.m_stageData.m_enemyType == StageData.EnemyType.Chief && (m_slotType & CasterSlotType.CST_TEAM2) != 0)
                        {
                            m_playingFX = UIParticle.Play("Prefabs/Effect/UI/VsLeader", transform.Find("Portrait"), null);
                        }
                    }
                }
                else
                {
                    // Remove FX.
                    if (m_playingFX != null)
                    {
                        // The effect object is destroyed and the reference cleared, so a later
                        // enable can play it again.
                        UnityEngine.Object.Destroy(m_playingFX.gameObject);
                        m_playingFX = null;
                    }
                }
                m_fxEnable = value;
            }
        }
    }

    #endregion

    #region method

    void Initialize()
    {

    }

    public void SetData(Sprite_Stage parent, int slot, CasterSlotType slotType, object data, bool unknown)
    {
        Initialize();

        m_parent = parent;

        m_slot = slot;
        m_slotType = slotType;

        gameObject.SetActive(true);

        // Basic properties.
        m_portraitScript = null;
        // Add portrait.
        GameObject prefabPortrait = GameObject.Instantiate(DataNodeBase.s_template_Portrait) as GameObject;
        prefabPortrait.transform.SetParent(transform, false);
        prefabPortrait.transform.localPosition = Vector3.zero;
        prefabPortrait.transform.localScale = Vector3.one;
        m_portraitScript = prefabPortrait.GetComponent<Sprite_Portrait>();

        // Player slots gain the CST_MainPlayer flag for the portrait only; m_slotType was stored
        // above and keeps the unflagged value.
        if ((slotType & CasterSlotType.CST_PLAYER) != 0)
        {
            slotType |= CasterSlotType.CST_MainPlayer;
        }

        // Data of any other type leaves the portrait created but unfilled.
        if (data != null)
        {
            if (data is CharacterData)
            {
                m_portraitScript.SetCharacterData((CharacterData)data, MainGameRoot.s_playerData.PlayerID, slot, slotType, this, unknown);
            }
            else if (data is FixData)
            {
                m_portraitScript.SetFixData((FixData)data, slot, slotType, this, unknown);
            }
            else if(data is CharacterPackData)
            {
                m_portraitScript.SetPvPData((CharacterPackData)data, slot, slotType, this, unknown);
            }
        }
        else
        {
            m_portraitScript.SetEmptyData(slot, slotType, this);
        }

        // Turned on last, so the effect is parented to the portrait that now exists.
        FXEnable = true;
    }

    public void SetTarget(Transform targetSlot)
    {
        Transform arrow = transform.Find("Arrow");
        Transform targetPos = targetSlot.Find("Target");
        // The offset runs from the arrow's start (this slot plus the arrow's local offset) to the
        // target marker (target slot plus the marker's local offset). This assumes both slots
        // share one parent space. Example: target slot (200,0) with marker (0,20), this slot (0,0)
        // with arrow (10,0), gives (190,20).
        Vector3 localOffset = targetSlot.localPosition + targetPos.localPosition - transform.localPosition - arrow.localPosition;
        UISprite arrowSprite = arrow.GetComponent<UISprite>();
        // The sprite width becomes the offset length, so the arrow just reaches the target.
        arrowSprite.width = Utils.RoundToInt(localOffset.magnitude);
        // Turns the -X axis onto the offset, so the arrow art is taken to point left by default.
        arrow.localRotation = Quaternion.FromToRotation(new Vector3(-1, 0, 0), localOffset);
    }

    public void SetArrowVisible(bool visible)
    {
        transform.Find("Arrow").gameObject.SetActive(visible);
    }

    #endregion
}
