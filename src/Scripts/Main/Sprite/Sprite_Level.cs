/*
 * Acts as the root of the level-selection screen. Awake loads the panel and node prefabs into
 * DataNodeBase's static template slots, and Start builds the root DataNodeMode from the level
 * database. If a finished game's data is waiting and not locked, Start tries to open that game's
 * node directly instead of showing the root. OnDestroy clears the template slots.
 */
using UnityEngine;

public class Sprite_Level : Sprite_LevelNode
{
    // ---------------------------------------------------------------------------------
    // Variables(private)
    DataNodeMode m_rootDataNode;

    // ---------------------------------------------------------------------------------
    // Implementation
	// ---------------------------------------------------------------------------------
	// MonoBehaviour interface(private)
    void Awake()
    {
        // Unity runs Awake before Start, so the templates are loaded before Start builds any data
        // node.
        DataNodeBase.s_template_Mode = UnityEngine.Resources.Load("Prefabs/Main/Level/Modes", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_Campaign = UnityEngine.Resources.Load("Prefabs/Main/Level/Campaign", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_Chapter = UnityEngine.Resources.Load("Prefabs/Main/Level/Chapter", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_Stage = UnityEngine.Resources.Load("Prefabs/Main/Level/Stage", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_PvP = UnityEngine.Resources.Load("Prefabs/Main/Level/PvP/PvP", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_Rank = UnityEngine.Resources.Load("Prefabs/Main/Level/PvP/Rank", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_ChapterNode = UnityEngine.Resources.Load("Prefabs/Main/Level/ChapterNode", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_StageNode = UnityEngine.Resources.Load("Prefabs/Main/Level/StageNode", typeof(GameObject)) as GameObject;
        DataNodeBase.s_template_Portrait = UnityEngine.Resources.Load("Prefabs/Main/Level/Portrait", typeof(GameObject)) as GameObject;
    }

    void Start()
    {
        LevelData level_data = DB_Level.s_levelData;
        m_rootDataNode = new DataNodeMode(level_data, this);

        // First, we process the GameObject which is not completed.
        if(MainGameRoot.s_gameData != null && !MainGameRoot.s_gameDataLock)
        {
            GameData gd = MainGameRoot.s_gameData;
            // The data moves to s_previousGameData and is cleared, so a later entry to this screen
            // does not redirect again.
            MainGameRoot.s_previousGameData = gd;
            MainGameRoot.s_gameData = null;
            DataNodeBase s = m_rootDataNode.FindChildByGameData(gd);

            if(MainGameRoot.s_firstTimeComplete)
            {
                // On a first-time completion, ConfirmResult may return a different node to open,
                // or null.
                s = s == null ? null : s.ConfirmResult(MainGameRoot.s_playerData);
            }
            // When the target turns on, the root turns off and is never shown; otherwise the code
            // falls through to the normal root view.
            if (s != null && (bool)s.TurnOn())
            {
                m_rootDataNode.TurnOff();
                return;
            }
        }

        m_rootDataNode.Show();
    }

    void OnDestroy()
    {
        DataNodeBase.s_template_Mode = null;
        DataNodeBase.s_template_Campaign = null;
        DataNodeBase.s_template_Chapter = null;
        DataNodeBase.s_template_Stage = null;
        DataNodeBase.s_template_ChapterNode = null;
        DataNodeBase.s_template_StageNode = null;
        DataNodeBase.s_template_Portrait = null;
    }

    /// <summary>
    /// The root has no data node of its own, so SetData ignores its argument and GetData returns
    /// null.
    /// </summary>
    public override void SetData(DataNodeBase dataNode)
    {
    }

    public override DataNodeBase GetData()
    {
        return null;
    }
}
