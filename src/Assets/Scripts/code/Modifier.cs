/*
 * A battle object that sits on targets and is consulted to transform numbers, flags and integers.
 * Each Modify call returns the subclass's Impl result only when IsWorking passes; otherwise the
 * current value goes through unchanged. The default Impl methods also return the current value.
 * Targets are tracked through attach and detach, and Dispose only detaches, so the modifier can be
 * attached again later.
 */
using System.Collections.Generic;

/// <summary>
/// 修正器: 附加在戰鬥物件上, 修改經過它的數值 (BattleObject._CalcNumber/_CalcFlag/_CalcInteger).
/// 只在種類符合、檢查委派通過、且擁有者可用時生效.
/// </summary>
public abstract class Modifier : BattleObject
{
    private BattleObject m_parent;
    private List<BattleObject> m_targets;

    protected Modifier(ModifierType typeMask, BattleObject parent)
    {
        m_modifierTypeMask = typeMask;
        m_parent = parent;
        m_targets = new List<BattleObject>();
    }

    public ModifierType m_modifierTypeMask { get; private set; }
    /// <summary>
    /// When this is null, no extra check is made.
    /// </summary>
    public ModifierCheck m_checkDelegate;

    public void SetTarget(BattleObject target)
    {
        target.AttachObject(this);
    }

    public void DetachFromTarget(BattleObject target)
    {
        target.DetachObject(this);
    }

    // 從所有目標移除 (之後仍可再 SetTarget)
    public override void Dispose()
    {
        // The list is copied because OnDetached removes entries from m_targets during the loop.
        BattleObject[] targets = m_targets.ToArray();
        foreach (BattleObject target in targets)
        {
            target.DetachObject(this);
        }
    }

    public void InvalidateTargetsStatus()
    {
        // Both the logic status and the UI status of every current target are marked invalid. A
        // copy is iterated so the list can change meanwhile.
        BattleObject[] targets = m_targets.ToArray();
        foreach (BattleObject target in targets)
        {
            target.InvalidateStatus();
            target.InvalidateUIStatus();
        }
    }

    public float ModifyNumber(BattleObject target, ModifierType type, float origNumber, float currNumber)
    {
        if (IsWorking(target, type))
        {
            return ModifyNumberImpl(origNumber, currNumber);
        }
        // Returning currNumber rather than origNumber means that, when modifiers are applied in
        // turn, an inactive one leaves earlier results intact.
        return currNumber;
    }

    public bool ModifyFlag(BattleObject target, ModifierType type, bool origFlag, bool currFlag)
    {
        if (IsWorking(target, type))
        {
            return ModifyFlagImpl(origFlag, currFlag);
        }
        return currFlag;
    }

    public int ModifyInteger(BattleObject target, ModifierType type, int origNumber, int currNumber)
    {
        if (IsWorking(target, type))
        {
            return ModifyIntegerImpl(origNumber, currNumber);
        }
        return currNumber;
    }

    protected virtual float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return currNumber;
    }

    protected virtual bool ModifyFlagImpl(bool origFlag, bool currFlag)
    {
        return currFlag;
    }

    protected virtual int ModifyIntegerImpl(int origNumber, int currNumber)
    {
        return currNumber;
    }

    protected override void OnAttached(BattleObject attachedTarget)
    {
        base.OnAttached(attachedTarget);
        m_targets.Add(attachedTarget);
    }

    protected override void OnDetached(BattleObject detachedTarget)
    {
        base.OnDetached(detachedTarget);
        m_targets.Remove(detachedTarget);
    }

    public override BattleHandler GetHandler()
    {
        if (m_parent != null) return m_parent.GetHandler();
        // The parent's handler is used first. Without a parent the first target's handler is used,
        // and with no targets the result is null.
        return m_targets.Count > 0 ? m_targets[0].GetHandler() : null;
    }

    public override BattleObject GetParent()
    {
        return m_parent;
    }

    private bool IsWorking(BattleObject target, ModifierType type)
    {
        // The MT_Consume bit is masked out of the match, so a type that shares only that bit with
        // the mask fails, while any other shared bit passes.
        if ((m_modifierTypeMask & type & ~ModifierType.MT_Consume) == 0) return false;
        if (m_checkDelegate != null && !m_checkDelegate(target, type)) return false;
        // An unavailable parent disables the modifier. With no parent, this check is skipped.
        if (m_parent != null && !m_parent.IsAvailable()) return false;
        return true;
    }
}
