/*
 * Holds the scene objects for one caster's card places and animates which of three rotating places
 * (ground, pile, nether) faces the viewer. Setup must run first: it finds each place at a fixed
 * child path, binds it to the matching data on the Caster, and asks the battle controller whether
 * this caster is shown and whether its hand faces up. The three rotating places share one anchor.
 * RotateTo spins it about the x axis, records the new current place, locks input and queues the
 * caller's callback. The rotation-finished handler unlocks input, enables only the current place
 * and dequeues that callback. The hand flips on its own anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_Caster : MonoBehaviour
{
	private Sprite_Place m_ground;

	private Sprite_Place m_hand;

	private Sprite_Place m_library;

	private Sprite_Place m_nether;

	private Sprite_Place m_pile;

	private Sprite_Place m_void;

	private Sprite_Place m_parallel;

	/// <summary>
	/// The place turned toward the viewer; Setup sets it to ground and RotateTo updates it.
	/// </summary>
	private Sprite_Place m_current;

	private GameObject m_anchor;

	private GameObject m_handAnchor;

	/// <summary>
	/// One entry per RotateTo call, null callbacks included, so each finish handler dequeues the
	/// callback of the rotation that ended, in start order.
	/// </summary>
	private Queue<VoidDelegate> m_onFinishRotate = new Queue<VoidDelegate>();

	/// <summary>
	/// Starts true only for the main player or the main player's target; controls whether the whole
	/// object is active.
	/// </summary>
	public bool m_enable;

	public bool m_handEnable;

	public bool m_gpnEnable;

	public Caster m_caster
	{
		get;
		private set;
	}

	public Sprite_Pool m_poolScript
	{
		get;
		private set;
	}

	public bool m_isFriendly
	{
		get;
		private set;
	}

	public Sprite_Caster()
	{
	}

	public Sprite_Place GetGround()
	{
		return this.m_ground;
	}

	public Sprite_Place GetHand()
	{
		return this.m_hand;
	}

	public Sprite_Place GetLibrary()
	{
		return this.m_library;
	}

	public Sprite_Place GetNether()
	{
		return this.m_nether;
	}

	public Sprite_Place GetParallel()
	{
		return this.m_parallel;
	}

	public Sprite_Place GetPile()
	{
		return this.m_pile;
	}

	/// <summary>
	/// Maps a battle place to its sprite place; any value outside the seven handled cases yields
	/// null.
	/// </summary>
	public Sprite_Place GetPlace(BattlePlace placeID)
	{
		switch (placeID)
		{
			case BattlePlace.BP_Ground:
			{
				return this.m_ground;
			}
			case BattlePlace.BP_Hand:
			{
				return this.m_hand;
			}
			case BattlePlace.BP_Library:
			{
				return this.m_library;
			}
			case BattlePlace.BP_Nether:
			{
				return this.m_nether;
			}
			case BattlePlace.BP_Pile:
			{
				return this.m_pile;
			}
			case BattlePlace.BP_Void:
			{
				return this.m_void;
			}
			case BattlePlace.BP_Parallel:
			{
				return this.m_parallel;
			}
		}
		return null;
	}

	public Sprite_Place GetVoid()
	{
		return this.m_void;
	}

	/// <summary>
	/// Finish handler for rotations that should leave all three rotating places active; only the
	/// current one is enabled, and the input lock taken in RotateTo is released.
	/// </summary>
	private void OnFinishRotate(GameObject go)
	{
		this.m_ground.gameObject.SetActive(true);
		this.m_pile.gameObject.SetActive(true);
		this.m_nether.gameObject.SetActive(true);
		this.m_ground.SetEnable(this.m_current == this.m_ground);
		this.m_pile.SetEnable(this.m_current == this.m_pile);
		this.m_nether.SetEnable(this.m_current == this.m_nether);
		BattleRoot.s_battleRoot.m_inputManager.Unlock(false);
		// Pairs with the Enqueue in RotateTo; a null entry is dequeued and skipped.
		VoidDelegate callback = this.m_onFinishRotate.Dequeue();
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Same as OnFinishRotate but does not reactivate the three place objects, so any that
	/// RollPlace deactivated stay hidden.
	/// </summary>
	private void OnFinishRotateNoEnable(GameObject go)
	{
		this.m_ground.SetEnable(this.m_current == this.m_ground);
		this.m_pile.SetEnable(this.m_current == this.m_pile);
		this.m_nether.SetEnable(this.m_current == this.m_nether);
		BattleRoot.s_battleRoot.m_inputManager.Unlock(false);
		VoidDelegate callback = this.m_onFinishRotate.Dequeue();
		if (callback != null)
		{
			callback();
		}
	}

	public void OnFinishHandRotate(GameObject go)
	{
		this.m_hand.RefreshState();
	}

	/// <summary>
	/// Anchor angles about the x axis: ground sits at 0, nether at 120 and pile at 240, but pile is
	/// taken as -120 when the other end is ground, so that move turns 120 degrees instead of 240.
	/// Example: ground to pile rotates 0 to -120, nether to pile rotates 120 to 240, pile to nether
	/// rotates 240 to 120. Any other place counts as 0.
	/// </summary>
	private void RotateTo(Sprite_Place fromPlace, Sprite_Place toPlace, bool enableAfterRoll, VoidDelegate onFinish = null)
	{
		float fromAngle = 0f;
		if (fromPlace == this.m_pile)
		{
			fromAngle = (toPlace != this.m_ground ? 240f : -120f);
		}
		else if (fromPlace == this.m_nether)
		{
			fromAngle = 120f;
		}
		float toAngle = 0f;
		if (toPlace == this.m_pile)
		{
			toAngle = (fromPlace != this.m_ground ? 240f : -120f);
		}
		else if (toPlace == this.m_nether)
		{
			toAngle = 120f;
		}
		// m_current changes at once, so calls made during the 0.5 second animation already see the
		// destination.
		this.m_current = toPlace;
		// Input stays locked until the matching finish handler calls Unlock.
		BattleRoot.s_battleRoot.m_inputManager.Lock(false);
		this.m_onFinishRotate.Enqueue(onFinish);
		if (!enableAfterRoll)
		{
			Rotate.Begin(this.m_anchor.transform, new Vector3(1f, 0f, 0f), fromAngle, toAngle, 0.5f, Rotate.Method.Damping_Type1, new GameObjectDelegate(this.OnFinishRotateNoEnable));
		}
		else
		{
			Rotate.Begin(this.m_anchor.transform, new Vector3(1f, 0f, 0f), fromAngle, toAngle, 0.5f, Rotate.Method.Damping_Type1, new GameObjectDelegate(this.OnFinishRotate));
		}
	}

	/// <summary>
	/// Rolling out turns from the named place to the next one in the cycle (ground to nether, pile
	/// to ground, nether to pile); rolling in turns from the previous one into it. Only those two
	/// places can be active and the third is hidden first. Any other place ID returns without
	/// rotating, so onFinish is not called.
	/// </summary>
	public void RollPlace(BattlePlace placeID, bool rollIn, bool enableAfterRoll, VoidDelegate onFinish)
	{
		switch (placeID)
		{
			case BattlePlace.BP_Ground:
			{
				this.m_ground.gameObject.SetActive(true);
				this.m_ground.SetEnable(true);
				// When rolling out, this rotation target is set inactive and disabled, so the
				// named place turns toward an empty face.
				this.m_nether.gameObject.SetActive(rollIn);
				this.m_nether.SetEnable(rollIn);
				this.m_pile.gameObject.SetActive(false);
				if (!rollIn)
				{
					this.RotateTo(this.m_ground, this.m_nether, enableAfterRoll, onFinish);
					break;
				}
				else
				{
					this.RotateTo(this.m_pile, this.m_ground, enableAfterRoll, onFinish);
					break;
				}
			}
			case BattlePlace.BP_Pile:
			{
				this.m_pile.gameObject.SetActive(true);
				this.m_pile.SetEnable(true);
				this.m_ground.gameObject.SetActive(rollIn);
				this.m_ground.SetEnable(rollIn);
				this.m_nether.gameObject.SetActive(false);
				if (!rollIn)
				{
					this.RotateTo(this.m_pile, this.m_ground, enableAfterRoll, onFinish);
					break;
				}
				else
				{
					this.RotateTo(this.m_nether, this.m_pile, enableAfterRoll, onFinish);
					break;
				}
			}
			case BattlePlace.BP_Nether:
			{
				this.m_nether.gameObject.SetActive(true);
				this.m_nether.SetEnable(true);
				this.m_pile.gameObject.SetActive(rollIn);
				this.m_pile.SetEnable(rollIn);
				this.m_ground.gameObject.SetActive(false);
				if (!rollIn)
				{
					this.RotateTo(this.m_nether, this.m_pile, enableAfterRoll, onFinish);
					break;
				}
				else
				{
					this.RotateTo(this.m_ground, this.m_nether, enableAfterRoll, onFinish);
					break;
				}
			}
			default:
			{
				return;
			}
		}
	}

	/// <summary>
	/// Each place is found by a fixed path under this transform, so the prefab must keep that
	/// hierarchy for the lookups to succeed.
	/// </summary>
	public void Setup(Caster caster, Sprite_Pool pool)
	{
		this.m_caster = caster;
		this.m_poolScript = pool;
		this.m_ground = this.transform.FindChild("Anchors/GroundAnchor/Ground").GetComponent<Sprite_Place>();
		this.m_hand = this.transform.FindChild("HandAnchor/Hand").GetComponent<Sprite_Place>();
		this.m_library = this.transform.FindChild("Library").GetComponent<Sprite_Place>();
		this.m_nether = this.transform.FindChild("Anchors/NetherAnchor/Nether").GetComponent<Sprite_Place>();
		this.m_pile = this.transform.FindChild("Anchors/PileAnchor/Pile").GetComponent<Sprite_Place>();
		this.m_void = this.transform.FindChild("Void").GetComponent<Sprite_Place>();
		this.m_parallel = this.transform.FindChild("Parallel").GetComponent<Sprite_Place>();
		this.m_anchor = this.transform.FindChild("Anchors").gameObject;
		this.m_handAnchor = this.transform.FindChild("HandAnchor").gameObject;
		BattleController battleController = BattleRoot.s_battleHandler.m_battleController;
		bool isMainPlayer = battleController.IsMainPlayer(this.m_caster);
		bool isMainTarget = battleController.IsMainPlayerTarget(this.m_caster);
		this.m_isFriendly = battleController.IsAlly(caster);
		// Equivalent to isMainPlayer || isMainTarget.
		this.m_enable = (isMainPlayer ? true : isMainTarget);
		this.m_handEnable = isMainPlayer;
		this.m_gpnEnable = true;
		base.gameObject.SetActive(this.m_enable);
		// The main-player branch wins: a caster that is both gets only SetInitailCaster.
		if (isMainPlayer)
		{
			pool.SetCurrentCaster(this);
			BattleRoot.s_battleRoot.SetInitailCaster(this);
		}
		else if (isMainTarget)
		{
			pool.SetCurrentCaster(this);
			BattleRoot.s_battleRoot.SetInitailTarget(this);
		}
		this.m_ground.Setup(this.m_caster.m_ground, this, true);
		this.m_hand.Setup(this.m_caster.m_hand, this, true);
		// Library and void get a null caster script; the last argument is true only for ground and
		// hand.
		this.m_library.Setup(this.m_caster.m_library, null, false);
		this.m_nether.Setup(this.m_caster.m_nether, this, false);
		this.m_pile.Setup(this.m_caster.m_pile, this, false);
		this.m_void.Setup(this.m_caster.m_void, null, false);
		this.m_parallel.Setup(this.m_caster.m_parallel, this, false);
		if (!this.m_handEnable)
		{
			// Quaternion (0,1,0,0) is a half turn about the y axis that turns the hand away;
			// (0,0,0,1) is the identity, facing it forward.
			this.m_handAnchor.transform.localRotation = new Quaternion(0f, 1f, 0f, 0f);
		}
		else
		{
			this.m_handAnchor.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
		}
		this.m_current = this.m_ground;
	}

	/// <summary>
	/// Does nothing when the value is unchanged; otherwise toggles the whole object and refreshes
	/// hand, ground, pile and nether, but not library, void or parallel.
	/// </summary>
	public void SetEnable(bool enable)
	{
		if (this.m_enable != enable)
		{
			this.m_enable = enable;
			base.gameObject.SetActive(enable);
			this.m_hand.RefreshState();
			this.m_ground.RefreshState();
			this.m_pile.RefreshState();
			this.m_nether.RefreshState();
		}
	}

	public void SetGPNEnable(bool enable)
	{
		if (this.m_gpnEnable != enable)
		{
			this.m_gpnEnable = enable;
			this.m_ground.RefreshState();
			this.m_pile.RefreshState();
			this.m_nether.RefreshState();
		}
	}

	/// <summary>
	/// rerotating forces the flip even when the flag already matches. A hidden caster's hand is set
	/// instantly with a y-axis half turn; a shown one is animated about the x axis. Hiding
	/// refreshes the hand after its 0 to 180 turn ends, while showing refreshes it before the -180
	/// to 0 turn starts.
	/// </summary>
	public void SetHandEnable(bool enable, bool rerotating = false)
	{
		if (this.m_handEnable != enable || rerotating)
		{
			this.m_handEnable = enable;
			if (!enable)
			{
				if (!this.m_enable)
				{
					this.m_handAnchor.transform.localRotation = new Quaternion(0f, 1f, 0f, 0f);
					this.m_hand.RefreshState();
				}
				else
				{
					Rotate.Begin(this.m_handAnchor.transform, new Vector3(1f, 0f, 0f), 0f, 180f, 0.5f, Rotate.Method.Damping_Type2, new GameObjectDelegate(this.OnFinishHandRotate));
				}
			}
			else
			{
				this.m_hand.RefreshState();
				if (!this.m_enable)
				{
					this.m_handAnchor.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
				}
				else
				{
					Rotate.Begin(this.m_handAnchor.transform, new Vector3(1f, 0f, 0f), -180f, 0f, 0.5f, Rotate.Method.Damping_Type2, (GameObjectDelegate)null);
				}
			}
		}
	}

	/// <summary>
	/// If ground is already current, onFinish runs at once with no animation or input lock;
	/// otherwise ground is enabled before turning. ActivePile and ActiveNether follow the same
	/// pattern.
	/// </summary>
	public void ActiveGround(VoidDelegate onFinish = null)
	{
		if (this.m_current != this.m_ground)
		{
			this.m_ground.SetEnable(true);
			this.RotateTo(this.m_current, this.m_ground, true, onFinish);
		}
		else if (onFinish != null)
		{
			onFinish();
		}
	}

	public void ActivePile(VoidDelegate onFinish = null)
	{
		if (this.m_current != this.m_pile)
		{
			this.m_pile.SetEnable(true);
			this.RotateTo(this.m_current, this.m_pile, true, onFinish);
		}
		else if (onFinish != null)
		{
			onFinish();
		}
	}

	public void ActiveNether(VoidDelegate onFinish = null)
	{
		if (this.m_current != this.m_nether)
		{
			this.m_nether.SetEnable(true);
			this.RotateTo(this.m_current, this.m_nether, true, onFinish);
		}
		else if (onFinish != null)
		{
			onFinish();
		}
	}
}
