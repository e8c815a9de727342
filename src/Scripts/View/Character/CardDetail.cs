/*
 * Opens a card detail popup: the static Show methods spawn the prefab under the UI root and call
 * ShowCard, which fills in the card, story and explanation and plays the opening tween. Awake
 * creates the card once and ties the tween's finish event to OnFinishLeave. That one callback
 * handles both directions: after the window opens it grows the card and starts a bob, and after it
 * closes it removes the window. A Zoom button moves the card between normal and enlarged through a
 * three-state field, which blocks clicks while a zoom is running.
 */
using UnityEngine;

public class CardDetail : MonoBehaviour {

	/// <summary>
	/// Running marks a zoom tween in progress. OnZoom ignores clicks in this state, so a second
	/// tween cannot start on top of it.
	/// </summary>
	private enum ZoomState{
		Normal,
		ZoomIn,
		Running,
	}

	void Awake(){
		m_tweener = GetComponent<UITweener>();
		// onFinished fires at the end of both PlayForward and PlayReverse, so OnFinishLeave checks
		// the direction to tell opening from closing.
		m_tweener.onFinished.Add(new EventDelegate(OnFinishLeave));
		
		GameObject pref = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
		// The card starts at 0.65 scale. OnFinishLeave later grows it to 1 once the opening tween
		// is done.
		m_cardObj = UITools.AddGameObject(pref, transform.Find("CardAnchor"), new Vector3(-8f, 0f, 0f), Utils.ToVector3(0.65f));

		SoundPlayer.Play("03_Character/CardDetail");
	}

	public void ShowCard(PropertyField propField){
		Sprite_StaticCard sprc = m_cardObj.GetComponent<Sprite_StaticCard>();
		sprc.SetInfo(propField);
		sprc.HideAllCount();

		transform.Find("Story").GetComponent<UILabel>().text = propField.m_story;
		transform.Find("Explanation").GetComponent<UILabel>().text = propField.GetFullExplanation();
	
		transform.Find("Blocker").GetComponent<UIEventListener>().onClick += OnLeave;
	
		gameObject.SetActive(true);	
		m_tweener.PlayForward();
		
		// Slides the explanation panel in from x 890 to x 432 over 0.3 seconds, alongside the
		// window tween.
		Translationer.Begin(transform.Find("Explanation").gameObject, new Vector3(890f, 0f, 1f), new Vector3(432f, 0f, 1f), 0.3f);
	
		transform.Find("Zoom").GetComponent<UIEventListener>().onClick += OnZoom;
	}

	void OnZoom(GameObject go){
		Transform cardAnchor = transform.Find("CardAnchor");

		// m_zoomInState starts as Normal because that is the enum's zero value. In Normal the
		// anchor moves up 300 and scales from 1 to 2. In ZoomIn it does the reverse. Only the
		// Scalator completion callback ends the Running state.
		if(m_zoomInState == ZoomState.Normal){
			Translationer.Begin(cardAnchor.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0f, 300f, 0f), 0.3f, TransitionMethod.TM_Linear);
			Scalator.Begin(cardAnchor.gameObject, 1f, 2f, 0.3f, false, OnFinishZoomIn);

			m_zoomInState = ZoomState.Running;
		}
		else if(m_zoomInState == ZoomState.ZoomIn){
			Translationer.Begin(cardAnchor.gameObject, new Vector3(0f, 300f, 0f), new Vector3(0f, 0f, 0f), 0.3f, TransitionMethod.TM_Linear);
			Scalator.Begin(cardAnchor.gameObject, 2f, 1f, 0.3f, false, OnFinishNormal);
			
			m_zoomInState = ZoomState.Running;
		}
	}
	void OnFinishZoomIn(){
		m_zoomInState = ZoomState.ZoomIn;
	}
	void OnFinishNormal(){
		m_zoomInState = ZoomState.Normal;
	}
	
	void OnFinishScaleCard(){
		SineWave sw = m_cardObj.AddComponent<SineWave>();
		sw.m_amplify = 5f;
		sw.m_frequency = 0.2f;
		sw.m_horizontal = false;
	}
	void OnLeave(GameObject gameObj){
		m_tweener.PlayReverse();
	}
	void OnFinishLeave(){
		if(m_tweener.direction == AnimationOrTween.Direction.Reverse){
			UITools.RemoveGameObject(gameObject);
		}
		else{
			// Reached when the forward (opening) tween finishes. It grows the card from 0.65 to 1
			// over 0.5 seconds and then adds the bobbing motion.
			Scalator.Begin(m_cardObj, 0.65f, 1f, 0.5f, OnFinishScaleCard);
		}
	}
	
	public static void Show(PropertyField propField){
		GameObject prefObj = Resources.Load("Prefabs/Main/Character/CardDetail", typeof(GameObject)) as GameObject;
		GameObject obj = UITools.AddGameObject(prefObj, GameObject.Find("/UI Root").transform);
		CardDetail detail = obj.GetComponent<CardDetail>();
		detail.ShowCard(propField);
	}
	public static void Show(PropertyField propField, float dist){
		GameObject prefObj = Resources.Load("Prefabs/Main/Character/CardDetail", typeof(GameObject)) as GameObject;
		GameObject obj = UITools.AddGameObject(prefObj, GameObject.Find("/UI Root").transform);
		// Puts the window at local z of minus dist, so a dist of 100 gives z = -100 relative to
		// the UI root.
		obj.transform.localPosition = new Vector3(0f, 0f, -dist);
		CardDetail detail = obj.GetComponent<CardDetail>();
		detail.ShowCard(propField);
	}
	
	UITweener m_tweener;
	
	ZoomState m_zoomInState;
	
	GameObject m_cardObj;
}
