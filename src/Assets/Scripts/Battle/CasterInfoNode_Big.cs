/*
 * Large panel showing either the main player (ally) or the main player's target (enemy). Start
 * picks the caster, claims its side's current slot, binds the bars and count label found under
 * fixed child paths and draws them, sets the portrait, registers the panel in
 * BattleRoot.s_casterObject, and finally runs the base Start. The current mark draws nothing here.
 * Source and target marks are prefabs created under RefSource and RefTarget and removed by
 * destroying the first child.
 */
using UnityEngine;

public class CasterInfo_Big : CasterInfo
{
    protected override void Start()    
    {
        BattleHandler handler = BattleRoot.s_battleHandler;
        if (m_isAlly)
        {
            m_caster = handler.m_battleController.GetMainPlayer();
            // The static is set directly, not through SetCurrent, so no previous holder is
            // cleared.
            s_currentAlly = this;
        }
        else
        {
            m_caster = handler.m_battleController.GetMainPlayerTarget();
            s_currentEnemy = this;            
        }

        Transform trans = null;
        trans = transform.Find("Life/ProgressBar_Life");
        m_lifeBarCtrl = trans.GetComponent<ProgressBarController>();
        UpdateLife();
        trans = transform.Find("Mana/ProgressBar_Mana");
        m_manaBarCtrl = trans.GetComponent<ProgressBarController>();
        UpdateMana();
        trans = transform.Find("Action/ProgressBar_Action");
        m_actionBarCtrl = trans.GetComponent<ProgressBarController>();
        UpdateAction();
        m_libraryCountCtrl = transform.Find("Count").GetComponent<UILabel>();
        UpdateLibraryCount();
        trans = transform.Find("Portrait");
        trans.GetComponent<UISprite>().spriteName = m_caster.m_casterData.m_fixData.m_portrait;
        BattleRoot.s_casterObject.Add(m_caster, this);

        // Called last because base Start passes m_caster to its registrations and reads its
        // passive list.
        base.Start();
    }

    
    #region events
    #endregion
    protected override void SetCurrent(bool value)
    {
    }
    protected override void SetSource(bool value)
    {
        if (value)
        {
            GameObject prefab = Resources.Load("Prefabs/Battle/Source", typeof(GameObject)) as GameObject;
            GameObject go = UITools.AddGameObject(prefab, transform.Find("RefSource"));
            UISprite sprite = go.GetComponent<UISprite>();
            sprite.width = 110;
            sprite.height = 110;
            sprite.spriteName = "Select_Big";
        }
        else
        {
            Transform trans = transform.Find("RefSource");
            // Removal expects at most one marker under RefSource.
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
