/*
 * Base type for battle objects that carry other objects as attachments and compute values through
 * modifiers found up a parent chain. Attach and detach each fire a pre, on and post event through
 * GetHandler: the pre event's response decides whether m_attachment changes and the hooks run,
 * while the post event fires either way. The _Calc methods start at this object and climb
 * GetParent, folding a value through every Modifier attached at each level.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BattleObject
{
#region Abstract
    public abstract BattleHandler GetHandler();
    public abstract BattleObject GetParent();
#endregion

#region Attach and Detach
    /// <summary>
    /// Kept in attach order; AttachObject never checks for an existing entry, so duplicates can
    /// occur, and Remove drops only the first match.
    /// </summary>
    protected List<BattleObject> m_attachment = new List<BattleObject>();

    protected BattleObject()
    {
    }

    public virtual bool GetAttachable()
    {
        return true;
    }

    public void AttachObject(BattleObject attachedObj)
    {
        // A refusal here fires no events at all, unlike a veto in the pre event, which still fires
        // the post event.
        if (!GetAttachable()) return;

        Response ret = Response.R_OK;

        BattleEventDesc_AttachObject eventDesc = new BattleEventDesc_AttachObject(attachedObj);
        //PreAttachObject
        ret |= GetHandler().TriggerEvent(BattleEventType.BE_Object_PreAttached, this, eventDesc);

        // Pre-event responses are OR-ed into ret; only when Macro.IsResponseOK accepts the
        // combined value do the list, the hooks and the on event change anything.
        if (Macro.IsResponseOK(ret)) //Check Event Respond
        {
            m_attachment.Add(attachedObj);

            attachedObj.OnAttached(this);
            OnAttachToThis(attachedObj);

            GetHandler().TriggerEvent(BattleEventType.BE_Object_OnAttached, this, eventDesc);	//OnAttachObject
        }

        // This fires even after a veto, so post listeners cannot assume the attachment happened.
        GetHandler().TriggerEvent(BattleEventType.BE_Object_PostAttached, this, eventDesc); //PostAttachObject
    }

    public void DetachObject(BattleObject detachedObj)
    {
        Response ret = Response.R_OK;

        BattleEventDesc_AttachObject eventDesc = new BattleEventDesc_AttachObject(detachedObj);
        //PreDetachObject
        ret |= GetHandler().TriggerEvent(BattleEventType.BE_Object_PreDetached, this, eventDesc);

        if (Macro.IsResponseOK(ret)) //Check Event Respond
        {
            // There is no membership check, so if detachedObj was never attached, Remove does
            // nothing but both hooks and the on and post events still run.
            m_attachment.Remove(detachedObj);

            detachedObj.OnDetached(this);
            OnDetachFromThis(detachedObj);

            GetHandler().TriggerEvent(BattleEventType.BE_Object_OnDetached, this, eventDesc);	//OnDetachObject
        }

        GetHandler().TriggerEvent(BattleEventType.BE_Object_PostDetached, this, eventDesc); //PostDetachObject
    }

    public void DetachAllObjects()
    {
        // Iterates a copy because each DetachObject removes from m_attachment, which would break a
        // foreach over the live list.
        BattleObject[] attachments = m_attachment.ToArray();
        foreach (BattleObject attachment in attachments)
        {
            DetachObject(attachment);
        }
        // Also drops entries whose detach was vetoed, without firing their hooks or events.
        m_attachment.Clear();
    }

    /// <summary>
    /// Detach all objects that are owned by current battle object.
    /// Attachemt that has null parent is also detached.
    /// </summary>
    public void DetachAllOwnedObjects()
    {
        // Entries with a parent that is neither null nor this are left attached; the removal list
        // also clears owned entries whose detach was vetoed.
        List<BattleObject> removeList = new List<BattleObject>();
        BattleObject[] attachments = m_attachment.ToArray();
        foreach (BattleObject attachment in attachments)
        {
            BattleObject parent = attachment.GetParent();
            if (parent == null || parent == this)
            {
                DetachObject(attachment);
                removeList.Add(attachment);
            }
        }
        foreach (BattleObject removObj in removeList)
        {
            m_attachment.Remove(removObj);
        }
    }

    /// <summary>
    /// Returns the live list, so adding or removing through it skips the events and hooks.
    /// </summary>
    public List<BattleObject> GetAttachment()
    {
        return m_attachment;
    }

    /// <summary>
    /// Returns the first match in attach order, or null when none is a T.
    /// </summary>
    public T GetAttachment<T>() where T : BattleObject
    {
        foreach (BattleObject attachment in m_attachment)
        {
            if (attachment is T) return (T)attachment;
        }
        return null;
    }

    public List<T> GetAttachments<T>() where T : BattleObject
    {
        List<T> retList = new List<T>();
        foreach (BattleObject attachment in m_attachment)
        {
            if (attachment is T)
            {
                retList.Add((T)attachment);
            }
        }
        return retList;
    }

    protected virtual void OnAttached(BattleObject attachedTarget)
    {
    }

    protected virtual void OnDetached(BattleObject detachedTarget)
    {
    }

    protected virtual void OnAttachToThis(BattleObject attachedObject)
    {
        InvalidateUIStatus();
        InvalidateStatus();
    }

    protected virtual void OnDetachFromThis(BattleObject detachedObject)
    {
        InvalidateUIStatus();
        InvalidateStatus();
    }

    public virtual void InvalidateStatus()
    {
    }

    public virtual void InvalidateUIStatus()
    {
    }
#endregion

#region Method
    public virtual bool IsAvailable()
    {
        return true;
    }

    public virtual void Dispose()
    {
    }

    /// <summary>
    /// The base version adds only this object when it is a T; the caller must pass a non-null list,
    /// which is appended to, not replaced.
    /// </summary>
    public virtual void GetDescendantOfType<T>(ref List<T> retList) where T : BattleObject
    {
        if (this is T)
        {
            retList.Add(this as T);
        }
    }
#endregion

#region Modifier
    /// <summary>
    /// Own modifiers apply first, then each ancestor's; each one gets the unchanged origNumber, the
    /// running result, and this object as subject. With orig 10, if an own modifier returns 15 and
    /// a parent's then doubles the current value, the result is 30. The parent chain must end in
    /// null, or this never returns.
    /// </summary>
    protected float _CalcNumber(ModifierType type, float origNumber)
    {
        BattleObject ptr = this;
        float retNumber = origNumber;
        while (ptr != null)
        {
            List<Modifier> modifierList = ptr.GetAttachments<Modifier>();
            foreach (Modifier modifier in modifierList)
            {
                retNumber = modifier.ModifyNumber(this, type, origNumber, retNumber);
            }

            ptr = ptr.GetParent();
        }
        return retNumber;
    }

    /// <summary>
    /// The same walk as _CalcNumber, folding a bool through ModifyFlag.
    /// </summary>
    protected bool _CalcFlag(ModifierType type, bool origFlag)
    {
        BattleObject ptr = this;
        bool retFlag = origFlag;
        while (ptr != null)
        {
            List<Modifier> modifierList = ptr.GetAttachments<Modifier>();
            foreach (Modifier modifier in modifierList)
            {
                retFlag = modifier.ModifyFlag(this, type, origFlag, retFlag);
            }

            ptr = ptr.GetParent();
        }
        return retFlag;
    }

    protected int _CalcInteger(ModifierType type, int origInt)
    {
        BattleObject ptr = this;
        int retInt = origInt;
        while (ptr != null)
        {
            List<Modifier> modifierList = ptr.GetAttachments<Modifier>();
            foreach (Modifier modifier in modifierList)
            {
                retInt = modifier.ModifyInteger(this, type, origInt, retInt);
            }

            ptr = ptr.GetParent();
        }
        return retInt;
    }
#endregion
}
