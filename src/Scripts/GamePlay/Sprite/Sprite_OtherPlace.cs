/*
 * Lays out all of its cards together on every add or reorder, and after a removal it removes every
 * remaining card once more than three children are left.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_OtherPlace : Sprite_Place
{
	public Sprite_OtherPlace()
	{
	}

	public override void AfterRemoveChild()
	{
		if (base.transform.childCount > 3)
		{
			List<Sprite_Card> cards = new List<Sprite_Card>();
			foreach (Transform child in base.transform)
			{
				Sprite_Card card = child.GetComponent<Sprite_Card>();
				if (!(card != null))
				{
					continue;
				}
				cards.Add(card);
			}
			// Cards are gathered into a list first rather than removed while the transform's
			// children are being enumerated.
			foreach (Sprite_Card cardScript in cards)
			{
				BattleRoot.RemoveScript(cardScript.m_card);
			}
		}
	}

	/// <summary>
	/// The requested position is ignored and the card is treated as a plain add.
	/// </summary>
	public override void InsertAndReorderPosition(Sprite_Card cardScript, int param, GameObjectDelegate onFinish)
	{
		this.OnAddChild(cardScript, onFinish);
	}

	public override void ReorderPosition(GameObjectDelegate onFinish)
	{
		this.RefreshPosition(onFinish);
	}
}
