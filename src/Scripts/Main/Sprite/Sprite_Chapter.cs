/*
 * Shows a level-screen panel for one chapter, listing its stages with new stages first. Stages
 * that are locked by level or already cleared for the day or for good get a tinted look, a tip and
 * a disabled collider. Only playable stages receive a click handler, which opens the stage's data
 * node and turns this node off when that succeeds. The leave button returns to the parent node the
 * same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Sprite_Chapter : Sprite_LevelNode
{
	// ---------------------------------------------------------------------------------
	// MonoBehaviour interface(protected)
	DataNodeChapter m_dataNode;
    UIPanel m_panel;

	void Awake()
    {
        m_panel = transform.Find("ScrollView").GetComponent<UIPanel>();
    }

	void Start()
    {
	}

    void Update()
    {
        // Unlike the campaign panel, this invalidates during tweens in both directions.
        if (m_tweening)
        {
            m_panel.Invalidate(true);
        }
    }

    // ---------------------------------------------------------------------------------
    // Sprite_LevelNode interface(public)
    public override void SetData(DataNodeBase dataNode)
    {
        // Later calls are ignored, so stage nodes are created only once.
        if (m_dataNode != null)
        {
            return;
        }

        m_dataNode = (DataNodeChapter)dataNode;

        ChapterData chapter_data = m_dataNode.m_chapterData;
        Transform table_tr = transform.Find("ScrollView/Table").transform;
        UILabel title_lbl = transform.Find("TitleBar/Title").GetComponent<UILabel>();
        title_lbl.text = chapter_data.m_description;

        // AddFirst reverses each group: stages S1 (new), S2, S3 (new) give a new list of S3, S1
        // and an other list of S2, so nodes are added as S3, S1, S2.
        LinkedList<StageData> new_stage_data_list = new LinkedList<StageData>();
        LinkedList<StageData> other_stage_data_list = new LinkedList<StageData>();
        foreach (StageData stage_data in chapter_data.m_stageList)
        {
            if(stage_data.IsNew(MainGameRoot.s_playerData))
            {
                new_stage_data_list.AddFirst(stage_data);
            }
            else
            {
                other_stage_data_list.AddFirst(stage_data);
            }
        }
        foreach (StageData stage_data in new_stage_data_list)
        {
            AddStageData(table_tr, stage_data);
        }
        foreach (StageData stage_data in other_stage_data_list)
        {
            AddStageData(table_tr, stage_data);
        }
        for (int i = chapter_data.m_stageList.Count - 1; i >= 0; --i)
        {
            StageData stage_data = chapter_data.m_stageList[i];
        }
    }

    void AddStageData(Transform table, StageData stageData)
    {
        // Stages that should not be shown at this moment get no node at all.
        if (stageData.GetNeedToShow(MainGameRoot.s_playerData, DateTime.UtcNow))
        {
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(DataNodeBase.s_template_StageNode);

            bool locked = !stageData.GetUnlocked(MainGameRoot.s_playerData);
            // The daily lock is keyed by the stage's daily group, so clearing any stage in that
            // group today blocks this one; the once lock is keyed by the stage's own ID.
            bool lockDaily = stageData.m_daily && MainGameRoot.s_playerData.DailyStageCompleteMap.ContainsKey(stageData.GetDailyGroupID());
            bool lockOnce = stageData.m_once && MainGameRoot.s_playerData.StageCompleteMap.ContainsKey(stageData.m_id);
            Sprite_StageNode stage_node = go.GetComponent<Sprite_StageNode>();
            stage_node.SetStageData(stageData);

            go.transform.SetParent(table, false);
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);

            // A level lock takes precedence over the daily and once locks. The node is tinted red,
            // the required level is shown, and the collider is disabled so the node cannot be
            // clicked.
            if (locked)
            {
                stage_node.GetComponent<UISprite>().color = new Color(200.0f / 255.0f, 87.0f / 255.0f, 87.0f / 255.0f);
                stage_node.transform.Find("PortraitFrame").GetComponent<UISprite>().color = new Color(200.0f / 255.0f, 87.0f / 255.0f, 87.0f / 255.0f);
                UILabel lock_tip = stage_node.transform.Find("Tips").GetComponent<UILabel>();
                lock_tip.text = "需求等級" + stageData.m_requiredLevel;
                lock_tip.color = new Color(200.0f / 255.0f, 87.0f / 255.0f, 87.0f / 255.0f);
                lock_tip.gameObject.SetActive(true);
                go.GetComponent<BoxCollider2D>().enabled = false;
            }
            else if (lockDaily || lockOnce)
            {
                // A completion lock tints the node blue but shows a red tip; when both flags hold,
                // the once message wins.
                stage_node.GetComponent<UISprite>().color = new Color(89.0f / 255.0f, 149.0f / 255.0f, 248.0f / 255.0f);
                stage_node.transform.Find("PortraitFrame").GetComponent<UISprite>().color = new Color(89.0f / 255.0f, 149.0f / 255.0f, 248.0f / 255.0f);
                UILabel tip = stage_node.transform.Find("Tips").GetComponent<UILabel>();
                tip.text = lockOnce ? "本關卡僅允許通關一次" : "今日已通關";
                tip.color = new Color(200.0f / 255.0f, 87.0f / 255.0f, 87.0f / 255.0f);
                tip.gameObject.SetActive(true);
                go.GetComponent<BoxCollider2D>().enabled = false;
            }
            else
            {
                // Only unlocked, uncompleted stages get a click handler.
                go.GetComponent<UIEventListener>().onClick += OnStageNodeClicked;
            }
        }
    }
    public override DataNodeBase GetData()
    {
        return m_dataNode;
    }

    // ---------------------------------------------------------------------------------
    // EasyTouch event handlers(public)
    public void OnStageNodeClicked(GameObject gameObj)
    {
        // Clicks are ignored during a tween so a second navigation cannot start mid-animation.
        if(m_tweening)
        {
            return;
        }
        Sprite_StageNode stage_node = gameObj.GetComponent<Sprite_StageNode>();
        DataNodeBase child_data_node = m_dataNode.FindChild(stage_node.m_stageData);

        // This node is turned off only when the stage node reports it turned on.
        if (child_data_node != null && (bool)child_data_node.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }

    public void OnLeaveButtonClicked(GameObject gameObj)
    {
        if (m_tweening)
        {
            return;
        }
        DataNodeBase parent_data_node = m_dataNode.m_parent;
        if (parent_data_node != null && (bool)parent_data_node.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }
}
