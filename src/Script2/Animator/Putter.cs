using UnityEngine;

public class Putter : MonoBehaviour
{
	public Vector3								m_targetPos;
	public float								m_time;
	
	private float 								m_t;

	private GameObjectDelegate 							m_onFinish;

	private void Update()
	{
		m_t += Time.deltaTime;
		
		// A time of 0.001 or less gives rate 1, which snaps to the target on the next Update.
		float rate = m_time > 0.001f ? (m_t / m_time) : 1;
		
		bool finished = false;
		if (rate >= 1)
		{
			rate = 1;
			finished = true;
		}
		
		if (finished)
		{
			transform.localPosition = m_targetPos;

			if (m_onFinish != null)
			{
				m_onFinish(this.gameObject);
			}

			Destroy(this);
		}
		else
		{
			// Each frame lerps from the current position, not the start, so motion slows as it
			// nears the target and the final frame snaps exactly onto it.
			transform.localPosition = Utils.Lerp(transform.localPosition, m_targetPos, rate);
		}
	}

	public static Putter Begin(GameObject go, Vector3 targetPos, float time, GameObjectDelegate onFinish)
	{
		Putter putter = go.GetComponent<Putter>();
		if (putter == null)
		{
			putter = go.AddComponent<Putter>();
		}
		
		putter.m_targetPos = targetPos;
		putter.m_time = time;
		putter.m_onFinish = onFinish;
		putter.m_t = 0;
		
		return putter;
	}
}
