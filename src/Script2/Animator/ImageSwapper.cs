/*
 * Slides a UI2DSprite out while a second sprite object slides in, then loads the new image into
 * the original sprite and removes the helper object. The static Begin adds the component. The
 * private Begin loads the image from the "Advert" image directory, sets the start offsets by Style
 * and starts the BeginSwap coroutine. The coroutine eases the old sprite's local position toward
 * m_target with SmootherStep. If the object is disabled mid-swap, OnDisable jumps straight to the
 * final state and still runs the callback. m_new being non-null marks a swap in progress.
 */
using UnityEngine;
using System.Collections;

public class ImageSwapper : MonoBehaviour
{
	public enum Style
	{
		Left = 0,
		Right,
		Up,
		Down,
		Count,
	};

	UI2DSprite								m_old;
	UI2DSprite								m_new;

	string									m_newName;
	Style									m_style;
	float									m_time;
	VoidDelegate							m_onFinish;

	Vector3									m_target;

	private void OnDisable()
	{
		// The coroutine stops when the object is disabled, so this repeats its final steps to
		// avoid a half-finished swap.
		if (m_new != null)
		{
                m_old.sprite2D = ExternalLoader.LoadSprite("Advert",m_newName, 512, 512,ExternalLoader.ImageType.JPG);;
			m_old.transform.localPosition = Vector3.zero;
			Destroy(m_new.gameObject);
			m_new = null;

			if (m_onFinish != null)
			{
				m_onFinish();
			}

			Destroy(this);
		}
	}

	private void Begin(string newName, Style style, float time, VoidDelegate onFinish)
	{
		m_old = GetComponent<UI2DSprite>();
		m_newName = newName;
		m_style = style;
		m_time = time;
		m_onFinish = onFinish;

		GameObject tex = UITools.AddGameObject(this.gameObject, transform);
		
		m_new = tex.GetComponent<UI2DSprite>();
            m_new.sprite2D = ExternalLoader.LoadSprite("Advert",m_newName,512,512,ExternalLoader.ImageType.JPG);;

		int width = m_old.width;
		int height = m_old.height;
		
		// The new image starts one width or height away on the side it enters from, and m_target
		// is the opposite offset. For Left with width 200, tex starts at x = 200 and the old
		// sprite moves to x = −200. Style.Count matches no case, so m_target stays zero and
		// nothing moves.
		switch (style)
		{
			case Style.Left:
				tex.transform.localPosition = new Vector3(width, 0 ,0);
				m_target = new Vector3(-width, 0 ,0);
				break;
			case Style.Right:
				tex.transform.localPosition = new Vector3(-width, 0 ,0);
				m_target = new Vector3(width, 0 ,0);
				break;
			case Style.Up:
				tex.transform.localPosition = new Vector3(0, -height ,0);
				m_target = new Vector3(0, height,0);
				break;
			case Style.Down:
				tex.transform.localPosition = new Vector3(0, height ,0);
				m_target = new Vector3(0, -height, 0);
				break;
		}

		StartCoroutine(BeginSwap());
	}

	IEnumerator BeginSwap()
	{
		float t = 0;

		// If m_time is 0 the loop is skipped and the swap completes on the first coroutine step.
		while (t < m_time)
		{
			m_old.transform.localPosition = m_target * Utils.SmootherStep(t/m_time);
			t += Time.deltaTime;
			yield return null;
		}

            m_old.sprite2D = ExternalLoader.LoadSprite("Advert",m_newName,512,512,ExternalLoader.ImageType.JPG);;
		m_old.transform.localPosition = Vector3.zero;
		UITools.RemoveGameObject(m_new.gameObject);
		m_new = null;
		
		if (m_onFinish != null)
		{
			m_onFinish();
		}

		Destroy(this);
	}

	public static ImageSwapper Begin(GameObject go, string newName, Style style, float time, VoidDelegate onFinish)
	{
		ImageSwapper imageSwapper = go.AddComponent<ImageSwapper>();
		
		imageSwapper.Begin(newName, style, time, onFinish);
		
		return imageSwapper;
	}
}
