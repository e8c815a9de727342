/*
 * Runs the PvP menu node. Awake wires the leave, rank, Bluetooth and store buttons. Leave, rank
 * and store turn on the parent, first child or second child data node, and turn this node off only
 * if that succeeds.
 */
using UnityEngine;

public class Sprite_PvP : Sprite_LevelNode
{
	DataNodePvp m_dataNode = null;
	
	// Use this for initialization
	void Awake ()
	{
		transform.Find("LeaveButton").GetComponent<UIEventListener>().onClick += OnLeaveButtonClicked;
		transform.Find ("Rank").GetComponent<UIEventListener>().onClick += OnRank;
		transform.Find ("Bluetooth").GetComponent<UIEventListener>().onClick += OnBluetooth;
		transform.Find ("Store").GetComponent<UIEventListener>().onClick += OnStore;
	}
	
	public override void SetData(DataNodeBase dataNode)
	{
		if (m_dataNode != null)
	        return;

	    m_dataNode = (DataNodePvp)dataNode;
	}

	public override DataNodeBase GetData()
	{
		return m_dataNode;
	}
	
	public void OnLeaveButtonClicked(GameObject gameObj)
	{
		// Leave is ignored while m_tweening, which the base class defines, is set.
		if (m_tweening)
			return;
		
		DataNodeBase parent = m_dataNode.m_parent;
		if (parent != null && parent.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}
	
	public void OnRank(GameObject gameObj)
	{
		// The rank node is taken by position as child 0, and the store as child 1.
		DataNodeBase rank = m_dataNode.m_children[0];
		if (rank != null && rank.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}

	public void OnBluetooth(GameObject gameObj)
	{
	}
	
	public void OnStore(GameObject gameObj)
	{
		DataNodeBase store = m_dataNode.m_children[1];
		if (store != null && store.TurnOn())
		{
			m_dataNode.TurnOff();
		}
	}

	/// <summary>
	/// Removes this object through UITools; the tweener argument is not used.
	/// </summary>
	private void AfterTweener(UITweener tw)
	{
		UITools.RemoveGameObject(gameObject);
	}
}
