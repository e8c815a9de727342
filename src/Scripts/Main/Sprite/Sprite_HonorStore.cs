/*
 * Shows the honor store as a level-screen panel. Its Sprite_StoreHandler is set up for honor goods
 * on Start, and the leave button turns the parent data node on and turns this node off when that
 * succeeds. SetData takes effect only once.
 */
using UnityEngine;

public class Sprite_HonorStore : Sprite_LevelNode
{
	// ---------------------------------------------------------------------------------
	// MonoBehaviour interface(protected)
    DataNodeStore m_dataNode;

    void Awake()
    {
        // The leave button is activated and wired here rather than in the prefab.
        transform.Find("LeaveButton").gameObject.SetActive(true);
        transform.Find("LeaveButton").GetComponent<UIEventListener>().onClick += OnLeaveButtonClicked;
    }

	// ---------------------------------------------------------------------------------
	// MonoBehaviour interface(private)
	void Start()
    {
        // Configures the store handler on the same GameObject to list honor goods; that component
        // must be present.
        GetComponent<Sprite_StoreHandler>().Setup(DB_Goods.GoodsType.Honor);
	}

    // ---------------------------------------------------------------------------------
    // Sprite_LevelNode interface(public)
    public override void SetData(DataNodeBase dataNode)
    {
        // Later calls are ignored, so the data node is fixed after the first call.
        if (m_dataNode != null)
        {
            return;
        }

        m_dataNode = (DataNodeStore)dataNode;
    }

    public override DataNodeBase GetData()
    {
        return m_dataNode;
    }

    // ---------------------------------------------------------------------------------
    // EasyTouch event handlers(public)
    public void OnLeaveButtonClicked(GameObject gameObj)
    {
        // Leaving is ignored while a tween runs.
        if (m_tweening)
        {
            return;
        }
        DataNodeBase parent_data_node = m_dataNode.m_parent;
        // This panel turns off only if the parent reports that it turned on.
        if (parent_data_node != null && (bool)parent_data_node.TurnOn())
        {
            m_dataNode.TurnOff();
        }
    }
}
