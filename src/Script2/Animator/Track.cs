/*
 * Subclasses only supply Lerp for their value type. The base keeps m_listNodes sorted by time
 * through AddNode, and GetValue relies on that order to find the pair of nodes around a time.
 */
using System.Collections.Generic;
using UnityEngine;

// 關鍵格軌跡: 依時間排序的節點, 取值時在前後兩節點間線性內插 (超出範圍取端點)
[System.Serializable]
public abstract class Track<T>
{
	[System.Serializable]
	public class Node
	{
		public float m_time;
		public T m_value;
	}

	public List<Node> m_listNodes = new List<Node>();

	protected abstract T Lerp(T a, T b, float t);

	public void AddNode(float time, T value)
	{
		int index = m_listNodes.Count;
		// Walks back from the end past nodes with a later time, so a node with the same time as an
		// existing one goes after it; times 0, 2, 5 plus a new 3 inserts at index 2.
		while (index > 0 && m_listNodes[index - 1].m_time > time)
		{
			--index;
		}
		m_listNodes.Insert(index, new Node() { m_time = time, m_value = value });
	}

	public float GetLastTime()
	{
		return m_listNodes.Count > 0 ? m_listNodes[m_listNodes.Count - 1].m_time : 0f;
	}

	public T GetValue(float time)
	{
		if (m_listNodes.Count == 0)
		{
			return default(T);
		}
		if (time <= m_listNodes[0].m_time)
		{
			return m_listNodes[0].m_value;
		}
		for (int i = 1; i < m_listNodes.Count; ++i)
		{
			Node next = m_listNodes[i];
			// Every earlier node had a time at or below the query, so prev.m_time <= time <
			// next.m_time, the divisor is never zero and t stays in [0, 1); nodes at 0 and 2
			// queried at 0.5 give t = 0.25.
			if (time < next.m_time)
			{
				Node prev = m_listNodes[i - 1];
				return Lerp(prev.m_value, next.m_value, (time - prev.m_time) / (next.m_time - prev.m_time));
			}
		}
		return m_listNodes[m_listNodes.Count - 1].m_value;
	}
}

[System.Serializable]
public class Track_Vector3 : Track<Vector3>
{
	protected override Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return Utils.Lerp(a, b, t);
	}
}

[System.Serializable]
public class Track_Float : Track<float>
{
	protected override float Lerp(float a, float b, float t)
	{
		return Utils.Lerp(a, b, t);
	}
}
