/*
 * Keeps one card drawer instance under this object while it is enabled. After each completed draw,
 * OnDrawn destroys that drawer and builds a fresh one.
 */
using UnityEngine;

public class Sprite_DrawCard : MonoBehaviour
{
    private GameObject m_drawer;

    void OnEnable()
    {
        GameObject drawerObj = Resources.Load<GameObject>("Prefabs/Main/Draw/CardDrawer");

        m_drawer = UITools.AddGameObject(drawerObj, transform);
        m_drawer.GetComponent<Sprite_Drawer>().Setup(OnDrawn);
    }

    void OnDisable()
    {
        if(m_drawer != null)
        {
            Destroy(m_drawer);
            m_drawer = null;
        }
    }

    void OnDrawn()
    {
        OnDisable();
        OnEnable();
    }
}
