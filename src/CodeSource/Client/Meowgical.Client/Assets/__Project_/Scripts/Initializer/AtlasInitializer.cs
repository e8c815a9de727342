/*
 * Redirects listed UI atlases to prefabs from the atlas asset bundle: m_atlasList_li entries load
 * their name plus _com.prefab, and m_atlasList_ld entries load their name plus _zhTW.prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasInitializer : MonoBehaviour {
	public List<UIAtlas> m_atlasList_li = new List<UIAtlas>();
	public List<UIAtlas> m_atlasList_ld = new List<UIAtlas>();
	
	void Awake () {
		// Without a loaded bundle, or when a prefab is missing, atlases keep their own content.
		if (MainGameRoot.s_ab_Atlas != null)
		{
			foreach(var atlas in m_atlasList_li)
			{
				GameObject resource = MainGameRoot.s_ab_Atlas.LoadAsset<GameObject>(atlas.name + "_com.prefab");
				if (resource != null)
				{
					atlas.replacement = resource.GetComponent<UIAtlas>();
				}
			}
			
			foreach(var atlas in m_atlasList_ld)
			{
				GameObject resource = MainGameRoot.s_ab_Atlas.LoadAsset<GameObject>(atlas.name + "_zhTW.prefab");
				if (resource != null)
				{
					atlas.replacement = resource.GetComponent<UIAtlas>();
				}
			}
		}
	}
}
