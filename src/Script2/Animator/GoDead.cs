/*
 * Fades and shrinks the UIWidget on the same object to nothing over 0.3 s, then calls the finish
 * callback with the stored object. It restores alpha 1 and scale 1 and removes itself. Disabling
 * the object ends the animation early through the same EndProcess path.
 */
using UnityEngine;

public class GoDead : MonoBehaviour
{
	float m_time  = 0.3f;

	UIWidget 			m_target;
	
	ObjectDelegate 		m_onFinish;
	object 				m_obj;

	float 				m_t;

	private void OnDisable()
	{
		EndProcess();	
	}

	private void EndProcess()
	{
		if (m_onFinish != null)
		{
			// The delegate is cleared before it is invoked, so a second EndProcess, for example
			// from OnDisable during Destroy, cannot call it again.
			ObjectDelegate onFinish = m_onFinish;
			m_onFinish = null;
			onFinish(m_obj);
			m_target.alpha = 1;
			m_target.transform.localScale = Vector3.one;
		}

		Destroy(this);
	}

	private void Update()
	{
		m_t += Time.deltaTime;
		// Before Saturate, the value falls linearly: at m_t = 0.15 it is 1 − 0.15/0.3 = 0.5.
		float ratio = (1.0f - m_t/ m_time).Saturate();

		m_target.alpha = ratio;
		m_target.transform.localScale = ratio.ToVector3();

		if (ratio < 0.001f)
		{
			EndProcess();
		}
	}

	public void Setup(ObjectDelegate onFinish, object obj)
	{
		if (!gameObject.activeInHierarchy)
		{
			if (onFinish != null)
			{
				onFinish(obj);
			}

			Destroy(this);
			return;

		}
		
		m_target = GetComponent<UIWidget>();
		
		m_onFinish = onFinish;
		m_obj = obj;
	}

	public static GoDead Begin(Transform source, ObjectDelegate onFinish, object obj)
	{
		GoDead result = source.gameObject.AddComponent<GoDead>();
		
		result.Setup(onFinish, obj);
		
		return result;
	}
}
