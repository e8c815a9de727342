/*
 * Shows up to eight status-effect icons in a two-column grid and keeps them in step with a
 * battle's effect list. CheckJoin and CheckRemove decide whether a node gets its own icon, takes
 * over an existing icon of the same effect id, or frees a slot for a hidden node. JoinIcon and
 * RemoveIcon then create, destroy and shift the icons. m_iconDic maps shown battle objects to
 * icons, while m_sequence and m_currentIndex track the 1-based grid slots in display order.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconAreaController : MonoBehaviour
{
    public const int CHILDREN_RECTSIZE = 32;
    public const int CHILDREN_MAXSHOW = 8;

    Vector3 m_areaPosition;

    /// <summary>
    /// The 1-based slot the next joined icon takes; JoinIcon advances it and RemoveIcon and
    /// ResetAllIcon step it back.
    /// </summary>
    int m_currentIndex;

    /// <summary>
    /// For limited-icon effects the one icon is moved from object to object under the same id
    /// rather than duplicated.
    /// </summary>
    Dictionary<BattleObject, Sprite_EffectIcon> m_iconDic = new Dictionary<BattleObject, Sprite_EffectIcon> ();

    /// <summary>
    /// Slot n is stored at index n-1; RemoveIcon expects the filled slots to run without gaps from
    /// the start.
    /// </summary>
    Sprite_EffectIcon[] m_sequence = new Sprite_EffectIcon[CHILDREN_MAXSHOW];

    void Awake ()
    {
        m_areaPosition = transform.localPosition;
        m_currentIndex = 1;
    }

    public void ResetAllIcon ()
    {
        m_currentIndex = 1;
        m_iconDic.Clear ();
        Sprite_EffectIcon ico;
        for (int i = 0; i < CHILDREN_MAXSHOW; i++) {
            ico = m_sequence[i];
            if (ico != null) {
                ico.Clear ();
                m_sequence[i] = null;
                UITools.RemoveGameObject (ico.gameObject);
            }
        }
    }

    public void ChangeTurns (EffectMessageNode node)
    {
        if (m_iconDic.ContainsKey (node.m_object)) {
            m_iconDic[node.m_object].SetTurns (node.m_turns);
        }
    }

    public void ChangeTurns (string key, int turns)
    {
        Sprite_EffectIcon ico = GetEffectIconByKey (key);
        if (ico != null) {
            ico.SetTurns (turns);
        }
    }

    public void ChangeStack (EffectMessageNode node)
    {
        if (m_iconDic.ContainsKey (node.m_object)) {
            m_iconDic[node.m_object].SetStack (node.m_stack);
        }
    }

    public void ChangeStack (string key, int stack)
    {
        Sprite_EffectIcon ico = GetEffectIconByKey (key);
        if (ico != null) {
            ico.SetStack (stack);
        }
    }

    public void CheckJoin (List<EffectMessageNode> nodeList, EffectMessageNode changeNode, BattleObject removeTarget)
    {
        if (nodeList == null || changeNode == null) {
            return;
        }
        // Passive nodes never share icons; for effects, m_limitIcon makes every effect with one id
        // show through a single icon.
        bool limitIcon = changeNode.m_type == EffectMessageNode.NodeType.PASSIVE ? false : ((EffectField)changeNode.m_field).m_limitIcon;
        // A node gets its own icon when its effect is unlimited or no icon with its key, e.g.
        // "EFFECT12" for id 12, is shown yet; with eight icons already shown it stays hidden.
        if (!limitIcon || limitIcon && !CheckContainKeys (GetKey (changeNode.m_type, null, changeNode.m_id))) {
            if (m_iconDic.Count < CHILDREN_MAXSHOW) {
                JoinIcon (changeNode);
            }
        }
        else {
            // The shown icon for this id passes from removeTarget to the new object; the lookup
            // requires removeTarget to be a current key, and a null removeTarget changes nothing.
            if (removeTarget != null) {
                m_iconDic.Add (changeNode.m_object, m_iconDic[removeTarget]);
                m_iconDic.Remove (removeTarget);
                ChangeTurns (changeNode);
            }
        }

    }

    public void CheckRemove (List<EffectMessageNode> nodeList, EffectMessageNode changeNode)
    {
        if (nodeList == null || changeNode == null) {
            return;
        }
        if (m_iconDic.ContainsKey (changeNode.m_object)) {
            bool limitIcon = changeNode.m_type == EffectMessageNode.NodeType.PASSIVE ? false : ((EffectField)changeNode.m_field).m_limitIcon;
            // The icon goes when the effect is unlimited or nodeList has no EFFECT node with this
            // id left; the freed slot then goes to the node picked by GetNextShowIconIndex.
            if (!limitIcon || limitIcon && GetEffectTypeAmountByID (nodeList, changeNode.m_id) == 0) {
                RemoveIcon (changeNode);
                int limit = m_iconDic.Count;
                if (limit < CHILDREN_MAXSHOW) {
                    int hideIndex = GetNextShowIconIndex (nodeList);
                    if (hideIndex != -1) {
                        JoinIcon (nodeList[hideIndex]);
                    }
                }
            }
            else {
                // Other nodes of the limited effect remain, so the icon keeps its slot and moves
                // to the first of them without an icon.
                Sprite_EffectIcon ico = m_iconDic[changeNode.m_object];
                m_iconDic.Remove (changeNode.m_object);
                foreach (var node in nodeList) {
                    if (node != changeNode && node.m_type == EffectMessageNode.NodeType.EFFECT && node.m_id == changeNode.m_id && !m_iconDic.ContainsKey (node.m_object)) {
                        m_iconDic.Add (node.m_object, ico);
                        ChangeTurns (node);
                        break;
                    }
                }
            }
        }
    }

    bool CheckContainKeys (string key)
    {
        foreach (var node in m_iconDic.Values) {
            if (GetKey (node.m_type, node.m_field) == key) {
                return true;
            }
        }
        return false;
    }

    int GetEffectTypeAmountByID (List<EffectMessageNode> nodeList, short id)
    {
        int count = 0;
        foreach (var node in nodeList) {
            if (node.m_type == EffectMessageNode.NodeType.EFFECT && node.m_id == id) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the index of the first node without an icon whose key was not recorded from an
    /// earlier shown limited node, or -1; with shown limited EFFECT5, hidden EFFECT5, hidden
    /// EFFECT7 in that order, EFFECT7's index is returned.
    /// </summary>
    int GetNextShowIconIndex (List<EffectMessageNode> nodeList)
    {
        int index = 0;
        int result = -1;
        bool limitIcon;
        List<string> keyList = new List<string>();
        foreach (var node in nodeList) {
            limitIcon = node.m_type == EffectMessageNode.NodeType.PASSIVE ? false : ((EffectField)node.m_field).m_limitIcon;
            if (m_iconDic.ContainsKey (node.m_object)) {
                if (limitIcon) {
                    keyList.Add (GetKey (node.m_type, null, node.m_id));
                }
            }
            else {
                if (!keyList.Contains (GetKey (node.m_type, null, node.m_id))) {
                    result = index;
                    break;
                }
            }
            index++;
        }
        return result;
    }

    Sprite_EffectIcon GetEffectIconByKey (string key)
    {
        foreach (var node in m_iconDic.Values) {
            if (GetKey (node.m_type, node.m_field) == key) {
                return node;
            }
        }
        return null;
    }

    public void JoinIcon (EffectMessageNode node)
    {
        if (m_iconDic.Count < CHILDREN_MAXSHOW) {
            GameObject newNode = UITools.AddGameObject (GetTemplate (), transform);
            Sprite_EffectIcon ico = newNode.GetComponent<Sprite_EffectIcon> ();
            ico.SetInfo (node);
            ico.PlaceTo (GetPosition (m_currentIndex));
            ico.m_placeIndex = m_currentIndex;
            m_iconDic.Add (node.m_object, ico);
            m_sequence[m_currentIndex - 1] = ico;
            m_currentIndex += 1;
        }
    }

    /// <summary>
    /// Destroys the icon and moves each later icon back one slot up to the first gap; removing slot
    /// 2 of 4 moves slots 3 and 4 to 2 and 3.
    /// </summary>
    public void RemoveIcon (EffectMessageNode node)
    {
        if (m_iconDic.ContainsKey(node.m_object)) {
            m_currentIndex--;
            Sprite_EffectIcon ico = m_iconDic[node.m_object];
            m_sequence[ico.m_placeIndex - 1] = null;
            m_iconDic.Remove (node.m_object);
            UITools.RemoveGameObject (ico.gameObject);
            // m_sequence[i] holds slot i+1, so it is placed at slot i.
            for (int i = ico.m_placeIndex; i < CHILDREN_MAXSHOW; i++) {
                ico = m_sequence[i];
                if (ico != null) {
                    m_sequence[i] = null;
                    ico.PlaceTo (GetPosition (i));
                    ico.m_placeIndex = i;
                    m_sequence[i - 1] = ico;
                }
                else {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// An id of -1 means read it from field, which must then be a PassiveField for PASSIVE and an
    /// EffectField otherwise.
    /// </summary>
    public string GetKey (EffectMessageNode.NodeType type, object field, short id = -1)
    {
        if (id == -1) {
            id = (type == EffectMessageNode.NodeType.PASSIVE) ? ((PassiveField)field).m_id : ((EffectField)field).m_id;
        }
        return type.ToString () + id;
    }

    /// <summary>
    /// Odd slots sit at x -16, even at x 16; slots 1-2, 3-4, 5-6 and 7-8 get y 48, 16, -16, -48,
    /// e.g. slot 5 gives 16 negated to -16.
    /// </summary>
    Vector3 GetPosition (int index)
    {
        int x = ((index % 2) * -CHILDREN_RECTSIZE + 16);
        int y = index > 2 && index < 7 ? 16 : 48;
        y *= index > 4 ? -1 : 1;
        return new Vector3 () { x = x, y = y, z = 0 };
    }

    GameObject GetTemplate ()
    {
        return Resources.Load ("Prefabs/Battle/EffectIcon", typeof(GameObject)) as GameObject;
    }


}
