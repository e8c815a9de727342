/*
 * Keeps running per-rarity tallies of cards set aside for sale and mirrors them into child UI
 * labels. Awake finds the count and sum labels under the Legendary, Miracle, Rare, Common and
 * Dollar children, writes each rarity's unit price from DB_Curve, then zeroes the display.
 * AddByRarity raises one tally and rewrites that rarity's count, its subtotal and the grand total.
 * Clear zeroes everything, and GetTotalSellAmount recomputes the same total from the counts. Awake
 * must run before AddByRarity or Clear, because the label references are assigned only there.
 */
using UnityEngine;

public class Sprite_CardSeller : MonoBehaviour 
{
	private UILabel m_label_CountLegendary;
	private UILabel m_label_SumLegendary;
	private UILabel m_label_CountMiracle;
	private UILabel m_label_SumMiracle;
	private UILabel m_label_CountRare;
	private UILabel m_label_SumRare;
	private UILabel m_label_CountCommon;
	private UILabel m_label_SumCommon;
	private UILabel m_label_Total;

	/// <summary>
	/// Counts are readable from outside but change only through AddByRarity and Clear.
	/// </summary>
	public int m_countLegendary{get;private set;}
	public int m_countMiracle{get;private set;}
	public int m_countRare{get;private set;}
	public int m_countCommon{get;private set;}

	/// <summary>
	/// Set only after every label reference has been found, so InvalidateData can tell whether the
	/// labels exist yet.
	/// </summary>
	private bool m_initialized;
	

	void Awake()
	{	
		this.m_countLegendary = 0;
		this.m_countMiracle = 0;
		this.m_countRare = 0;
		this.m_countCommon = 0;
		
		this.m_label_CountLegendary = this.transform.Find("Legendary/Count").GetComponent<UILabel>();
		this.m_label_SumLegendary = this.transform.Find("Legendary/Sum").GetComponent<UILabel>();
		this.m_label_CountMiracle = this.transform.Find("Miracle/Count").GetComponent<UILabel>();
		this.m_label_SumMiracle = this.transform.Find("Miracle/Sum").GetComponent<UILabel>();
		this.m_label_CountRare = this.transform.Find("Rare/Count").GetComponent<UILabel>();
		this.m_label_SumRare = this.transform.Find("Rare/Sum").GetComponent<UILabel>();
		this.m_label_CountCommon = this.transform.Find("Common/Count").GetComponent<UILabel>();
		this.m_label_SumCommon = this.transform.Find("Common/Sum").GetComponent<UILabel>();
		this.m_label_Total = this.transform.Find("Dollar/Sum").GetComponent<UILabel>();

		//Init
		this.transform.Find("Legendary/Price").GetComponent<UILabel>().text = DB_Curve.GetSellPrice(CardRarity.CR_Legendary).ToString();
		this.transform.Find("Miracle/Price").GetComponent<UILabel>().text = DB_Curve.GetSellPrice(CardRarity.CR_Miracle).ToString();
		this.transform.Find("Rare/Price").GetComponent<UILabel>().text = DB_Curve.GetSellPrice(CardRarity.CR_Rare).ToString();
		this.transform.Find("Common/Price").GetComponent<UILabel>().text = DB_Curve.GetSellPrice(CardRarity.CR_Common).ToString();
		
		
		this.m_initialized = true;
		
		this.InvalidateData();
	}
	/// <summary>
	/// Resets only the displayed text to "0" and leaves the counts alone, so callers must zero the
	/// counts themselves, as Clear does.
	/// </summary>
	private void InvalidateData()
	{
		// Skips the label writes when Awake has not run yet, because the label fields would still
		// be null.
		if(this.m_initialized)
		{
			this.m_label_CountLegendary.text = "0";
			this.m_label_SumLegendary.text = "0";
			this.m_label_CountMiracle.text = "0";
			this.m_label_SumMiracle.text = "0";
			this.m_label_CountRare.text = "0";
			this.m_label_SumRare.text = "0";
			this.m_label_CountCommon.text = "0";
			this.m_label_SumCommon.text = "0";
			this.m_label_Total.text = "0";
		}
	}
	/// <summary>
	/// Prices are read again on every call, so each subtotal and the total use the current DB_Curve
	/// prices rather than the prices at the time of earlier additions. For example, if the common
	/// price were 5 and 3 commons were already counted, adding 2 makes the count 5 and the common
	/// sum 25.
	/// </summary>
	public void AddByRarity(CardRarity rarity, int count = 1)
	{
		int pCommon = DB_Curve.GetSellPrice(CardRarity.CR_Common);
		int pRare = DB_Curve.GetSellPrice(CardRarity.CR_Rare);
		int pMiracle = DB_Curve.GetSellPrice(CardRarity.CR_Miracle);
		int pLegendary = DB_Curve.GetSellPrice(CardRarity.CR_Legendary);

		switch(rarity)
		{
		case CardRarity.CR_Common:
			this.m_countCommon += count;
			this.m_label_CountCommon.text = Macro.FormatInt(this.m_countCommon);
			this.m_label_SumCommon.text = Macro.FormatInt(this.m_countCommon * pCommon);
			break;
			
		case CardRarity.CR_Rare:
			this.m_countRare += count;
			this.m_label_CountRare.text = Macro.FormatInt(this.m_countRare);
			this.m_label_SumRare.text = Macro.FormatInt(this.m_countRare * pRare);
			break;
			
		case CardRarity.CR_Miracle:
			this.m_countMiracle += count;
			this.m_label_CountMiracle.text = Macro.FormatInt(this.m_countMiracle);
			this.m_label_SumMiracle.text = Macro.FormatInt(this.m_countMiracle * pMiracle);
			break;
			
		case CardRarity.CR_Legendary:
			this.m_countLegendary += count;
			this.m_label_CountLegendary.text = Macro.FormatInt(this.m_countLegendary);
			this.m_label_SumLegendary.text = Macro.FormatInt(this.m_countLegendary * pLegendary);
			break;
		}
		// The total is rebuilt from all four counts instead of being accumulated. It is rewritten
		// even when the rarity matched no case above, in which case no count changes.
		this.m_label_Total.text = Macro.FormatInt(this.m_countLegendary * pLegendary + this.m_countMiracle * pMiracle + this.m_countRare * pRare + this.m_countCommon * pCommon);
	}

	/// <summary>
	/// Counts are zeroed before InvalidateData, so the labels and the counts agree again.
	/// </summary>
	public void Clear()
	{
		this.m_countCommon = 0;
		this.m_countRare = 0;
		this.m_countMiracle = 0;
		this.m_countLegendary = 0;
		this.InvalidateData();
	}

	/// <summary>
	/// Uses the same formula as the total label, so it matches the displayed total as long as the
	/// prices have not changed since the last AddByRarity.
	/// </summary>
	public int GetTotalSellAmount()
	{
		return this.m_countLegendary * DB_Curve.GetSellPrice(CardRarity.CR_Legendary)
				+ this.m_countMiracle * DB_Curve.GetSellPrice(CardRarity.CR_Miracle)
				+ this.m_countRare * DB_Curve.GetSellPrice(CardRarity.CR_Rare)
				+ this.m_countCommon * DB_Curve.GetSellPrice(CardRarity.CR_Common);
	}
}
