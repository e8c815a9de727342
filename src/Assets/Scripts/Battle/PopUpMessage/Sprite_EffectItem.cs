/*
 * Fills a detail row with an effect's icon, name, explanation and counts, taken either from an
 * EffectField with a separate stack or from a message node.
 */
using UnityEngine;

public class Sprite_EffectItem : MonoBehaviour
{
    public void SetInfo (EffectField field, int stack)
    {
        transform.Find ("Icon").GetComponent<UISprite> ().spriteName = field.m_resourceName;
        transform.Find ("Name").GetComponent<UILabel> ().text = field.m_showName;
        transform.Find ("Desc").GetComponent<UILabel> ().text = field.m_explain;
        // Here a stack of 0 still shows as "0" and only negative values blank it, whereas the node
        // overload blanks anything below 1.
        transform.Find ("Stack").GetComponent<UILabel> ().text = stack < 0 ? string.Empty : stack.ToString ();
    }

    public void SetInfo (EffectMessageNode messageNode)
    {
        transform.Find ("Icon").GetComponent<UISprite> ().spriteName = messageNode.GetIconResource ();
        transform.Find ("Name").GetComponent<UILabel> ().text = messageNode.GetIconName ();
        transform.Find ("Desc").GetComponent<UILabel> ().text = messageNode.GetIconExplain ();
        transform.Find ("Stack").GetComponent<UILabel> ().text = messageNode.m_stack < 1 ? string.Empty : messageNode.m_stack.ToString ();
        transform.Find ("Turn").GetComponent<UILabel> ().text = messageNode.m_turns < 1 ? string.Empty : messageNode.m_turns.ToString ();
    }
}
