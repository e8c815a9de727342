/*
 * A tutorial stage button. On Start it shows the name of the stage at m_index in the first
 * tutorial chapter; a click builds the battle setup for that stage and loads the Battle scene.
 */
using UnityEngine;

public class Sprite_TutorialNode : MonoBehaviour 
{
    public int              m_index;
    private StageData       m_stage;

    void Start()
    {
        m_stage = DB_Level.s_levelData.m_tutorial.m_chapterList[0].m_stageList[m_index];
        transform.Find("Label").GetComponent<UILabel>().text    = m_stage.m_name;

        GetComponent<UIEventListener>().onClick += OnStageClicked;
    }

    void OnStageClicked(GameObject go)
    {
        GameData gameData       = new GameData();
        gameData.m_stageID      = m_stage.m_id;
        gameData.m_seed         = 0;
        // The battle starts only when each slot descriptor has matching fixed data; otherwise the
        // click does nothing.
        if(m_stage.m_slotDescriptors.Count == m_stage.m_fixDataList.Count)
        {
            for(int i = 0; i < m_stage.m_slotDescriptors.Count; ++i)
            {
                SlotData sdata  = new SlotData();
                sdata.m_guid    = MainGameRoot.s_playerGuid;
                sdata.m_playerID    = MainGameRoot.s_playerData.PlayerID;
                sdata.m_tid     = 0;
                sdata.m_fixData = m_stage.m_fixDataList[i];
                sdata.m_origSlot= i;
                // Slot 0 also carries ST_Forced on top of its descriptor.
                sdata.m_slotType= m_stage.m_slotDescriptors[i] | (i == 0 ? CasterSlotType.ST_Forced : 0);
                sdata.m_pvpData = null;
                gameData.m_slotDataList.Add(sdata);
            }
            
            gameData.m_module       = "Prefabs/Battle/Tutorial/Tutorial_" + m_index;
            // Example: node 2 gets prefab Tutorial_2 and parameter 4, the same bit that
            // Sprite_TutorialRoot tests as node 2's completion flag.
            gameData.m_moduleParam  = 1 << m_index;
            MainGameRoot.s_gameData = gameData;
            MainGameRoot.s_recoverStep = null;

            MainGameRoot.LoadScene("Battle");
        }
    }
}
