/*
 * Shows a jewelry detail popup that works like the card popup. Show spawns the prefab, ShowPassive
 * fills in the icon, description and computed passive text and plays the opening tween, and the
 * tween's finish callback either grows the icon with a bob or removes the window.
 * GetStringFromJewelry turns the jewelry's ID and level into display lines. It packs them into a
 * key, expands that into passive entries, computes each entry's effective value, and formats one
 * line per passive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveDetail : MonoBehaviour {
	void Awake(){
		m_tweener = GetComponent<UITweener>();
		m_tweener.onFinished.Add(new EventDelegate(OnFinishLeave));
		
		GameObject pref = Resources.Load<GameObject>("Prefabs/Main/Character/Passive");
		// The icon is created at 0.65 scale, and OnFinishLeave grows it to 1 once the window has
		// opened.
		m_passiveObj = UITools.AddGameObject(pref, transform, Vector3.zero, Utils.ToVector3(0.65f));

		SoundPlayer.Play("03_Character/JewelryDetail");
	}
	
	public void ShowPassive(JewelryField jewelryField, short level){
		m_passiveObj.GetComponent<Sprite_Jewelry>().SetInfo(jewelryField, level);
		
		transform.Find("Story").GetComponent<UILabel>().text = jewelryField.m_description;
		transform.Find("Explanation").GetComponent<UILabel>().text = GetStringFromJewelry(jewelryField, level);
		
		transform.Find("Blocker").GetComponent<UIEventListener>().onClick += OnLeave;
		
		gameObject.SetActive(true);	
		m_tweener.PlayForward();
		
		Translationer.Begin(transform.Find("Explanation").gameObject, new Vector3(890f, 0f, 1f), new Vector3(432f, 0f, 1f), 0.3f);
	}
	
	string GetStringFromJewelry(JewelryField jewelryField, short level){
		// ID and level are combined into one key, which JewelryKeyToPack expands into a map.
		int key = JewelryData.GetKeyFromIDLevel(jewelryField.m_id, level);
		float staredLevel = DB_Curve.GetPassiveLevelFromJewelry(level, jewelryField.m_star);
		
		Dictionary<short, float> dic = new Dictionary<short, float>();
		List<FixData.PassivePack> packs = new List<FixData.PassivePack>();
		List<float> indices = new List<float>();
		
		// key --> map
		JewelryListData.JewelryKeyToPack(key, ref dic);
		
		// map --> pack
		JewelryListData.ToFixDataPack(dic, ref packs);
		
		// indices is filled in the same order as packs, so indices[i] is the effective value for
		// packs[i] in the loop below.
		FixData.ComputePassiveEffective(packs, ref indices);
		
		string text = string.Empty;
		for(int i = 0, imax = packs.Count; i < imax; ++i){
			FixData.PassivePack pack = packs[i];
			PassiveField pasvField = DB_Passive.PassiveMap[pack.m_passiveID];
			
			// Each line is the element colour code, the passive name, its level rounded to an
			// integer, then the formatted effect. For example, a pack level of 2.6 shows as 3.
			text += Functions.ConvertToElementBBCode(pasvField.m_element) + pasvField.m_name + Utils.RoundToInt(pack.m_level) + ": " + Functions.GetPassiveString(pasvField, indices[i]);
			// A decrementPower below 1 means the effect weakens when more gear of the same element
			// is worn. The extra note warns that the shown value is only a reference.
			if(pasvField.m_decrementPower < 1f){
				text += "(此數值僅供參考，實戰時會因穿著其他同屬性的裝備而遞減)";
			}
			text += "\n";
		}
		
		return text;
	}
	
	void OnFinishScaleCard(){
		SineWave sw = m_passiveObj.AddComponent<SineWave>();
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
			// Reached when the opening tween finishes. It scales the icon from 0.65 to 1 over 0.5
			// seconds and then starts the bob.
			Scalator.Begin(m_passiveObj, 0.65f, 1f, 0.5f, OnFinishScaleCard);
		}
	}
	
	public static void Show(JewelryField jewelryField, short level){
		GameObject prefObj = Resources.Load("Prefabs/Main/Character/PassiveDetail", typeof(GameObject)) as GameObject;
		GameObject obj = UITools.AddGameObject(prefObj, GameObject.Find("/UI Root").transform);
		PassiveDetail detail = obj.GetComponent<PassiveDetail>();
		detail.ShowPassive(jewelryField, level);
	}
	public static void Show(JewelryField jewelryField, short level, float dist){
		GameObject prefObj = Resources.Load("Prefabs/Main/Character/PassiveDetail", typeof(GameObject)) as GameObject;
		GameObject obj = UITools.AddGameObject(prefObj, GameObject.Find("/UI Root").transform);
		// Sets the window's local z to minus dist, so a dist of 50 gives z = -50.
		obj.transform.localPosition = new Vector3(0f, 0f, -dist);
		PassiveDetail detail = obj.GetComponent<PassiveDetail>();
		detail.ShowPassive(jewelryField, level);
	}
	
	UITweener m_tweener;
	
	GameObject m_passiveObj;
}
