/*
 * Lays out the cards on a ground place as a grid whose rows and card scale shrink as the card
 * count grows, and caches the result in an Arrangement keyed by that count. A new card flies in
 * from 20 units in front, then either moves alone to its slot or triggers a relayout of every
 * card, followed by a spawned effect and a sound. Adding a card after setup first asks the pool to
 * switch to this caster, then turns the ground to the front, keeping the caller's callback in one
 * cache slot.
 */
using UnityEngine;

public class Sprite_Ground : Sprite_Place
{
	public int m_baseRowCount = 8;

	private float m_baseScale = 0.3f;

	private GameObject m_effect;

	private Sprite_Ground.Arrangement m_currentArrangement;

	private VoidDelegate activePlaceOnFinishCache;

	public Sprite_Ground()
	{
	}

	private void Awake()
	{
		this.m_effect = Resources.Load<GameObject>("Prefabs/Effect/UI/FightingEffects01");
	}

	private void ComputeCurrentArrangement()
	{
		// The count includes m_placeHolder slots, so reserved space is laid out as if filled; an
		// unchanged count reuses the cached arrangement.
		int childCount = base.transform.childCount + this.m_placeHolder;
		if (this.m_currentArrangement.m_childCount == childCount)
		{
			return;
		}
		if (childCount == 0)
		{
			this.m_currentArrangement = new Sprite_Ground.Arrangement()
			{
				m_scale = this.m_baseScale,
				m_rowSetup = 1,
				m_actualRow = 1,
				m_actualCol = 0,
				m_childCount = 0
			};
			return;
		}
		// Finds the smallest r with m_baseRowCount*r*r at least the count, then uses r-1 rows if
		// the cards fit in them. With base 8 and 10 cards: r=2, 10 < 16 so one row, 10 columns,
		// factor min(1, 0.8) gives scale 0.24. With 20 cards: r=2, 20 is not below 16 so two rows,
		// 10 columns, factor min(0.5, 0.8) gives scale 0.15.
		int rowSetup = 0;
		int actualRow = 0;
		int row = 1;
		while (true)
		{
			int capacity = this.m_baseRowCount * row * row;
			if (capacity >= childCount)
			{
				rowSetup = row;
				int rowCapacity = this.m_baseRowCount * row;
				actualRow = (childCount < rowCapacity * (row - 1) ? row - 1 : row);
				break;
			}
			else
			{
				row++;
			}
		}
		int actualCol = this.DivideInteger(childCount, actualRow);
		float scaleFactor = Utils.Min<float>(1f / (float)actualRow, (float)this.m_baseRowCount / (float)actualCol);
		this.m_currentArrangement = new Sprite_Ground.Arrangement()
		{
			m_scale = this.m_baseScale * scaleFactor,
			m_rowSetup = rowSetup,
			m_actualRow = actualRow,
			m_actualCol = actualCol,
			m_childCount = childCount
		};
	}

	/// <summary>
	/// Ceiling division for positive y, for example 20 over 2 gives 10 and 21 over 2 gives 11.
	/// </summary>
	private int DivideInteger(int x, int y)
	{
		return (x + y - 1) / y;
	}

	/// <summary>
	/// Mode 1 relays out every card; mode 0 moves only this card to its stored slot at the current
	/// scale. Either way the effect is added under the card and the effect prefab's sound is
	/// played.
	/// </summary>
	private void OnFinishToGround(object data)
	{
		Sprite_Ground.ObjectData objectData = (Sprite_Ground.ObjectData)data;
		if (objectData.m_mode != 0)
		{
			this.RefreshPosition(objectData.m_onFinish, 0.1f);
		}
		else
		{
			this.ToTarget(objectData.m_childScript.gameObject, objectData.m_position, this.GetChildScale(), 0.1f, objectData.m_onFinish);
		}
		UITools.AddGameObject(this.m_effect, objectData.m_childScript.transform);
		this.m_effect.GetComponent<SoundPlayer>().ProcessSound();
	}

	public override void OnAddChild(Sprite_Card childScript, GameObjectDelegate onFinish)
	{
		// Clearing the placeholder before recomputing lets the new card take the reserved slot.
		this.m_placeHolder = 0;
		if (BattleRoot.s_finishSetup)
		{
			this.ActivePlace(null);
		}
		float oldScale = this.m_currentArrangement.m_scale;
		int oldRowSetup = this.m_currentArrangement.m_rowSetup;
		this.ComputeCurrentArrangement();
		childScript.TweenSide(this.IsFrontSide());
		// The new card is the last child, so it takes the last slot index.
		Vector3 position = this.ComputePosition(base.transform.childCount - 1);
		// A full relayout (mode 1) runs when the scale changed or the row setup stayed the same;
		// the card moves alone (mode 0) only when the scale is unchanged and the row setup
		// changed.
		if (!Utils.NearlyEqualTo(oldScale, this.m_currentArrangement.m_scale) || this.m_currentArrangement.m_rowSetup == oldRowSetup)
		{
			ToGround.Begin(childScript.gameObject, position + new Vector3(0f, 0f, -20f), 1f, new ObjectDelegate(this.OnFinishToGround), new Sprite_Ground.ObjectData()
			{
				m_childScript = childScript,
				m_onFinish = onFinish,
				m_mode = 1,
				m_position = position
			});
		}
		else
		{
			GameObject childObject = childScript.gameObject;
			Vector3 startPosition = position + new Vector3(0f, 0f, -20f);
			ObjectDelegate finishDelegate = new ObjectDelegate(this.OnFinishToGround);
			Sprite_Ground.ObjectData objectData = new Sprite_Ground.ObjectData();
			objectData.m_childScript = childScript;
			objectData.m_onFinish = onFinish;
			objectData.m_mode = 0;
			objectData.m_position = position;
			ToGround.Begin(childObject, startPosition, 1f, finishDelegate, objectData);
		}
	}

