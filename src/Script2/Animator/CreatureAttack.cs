/*
 * Plays a melee lunge on a creature's transform, driven by position and scale keyframe tracks
 * built in Setup. Update samples both tracks at the elapsed time and fires the hit callback once
 * at the bite time. It fires the finish callback at the end, then resets the local transform and
 * removes the component. Setup must run before Update does anything, because m_running gates it.
 * If the object is inactive or gets disabled mid-run, both callbacks still fire, so callers
 * waiting on them are always released.
 */
using UnityEngine;

public class CreatureAttack : MonoBehaviour
{
	float										m_biteTime;
	private ObjectDelegate m_hitCallback;
	private object				m_obj;
	private GameObjectDelegate m_finishCallback;

	Track_Vector3						        m_track_Position = new Track_Vector3();
	Track_Float						        m_track_Scale = new Track_Float();

	private float m_t;
	private bool m_running;

	Vector3 									m_initPos;

	/// <summary>
	/// m_backTime is a fraction of m_totalTime, not seconds: the return leg starts at 0.7 × 0.8 =
	/// 0.56 s.
	/// </summary>
	float m_totalTime = 0.8f;
	float m_backTime = 0.7f;

	private void OnDisable()
	{
		// The hit callback may already have fired and been cleared in Update, so only a
		// still-pending callback runs here.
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
			// The track holds a world-sized scale, so it is divided by the parent's lossy scale to
			// get the local scale.
			transform.localScale = (m_track_Scale.GetValue(m_t)/transform.parent.lossyScale.ToFloat()).ToVector3();
			
			// Clearing the delegate after the call makes the hit fire exactly once, at 0.55 × 0.8
			// = 0.44 s.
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
				transform.localScale = Vector3.one;
				transform.localRotation = Quaternion.identity;

				Destroy(this);				
			}
			else if (m_t > m_backTime * m_totalTime)
			{
				float rate = (m_t/m_totalTime - m_backTime) / (1.0f - m_backTime);

				// During the return leg the parent's movement since Setup is added, so the
				// creature returns to where its parent now is.
				transform.position += transform.parent.position - m_initPos;
			}

			// Time advances after sampling, so the first frame shows the pose at t = 0.
			m_t += Time.deltaTime;
		}
	}

	public void Setup(Transform target, ObjectDelegate hitCallBack, object obj, GameObjectDelegate finishCallBack)
	{
		// An inactive object never receives Update, so both callbacks run at once instead of
		// waiting forever.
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

		///
		/// 몬스터의 크기에 관계없이 공격시의 크기는 고정이다
		///
		float initScale = transform.lossyScale.ToFloat();


		// Node times with totalTime 0.8: the creature starts at its position, reaches the fixed
		// point APos at 0.28 s, reaches CPos (70% of the way to the target) at 0.48 s, and holds
		// at the target from 0.52 s to about 0.52 s. It is back at CPos at 0.56 s and home at 0.8
		// s.
		Vector3 APos = new Vector3(0.0f, 0.0f, -0.8f);
		Vector3 BPos = target.position + new Vector3(0.0f, 0.0f, -0.03f);
		Vector3 CPos = APos * 0.3f + BPos * 0.7f;
		
		m_track_Position.AddNode(0.0f, transform.position);
		m_track_Scale.AddNode(0.0f, initScale);
		m_track_Position.AddNode(totalTime * 0.35f, APos);	//scale을 일정하게
		m_track_Scale.AddNode(totalTime * 0.35f, 1.0f/750.0f);
		m_track_Position.AddNode(totalTime * 0.60f, CPos);
		m_track_Scale.AddNode(totalTime * 0.60f, 1.0f/750.0f);
		m_track_Position.AddNode(totalTime * 0.65f, BPos);	//scale을 일정하게
		m_track_Position.AddNode(totalTime * 0.651f, BPos);	//scale을 일정하게
		m_track_Position.AddNode(totalTime * 0.652f, BPos);	//scale을 일정하게
		m_track_Position.AddNode(totalTime * m_backTime, CPos);
		m_track_Scale.AddNode(totalTime * m_backTime, 1.0f/750.0f);
		m_track_Position.AddNode(totalTime, transform.position);
		m_track_Scale.AddNode(totalTime, initScale);

		m_biteTime = 0.55f * totalTime;
		m_hitCallback = hitCallBack;
		m_obj = obj;
		m_finishCallback = finishCallBack;

		// The parent's start position is kept so Update can measure how far the parent has moved.
		m_initPos = transform.parent.position;

		m_t = 0.0f;
		m_running = true;
	}

	public static CreatureAttack Begin(Transform source, Transform target, ObjectDelegate hitCallBack, object obj, GameObjectDelegate finishCallBack)
	{
		CreatureAttack result = source.gameObject.AddComponent<CreatureAttack>();
		
		result.Setup(target, hitCallBack, obj, finishCallBack);
		
		return result;
	}
}
