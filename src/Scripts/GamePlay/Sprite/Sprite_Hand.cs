/*
 * Lays out hand cards in a row of m_handCount fixed slots and lets the player drag a card out to
 * play it. A press records the pointer and the card position and attaches a hint particle effect
 * to the card. Dragging moves the card with the pointer; once it is more than 150 units away, the
 * hint shows and a looping sound starts. Releasing within range snaps the card back; releasing
 * beyond it locks input and runs a show animation whose end unlocks input and plays the card.
 */
using UnityEngine;

public class Sprite_Hand : Sprite_Place
{
	private int m_handCount = 5;

	private float m_fixedScale = 0.4266f;

	private Vector2 m_lastPressed;

	private Vector3 m_initLocalPosition;

	private bool m_dragging;

	private bool m_playRange;

	private ParticleSystem m_hintEffect;

	/// <summary>
	/// -1 means no loop sound is playing; any other value is the handle used to stop it.
	/// </summary>
	private int m_soundHandle = -1;

	public Sprite_Hand()
	{
	}

	private void Awake()
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Effect/UI/Cards");
		GameObject effectObject = Object.Instantiate<GameObject>(prefab);
		effectObject.transform.SetParent(base.transform.parent, false);
		effectObject.SetActive(false);
		this.m_hintEffect = effectObject.GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Shifts every card after the removed one back by one slot, animated only when the place is
	/// enabled.
	/// </summary>
	public override void BeforeRemoveChild(Sprite_Card childScript)
	{
		GameObject removedObject = childScript.gameObject;
		bool found = false;
		int index = 0;
		int childCount = base.transform.childCount;
		while (index < childCount)
		{
			Transform child = base.transform.GetChild(index);
			if (found)
			{
				Vector3 position = this.ComputePosition(index - 1);
				if (!this.IsEnable())
				{
					child.transform.localPosition = position;
				}
				else
				{
					TTPosition.Begin(child.gameObject, position, null, false);
				}
			}
			if (removedObject == child.gameObject)
			{
				found = true;
			}
			index++;
		}
	}

	private float SquareDistance(Vector3 v1, Vector3 v2)
	{
		float dx = v1.x - v2.x;
		float dy = v1.y - v2.y;
		return dx * dx + dy * dy;
	}

	/// <summary>
	/// Releases the input lock taken when the released card started its Shower animation.
	/// </summary>
	private void OnEndShow(GameObject go)
	{
		BattleRoot.s_battleRoot.m_inputManager.Unlock(false);
		go.GetComponent<Sprite_Card>().Play();
	}

	/// <summary>
	/// Empty on purpose: slots are already shifted in BeforeRemoveChild.
	/// </summary>
	public override void AfterRemoveChild()
	{
	}

	public override void OnAddChild(Sprite_Card childScript, GameObjectDelegate onFinish)
	{
		base.OnAddChild(childScript, onFinish);
		SoundPlayer.Play("01_Main/Draw", 3);
	}

	public override void OnChildDrag(Sprite_Card cardSprite, Vector2 delta)
	{
		// Drag events are ignored unless drag play is on and the caster is in the Waiting state.
		if (BattleRoot.s_battleRoot.m_enableDragPlay && this.m_casterScript.m_caster.m_state == Caster.State.Waiting)
		{
			this.m_dragging = true;
			// The card follows the pointer's offset since the press, raised to z -5.
			cardSprite.transform.localPosition = this.m_initLocalPosition + Utils.ToVector3(BattleRoot.s_battleRoot.LastEventPosition - this.m_lastPressed, -5f);
			// 22500 is 150 squared, and only x and y are measured.
			if (this.SquareDistance(cardSprite.transform.localPosition, this.m_initLocalPosition) <= 22500f)
			{
				this.m_playRange = false;
				this.m_hintEffect.Stop(true);
				if (this.m_soundHandle > -1)
				{
					SoundPlayer.StopLoopByHandle(this.m_soundHandle);
					this.m_soundHandle = -1;
				}
			}
			else
			{
				// The hint restarts only on entering the range, not on every drag event.
				if (!this.m_playRange)
				{
					this.m_hintEffect.Play(true);
				}
				this.m_playRange = true;
				if (this.m_soundHandle < 0)
				{
					this.m_soundHandle = SoundPlayer.PlayLoop("Effect/Shared/Backup/Prepare");
				}
			}
		}
	}

	public override void OnChildPress(Sprite_Card cardSprite, bool pressed)
	{
		if (!pressed)
		{
			if (this.m_dragging)
			{
				if (!this.m_playRange)
				{
					cardSprite.transform.localPosition = this.m_initLocalPosition;
				}
				else
				{
					BattleRoot.s_battleRoot.m_inputManager.Lock(false);
					// Shower carries the card from where it was released to its starting slot
					// raised by 5, over 0.8 seconds.
					Shower.Begin(cardSprite.transform, cardSprite.transform.localPosition, this.m_initLocalPosition + new Vector3(0f, 0f, -5f), 0.8f, new GameObjectDelegate(this.OnEndShow));
				}
				if (this.m_soundHandle > -1)
				{
					SoundPlayer.StopLoopByHandle(this.m_soundHandle);
					this.m_soundHandle = -1;
				}
				this.m_dragging = false;
				this.m_hintEffect.Stop();
				this.m_hintEffect.gameObject.SetActive(false);
				// The effect is hidden and moved back beside the hand so it no longer follows the
				// card.
				this.m_hintEffect.transform.SetParent(base.transform.parent, false);
			}
		}
		else
		{
			this.m_lastPressed = BattleRoot.s_battleRoot.LastEventPosition;
			this.m_initLocalPosition = cardSprite.transform.localPosition;
			this.m_playRange = false;
			this.m_hintEffect.gameObject.SetActive(true);
			this.m_hintEffect.transform.SetParent(cardSprite.transform, false);
		}
	}

	/// <summary>
	/// Slot i sits at the centre of the i-th of m_handCount equal cells; with width 500, cells are
	/// 100 wide and slot 0 is at x -200.
	/// </summary>
	protected override Vector3 ComputePosition(int index)
	{
		float width = this.m_containWidth;
		float height = this.m_containHeight;
		float step = width / (float)this.m_handCount;
		return new Vector3(width * -0.5f + step * (0.5f + (float)index), 0f, 0f);
	}

	protected override float GetChildScale()
	{
		return this.m_fixedScale;
	}
}