	/// <summary>
	/// A scale change moves all remaining cards to their new slots; otherwise the base class
	/// handles the removal.
	/// </summary>
	public override void AfterRemoveChild()
	{
		float oldScale = this.m_currentArrangement.m_scale;
		this.ComputeCurrentArrangement();
		if (!Utils.NearlyEqualTo(oldScale, this.m_currentArrangement.m_scale))
		{
			this.RefreshPosition(null);
		}
		else
		{
			base.AfterRemoveChild();
		}
	}

	/// <summary>
	/// While a non-null callback is cached, a second call does not start another switch; its own
	/// callback runs at once instead.
	/// </summary>
	public override void ActivePlace(VoidDelegate onFinish)
	{
		if (this.activePlaceOnFinishCache == null)
		{
			this.activePlaceOnFinishCache = onFinish;
			this.m_casterScript.m_poolScript.SetToCaster(this.m_casterScript, false, false, new VoidDelegate(this.OnFinishSetToCaster));
		}
		else if (onFinish != null)
		{
			Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			onFinish();
		}
	}

	/// <summary>
	/// Runs after the pool has switched to this caster; hands the cached callback to ActiveGround
	/// and frees the slot for the next call.
	/// </summary>
	private void OnFinishSetToCaster()
	{
		this.m_casterScript.ActiveGround(this.activePlaceOnFinishCache);
		this.activePlaceOnFinishCache = null;
	}

	private void QuickToTarget(GameObject go, Vector3 pos, float scale, GameObjectDelegate onFinish)
	{
		if (this.IsEnable())
		{
			go.SetActive(true);
			TTPosition.Begin(go, pos, onFinish, false);
			TTScale.Begin(go, scale, null, false);
			TTRotation.Begin(go, Quaternion.identity, null, false);
		}
		else
		{
			TTPosition.Begin(go, pos, onFinish, true);
			TTScale.Begin(go, scale, null, false);
			TTRotation.Begin(go, Quaternion.identity, null, false);
		}
	}

	/// <summary>
	/// Cards fill columns from top to bottom: index divided by the row count gives the column and
	/// the remainder gives the row, each centred in its cell. When rows were reduced, column width
	/// is width over the actual columns; otherwise it is width over m_baseRowCount*rowSetup.
	/// </summary>
	protected override Vector3 ComputePosition(int index)
	{
		this.ComputeCurrentArrangement();
		float width = this.m_containWidth;
		float height = this.m_containHeight;
		float columnWidth = (this.m_currentArrangement.m_rowSetup != this.m_currentArrangement.m_actualRow ? width / (float)this.m_currentArrangement.m_actualCol : width / (float)(this.m_baseRowCount * this.m_currentArrangement.m_rowSetup));
		float rowHeight = height / (float)this.m_currentArrangement.m_actualRow;
		int column = index / this.m_currentArrangement.m_actualRow;
		int row = index % this.m_currentArrangement.m_actualRow;
		return new Vector3(width * -0.5f + columnWidth * (0.5f + (float)column), height * 0.5f - rowHeight * (0.5f + (float)row), 0f);
	}

	protected override float GetChildScale()
	{
		return this.m_currentArrangement.m_scale;
	}

	/// <summary>
	/// Reserved slots are cleared before the base class inserts the card.
	/// </summary>
	public override void InsertAndReorderPosition(Sprite_Card cardScript, int param, GameObjectDelegate onFinish)
	{
		this.m_placeHolder = 0;
		base.InsertAndReorderPosition(cardScript, param, onFinish);
	}

	private class ObjectData
	{
		public Sprite_Card m_childScript;

		public GameObjectDelegate m_onFinish;

		public int m_mode;

		public Vector3 m_position;

		public ObjectData()
		{
		}
	}

	/// <summary>
	/// The default value already has count 0, so laying out an empty place keeps this zero default,
	/// scale included, instead of the m_baseScale entry.
	/// </summary>
	private struct Arrangement
	{
		public float m_scale;

		public int m_rowSetup;

		public int m_actualRow;

		public int m_actualCol;

		public int m_childCount;
	}
}
