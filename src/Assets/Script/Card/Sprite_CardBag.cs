/*
 * Shows one purchasable bag, either a card bag or a jewelry bag, with its price, image and
 * optional discount, and forwards taps. SetInfo, directly or through CreateObject, fills one of
 * the two field references and nulls the other. Every getter reads whichever is set, checking the
 * card bag first, and falls back to empty, zero or BT_Custom_09 when neither is. A tap on the
 * price button hands this component to the caller. A long press on the button, or any touch on the
 * image, shows the bag description.
 */
using UnityEngine;
using System;

public class Sprite_CardBag : MonoBehaviour
{
	public BagField m_bagField;
	public JewelryBagField m_jewelryBagField;
	public ObjectDelegate m_onClicked;

	public void SetInfo(BagField bagField, ObjectDelegate onClicked)
	{
		m_bagField = bagField;
		m_jewelryBagField = null;
		m_onClicked = onClicked;
		transform.Find("Button/Price").GetComponent<UILabel>().text = GetPriceString(bagField.m_cost);
        // The sprite name comes from the bag field and the current UTC time, and the image is
        // loaded from the Bags source at 512 by 512 as PNG.
        transform.Find("Image").GetComponent<UI2DSprite>().sprite2D = ExternalLoader.LoadSprite("Bags", bagField.GetSpriteName(DateTime.UtcNow), 512, 512, ExternalLoader.ImageType.PNG);
		// The Discount node shows the original price only when it differs from the current cost.
		// Otherwise the node is hidden explicitly.
		if(!bagField.m_cost.EqualTo(bagField.m_origCost))
		{
			transform.Find("Discount").gameObject.SetActive(true);
			transform.Find("Discount/Price").GetComponent<UILabel>().text = GetPriceString(bagField.m_origCost);
		}
		else
		{
			transform.Find("Discount").gameObject.SetActive(false);
		}
		// The image has no buy action: its tap, its long press and the button's long press all
		// only show the description.
		transform.Find("Button").GetComponent<LongPressListener>().m_onClick += OnButtonClicked;
		transform.Find("Button").GetComponent<LongPressListener>().m_onLongPress += OnShowHints;
		transform.Find("Image").GetComponent<LongPressListener>().m_onClick += OnShowHints;
		transform.Find("Image").GetComponent<LongPressListener>().m_onLongPress += OnShowHints;
	}

	public void SetInfo(JewelryBagField bagField, ObjectDelegate onClicked)
	{
		m_bagField = null;
		m_jewelryBagField = bagField;
		m_onClicked = onClicked;
		transform.Find("Button/Price").GetComponent<UILabel>().text = GetPriceString(bagField.m_cost);
        transform.Find("Image").GetComponent<UI2DSprite>().sprite2D = ExternalLoader.LoadSprite("Bags", bagField.GetSpriteName(DateTime.UtcNow), 512, 512, ExternalLoader.ImageType.PNG);
		if(!bagField.m_cost.EqualTo(bagField.m_origCost))
		{
			transform.Find("Discount").gameObject.SetActive(true);
			transform.Find("Discount/Price").GetComponent<UILabel>().text = GetPriceString(bagField.m_origCost);
		}
		else
		{
			transform.Find("Discount").gameObject.SetActive(false);
		}
		transform.Find("Button").GetComponent<LongPressListener>().m_onClick += OnButtonClicked;
		transform.Find("Button").GetComponent<LongPressListener>().m_onLongPress += OnShowHints;
		transform.Find("Image").GetComponent<LongPressListener>().m_onClick += OnShowHints;
		transform.Find("Image").GetComponent<LongPressListener>().m_onLongPress += OnShowHints;
	}

    public string GetBagName()
    {
        return m_bagField != null ? m_bagField.m_bagName : m_jewelryBagField != null ? m_jewelryBagField.m_bagName : string.Empty;
    }

    public string GetBagSprite()
    {
        return m_bagField != null ? m_bagField.m_spriteName : m_jewelryBagField != null ? m_jewelryBagField.m_spriteName : string.Empty;
    }

    public string GetEffectName()
    {
        return m_bagField != null ? m_bagField.m_effectName : m_jewelryBagField != null ? m_jewelryBagField.m_effectName : string.Empty;
    }

