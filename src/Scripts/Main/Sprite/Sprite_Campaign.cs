/*
 * Shows a level-screen panel for one campaign, with a chapter button for each chapter the player
 * has enabled. Chapter clicks and the leave button move through the data-node tree. They turn the
 * target node on and turn this node off only when that succeeds. SetData takes effect once per
 * panel.
 */
using UnityEngine;
using System;

public class Sprite_Campaign : Sprite_LevelNode
{
	// ---------------------------------------------------------------------------------
	// MonoBehaviour interface(protected)
    DataNodeCampaign m_dataNode;
    /// <summary>
    /// Scroll view panel, invalidated each frame while the panel tweens forward.
    /// </summary>
    UIPanel m_panel;

    void Awake()
    {
        m_panel = transform.Find("ScrollView").GetComponent<UIPanel>();
    }

    void Update()
    {
        if (m_tweening && m_forward)
        {
            // Forces the scroll panel to rebuild its widgets while the opening tween moves it.
            m_panel.Invalidate(true);
        }
    }

    // ---------------------------------------------------------------------------------
    // Sprite_LevelNode interface(public)
    public override void SetData(DataNodeBase dataNode)
    {
        // Later calls are ignored, so the chapter buttons are created only once.
        if(m_dataNode != null)
        {
            return;
        }

        m_dataNode = (DataNodeCampaign)dataNode;

        CampaignData campaign_data = m_dataNode.m_campaignData;
        Transform table_tr = transform.Find("ScrollView/Table").transform;
        UILabel title_lbl = transform.Find("TitleBar/Title").GetComponent<UILabel>();
        title_lbl.text = campaign_data.m_description;

        // Chapters are instantiated from last to first; for a list A, B, C the table receives C,
        // B, A.
        for (int i = campaign_data.m_chapterList.Count - 1; i >= 0; --i )
        {
            ChapterData chapter_data = campaign_data.m_chapterList[i];

            if (chapter_data.GetEnabled(MainGameRoot.s_playerData))
            {
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(DataNodeBase.s_template_ChapterNode);

                Sprite_ChapterNode chapter_node = go.GetComponent<Sprite_ChapterNode>();
                chapter_node.SetChapterData(chapter_data);

                // Passing false keeps the prefab's local transform, and the position is then
                // zeroed so the table's layout places the node.
                go.transform.SetParent(table_tr, false);
                go.transform.localPosition = Vector3.zero;
                go.SetActive(true);

                go.GetComponent<UIEventListener>().onClick += OnChapterNodeClicked;
            }
        }
    }
    public override DataNodeBase GetData()
    {
        return m_dataNode;
    }

    // ---------------------------------------------------------------------------------
    // EasyTouch event handlers(public)
    public void OnChapterNodeClicked(GameObject gameObj)
    {
        Sprite_ChapterNode chapter_node = gameObj.GetComponent<Sprite_ChapterNode>();
        DataNodeBase child_data_node = m_dataNode.FindChild(chapter_node.m_chapterData);
        
        // This node is turned off only when the child reports that it turned on, so a failed
        // switch leaves this panel in place.
        if(child_data_node != null && (bool)child_data_node.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }

    public void OnLeaveButtonClicked(GameObject gameObj)
    {
        // Clicks are ignored during a tween, so navigation cannot start again mid-animation.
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
