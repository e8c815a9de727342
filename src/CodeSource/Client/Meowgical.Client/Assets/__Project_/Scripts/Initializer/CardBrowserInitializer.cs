/*
 * Loads the cards.ld asset bundle on the first Update and stores it in MainGameRoot.s_ab_Cards.
 */
using UnityEngine;

public class CardBrowserInitializer : MonoBehaviour {
	bool m_initialized = false;
	
	void Update () {
		if (!m_initialized)
			Initialize();
	}
	
	void Initialize() {
		Caching.CleanCache();
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("cards.ld", 1, this.OnFinishLoadAssetBundle_Cards));
		// Set at once so later frames start no second load.
		m_initialized = true;
	}
	
	void OnFinishLoadAssetBundle_Cards(AssetBundle bundle, string error) {
		MainGameRoot.s_ab_Cards = bundle;	
		
		Destroy(this);
	}
}
