/*
 * Hooks four buttons in the scroll table to Application.OpenURL, which opens each fixed external
 * page in the system browser. The pages open one-way, with no result handled.
 */
using UnityEngine;

public class Sprite_Forum : MonoBehaviour
{
	void Start()
	{
		transform.Find("ScrollView/Table/Bahamut").GetComponent<UIEventListener>().onClick += OnBahamut;
		transform.Find("ScrollView/Table/Facebook").GetComponent<UIEventListener>().onClick += OnFacebook;
		transform.Find("ScrollView/Table/Wiki").GetComponent<UIEventListener>().onClick += OnWiki;
		transform.Find("ScrollView/Table/Website").GetComponent<UIEventListener>().onClick += OnWebsite;
	}

	private void OnBahamut(GameObject go)
	{
		Application.OpenURL("http://forum.gamer.com.tw/B.php?bsn=29174");
	}

	private void OnFacebook(GameObject go)
	{
		Application.OpenURL("https://www.facebook.com/LeagueOfMagic/");
	}

	private void OnWiki(GameObject go)
	{
		Application.OpenURL("http://zh.league-of-magic.wikia.com/wiki/");
	}

	private void OnWebsite(GameObject go)
	{
		Application.OpenURL("http://www.game-studio.example/LeagueOfMagic/");
	}
}
