/*
 * Points the UISprite on this object at a character's image. The character's id picks a numbered
 * atlas prefab from the character asset bundle, and its resource name picks the sprite inside that
 * atlas; SelectByID looks the field up first and passes it on.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class CharacterAtlasSelector : MonoBehaviour
{
    public void SelectByID(short id)
    {
        CharacterField cf = DB_Character.GetCharacterFieldByID(id);
        if (cf != null)
        {
            this.SelectByField(cf);
        }
    }

    public void SelectByField(CharacterField charField)
    {
        if ( charField != null )
        {
            short id = charField.m_id;
            int resID = -1;
            // Ids are grouped twelve per atlas, and ids above 100 are numbered from 101. For
            // example, id 13 gives 12/12+1 = 2, so "CharacterAtlas002.prefab", and id 125 gives
            // 24/12+101 = 103.
            if (id > 100)
            {
                resID = (id - 101) / 12 + 101;
            }
            else
            {
                resID = (id - 1) / 12 + 1;
            }
            if (resID > 0)
			{
                string bundleName = string.Format("CharacterAtlas{0:000}.prefab", resID);
                UnityEngine.GameObject atlasPrefab = MainGameRoot.s_ab_Character.LoadAsset<GameObject>(bundleName);
                if (atlasPrefab != null)
                {
                    UISprite ups = this.GetComponent<UISprite>();
                    ups.atlas = atlasPrefab.GetComponent<UIAtlas>();
                    ups.spriteName = charField.m_resourceName;
                }
            }
        }
    }
}
