/*
 * Small panel showing one side member that is not the main caster. m_index counts that side's
 * members with the main caster left out. Start maps m_index to a member and destroys the panel if
 * there is none. Otherwise it places the panel vertically, binds and draws the small bars, count
 * and portrait, registers the panel, hides its arrow and runs the base Start. The current mark is
 * the Arrow child, and the source and target marks are smaller versions of the big panel's.
 */
using UnityEngine;

public class CasterInfo_Small : CasterInfo
{
    public int m_index;

    protected override void Start()
    {
        BattleHandler handler = BattleRoot.s_battleHandler;
        BattleController controller = handler.m_battleController;

        int num = 0;
        if (m_isAlly)
        {
            int mainIndex = controller.GetMemberIndex(controller.GetMainPlayer());
            num = controller.GetMemberCount();
            // Skips the main caster's slot. For example, with the main caster at index 1, m_index
            // 0 maps to member 0 and m_index 1 maps to member 2.
            if (m_index < mainIndex)
            {
                m_caster = controller.GetMember(m_index);
            }
            else
            {
                m_caster = controller.GetMember(m_index + 1);
            }
        }
        else
        {
            int mainIndex = controller.GetEnemyIndex(controller.GetMainPlayerTarget());
            num = controller.GetEnemyCount();
            if (m_index < mainIndex)
            {
                m_caster = controller.GetEnemy(m_index);
            }
            else
            {
                m_caster = controller.GetEnemy(m_index + 1);
            }
        }
        // Returning before base Start means a destroyed panel registers no events and is never
        // added to s_casterObject.
        if (m_caster == null)
        {
            Destroy(gameObject);
            return;
        }

        // num counts every member, including the main caster. With num = 3, (300 - 150) / 3 = 50.
        // For m_index 0 that gives ry = -(50 + 37.5 - 150) = 62.5, and for m_index 1 it gives ry =
        // -(100 + 112.5 - 150) = -62.5.
        float ry = -((300f - 75f * (num - 1)) / num * (m_index + 1) + (0.5f + m_index) * 75f - 150f);
        transform.localPosition = new Vector3(0, ry, 0);
        Transform trans = null;
        trans = transform.Find("Life/SmallBar");
        m_lifeBarCtrl = trans.GetComponent<ProgressBarController>();
        UpdateLife();
        trans = transform.Find("Mana/SmallBar");
        m_manaBarCtrl = trans.GetComponent<ProgressBarController>();
        UpdateMana();
        trans = transform.Find("Action/SmallBar");
        m_actionBarCtrl = trans.GetComponent<ProgressBarController>();
        UpdateAction();
        m_libraryCountCtrl = transform.Find("Count").GetComponent<UILabel>();
        UpdateLibraryCount();
        trans = transform.Find("Portrait");
        trans.GetComponent<UISprite>().spriteName = m_caster.m_casterData.m_fixData.m_portrait;
        BattleRoot.s_casterObject.Add(m_caster, this);

        // Starts with the arrow hidden. This calls the hook directly and leaves the static slots
        // untouched.
        SetCurrent(false);

        base.Start();
    }
    
    #region events
    #endregion
    protected override void SetCurrent(bool value)
    {
        transform.Find("Arrow").gameObject.SetActive(value);
    }
    protected override void SetSource(bool value)
    {
        if (value)
        {
            GameObject prefab = Resources.Load("Prefabs/Battle/Source_Small", typeof(GameObject)) as GameObject;
            GameObject go = UITools.AddGameObject(prefab, transform.Find("RefSource"));
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.width = 72;
            sprite.height = 72;
            sprite.spriteName = "Select_Small";
        }
        else
        {
            Transform trans = transform.Find("RefSource");
            if (trans.childCount > 0)
            {
                UITools.RemoveGameObject(trans.GetChild(0).gameObject);
            }
        }
    }
    protected override void SetTarget(bool value)
    {
        if (value)
        {
            GameObject prefab = Resources.Load("Prefabs/Battle/Target", typeof(GameObject)) as GameObject;
            GameObject go = UITools.AddGameObject(prefab, transform.Find("RefTarget"));
            // The target prefab is the same one the big panel uses, shown at half scale.
            go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
        {
            Transform trans = transform.Find("RefTarget");
            if (trans.childCount > 0)
            {
                UITools.RemoveGameObject(trans.GetChild(0).gameObject);
            }
        }
    }
}
