/*
 * Presents the battle's turn flow on the UI board and, once the battle ends, commits the result
 * and builds the reward data before switching scenes. Battle events registered in Start arrive at
 * four-argument handlers that filter them and queue a SilenctEventParam through AddEvent. The
 * one-argument overload of the same name then does the visual work. Many handlers also call
 * BattleRoot.Reclaim, and the queued step's tween, shuffle, dialog or reset callback ends with
 * BattleRoot.GiveBack. The m_locking flag tracks the turn-level input lock across begin-turn,
 * end-turn and recovery, while m_response carries the revive answer between OnBringAlive and its
 * dialog callback. Awake must find the board children before any handler runs, since the display
 * steps use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProgressManager : SilentBehaviour
{
	/// <summary>
	/// Input is locked and unlocked in two separate pairs. Lock(false)/Unlock(false) spans a human
	/// caster's turn and is guarded by m_locking. Lock(true)/Unlock(true) spans the processing of a
	/// card owned by a non-AI caster.
	/// </summary>
	public InputManager m_inputManager;

	/// <summary>
	/// Copied under the scene's /Effect object when the player's team does not win.
	/// </summary>
	public GameObject m_loseObj;
	/// <summary>
	/// Optional; deactivated at battle end only if it is set.
	/// </summary>
	public GameObject m_disableObj;

	BattleController m_battleCtrl;
	/// <summary>
	/// Board children looked up once in Awake. The turn banner uses mask, on-turn, his-turn, attack
	/// and target, and m_message holds the phase text.
	/// </summary>
	Transform m_mask;
	Transform m_hisTurn;
	Transform m_target;
	Transform m_onTurn;
	Transform m_attack;
	Transform m_message;

	/// <summary>
	/// True while the turn-level lock from Lock(false) is held. Start sets it, BeginCasterTurn
	/// clears it only for a non-AI caster, and OnEndTurn sets it again, so an AI turn leaves the
	/// lock in place and neither call is repeated.
	/// </summary>
	bool m_locking;
	/// <summary>
	/// A field rather than a local so OnConfirmBringAlive can change it to R_CONFIRMED after
	/// OnBringAlive has set R_OK. OnBringAlive returns whatever it holds at the moment it returns.
	/// </summary>
	Response m_response;

	void Awake()
	{
		m_mask = transform.Find( "Board/Mask" );
		m_hisTurn = transform.Find( "Board/HisTurn" );
		m_target = transform.Find( "Board/Target" );
		m_onTurn = transform.Find( "Board/OnTurn" );
		m_attack = transform.Find( "Board/Attack" );
		m_message = transform.Find( "Board/Message" );
	}

	// Use this for initialization
	void Start()
	{
		// Handlers with the silent signature are bound to this behaviour. The revive check uses
		// RegisterEvent on the battle object because it must return a Response.
		BattleHandler battleHandler = BattleRoot.s_battleHandler;
		m_battleCtrl = battleHandler.m_battleController;
		battleHandler.RegisterSilentEvent( BattleEventType.BE_PreBeginTurn, this, OnBeginTurn );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_PostBeginTurn, this, AfterBeginTurn );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_PostCreatureAttack, this, AfterCreatureAttack );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_PreEndTurn, this, OnEndTurn );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_BeforeChangePlace, this, BeforePlaceChanged );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_PostChangePlace, this, OnPlaceChanged );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_BeginProcess, this, OnBeginProcess );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_EndProcess, this, OnEndProcess );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_Place_OnShuffle, this, OnPlaceShuffle );
		battleHandler.RegisterSilentEvent( BattleEventType.BE_PostDead, this, OnCasterDead );
		battleHandler.RegisterEvent( BattleEventType.BE_Caster_PreBringAlive, battleHandler.m_battle, OnBringAlive );
		battleHandler.RegisterBattleEndEventHandler( OnEndBattle );
		battleHandler.RegisterBattleDestroyEventHandler( OnDestroyBattle );
		battleHandler.RegisterBattleFinishRecoveringHandler( OnFinishRecover );

		// Input starts locked with m_locking true, so the first human turn's BeginCasterTurn
		// performs the matching unlock.
		m_inputManager.Lock( false );
		m_locking = true;
	}

	void OnBeginTurn( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		// A dead caster's turn queues nothing and calls no Reclaim, so no GiveBack is owed for it.
		if( ( ( Caster )invoker ).m_dead ) return;

		AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnBeginTurn ) );
		// Paired with the GiveBack that FinishPlayingAndGiveBack issues when the on-turn banner
		// finishes its reverse tween.
		BattleRoot.Reclaim( this );
	}

	void OnBeginTurn( SilenctEventParam eventParam )
	{
		var curtCaster = ( Caster )eventParam.m_invoker;
		var otherCaster = m_battleCtrl.GetTarget( curtCaster );

		// The label is chosen by the current caster's relation to the main player, checked in this
		// order: the main player, the main player's target, an ally, otherwise an enemy.
		var lbOnTurn = m_onTurn.Find( "Label" ).GetComponent<UILabel>();
		if( m_battleCtrl.IsMainPlayer( curtCaster ) )
		{
			lbOnTurn.text = "你的回合";
		}
		else if( m_battleCtrl.IsMainPlayerTarget( curtCaster ) )
		{
			lbOnTurn.text = "目標回合";
		}
		else if( m_battleCtrl.IsAlly( curtCaster ) )
		{
			lbOnTurn.text = "友方回合";
		}
		else
		{
			lbOnTurn.text = "敵方回合";
		}

		// Portraits and names of the caster taking the turn and of the opponent that GetTarget
		// returns for it.
		m_hisTurn.Find( "Portrait" ).GetComponent<UISprite>().spriteName = curtCaster.m_casterData.m_fixData.m_portrait;
		m_hisTurn.Find( "Name" ).GetComponent<UILabel>().text = curtCaster.m_casterData.m_fixData.m_name;
		m_target.Find( "Portrait" ).GetComponent<UISprite>().spriteName = otherCaster.m_casterData.m_fixData.m_portrait;
		m_target.Find( "Name" ).GetComponent<UILabel>().text = otherCaster.m_casterData.m_fixData.m_name;

		// Mask and on-turn appear now; his-turn, attack and target each follow 0.1 s apart, and
		// Continue reverses all five 0.6 s after target, about 0.9 s in total.
		UITools.ActiveAndPlayAllTweener( m_mask.gameObject );
		UITools.ActiveAndPlayAllTweener( m_onTurn.gameObject );
		SoundPlayer.Play( "01_Main/ChangeTurn" );
		StartCoroutine( WaitForSecondAndDo( 0.1f, ShowHisTurn ) );
		// The view resets to the caster immediately, running alongside the banner rather than
		// after it.
		BattleRoot.s_battleRoot.ResetToCaster( curtCaster );
	}

	void ShowHisTurn()
	{
		UITools.ActiveAndPlayAllTweener( m_hisTurn.gameObject );
		StartCoroutine( WaitForSecondAndDo( 0.1f, ShowAttack ) );
	}

	void ShowAttack()
	{
		UITools.ActiveAndPlayAllTweener( m_attack.gameObject );
		StartCoroutine( WaitForSecondAndDo( 0.1f, ShowTarget ) );
	}

	void ShowTarget()
	{
		UITools.ActiveAndPlayAllTweener( m_target.gameObject );
		StartCoroutine( WaitForSecondAndDo( 0.6f, Continue ) );
	}

	void Continue()
	{
		// Reversed tweeners deactivate their objects in FinishPlaying. Only the on-turn object's
		// callback also gives back, closing the Reclaim made in OnBeginTurn.
		UITools.PlayAllTweener( m_mask.gameObject, false, this, "FinishPlaying", true );
		UITools.PlayAllTweener( m_onTurn.gameObject, false, this, "FinishPlayingAndGiveBack", true );
		UITools.PlayAllTweener( m_hisTurn.gameObject, false, this, "FinishPlaying", true );
		UITools.PlayAllTweener( m_target.gameObject, false, this, "FinishPlaying", true );
		UITools.PlayAllTweener( m_attack.gameObject, false, this, "FinishPlaying", true );
	}

	void AfterBeginTurn( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		if( ( ( Caster )invoker ).m_dead ) return;

		AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, AfterBeginTurn ) );
		// Closed by the GiveBack that HideMessage's tween callback issues when the phase message
		// fades out.
		BattleRoot.Reclaim( this );
	}

	void AfterBeginTurn( SilenctEventParam eventParam )
	{
		ShowMessage( "生物攻擊階段" );

		var curtCaster = ( Caster )eventParam.m_invoker;
	}

	void AfterCreatureAttack( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		if (((Caster)invoker).m_dead ) return;

		AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, AfterCreatureAttack));
		BattleRoot.Reclaim( this );
	}

	void AfterCreatureAttack( SilenctEventParam eventParam )
	{
		ShowMessage( "出牌階段" );

		var curtCaster = ( Caster )eventParam.m_invoker;
		// Marks source and target, lights the hand and, for a human caster, releases the turn
		// lock.
		BeginCasterTurn( curtCaster );
	}

	void BeginCasterTurn( Caster caster )
	{
		// The caster is marked as source and its GetTarget opponent as target; OnEndTurn removes
		// both marks.
		BattleRoot.GetCasterInfo( caster ).SetSource();
		BattleRoot.GetCasterInfo( BattleRoot.s_battleHandler.m_battleController.GetTarget( caster ) ).SetTarget();

		// Every card in the hand glows during the caster's turn, and OnEndTurn turns them all off.
		foreach( var c in caster.m_hand.m_cards )
		{
			var card = BattleRoot.GetScript( c );
			card.SetGlow( true );
		}
		
		// Unlocks only when the lock is held and the caster is not AI. For example, an AI caster's
		// turn leaves m_locking true, so the next human turn performs the unlock.
		if( m_locking && !caster.m_isAI )
		{
			m_inputManager.Unlock( false );
			m_locking = false;
		}
	}

	void OnEndTurn( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		if( ( ( Caster )invoker ).m_dead ) return;

		AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnEndTurn ) );
		BattleRoot.Reclaim( this );
	}

	void OnEndTurn( SilenctEventParam eventParam )
	{
		// The message's fade ends with a GiveBack from HideMessage, matching the Reclaim in the
		// four-argument OnEndTurn.
		ShowMessage( "無可使用的咒語 - [ffef00]回合結束[ffffff]" );
		m_inputManager.UnexposeAllObjects();

		var curtCaster = ( Caster )eventParam.m_invoker;
		BattleRoot.GetCasterInfo( curtCaster ).RemoveSource();
		BattleRoot.GetCasterInfo( BattleRoot.s_battleHandler.m_battleController.GetTarget( curtCaster ) ).RemoveTarget();

		foreach( var c in curtCaster.m_hand.m_cards )
		{
			var card = BattleRoot.GetScript( c );
			card.SetGlow( false );
		}

		// Skipped when input is still locked, as after an AI turn where BeginCasterTurn never
		// unlocked.
		if( !m_locking )
		{
			m_inputManager.Lock( false );
			m_locking = true;
		}
	}

	void BeforePlaceChanged( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		var placeChangeDesc = ( BattleEventDesc_PlaceChange )eventDesc;
		if( invoker is Card )
		{
			var card = ( Card )invoker;
			// Only an enemy caster's trap card moving onto Ground from anywhere but Hand is
			// marked. No Reclaim is made here, so the queued step owes no GiveBack.
			if( card.GetProperty().m_type == CardType.CT_Trap &&
				BattleRoot.s_battleHandler.m_battleController.IsEnemy( card.GetCaster() ) &&
				!( placeChangeDesc.m_origPlace is Hand ) && placeChangeDesc.m_finalPlace is Ground )
			{
				AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, BeforePlaceChanged ) );
			}
		}
	}

	void BeforePlaceChanged( SilenctEventParam eventParam )
	{
		var card = ( Card )eventParam.m_invoker;
		// Sets the trap mark and registers a post-move handler keyed to this card, so
		// OnTrapPlaceChanged can clear the mark once the card leaves Ground.
		BattleRoot.GetScript( card ).SetTrap();
		var postChangePlace = new SilentEventHandler( OnTrapPlaceChanged );
		BattleRoot.s_battleHandler.RegisterSilentEvent( BattleEventType.BE_PostChangePlace, this, postChangePlace, card );
	}

	void OnPlaceChanged( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		var placeChangeDesc = ( BattleEventDesc_PlaceChange )eventDesc;
		if( invoker is Card )
		{
			// Only moves into or out of Hand matter. A Hand-to-Hand move passes this filter but
			// changes no glow in the queued step.
			if( placeChangeDesc.m_origPlace is Hand ||
				placeChangeDesc.m_finalPlace is Hand )
			{
				AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnPlaceChanged ) );
			}
		}
	}

	void OnPlaceChanged( SilenctEventParam eventParam )
	{
		var eventDesc = ( BattleEventDesc_PlaceChange )eventParam.m_eventDesc;
		var card = ( Card )eventParam.m_invoker;
		// A dead caster's cards keep whatever glow they already have.
		if( !card.GetCaster().m_dead )
		{
			if( eventDesc.m_origPlace is Hand &&
				!( eventDesc.m_finalPlace is Hand ) )
			{
				BattleRoot.GetScript( card ).SetGlow( false );
			}
			else if( !( eventDesc.m_origPlace is Hand ) &&
				eventDesc.m_finalPlace is Hand )
			{
				BattleRoot.GetScript( card ).SetGlow( true );
			}
		}
	}

	void OnBeginProcess( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		// The first queued step checks for an enemy trap; the second depends on the owner.
		AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnBeginProcess ) );

		var card = ( Card )invoker;
		// A human owner's card locks input until OnEndProcess unlocks it. An AI owner's card is
		// shown in a short animation, and its Reclaim is closed by OnEndShow.
		if( !card.GetOwner().m_isAI )
		{
			AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnBeginProcess_Others ) );
		}
		else
		{
			AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnBeginProcess_AI ) );
			BattleRoot.Reclaim( this );
		}
	}

	void OnBeginProcess( SilenctEventParam eventParam )
	{
		var card = ( Card )eventParam.m_invoker;
		// An enemy trap that is castable and affordable (CalcCost no more than the caster's mana)
		// gets the trap mark and the same per-card post-move handler as in BeforePlaceChanged.
		if( card.GetProperty().m_type == CardType.CT_Trap &&
			BattleRoot.s_battleHandler.m_battleController.IsEnemy( card.GetCaster() ) &&
			card.IsCastable() && card.CalcCost() <= card.GetCaster().m_mana )
		{
			BattleRoot.GetScript( card ).SetTrap();
			var postChangePlace = new SilentEventHandler( OnTrapPlaceChanged );
			BattleRoot.s_battleHandler.RegisterSilentEvent( BattleEventType.BE_PostChangePlace, this, postChangePlace, card );
		}
	}

	void OnTrapPlaceChanged( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		// Registered per card, so it is queued on every later place change of that card until it
		// is unregistered.
		AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnTrapPlaceChanged ) );
	}

	void OnTrapPlaceChanged( SilenctEventParam eventParam )
	{
		var card = ( Card )eventParam.m_invoker;
		var placeChangeDesc = ( BattleEventDesc_PlaceChange )eventParam.m_eventDesc;
		// Any final place other than Ground clears the mark and unregisters this card's handler; a
		// move that ends on Ground keeps both.
		if( placeChangeDesc.m_finalPlace.m_placeID != PlaceID.PID_GROUND )
		{
			BattleRoot.GetScript( card ).CancelTrap();
			BattleRoot.s_battleHandler.UnregisterSilentEvent( BattleEventType.BE_PostChangePlace, this, card );
		}
	}

	void OnBeginProcess_AI( SilenctEventParam eventParam )
	{
		var card = ( Card )eventParam.m_invoker;
		var script = BattleRoot.GetScript( card );
		// Flips the card, then moves it 5 units toward negative z from its local position over 0.8
		// s; OnEndShow gives back when the move ends.
		script.TweenSide( true );
		var oriSiblingIndex = script.transform.localPosition;
		Shower.Begin( script.transform, oriSiblingIndex, oriSiblingIndex + new Vector3( 0.0f, 0.0f, -5.0f ), 0.8f, OnEndShow );
	}

	void OnBeginProcess_Others( SilenctEventParam eventParam )
	{
		m_inputManager.Lock( true );
	}

	void OnEndShow( GameObject go )
	{
		BattleRoot.GiveBack( this );
	}

	void OnEndProcess( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		var card = ( Card )invoker;
		// Unlock(true) is queued only for a non-AI owner, matching the Lock(true) in
		// OnBeginProcess_Others. The glow refresh is queued for every processed card.
		if( !card.GetOwner().m_isAI )
		{
			AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnEndProcess ) );
		}
		AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnEndProcess_UpdateGlow ) );
	}

	void OnEndProcess( SilenctEventParam eventParam )
	{
		m_inputManager.Unlock( true );
	}

	void OnPlaceShuffle( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		// Only shuffles of Ground, Pile or Nether are reordered on screen, and only those take a
		// Reclaim, which OnFinishShuffle closes.
		if( invoker is Ground || invoker is Pile || invoker is Nether )
		{
			AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnPlaceShuffle ) );
			BattleRoot.Reclaim( this );
		}
	}

	void OnPlaceShuffle( SilenctEventParam eventParam )
	{
		var script = BattleRoot.GetScript( ( Place )eventParam.m_invoker );
		script.ReorderPosition( OnFinishShuffle );
	}

	void OnFinishShuffle( GameObject go )
	{
		BattleRoot.GiveBack( this );
	}

	void OnCasterDead( BattleObject invoker, BattleEventDesc eventDesc, Response response, object data )
	{
		if( invoker is Caster )
		{
			AddEvent( new SilenctEventParam( invoker, eventDesc, response, data, OnCasterDead ) );
			BattleRoot.Reclaim( this );
		}
	}

	void OnCasterDead( SilenctEventParam eventParam )
	{
		var caster = ( Caster )eventParam.m_invoker;
		// Tries to switch the team display to the next living caster. Every path ends in one
		// GiveBack: after the reset finishes, or at once when the team is empty, no caster is
		// alive, or the team has no script.
		if( caster.m_team.m_casters.Count > 0 )
		{
			var nextCaster = BattleRoot.s_battleHandler.m_battleController.FindNextAliveCaster( caster );
			if( nextCaster != null )
			{
				var script = BattleRoot.GetScript( nextCaster.m_team );
				if( script != null )
				{
					script.SetToCasterNoEnable( nextCaster, OnFinishReset );
					return;
				}
			}
		}

		BattleRoot.GiveBack( this );
	}

	Response OnBringAlive( BattleObject invoker, BattleEventDesc eventDesc, object data )
	{
		m_response = Response.R_OK;

		// A prompt is queued and Reclaim made only while the battle is playing and only for a
		// caster on the player team; any other case returns R_OK at once.
		if( BattleRoot.s_battleHandler.m_battleState == BattleHandler.BattleState.BS_PLAYING )
		{
			if( invoker is Caster && ( ( Caster )invoker ).m_team.m_teamID == TeamID.TID_PLAYER )
			{
				AddEvent( new NonSilenctEventParam( invoker, eventDesc, data, OnBringAlive ) );
				BattleRoot.Reclaim( this );
			}
		}

		return m_response;
	}

	void OnBringAlive( NonSilenctEventParam eventParam )
	{
		// Shows the revive count held by the battle handler and passes the dialog's answer to
		// OnConfirmBringAlive.
		MessageDialog.ShowBattle( "您是否要復活？\n每次復活將累積[stone]1，\n並於戰鬥勝利後進行扣除。\n\n目前累積數量[stone]" + BattleRoot.s_battleHandler.m_recurrectCount, OnConfirmBringAlive, eventParam );
	}

	void OnConfirmBringAlive( bool val, object data )
	{
		// Declining leaves m_response at R_OK; either answer gives back.
		if( val )
		{
			m_response = Response.R_CONFIRMED;
		}

		BattleRoot.GiveBack( this );
	}

	void OnFinishReset()
	{
		BattleRoot.GiveBack( this );
	}
	
	void OnEndProcess_UpdateGlow( SilenctEventParam eventParam )
	{
		var card = ( Card )eventParam.m_invoker;
		var caster = card.GetCaster();
		// Relights every card in the hand of the played card's caster once each card's processing
		// ends.
		foreach( var c in caster.m_hand.m_cards )
		{
			var script = BattleRoot.GetScript( c );
			script.SetGlow( true );
		}
	}

	void FinishPlaying( UITweener tw )
	{
		// Only a reverse play hides the object, so a forward play that completes with this
		// callback leaves it visible.
		if( tw.direction == AnimationOrTween.Direction.Reverse )
		{
			tw.gameObject.SetActive( false );
		}
	}

	void FinishPlayingAndGiveBack( UITweener tw )
	{
		if( tw.direction == AnimationOrTween.Direction.Reverse )
		{
			tw.gameObject.SetActive( false );
		}

		// Gives back on every completion, whatever the direction.
		BattleRoot.GiveBack( this );
	}

	public void ShowMessage( string text )
	{
		m_message.Find( "Label" ).GetComponent<UILabel>().text = text;
		UITools.ActiveAndPlayAllTweener( m_message.gameObject );

		// After 0.6 s the message reverses and HideMessage's callback gives back, so each
		// ShowMessage call ends in a GiveBack.
		StartCoroutine( WaitForSecondAndDo( 0.6f, HideMessage ) );
	}

	public void HideMessage()
	{
		UITools.PlayAllTweener( m_message.gameObject, false, this, "FinishPlayingAndGiveBack", true );
	}

	/// <summary>
	/// Unlike ShowMessage, no timer hides this message, and HidePermanentMessage uses
	/// FinishPlaying, so this pair never gives back.
	/// </summary>
	public void ShowPermanentMessage(string text)
	{
		m_message.Find("Label").GetComponent<UILabel>().text = text;
		UITools.ActiveAndPlayAllTweener(m_message.gameObject);
	}

	public void HidePermanentMessage(string text)
	{
		// The passed text replaces the label while the message fades out.
		m_message.Find("Label").GetComponent<UILabel>().text = text;
		UITools.PlayAllTweener(m_message.gameObject, false, this, "FinishPlaying", true);
	}

	void OnEndBattle( Team winnerTeam )
	{
		// The winning team travels as the invoker of the queued param.
		AddEvent( new SilenctEventParam( winnerTeam, null, Response.R_OK, null, OnEndBattle ) );
	}

	void OnEndBattle( SilenctEventParam param )
	{
		var winnerTeam = ( Team )param.m_invoker;
		// Input stays locked after the battle ends until OnToDoCommitting unlocks it before
		// committing.
		m_inputManager.Lock( false );
		if( winnerTeam.m_teamID == TeamID.TID_PLAYER )
		{
			PlayEndAnimation( true );
		}
		else
		{
			PlayEndAnimation( false );
		}

		if (m_disableObj != null)
		{
			m_disableObj.SetActive(false);
		}
	}

	void PlayEndAnimation( bool win )
	{
		// DoCommitting reads the stored result to choose between rewards, rank changes or leaving.
		MainGameRoot.s_battleResult = win;
		if( win )
		{
			// Victory is loaded as a prefab under this board; defeat copies m_loseObj under the
			// scene's /Effect root object.
			UITools.AddGameObject( "Prefabs/Battle/Victory", transform );
			SoundPlayer.Play( "win" );
		}
		else
		{	
			GameObject sObj = m_loseObj;
			UITools.AddGameObject( sObj, GameObject.Find( "/Effect" ).transform );
		}

		// Restores normal game speed before the result music plays.
		Time.timeScale = 1.0f;
		MusicManager.s_this.PlayByName( win ? "CombatVictory01" : "CombatLose01", 0.5f );
	}

	void OnDestroyBattle()
	{
		AddEvent( new SilenctEventParam( null, null, Response.R_OK, null, OnDestroyBattle ) );
	}

	void OnDestroyBattle( SilenctEventParam param )
	{
		Time.timeScale = 1.0f;
		// The end panel appears 1.5 s later, in ToEndBattle.
		StartCoroutine( WaitForSecondAndDo( 1.5f, ToEndBattle ) );
	}

	void OnFinishRecover( int index )
	{
		AddEvent( new SilenctEventParam( null, null, Response.R_OK, null, OnFinishRecover ) );
		BattleRoot.Reclaim( this );
	}

	void OnFinishRecover( SilenctEventParam param )
	{
		// After recovery, the active caster's turn state is rebuilt: marks, hand glow and, for a
		// human caster holding the lock, input. GiveBack comes once ResetToCaster reports it has
		// finished.
		var curtCaster = BattleRoot.s_battleHandler.m_battleController.GetActiveCaster();
		BeginCasterTurn( curtCaster );
		BattleRoot.s_battleRoot.ResetToCaster( curtCaster, OnFinishSetToCaster );
	}

	void OnFinishSetToCaster()
	{
		BattleRoot.GiveBack( this );
	}

	void ToEndBattle()
	{
		transform.Find( "Board/End" ).gameObject.SetActive( true );
		// A click on the end panel's mask starts committing the result.
		transform.Find( "Board/End/Mask" ).GetComponent<UIEventListener>().onClick = OnToDoCommitting;
	}

	void OnToDoCommitting( GameObject go )
	{
		m_inputManager.Unlock( false );
		BattleRoot.ClearBattleSteps();
		DoCommitting();
	}

	void DoCommitting()
	{
		// Timestamp prefix for the progress log built up below.
		var currentTime = string.Concat("[", System.DateTime.Now.ToString(), "] ");
		GameData gameData = MainGameRoot.s_gameData;
		// A non-null module ends here without a server commit. On a win, the module parameter is
		// recorded as a tutorial flag on the server and in the saved settings; then rewards are
		// cleared and a scene is loaded.
		if(gameData.m_module!=null)
		{
			if(MainGameRoot.s_battleResult)
			{
				ServerFactory.GetServer().RegisterTutorial(MainGameRoot.s_playerGuid,gameData.m_moduleParam);
				MainGameRoot.s_playerData.SetFlag((PlayerData.Flags)gameData.m_moduleParam);
				MainGameRoot.s_playerSettings.m_tutorialFlag = MainGameRoot.s_playerData.GetTutorialFlag();
				MainGameRoot.SavePlayerSettings();
			}

			MainGameRoot.ClearRewardData();

			//If player is guest then restart game.
			if( MainGameRoot.s_playerData.PlayerID != 0 )
			{
				MainGameRoot.LoadScene( @"Main" );
			}
			else
			{
				MainGameRoot.LoadScene( "Tutorial" );
			}
			return;
		}
		else if( ServerFactory.GetServer().CommitBattleResult( MainGameRoot.s_playerGuid, gameData, MainGameRoot.s_battleResult ) )
		{
			// Reached only when the server accepted the commit. A rank fight always ends in
			// BattleReward, a won ordinary stage builds general rewards, and a lost ordinary stage
			// falls through to OnQuitBattle.
			var stageData = DB_Level.s_stageDataMap[ gameData.m_stageID ];
			if( stageData.m_rankFight )
			{
				var data = new RankRewardData();
				var playerData = MainGameRoot.s_playerData;
				CharacterPackData targetData = null;
				var mySlotType = gameData.GetMainPlayerSlotData().m_slotType;
				// The opponent is the first slot that has the PvP flag, lacks the FIX flag, and
				// differs from the main player's slot type in the 0x10 bit. If none is found, no
				// rank data is stored, but the reward scene still loads.
				foreach( var slotData in gameData.m_slotDataList )
				{
					if( ( slotData.m_slotType & CasterSlotType.CST_PvP ) != 0 &&
						( slotData.m_slotType & CasterSlotType.CST_FIX ) == 0 &&
						( ( int )slotData.m_slotType & 0x10 ) != ( ( int )mySlotType & 0x10 ) )
					{
						targetData = slotData.m_pvpData;
						break;
					}
				}

				if( targetData != null )
				{
					data.m_accExp = playerData.CurrentExp;
					data.m_accLevel = (short)playerData.Level;
					data.m_charExp = playerData.CurrentCharacterIDData.CurrentExp;
					data.m_charLevel = playerData.CurrentCharacterIDData.Level;
					data.m_charRank = playerData.m_pvpData.m_score;
					data.m_targetRank = targetData.m_pvpData.m_score;
					data.m_win = playerData.m_pvpData.m_seasonWin;
					data.m_lose = playerData.m_pvpData.m_seasonLose;
					data.m_targetID = targetData.m_characterData.ID;
					data.m_targetName = targetData.m_characterData.Nickname;
					int rankIncrement, rankDecrement;
					// GetRankScore takes the winner's score first. A win adds rankIncrement from
					// (mine, theirs), and a loss subtracts rankDecrement from (theirs, mine).
					if( MainGameRoot.s_battleResult )
					{
						DB_Curve.GetRankScore( playerData.m_pvpData.m_score, targetData.m_pvpData.m_score, out rankIncrement, out rankDecrement );
						playerData.m_pvpData.m_score += rankIncrement;
						playerData.m_pvpData.Win( true );
					}
					else
					{
						DB_Curve.GetRankScore( targetData.m_pvpData.m_score, playerData.m_pvpData.m_score, out rankIncrement, out rankDecrement );
						playerData.m_pvpData.m_score -= rankDecrement;
						playerData.m_pvpData.Lose();
					}
					// Gains are signed for each side. For example, with increment 20 and decrement
					// 15, a win records +20 for the player and -15 for the target, while a loss
					// records -15 and +20.
					data.m_charRankGain = MainGameRoot.s_battleResult ? rankIncrement : -rankDecrement;
					data.m_targetRankGain = MainGameRoot.s_battleResult ? -rankDecrement : rankIncrement;
					// Experience uses the lower of the two levels, capped at 200. For example,
					// levels 250 and 180 give 180, and levels 220 and 230 give 200.
					var battleLvl = Math.Min( Math.Min( playerData.Level, targetData.m_level ), 200 );
					var expPerRun = DB_Curve.GetExpPerRun( battleLvl );
					var rankFightExpMul = DB_Curve.GetRankFightExpMultiplier( MainGameRoot.s_battleResult );
					var expGain = ( int )Utils.RoundToInt( expPerRun * rankFightExpMul );
					data.m_expGain = expGain;
					MainGameRoot.SetRewardData( data );
					playerData.CompleteStage( stageData );
				}

				Debug.Log( "Load reward level" );
				MainGameRoot.LoadScene( "BattleReward" );

				return;
			}

			if( MainGameRoot.s_battleResult )
			{
				var data = new GeneralRewardData();
				var playerData = MainGameRoot.s_playerData;
				Func<uint, bool> hasBonus = playerData.HasBonus;
				// The regular and first-clear loot rolls below share this one MyRandom built from
				// the game data's seed, with the regular table rolled first.
				var rng = new MyRandom( gameData.m_seed );

				int goldGain = stageData.GetGoldGain();
				int expGain = stageData.GetExperienceGain();

				int bonusGold = 0;
				int bonusExp = 0;

				// Each slot whose player has a friend bonus adds GetFriendBonus gold and marks
				// that friend used now, in UTC. Each reinforcing slot of another player adds
				// floor(base exp × reinforce bonus). For example, base 100 with bonus 0.25 and two
				// reinforcers gives 50 bonus and 150 total.
				foreach (SlotData slotData in gameData.m_slotDataList)
				{
					if( hasBonus( slotData.m_playerID ) )
					{
						bonusGold += DB_Curve.GetFriendBonus();
						playerData.UseFriendWithBonus( slotData.m_playerID, DateTime.UtcNow );
					}

					if( slotData.m_playerID != playerData.PlayerID && ( slotData.m_otherFlags & SlotData.OtherFlags.Reinforce ) != 0 )
					{
						bonusExp += Utils.FloorToInt( expGain * DB_Curve.GetReinforceExpBonus() );
					}
				}

				// caculate rewards
				goldGain += bonusGold;
				expGain += bonusExp;

				BattleReward battleRewardClass = new BattleReward();
				battleRewardClass.m_jewelryList = stageData.m_lootTable.RollJewelry( rng );
				battleRewardClass.m_cardList = stageData.m_lootTable.RollCard( rng );
				battleRewardClass.m_expGain = expGain;
				battleRewardClass.m_goldGain = goldGain;
				battleRewardClass.m_stoneGain = stageData.GetDiamondGain();
				battleRewardClass.m_coinGain = stageData.GetCoinGain();

				//store values for later use, statistic...
				data.m_accExp = playerData.CurrentExp;
				// Taken before any reward is applied below, so these are the values from before
				// the battle's gains.
				data.m_accLevel = (short)playerData.Level;
				data.m_charExp = playerData.CurrentCharacterIDData.CurrentExp;
				data.m_charLevel = (short)playerData.CurrentCharacterIDData.Level;

				currentTime += "Begin calculating reward... ||";
				// Each save passes the text accumulated so far, so the logged string grows with
				// every step reached.
				IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);

				// exp to playerData
				Dictionary<short, bool> expLog = new Dictionary<short, bool>();

				// The current character is entered first so it is never credited through a slot.
				// Every other character ID from the player's own non-player slots with a positive
				// tid gains the reward exp once; repeated or unknown IDs are skipped.
				short my_cidTid = playerData.GetCharacterIDFormTID(playerData.CurrentCharacterTID); 
				expLog.Add(my_cidTid, true);

				foreach( var slotData in gameData.m_slotDataList )
				{
					if( ( slotData.m_tid > 0 ) && ( slotData.m_playerID == playerData.PlayerID ) && ( ( slotData.m_slotType & CasterSlotType.CST_PLAYER ) == 0 ) )
					{
						currentTime += "Begin process slot... ||";
						IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);
						short cidTid = playerData.GetCharacterIDFormTID(slotData.m_tid);

						CharacterIDData cidData = playerData.GetCharacterIDData(cidTid);
						if(!expLog.ContainsKey(cidTid) && cidData!=null)
						{
							currentTime += "Add exp... ||";
							IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);
							cidData.AddExp(battleRewardClass.m_expGain);
							expLog.Add(cidTid, true);
						}
						currentTime += "End process slot... ||";
						IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);

					}
				}


				currentTime += "After calculating reward... ||";
				IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);

				//Log server
				foreach( int jewelry in battleRewardClass.m_jewelryList)
				{
					// Each rolled jewelry is looked up in DB_Jewelry by the ID derived from its
					// key, then tracked with that key and its equip slot.
					short key = JewelryData.GetIDFromKey(jewelry);
					JewelryField j = DB_Jewelry.JewelryMap[key];
					UniCloudTools.Track(UniCloudType.get_equipment,new string[]{""+jewelry,j.m_equipSlot+""});
				}

				// Rewards are applied to the player data here, before the scene switch.
				playerData.JewelryCollection.AddJewelryList(battleRewardClass.m_jewelryList);
				playerData.AddCardByList( battleRewardClass.m_cardList );
				playerData.AddExp( battleRewardClass.m_expGain );
				playerData.Money += battleRewardClass.m_goldGain;
				playerData.Diamond += battleRewardClass.m_stoneGain;

				playerData.ActivityCoinOwned.Gain(battleRewardClass.m_coinGain);

				// store values for later use
				data.m_battleReward = battleRewardClass;
				data.m_bonusExp = bonusExp;
				data.m_bonusGold = bonusGold;

				currentTime += "Going to calcalute first reward... ||";
				IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);
				// Checked before CompleteStage below, so a first clear still reads as not
				// completed.
				bool v = !playerData.GetStageCompleted( gameData.m_stageID );
				BattleReward firstClass = new BattleReward();
				
				// A first-clear reward needs both a first clear and a first-reward table;
				// otherwise m_firstReward is null.
				if( v && stageData.m_firstReward != null )
				{
					firstClass.m_jewelryList = stageData.m_firstReward.RollJewelry( rng );
					firstClass.m_cardList = stageData.m_firstReward.RollCard( rng );
					firstClass.m_expGain = stageData.m_firstReward.m_additionExperience;
					firstClass.m_goldGain = stageData.m_firstReward.m_additionGold;
					firstClass.m_stoneGain = stageData.m_firstReward.m_additionDiamond;
					firstClass.m_coinGain = stageData.m_firstReward.m_activityCoin;
					data.m_firstReward = firstClass;

					//Log server
					foreach( int jewelry in firstClass.m_jewelryList)
					{
						short key = JewelryData.GetIDFromKey(jewelry);
						JewelryField j = DB_Jewelry.JewelryMap[key];
						UniCloudTools.Track(UniCloudType.get_equipment,new string[]{""+jewelry,j.m_equipSlot+""});
					}

					playerData.JewelryCollection.AddJewelryList(firstClass.m_jewelryList);
					playerData.AddCardByList(firstClass.m_cardList);
					playerData.AddExp(firstClass.m_expGain);
					playerData.Money += firstClass.m_goldGain;
					playerData.Diamond += firstClass.m_stoneGain;

					playerData.ActivityCoinOwned.Gain(firstClass.m_coinGain);
				}
				else
				{
					data.m_firstReward = null;
				}

				currentTime += "Setting reward... ||";
				IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);
				MainGameRoot.SetRewardData( data );
				// Must run before CompleteStage, which would otherwise make it false.
				MainGameRoot.s_firstTimeComplete = !playerData.GetStageCompleted( stageData.m_id );
				playerData.CompleteStage(stageData);

				currentTime += "Switching to reward level... ||";
				IOExtensions.SaveStringData(Application.persistentDataPath + "/Log/MessageLog.txt", currentTime);
				Debug.Log( "Load reward level" );
				MainGameRoot.LoadScene( "BattleReward" );
				return;
			}
		}
		else
		{
			// On a failed commit, the particle camera is turned off and the last server return
			// type picks the dialog. Only a time-out offers a retry; the other cases lead to
			// leaving or restarting.
			GameObject.Find( "UI Root" ).transform.Find( "ParticleCamera" ).gameObject.SetActive( false );

			var lastCommitResult = ServerFactory.GetServer().m_lastReqestMessage;
			if( lastCommitResult == ServerReturnType.SRT_TimeOut )
			{
				MessageDialog.ShowBattle( "連接伺服器逾時，\n請重新嘗試。", OnCommitTimeOut );
			}
			else if( lastCommitResult == ServerReturnType.SRT_DataExamFalse )
			{
				MessageDialog.ShowNoOptBattle( "戰鬥結果認證失敗，\n戰鬥無效。", OnQuitBattle );
			}
			else if( lastCommitResult == ServerReturnType.SRT_VersionError )
			{
				MessageDialog.ShowNoOptBattle( "遊戲版本驗證失敗，\n遊戲將重新啟動以進行更新。", OnRestartGame );
			}
			else if( lastCommitResult == ServerReturnType.SRT_Resting )
			{
				var message = ServerFactory.GetServer().RequestServerRestString( Settings.Language.zhTW );
				MessageDialog.ShowNoOptBattle( message, OnRestartGame );
			}
			else
			{
				MessageDialog.ShowNoOptBattle( "很抱歉，發生了未知錯誤，將離開戰鬥。請告知客服此問題。", OnQuitBattle );
			}

			return;
		}

		// Reached by a lost non-rank stage after a successful commit.
		OnQuitBattle();
	}

	void OnCommitTimeOut( bool retry )
	{
		// A retry runs the whole commit again, including its log writes and server call.
		if( retry )
		{
			DoCommitting();
		}
		else
		{
			OnQuitBattle();
		}
	}

	void OnQuitBattle()
	{
		MainGameRoot.ClearRewardData();
		MainGameRoot.LoadScene( "Main" );
	}
	/// <summary>
	/// Same as OnQuitBattle, but it also restarts the application after loading Main.
	/// </summary>
	void OnRestartGame()
	{
		MainGameRoot.ClearRewardData();
		MainGameRoot.LoadScene( "Main" );
		MainGameRoot.RestartApplication();
	}
}
