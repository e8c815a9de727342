/*
 * Keeps one effect object under this transform that matches the current character. It rebuilds on
 * enable and on each character-changed event while enabled. The old effect is destroyed before a
 * new prefab is loaded by the character's resource name. If the character, its field or the prefab
 * is missing, no effect is left.
 */
using UnityEngine;

public class Sprite_CharacterEffect : MonoBehaviour
{

    GameObject m_currentEffect;

    void OnEnable()
    {
        SetCurrentCharacter();
        MainGameRoot.s_playerData.m_evt_CharacterChanged += OnCharacterChanged;
    }

    void OnDisable()
    {
        MainGameRoot.s_playerData.m_evt_CharacterChanged -= OnCharacterChanged;
    }

    void OnCharacterChanged()
    {
        SetCurrentCharacter();
    }

    void SetCurrentCharacter()
    {
        // Remove old effect
        if (m_currentEffect != null)
        {
            Destroy(m_currentEffect);
            m_currentEffect = null;
        }
        // Instantiate new effect
        if (MainGameRoot.s_playerData.CurrentCharacter != null)
        {
            var charField = DB_Character.GetCharacterFieldByID(MainGameRoot.s_playerData.CurrentCharacter.ID);
            if (charField != null)
            {
                var prefab = Resources.Load<GameObject>("Prefabs/Effect/Character/" + charField.m_resourceName);
                if (prefab != null)
                {
                    m_currentEffect = UITools.AddGameObject(prefab, this.transform);
                }
            }
        }
    }

}
