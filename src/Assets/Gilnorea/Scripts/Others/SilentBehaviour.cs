/*
 * A MonoBehaviour base that queues event parameters from any thread and runs their delegates in
 * Update, on Unity's main loop. Both queues share one lock, and silent events run before
 * non-silent ones each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SilentBehaviour : MonoBehaviour
{
    private List<SilenctEventParam> m_events = new List<SilenctEventParam>();
    private List<NonSilenctEventParam> m_nsEvents = new List<NonSilenctEventParam>();

    protected virtual void Update()
    {
        // Checking the counts outside the lock skips locking on idle frames; an event added just
        // after the check runs on the next frame.
        if (m_events.Count > 0 || m_nsEvents.Count > 0)
        {
            // Delegates run while the lock is held, so a call to AddEvent from another thread
            // waits until this frame's dispatch finishes.
            lock (this)
            {
                foreach (var evt in m_events) { evt.m_eventDelegate(evt); }
                m_events.Clear();

                foreach (var evt in m_nsEvents) { evt.m_eventDelegate(evt); }
                m_nsEvents.Clear();
            }
        }
    }

    protected void AddEvent(SilenctEventParam eventParam)
    {
        lock (this) { m_events.Add(eventParam); }
    }

    protected void AddEvent(NonSilenctEventParam eventParam)
    {
        lock (this) { m_nsEvents.Add(eventParam); }
    }

    /// <summary>
    /// Must be started as a coroutine; it waits the given seconds and then calls the delegate once.
    /// </summary>
    protected System.Collections.IEnumerator WaitForSecondAndDo(float seconds, VoidDelegate something)
    {
        yield return new WaitForSeconds(seconds); something();
    }
}
