/*
 * Enables the gem's SineWave when active and tints its sprite whiteColor, otherwise brightColor.
 */
using UnityEngine;

public class Sprite_CollectionGem : MonoBehaviour
{
	public void SetActive(bool val)
	{
		// 設定旋轉
		gameObject.GetComponent<SineWave>().enabled = val;

		// 設定消光
		transform.GetComponent<UISprite>().color = (val ? UITools.whiteColor : UITools.brightColor);
	}
}
