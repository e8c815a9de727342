/*
 * Lays the children of its object out in a grid centred on a container of the given size, tweening
 * each active child to its cell and to one shared scale, or to zero scale. The static Begin ends
 * any run already on the target and then adds a fresh component. The run counts its tweens in
 * m_running, and End calls the finish handler with null and removes the component once the last
 * tween finishes or when nothing needs to move.
 */
using UnityEngine;
using System.Collections;

public class Repositioner : MonoBehaviour 
{
    ControlCenter.FinishHandler    m_onFinish;
    float                           m_time;
    bool                            m_toZero;
    int                             m_running;

    float                           m_containWidth      = 992f;
    float                           m_containHeight     = 195f;
    float                           m_elementWidth      = 400f;
    float                           m_elementHeight     = 640f;

    int GetLooseLimit(int row)
    {
        float scaleLimitY   = m_elementHeight / row / m_containHeight;
        return Utils.FloorToInt((m_containWidth) / (m_elementWidth * scaleLimitY));
    }

    void UpdateElement()
    {
        int count           = transform.childCount;
        int row             = 0;
        int prevLooseLimit  = 0;
        int looseLimit      = 0;
        if(count == 0)
        {
            End();
            return;
        }
        // Adds rows until the capacity for the current row count reaches the child count. With a
        // 992 by 195 container and 400 by 640 elements, one row gives a capacity of 16, so up to
        // 16 children stay in one row, and prevLooseLimit is 8.
        while(count > looseLimit)
        {
            row += 1;
            float scaleLimitY   = m_containHeight / (m_elementHeight * row);
            prevLooseLimit      = Utils.FloorToInt((m_containWidth) / (m_elementWidth * scaleLimitY)) * row;

            float newScaleLimitY    = m_containHeight / (m_elementHeight * (row + 1));
            looseLimit              = Utils.FloorToInt((m_containWidth) / (m_elementWidth * newScaleLimitY)) * row;
        }

        // Columns are never fewer than the one-row fit. In that example, five children get 8
        // columns, a scale of min(0.31, 0.3047) = 0.3047 and cells 124 wide. Child 0 lands at x
        // -434, y 0, and filling runs left to right from the top row.
        int column          = Utils.Max((count + row - 1) / row, prevLooseLimit / (row));
        float scaleX        = m_containWidth / (m_elementWidth * column);
        float scaleY        = m_containHeight / (m_elementHeight * row);
        float scale         = Utils.Min(scaleX, scaleY);

        float itemWidth     = m_containWidth / column;
        float itemHeight    = m_containHeight / row;
        for(int i = 0; i < count; ++i)
        {
            Transform child     = transform.GetChild(i);
            int r               = i / (column);
            int c               = i % (column);
            Vector3 position    = new Vector3(itemWidth * (c + 0.5f) - m_containWidth * 0.5f, m_containHeight * 0.5f - itemHeight * (r + 0.5f), 0f);
            // Inactive children snap to their cell at zero scale and are not counted as running
            // tweens.
            if(child.gameObject.activeInHierarchy)
            {
                StartCoroutine(ToPositionScale(child, position, m_toZero ? Vector3.zero : scale.ToVector3(), m_time));
                ++m_running;
            }
            else
            {
                child.localPosition = position;
                child.localScale    = Vector3.zero;
            }
        }

        if(m_running == 0)
        {
            End();
        }
    }

    IEnumerator ToPositionScale(Transform transform, Vector3 pos, Vector3 scale, float time)
    {
        Vector3 startPos        = transform.localPosition;
        Vector3 startScale      = transform.localScale;
        float usedT             = 0f;
        while(usedT < time)
        {
            float t             = usedT / time;
            transform.localPosition = Utils.Lerp(startPos, pos, t);
            transform.localScale    = Utils.Lerp(startScale, scale, t);
            // Uses scaled frame time and starts from the child's current position and scale; a
            // time of 0 or less jumps straight to the target.
            usedT               += Time.deltaTime;
            yield return null;
        }

        transform.localPosition   = pos;
        transform.localScale      = scale;

        StopRunning();
    }

    void StopRunning()
    {
        --m_running;
        if(m_running == 0)
        {
            End();
        }
    }

    public void Begin(float time, int width, int height, bool toZero, ControlCenter.FinishHandler onFinish)
    {
        m_time              = time;
        m_onFinish          = onFinish;
        m_toZero            = toZero;
        m_containWidth      = width;
        m_containHeight     = height;

        UpdateElement();
    }

    public void End()
    {
        if(m_onFinish != null)
        {
            m_onFinish(null);
        }
        Destroy(this);
    }

    public static void Begin(Transform target, float time, int width, int height, bool toZero, ControlCenter.FinishHandler onFinish)
    {
        Repositioner r      = target.GetComponent<Repositioner>();
        if(r != null)
        {
            r.End();
        }

        target.gameObject.AddComponent<Repositioner>().Begin(time, width, height, toZero, onFinish);
    }
}
