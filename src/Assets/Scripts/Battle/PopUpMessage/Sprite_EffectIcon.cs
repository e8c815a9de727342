/*
 * Displays one effect or passive icon with its stack and turn counts. SetInfo has to run first,
 * since SetImage caches the two labels that SetStack and SetTurns write; Clear drops them again,
 * turning later count updates into no-ops.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_EffectIcon : MonoBehaviour
{
    public EffectMessageNode.NodeType m_type { get; private set; }

    public object m_field { get; private set; }

    /// <summary>
    /// 1-based grid slot set by IconAreaController, which uses it to find and shift this icon.
    /// </summary>
    public int m_placeIndex;

    UILabel m_stack;
    UILabel m_turn;

    public void SetInfo (EffectMessageNode node)
    {
        if (node != null && node.m_field != null) {
            m_type = node.m_type;
            m_field = node.m_field;
            SetImage (node.m_field);
            SetStack (node.m_stack);
            SetTurns (node.m_turns);
        }
    }

    /// <summary>
    /// Only EffectField and PassiveField are handled; any other field leaves the labels uncached.
    /// </summary>
    public void SetImage (object field)
    {
        if (field != null) {
            if (field is EffectField || field is PassiveField) {
                Transform child = null;
                child = transform.FindChild ("Icon");
                child.GetComponent<UISprite> ().spriteName = field is EffectField ? ((EffectField)field).m_resourceName : ((PassiveField)field).m_resourceName;

                child = transform.FindChild ("Stack");
                m_stack = child.GetComponent<UILabel> ();
                m_stack.text = string.Empty;

                child = transform.FindChild ("Turn");
                m_turn = child.GetComponent<UILabel> ();
                m_turn.text = string.Empty;
            }
        }
    }

    public void SetStack (int stack)
    {
        if (m_stack != null) {
            // Zero or negative values leave the label empty, the same rule SetTurns uses.
            m_stack.text = stack > 0 ? stack.ToString () : string.Empty;
        }
    }

    public void SetTurns (int turns)
    {
        if (m_turn != null) {
            m_turn.text = turns > 0 ? turns.ToString () : string.Empty;
        }
    }

    public void PlaceTo (Vector3 vec)
    {
        transform.localPosition = vec;
    }

    public void Clear ()
    {
        m_field = null;
        m_stack = null;
        m_turn = null;
    }
}
