/*
 * Plays a short forward lunge toward a target and back, from a keyframe position track built in
 * Setup. Update samples the track, fires the hit callback once at the bite time, and at the end
 * fires the finish callback, resets the local position and rotation, and removes the component.
 * Unlike the melee version, the scale is left alone. If the object is inactive at Setup, or is
 * disabled mid-run, both callbacks fire at once, so callers are always released. Setup must run
 * first, because m_running gates Update.
 */
using UnityEngine;

public class RangedAttack : MonoBehaviour
{
	float										m_biteTime;
	private ObjectDelegate m_hitCallback;
	private object				m_obj;
	private GameObjectDelegate m_finishCallback;

	Track_Vector3						        m_track_Position = new Track_Vector3();

	private float m_t;
	private bool m_running;

	Vector3 									m_initPos;

	float m_totalTime = 0.6f;
	float m_backTime = 0.7f;

	private void OnDisable()
	{
		if (m_running)
		{
			if (m_hitCallback != null)
			{
				m_hitCallback(m_obj);
			}

			if (m_finishCallback != null)
			{
				m_finishCallback(this.gameObject);
			}

			m_running = false;
			Destroy(this);
		}
	}

	private void Update()
	{
		if (m_running)
		{
			transform.position = m_track_Position.GetValue(m_t);
			
			// Clearing the delegate makes the hit fire once, at 0.45 × 0.6 = 0.27 s.
			if (m_hitCallback != null && m_t >= m_biteTime)
			{
				m_hitCallback(m_obj);
				m_hitCallback = null;
			}

			if (m_t >= m_totalTime)
			{
				if (m_finishCallback != null)
				{
					m_finishCallback(this.gameObject);
					m_finishCallback = null;
				}

				m_running = false;
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;

				Destroy(this);				
			}
			else if (m_t > m_backTime * m_totalTime)
			{
				float rate = (m_t/m_totalTime - m_backTime) / (1.0f - m_backTime);

				// In the return leg, after 0.7 × 0.6 = 0.42 s, the parent's movement since Setup
				// is added so the attacker returns to where its parent is now.
				transform.position += transform.parent.position - m_initPos;
			}

			m_t += Time.deltaTime;
		}
	}

	public void Setup(Transform target, ObjectDelegate hitCallBack, object obj, GameObjectDelegate finishCallBack)
	{
		if (!gameObject.activeInHierarchy)
		{
			if (hitCallBack != null)
			{
				hitCallBack(obj);
			}

			if (finishCallBack != null)
			{
				finishCallBack(this.gameObject);
			}

			Destroy(this);

			return;
		}
		
		float totalTime = m_totalTime;
		float initScale = transform.lossyScale.ToFloat();
		
		// Both points lie a little way along the line to the target and are pulled 0.1 toward the
		// camera on z. ABest sits at 12% and BBest at 9%. Nodes with totalTime 0.6: at BBest by
		// 0.24 s, at ABest from 0.30 s to 0.36 s, back at BBest at 0.42 s, and home at 0.6 s.
		Vector3 ABest = Utils.Lerp(transform.position, target.position, 0.12f) + new Vector3(0.0f, 0.0f, -0.1f);
		Vector3 BBest = Utils.Lerp(transform.position, target.position, 0.09f) + new Vector3(0.0f, 0.0f, -0.1f);

		m_track_Position.AddNode(0.0f, transform.position);
		m_track_Position.AddNode(totalTime * 0.40f, BBest);
		m_track_Position.AddNode(totalTime * 0.50f, ABest);
		m_track_Position.AddNode(totalTime * 0.60f, ABest);

		m_track_Position.AddNode(totalTime * m_backTime, BBest);
		m_track_Position.AddNode(totalTime, transform.position);

		m_biteTime = 0.45f * totalTime;
		m_hitCallback = hitCallBack;
		m_obj = obj;
		m_finishCallback = finishCallBack;

		m_initPos = transform.parent.position;

		m_t = 0.0f;
		m_running = true;
	}

	public static RangedAttack Begin(Transform source, Transform target, ObjectDelegate hitCallBack, object obj, GameObjectDelegate finishCallBack)
	{
		RangedAttack result = source.gameObject.AddComponent<RangedAttack>();
		
		result.Setup(target, hitCallBack, obj, finishCallBack);
		
		return result;
	}
}
