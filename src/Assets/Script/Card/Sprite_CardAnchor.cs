/*
 * Builds a face-down card or passive-jewelry tile under this anchor and reveals it on the first
 * tap. A Set method runs first: it instantiates the matching prefab, keeps exactly one of the two
 * data fields non-null, and hooks the LongPressListener on this object. The first click plays a
 * rarity effect, flips the anchor after a delay and fires the caller's callback once. Later taps
 * or long presses open a detail popup.
 */
using UnityEngine;
using System.Collections;

public class Sprite_CardAnchor : MonoBehaviour
{
	/// <summary>
	/// After a Set call, exactly one of this field and m_jewelryField is non-null, and the handlers
	/// choose CardDetail or PassiveDetail by which one is set.
	/// </summary>
	private PropertyField m_propField;
	private JewelryField m_jewelryField;
	/// <summary>
	/// Read only on the jewelry path, so SetCardID leaves it untouched.
	/// </summary>
	private short m_level;
	private GameObjectDelegate m_onClicked;
    public bool m_opened { get; private set; }
	/// <summary>
	/// Static, so it is shared by every anchor: while any card flips, detail popups on all anchors
	/// are refused. It is set on a first click and cleared only in OnFinishRotation.
	/// </summary>
	private static bool s_rotating = false;

	public void SetJewelryID(int key, GameObjectDelegate onClicked)
	{
        GameObject passiveObj = Resources.Load<GameObject>("Prefabs/Main/Character/Passive");

        GameObject card = UITools.AddGameObject(passiveObj, transform);
		Sprite_Jewelry sprite_Jewelry = card.GetComponent<Sprite_Jewelry>();
		sprite_Jewelry.SetInfo(JewelryData.GetIDFromKey(key), JewelryData.GetLevelFromKey(key));

		m_propField = null;
		m_jewelryField = sprite_Jewelry.m_field;
		m_level = sprite_Jewelry.m_level;
		m_onClicked = onClicked;
		GetComponent<LongPressListener>().m_onClick += OnClicked;
		GetComponent<LongPressListener>().m_onLongPress += OnLongPressed;
	}

	public void SetCardID(int id, GameObjectDelegate onClicked)
	{
        GameObject cardObj = Resources.Load<GameObject>("Prefabs/Main/Character/Card");

        GameObject card = UITools.AddGameObject(cardObj, transform);
		Sprite_StaticCard sprite_StaticCard = card.GetComponent<Sprite_StaticCard>();
		sprite_StaticCard.SetInfo(id);
		sprite_StaticCard.HideAllCount();

		m_propField = sprite_StaticCard.m_propField;
		m_jewelryField = null;
		m_onClicked = onClicked;
		GetComponent<LongPressListener>().m_onClick += OnClicked;
		GetComponent<LongPressListener>().m_onLongPress += OnLongPressed;
	}

    public void ForceClick()
    {
        OnClicked(gameObject);
    }

	private void OnClicked(GameObject go)
	{
		if(m_opened == false)
		{
            // Effects go under the parent rather than this transform, so they do not turn with the
            // card during the flip.
            PlayEffectByRarity(transform.parent, m_propField != null ? m_propField.m_rarity : m_jewelryField.m_rarity);

            // Raised before the delay, so no popup can open during the 0.5 second wait or the
            // rotation that follows.
            s_rotating = true;
			StartCoroutine(WaitForSecondAndDo(0.5f, BeginRotate));
			m_opened = true;
			// The caller's callback fires at most once. It is nulled here, and m_opened also keeps
			// this branch from running again.
			if(m_onClicked != null)
			{
				m_onClicked(go);
				m_onClicked = null;
			}
		}
		else if(s_rotating == false)
		{
			if(m_propField != null)
			{
				CardDetail.Show(m_propField);
			}
			else if(m_jewelryField != null)
			{
				PassiveDetail.Show(m_jewelryField, m_level);
			}
		}
	}

	private void OnLongPressed(GameObject go)
	{
		// A long press on an unopened card does nothing, because only a click triggers the reveal.
		if(m_opened == true && s_rotating == false)
		{
			if(m_propField != null)
			{
				CardDetail.Show(m_propField);
			}
			else if(m_jewelryField != null)
			{
				PassiveDetail.Show(m_jewelryField, m_level);
			}
		}
	}

	private void BeginRotate()
	{
		Rotate.Begin(transform, new Vector3(0, 1, 0), 180, 0, 0.5f, Rotate.Method.Damping_Type1, OnFinishRotation);
	}

	private void OnFinishRotation(GameObject go)
	{
		s_rotating = false;
	}

	/// <summary>
	/// Null-safe delayed call: after the wait, a null action is skipped.
	/// </summary>
	protected IEnumerator WaitForSecondAndDo(float seconds, VoidDelegate something)
	{
		yield return new WaitForSeconds(seconds);
		if(something != null)
		{
			something();
		}
	}

	private void PlayEffectByRarity(Transform parent, CardRarity rarity)
	{
        GameObject word = Resources.Load<GameObject>("Prefabs/Main/Draw/EmitWord");
        GameObject newWord = null;

        // Higher rarity adds a floating label and a stronger first shake argument: 30 for Rare, 75
        // for Miracle, 120 for Legendary. Legendary's label also gets 5.2 instead of 2.0. Common
        // gets only a particle, and any other value plays nothing.
        switch (rarity)
        {
            case CardRarity.CR_Common:
                UIParticle.Play("Prefabs/Effect/UI/OpenCardWhite", parent, null);
                break;
            case CardRarity.CR_Rare:
                UIParticle.Play("Prefabs/Effect/UI/OpenCardGreen", parent, null);
                newWord = UITools.AddGameObject(word, parent);
                newWord.GetComponent<Sprite_EmitWord>().Begin("Rare", 2.0f);
                MainGameRoot.ShakeCamera(30.0f, 7.0f, 0.5f, null);
                break;
            case CardRarity.CR_Miracle:
                UIParticle.Play("Prefabs/Effect/UI/OpenCardBlue", parent, null);
                newWord = UITools.AddGameObject(word, parent);
                newWord.GetComponent<Sprite_EmitWord>().Begin("Miracle", 2.0f);
                MainGameRoot.ShakeCamera(75.0f, 7.0f, 0.5f, null);
                break;
            case CardRarity.CR_Legendary:
                UIParticle.Play("Prefabs/Effect/UI/OpenCardOrange", parent, null);
                newWord = UITools.AddGameObject(word, parent);
                newWord.GetComponent<Sprite_EmitWord>().Begin("Legendary", 5.2f);
                MainGameRoot.ShakeCamera(120.0f, 7.0f, 0.5f, null);
                break;
            default:
                break;
        }
    }
}