    public float GetEffectLengthX()
    {
        return m_bagField != null ? m_bagField.m_effectLengthX : m_jewelryBagField != null ? m_jewelryBagField.m_effectLengthX : 0;
    }

    public float GetEffectLengthY()
    {
        return m_bagField != null ? m_bagField.m_effectLengthY : m_jewelryBagField != null ? m_jewelryBagField.m_effectLengthY : 0;
    }

    public float GetEffectLengthZ()
    {
        return m_bagField != null ? m_bagField.m_effectLengthZ : m_jewelryBagField != null ? m_jewelryBagField.m_effectLengthZ : 0;
    }

    public BagType GetBagType()
    {
        return m_bagField != null ? m_bagField.m_bagType : m_jewelryBagField != null ? m_jewelryBagField.m_bagType : BagType.BT_Custom_09;
    }

	private void OnButtonClicked(GameObject go)
	{
		if(m_onClicked != null)
		{
			// Passes this component rather than the tapped GameObject, so the caller can read the
			// bag through the getters.
			m_onClicked(this);
		}
	}

	private void OnShowHints(GameObject go)
	{
		if(m_bagField != null)
		{
			HintDialog.Show(m_bagField.m_description, null);
		}
		else if(m_jewelryBagField != null)
		{
			HintDialog.Show(m_jewelryBagField.m_description, null);
		}
	}

	/// <summary>
	/// Appends gold, then stone, each only when above zero. For example, gold 100 and stone 0 give
	/// "[gold]100", gold 5 and stone 3 give "[gold]5[stone]3", and a zero price gives an empty
	/// string.
	/// </summary>
	public string GetPriceString(Currency price)
	{
		string priceString = string.Empty;
		if(price.m_gold > 0)
		{
			priceString += "[gold]" + price.m_gold;
		}
		if(price.m_stone > 0)
		{
			priceString += "[stone]" + price.m_stone;
		}
		return priceString;
	}

	/// <summary>
	/// Uses the same format as the overload, applied to the stored bag's cost. It returns an empty
	/// string when no bag is set.
	/// </summary>
	public string GetPriceString()
	{
		string priceString = string.Empty;
		if(m_bagField != null)
		{
			if(m_bagField.m_cost.m_gold > 0)
			{
				priceString += "[gold]" + m_bagField.m_cost.m_gold;
			}
			if(m_bagField.m_cost.m_stone > 0)
			{
				priceString += "[stone]" + m_bagField.m_cost.m_stone;
			}
		}
		else if(m_jewelryBagField != null)
		{
			if(m_jewelryBagField.m_cost.m_gold > 0)
			{
				priceString += "[gold]" + m_jewelryBagField.m_cost.m_gold;
			}
			if(m_jewelryBagField.m_cost.m_stone > 0)
			{
				priceString += "[stone]" + m_jewelryBagField.m_cost.m_stone;
			}
		}
		return priceString;
	}

	/// <summary>
	/// Loads the shared Bag prefab, parents an instance under parent and fills it, then places it
	/// at localPos. The jewelry overload below differs only in the field type.
	/// </summary>
	public static Sprite_CardBag CreateObject(Transform parent, BagField bagField, Vector3 localPos, ObjectDelegate onClicked)
	{
        GameObject pre = Resources.Load<GameObject>("Prefabs/Main/Draw/Bag");
        GameObject bagObj = UITools.AddGameObject(pre, parent);
		Sprite_CardBag sprite_CardBag = bagObj.GetComponent<Sprite_CardBag>();
		sprite_CardBag.SetInfo(bagField, onClicked);
		sprite_CardBag.transform.localPosition = localPos;
		return sprite_CardBag;
	}

	public static Sprite_CardBag CreateObject(Transform parent, JewelryBagField bagField, Vector3 localPos, ObjectDelegate onClicked)
	{
        GameObject pre = Resources.Load<GameObject>("Prefabs/Main/Draw/Bag");
        GameObject bagObj = UITools.AddGameObject(pre, parent);
		Sprite_CardBag sprite_CardBag = bagObj.GetComponent<Sprite_CardBag>();
		sprite_CardBag.SetInfo(bagField, onClicked);
		sprite_CardBag.transform.localPosition = localPos;
		return sprite_CardBag;
	}
}
