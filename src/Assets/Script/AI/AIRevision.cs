/*
 * Base hook for adjusting an AI card priority; by default it returns it unchanged.
 */
using UnityEngine;

public abstract class AIRevision {

    public AIRevision() { }
    
    public virtual int RevisionAIPriority(Card card, PriorityType type, int priority)
    {
        return priority;
    }

}
