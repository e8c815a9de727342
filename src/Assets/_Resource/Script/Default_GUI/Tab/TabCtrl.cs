using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[AddComponentMenu("NGUI/Custom/Tab Ctrl")]
[RequireComponent(typeof(UIToggle))]
public class TabCtrl : MonoBehaviour 
{
	public List<GameObject> m_activateObj;
	public List<GameObject> m_deactivateObj;

	public bool m_reverseCare = true;

	private Dictionary<GameObject, List<TweenerState> > m_map_GameObjectTweener = 
		new Dictionary<GameObject, List<TweenerState> >();

	// Use this for initialization
	void Awake () 
	{
		//	init all listener callback
		UIToggle tog = GetComponent<UIToggle>();
		
		//	- active 隨著 選項的 變動顯示與否
		EventDelegate.Add( tog.onChange, new EventDelegate.Callback( Toggle ) );
	}

	public void Toggle()
	{
		//	Get the value of the toggle.
		bool getToggleValue = UIToggle.current.value;

		// A disabled component ignores toggle changes entirely.
		if( enabled == false ) return;

		//	確認狀況需要反轉
		if( m_reverseCare )
		{
			// With reverse care, both states drive the lists: checking shows m_activateObj and
			// hides m_deactivateObj, and unchecking does the opposite.
			for( int i=0; i< m_activateObj.Count; i++ )
				GoState( m_activateObj[i], getToggleValue );

			for( int i=0; i< m_deactivateObj.Count; i++ )
				GoState( m_deactivateObj[i], !getToggleValue );
		}
		else
		{
			// Without reverse care, only checking changes anything. Unchecking leaves every object
			// as it is.
			if( getToggleValue )
			{
				for( int i=0; i< m_activateObj.Count; i++ )
					GoState( m_activateObj[i], true );
				
				for( int i=0; i< m_deactivateObj.Count; i++ )
					GoState( m_deactivateObj[i], false );
			}
		}
	}

	/// <summary>
	/// Showing activates the object and plays its tweeners forward. Hiding plays them in reverse
	/// and leaves deactivation to OnTweenerFinished, unless there is nothing to wait for.
	/// </summary>
	public void GoState( GameObject gameObj, bool show )
	{
		if( show )
		{
			gameObj.SetActive( true );
			//	Get UITweener from game object
			UITweener[] tweeners = gameObj.GetComponents<UITweener>();
			//	For all component of UITweener start the tweener animation
			foreach( UITweener uitweener in tweeners )
				uitweener.Play( true );
		}
		else
		{
			//	只有在 正在啟動的狀態下才會進行關閉的動作
			if( gameObj.activeSelf == false )
			{
				// Already inactive: there is nothing to animate, so no tweeners are tracked.
				gameObj.SetActive( false );
				return;
			}
			//	Get UITweener from game object
			UITweener[] tweeners = gameObj.GetComponents<UITweener>();

			//	初始化 對應狀態紀錄的 HashList
			List<TweenerState> list = null;
			if( m_map_GameObjectTweener.ContainsKey( gameObj ) == false )
			{
				list = new List<TweenerState>();
				m_map_GameObjectTweener.Add( gameObj, list );
			}
			else
			{
				list = m_map_GameObjectTweener[ gameObj ];
			}

			List<UITweener> tweenerList = new List<UITweener>();

			//	For all component of UITweener start the tweener animation
			foreach( UITweener uitweener in tweeners )
			{
				// A tweener that is already tracked is replayed in reverse only if it is running
				// forward. One that is already reversing is left alone.
				bool listAlreadyExist = false;
				//	since the 狀態紀錄 可能 有重複 所以要先檢查一下
				foreach( TweenerState state in list )
				{
					if( state.m_tweener == uitweener )
					{
						listAlreadyExist = true;
						break;
					}
				}

				//	沒有找到表示 不存在
				if( listAlreadyExist == false )
				{
					// On first sighting, track the tweener and add a one-shot onFinished callback
					// carrying the object and the tweener, in the order OnTweenerFinished takes
					// them.
					TweenerState state = new TweenerState( uitweener );
					list.Add( state );

					//	assign event to tweener 說明 tweener動畫 結束的紀錄
					EventDelegate done = new EventDelegate(this, "OnTweenerFinished");
					done.parameters[0].value = gameObj;
					done.parameters[1].value = uitweener;
					EventDelegate.Add( uitweener.onFinished, done, true );

					tweenerList.Add( uitweener );
				}
				else
				{
					//	already exist,
					//	With the forward direction, and play the animation
					if( uitweener.direction == AnimationOrTween.Direction.Forward )
						tweenerList.Add( uitweener);
				}
			}
			//	start to play tweener 
			foreach( UITweener uitweener in tweenerList )
				uitweener.Play( false );

			//	Reference有可能是被 tween remove掉了
			if( list.Count == 0 )
			{
				// No tweeners on the object means nothing will call back, so deactivate now.
				m_map_GameObjectTweener.Remove( gameObj );

				gameObj.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Fires when a tracked tweener ends in either direction. The entry is cleared only when every
	/// tracked tweener is finished. Deactivation also needs each factor below 0.1, so a finished
	/// forward replay keeps the object active.
	/// </summary>
	public void OnTweenerFinished(GameObject gameObj, UITweener tweener )
	{
		List<TweenerState> tweenerList = m_map_GameObjectTweener[ gameObj ];

		bool isFinished = true;
		bool closeGameObj = true;
		foreach( TweenerState state in tweenerList )
		{
			if( state.m_tweener == tweener )
				state.m_finished = true;
			
			isFinished &= state.m_finished;
			
			closeGameObj &= state.m_tweener.tweenFactor < 0.1f;
		}

		if( isFinished )
		{
			m_map_GameObjectTweener.Remove( gameObj );

			if( closeGameObj )
				gameObj.SetActive( false );
		}
	}


	/// <summary>
	/// Finish status of one tweener on an object being hidden.
	/// </summary>
	public class TweenerState
	{
		public UITweener m_tweener;
		public bool m_finished;

		public TweenerState( UITweener tweener )
		{
			m_tweener = tweener;
			m_finished = false;
		}
	}
}
