/*
 * Builds the pop-up that shows a caster's portrait, name, action gain, current target and one item
 * per active effect. Show creates it under "/UI Root", calls Setup and plays its tweeners.
 * Clicking the mask or any effect item plays the tweeners in reverse, and the object is removed
 * once a reverse tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class CasterDetail : MonoBehaviour 
{
	#region Fields
	private Caster m_caster;
	#endregion

	#region Methods
	private void Awake()
	{
		// The prefab needs a child named Mask that carries a UIEventListener, or this line throws.
		GameObject mask = transform.Find("Mask").gameObject;
		mask.GetComponent<UIEventListener>().onClick += OnMaskClicked;
	}

	private void OnMaskClicked(GameObject go)
	{
		UITools.PlayAllTweener(gameObject, false, this, "OnTweenerFinished", true);
	}

	/// <summary>
	/// Forward tweens end here as well, so only the reverse direction removes the pop-up.
	/// </summary>
	private void OnTweenerFinished(UITweener tw)
	{
		if (tw.direction == AnimationOrTween.Direction.Reverse)
		{
			UITools.RemoveGameObject(gameObject);
		}
	}

	public void Setup(Caster caster)
	{
		m_caster = caster;
		// The target is read without a null check, so the caster must have a target when the panel
		// opens.
		Caster target = caster.GetHandler().m_battleController.GetTarget(caster);

		FixData fdSelf = caster.m_casterData.m_fixData;
		FixData fdTarget = target.m_casterData.m_fixData;

		transform.Find("PortraitFrame/Portrait").GetComponent<UISprite>().spriteName = fdSelf.m_portrait;
		transform.Find("PortraitFrame/Name").GetComponent<UILabel>().text = fdSelf.m_name;
		
		// The colour depends on the floored difference between the computed gain and the base
		// m_actionGain. Example: 12.7 and 10.2 give 12 - 10 = 2.
		int value = Utils.FloorToInt(caster.CalcActionGain());
		transform.Find("ActionGain/Text").GetComponent<UILabel>().text = value.ToString();
		transform.Find("ActionGain/Text").GetComponent<UILabel>().color = UITools.GetColor(value - Utils.FloorToInt(caster.m_actionGain));

		transform.Find("Target/Portrait").GetComponent<UISprite>().spriteName = fdTarget.m_portrait;
		transform.Find("Target/Name").GetComponent<UILabel>().text = fdTarget.m_name;

		Transform grid = transform.Find("List/Grid");
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Battle/EffectItem");

		CasterInfo info = BattleRoot.GetCasterInfo(caster);
		foreach (EffectMessageNode node in info.m_effectNodeList)
		{
			GameObject go = UITools.AddGameObject(prefab, grid);
			go.GetComponent<Sprite_EffectItem>().SetInfo(node);
			// Effect items close the panel the same way the mask does.
			go.GetComponent<UIEventListener>().onClick += OnMaskClicked;
		}

		grid.GetComponent<UIGrid>().Reposition();
	}

	public static void Show(Caster caster)
	{
		GameObject prefab = Resources.Load("Prefabs/Battle/CasterDetail", typeof(GameObject)) as GameObject;
		GameObject go = UITools.AddGameObject(prefab, GameObject.Find("/UI Root").transform);
		go.GetComponent<CasterDetail>().Setup(caster);
		UITools.ActiveAndPlayAllTweener(go);
	}
	#endregion
}
