/*
 * Plays the victory screen intro by tweening the Moving and Mask children. Through the FlipWords
 * callback passed with the Moving tweens, it flips the seven letter anchors to identity one by
 * one, each with a burst effect. A star effect is then added under /Effect.
 */
using System.Collections;
using UnityEngine;
public class Victory : MonoBehaviour {
	Transform m_effectRoot;
	void Awake () {
		m_effectRoot = GameObject.Find("/Effect").transform;
	}

	void Start () {
		EnterScene();
	}

	void EnterScene()
	{
		UITools.PlayAllTweener(transform.Find("Moving").gameObject, true, this, "FlipWords", true);
		UITools.PlayAllTweener(transform.Find("Mask").gameObject, true);
	}

	void FlipWords(UITweener tw) {
		StartCoroutine(FlipWorldsCo());
	}

	IEnumerator FlipWorldsCo() {
		yield return new WaitForSeconds(0.3f);
		string[] strList = new string[]{"V","I","C","T","O","R","Y"};
		// Letters start 0.075 s apart after a 0.3 s wait, so the seventh starts 0.75 s in.
		for (int i = 0; i < 7; ++i) {
			Transform trans = 
			transform.Find("Moving/Board/Words/Rot" + strList[i] + "/Anchor");
			TTRotation.Begin(trans.gameObject, new Quaternion(0,0,0,1), 0.25f, null, false);
			UITools.AddGameObject("Prefabs/Effect/Battle/SmallOutbreaks", m_effectRoot, trans.position);
			yield return new WaitForSeconds(0.075f);
		}

        UITools.AddGameObject("Prefabs/Effect/Battle/LengthStars", m_effectRoot);
        yield return null;
	}
}
