/*
 * Coordinates one team's caster displays: the list of caster scripts, which one is current, and
 * which battle place (ground, pile or nether) is shown. OnGround, OnPile and OnNether read a
 * toggle's state and, when it is on, switch every caster to that place. Caster switches go through
 * _SetToCaster, either instantly or by rolling the old caster's place out and the new one's in. In
 * the rolled case the caller's callback is queued and run from OnFinishRoll when the incoming roll
 * ends, which also disables the previous caster unless its hand is still enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sprite_Pool : MonoBehaviour
{
    public bool m_isAlly;

    public Team m_team { get; private set; }
    public Sprite_Caster m_currentCaster { get; private set; }

    private BattlePlace m_activePlace;
    private List<Sprite_Caster> m_casterScripts;

    public GameObject m_placeToggleRoot;

    private Sprite_Caster m_previousCaster;

    private bool m_rotating;

    /// <summary>
    /// Holds one callback per animated caster switch; OnFinishRoll dequeues them first in, first
    /// out.
    /// </summary>
    private Queue<VoidDelegate> m_onFinishQueue = new Queue<VoidDelegate>();

    void Awake()
    {
        // Ground is the starting place until a toggle handler or SetPlace changes it.
        m_activePlace = BattlePlace.BP_Ground;
        m_casterScripts = new List<Sprite_Caster>();
    }

    public void Setup(Team team)
    {
        m_team = team;
    }

    public void SetCurrentCaster(Sprite_Caster caster)
    {
        m_currentCaster = caster;
    }

    public void AddCasterScript(Sprite_Caster casterScript)
    {
        this.m_casterScripts.Add(casterScript);

        var battleController = BattleRoot.s_battleHandler.m_battleController;
        
        // The ally pool starts on the main player's caster and the enemy pool on the main player's
        // target; any other caster is only added to the list.
        if (m_isAlly && casterScript.m_caster == battleController.GetMainPlayer())
        {
            m_currentCaster = casterScript;
        }
        else if (!m_isAlly && casterScript.m_caster == battleController.GetMainPlayerTarget())
        {
            m_currentCaster = casterScript;
        }
    }

    public void SetPlace(BattlePlace placeID)
    {
        this.m_activePlace = placeID;
    }

    public void ToGround()
    {
        // Finds the child named Icon_Ground under m_placeToggleRoot and turns its UIToggle on;
        // ToPile and ToNether do the same for their icons.
        var go = m_placeToggleRoot.transform.Find("Icon_Ground").gameObject;
        UIToggle toggle = go.GetComponent<UIToggle>();
        toggle.value = true;
    }

    public void ToPile()
    {
        var go = m_placeToggleRoot.transform.Find("Icon_Pile").gameObject;
        UIToggle toggle = go.GetComponent<UIToggle>();
        toggle.value = true;
    }

    public void ToNether()
    {
        var go = m_placeToggleRoot.transform.Find("Icon_Nether").gameObject;
        UIToggle toggle = go.GetComponent<UIToggle>();
        toggle.value = true;
    }

    public void OnGround(GameObject changedObj)
    {
        // The sprite name follows the toggle in both states, but the place switch, caster updates
        // and sound happen only when it turns on.
        bool value = changedObj.GetComponent<UIToggle>().value;

        if (value)
        {
            this.m_activePlace = BattlePlace.BP_Ground;
            foreach (var script in this.m_casterScripts)
            {
                script.ActiveGround(null);
            }

            SoundPlayer.Play("08_Combat/Ground");
        }

        var sprite = changedObj.GetComponent<UISprite>();
        sprite.spriteName = value ? "GroundEnable" : "GroundDisable";
    }

    public void OnPile(GameObject changedObj)
    {
        bool value = changedObj.GetComponent<UIToggle>().value;

        if (value)
        {
            this.m_activePlace = BattlePlace.BP_Pile;
            foreach (var script in this.m_casterScripts)
            {
                script.ActivePile(null);
            }

            SoundPlayer.Play("08_Combat/Pile");
        }

        var sprite = changedObj.GetComponent<UISprite>();
        sprite.spriteName = value ? "PileEnable" : "PileDisable";
    }

    public void OnNether(GameObject changedObj)
    {
        bool value = changedObj.GetComponent<UIToggle>().value;

        if (value)
        {
            this.m_activePlace = BattlePlace.BP_Nether;
            foreach (var script in this.m_casterScripts)
            {
                script.ActiveNether(null);
            }

            SoundPlayer.Play("08_Combat/Nether");
        }

        var sprite = changedObj.GetComponent<UISprite>();
        sprite.spriteName = value ? "NetherEnable" : "NetherDisable";
    }

    public void OnToggleCaster(GameObject gameObj)
    {
        CasterInfo info = gameObj.GetComponent<CasterInfo>();
        // Tapping the caster that is already current opens its detail view. In every case the
        // caster is then made current and switched to with animation, with the hand rolled only
        // for the ally pool.
        if (info == CasterInfo.s_currentAlly || info == CasterInfo.s_currentEnemy)
        {
            CasterDetail.Show(info.GetCaster());
        }
        info.SetCurrent();
        this.SetToCaster(info.GetCaster(), false, this.m_isAlly, null);
    }

    public void SetToCaster(Caster caster, VoidDelegate onFinish)
    {
        CasterInfo info = BattleRoot.GetCasterInfo(caster);
        Sprite_Caster script = BattleRoot.GetScript(caster);
        if (info != null)
        {
            info.SetCurrent();
            // The hand is rolled along only if the target caster's hand is currently enabled.
            this.SetToCaster(script, false, script.m_handEnable, onFinish);
        }
        else
        {
            onFinish();
        }
    }

    public void SetToCasterNoEnable(Caster caster, VoidDelegate onFinish)
    {
        CasterInfo info = BattleRoot.GetCasterInfo(caster);
        Sprite_Caster script = BattleRoot.GetScript(caster);
        if (info != null)
        {
            info.SetCurrent();
            this.SetToCasterNoEnable(script, false, script.m_handEnable, onFinish);
        }
        else
        {
            onFinish();
        }
    }

    public void SetToCaster(Caster caster, bool immediately, bool includeHand, VoidDelegate onFinish)
    {
        // Finds the script for the model caster; if none matches, the callback runs right away.
        foreach (var casterScript in this.m_casterScripts)
        {
            if (casterScript.m_caster == caster)
            {
                SetToCaster(casterScript, immediately, includeHand, onFinish);
                return;
            }
        }

        if (onFinish != null)
        {
            onFinish();
        }
    }

    public void SetToCaster(Sprite_Caster casterScript, bool immediately, bool includeHand, VoidDelegate onFinish)
    {
        // Switching to the caster that is already current only runs the callback.
        if (m_currentCaster != casterScript)
        {
            _SetToCaster(casterScript, immediately, includeHand, true, onFinish);
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    public void SetToCasterNoEnable(Sprite_Caster casterScript, bool immediately, bool includeHand, VoidDelegate onFinish)
    {
        if (m_currentCaster != casterScript)
        {
            // Same as SetToCaster, except that false is passed as enableAfterRoll to both
            // RollPlace calls.
            _SetToCaster(casterScript, immediately, includeHand, false, onFinish);
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    private void _SetToCaster(Sprite_Caster casterScript, bool immediately, bool includeHand, bool enableAfterRoll, VoidDelegate onFinish)
    {
        // Instant switch: the old caster is disabled and the new one enabled with no animation,
        // and the callback runs at once.
        if (immediately)
        {
            m_currentCaster.SetEnable(false);
            casterScript.SetEnable(true);

            m_previousCaster = m_currentCaster;
            m_currentCaster = casterScript;

            if (onFinish != null)
            {
                onFinish();
            }
        }
        else
        {
            if (includeHand)
            {
                // Rolled switch: the old caster's place rolls out (false) and the new caster's
                // rolls in (true). Only the incoming roll reports to OnFinishRoll.
                m_currentCaster.SetHandEnable(false, true);
            }
            m_currentCaster.RollPlace(m_activePlace, false, enableAfterRoll, null);
            casterScript.SetEnable(true);
            if (includeHand)
            {
                casterScript.SetHandEnable(true, true);
            }
            casterScript.RollPlace(m_activePlace, true, enableAfterRoll, OnFinishRoll);

            // Previous and current are swapped before any roll ends, so OnFinishRoll acts on the
            // m_previousCaster set here.
            m_previousCaster = m_currentCaster;
            m_currentCaster = casterScript;
            m_onFinishQueue.Enqueue(onFinish);
        }
    }

    private void OnFinishRoll()
    {
        // The previous caster stays enabled if its hand is still enabled.
        if (!m_previousCaster.m_handEnable)
        {
            m_previousCaster.SetEnable(false);
        }

        var finish = m_onFinishQueue.Dequeue();
        if (finish != null)
        {
            finish();
        }
    }

    protected IEnumerator WaitForSecondAndDo(float seconds, VoidDelegate something)
    {
        // Waits the given seconds inside a coroutine, then runs the delegate.
        yield return new WaitForSeconds(seconds);
        something();
    }
}
