/*
 * On Start, gives this atlas a replacement loaded from the atlas asset bundle, unless it already
 * has one.
 */
using UnityEngine;

[RequireComponent(typeof(UIAtlas))]
public class AtlasReplacer : MonoBehaviour 
{
    public string           m_name;
    public bool             m_localizationDependent;

    void Start()
    {
        UIAtlas atlas       = GetComponent<UIAtlas>();
        if(atlas != null && atlas.replacement == null)
        {
            // Example: m_name Icons yields Icons_zhTW.prefab when localization dependent, else
            // Icons_com.prefab.
            string prefabName       = m_localizationDependent ? m_name + "_zhTW.prefab" : m_name + "_com.prefab";
            atlas.replacement       = MainGameRoot.s_ab_Atlas.LoadAsset<GameObject>(prefabName).GetComponent<UIAtlas>() as UIAtlas;
        }
    }
}
