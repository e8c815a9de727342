/*
 * Base for caster-level passives. Setup binds the passive to a caster and adds it to that caster's
 * m_passiveList, Initialize stores its PassiveField, and Activate and Deactivate wrap the subclass
 * hooks while tracking m_activated. Handler and parent resolve through the target caster, so Setup
 * must come before any event use.
 */
using UnityEngine;

public abstract class CasterPassive : BattleObject, IMixStringUnit {
    public Caster m_target { get; protected set; }
    public PassiveField m_field { get; protected set; }
    public float m_multiplier { get; protected set; }
    public int m_param01 { get; protected set; }
    public int m_param02 { get; protected set; }
    public bool m_activated { get; protected set; }

    public void Initialize(PassiveField field) {
        m_field = field;
    }

    public void Activate() {
        m_activated = true;
        OnActivated();
    }

    /// <summary>
    /// OnDeactivated runs before the flag drops, and OnActivated runs after it is raised, so both
    /// hooks see m_activated as true.
    /// </summary>
    public void Deactivate() {
        OnDeactivated();
        m_activated = false;
    }

    /// <summary>
    /// Each call adds the passive to the target's list again, so calling it twice registers it
    /// twice.
    /// </summary>
    public virtual void Setup(Caster target, float multiplier, int param01, int param02) {
        m_target = target;
        target.m_passiveList.Add(this);

        m_multiplier = multiplier;
        m_param01 = param01;
        m_param02 = param02;
    }

    protected abstract void OnActivated();
    protected abstract void OnDeactivated();

    public virtual float GetGainValue(Card card, PriorityType type) {
        return 0;
    }

    public override BattleHandler GetHandler() {
        return m_target.GetHandler();
    }

    public override BattleObject GetParent() {
        return m_target;
    }

    public virtual object[] GetInsteadUnits() {
        return null;
    }
}
