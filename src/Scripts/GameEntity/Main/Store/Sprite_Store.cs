/*
 * Keeps at most one store prefab child. Enabling creates one with stone goods if none exists, and
 * disabling destroys it, so each enable rebuilds the store.
 */
using UnityEngine;



public class Sprite_Store : MonoBehaviour 
{
    /// <summary>
    /// Null means no store child currently exists.
    /// </summary>
    GameObject m_childObj = null;
    
    void OnEnable()
    {
        if (m_childObj == null)
        {
            Setup(DB_Goods.GoodsType.Stone);
        }
    }

    void OnDisable()
    {
        Destroy(m_childObj);
        m_childObj = null;
    }

    public void Setup(DB_Goods.GoodsType type)
    {
        if (m_childObj == null)
        {
            GameObject store = Resources.Load<GameObject>("Prefabs/Main/Store/Store");
            GameObject obj = UITools.AddGameObject(store, transform);

            Sprite_StoreHandler handler = obj.GetComponent<Sprite_StoreHandler>();

            handler.Setup(type);

            m_childObj = obj;
        }
    }
}
