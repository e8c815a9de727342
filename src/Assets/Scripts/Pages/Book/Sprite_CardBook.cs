/*
 * Browses the card list as a stack of three pages turned by dragging. The current page rotates
 * about Y by m_currentRot, between 0 and 90 degrees; the previous page is parked edge-on in front
 * and the next page waits behind. Move crosses page boundaries by shifting the three slots and
 * creating or removing one page. OnPress and OnDrag, also reached through pages and elements,
 * collect drag speed. Update applies release inertia, then eases an unfinished turn to 0 or 90
 * degrees.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Sprite_CardBook : MonoBehaviour
{
    private enum ForceDir
    {
        Stop,
        Forward,
        Backward
    }

    /// <summary>
    /// Dragging turns 0.2 degrees per pixel. Speed samples are scaled by 0.3 per pixel per second
    /// of frame time. Inertia loses 20 each frame and stops below 3. A snap takes 0.5 s, and page
    /// sounds wait 0.1 s between plays.
    /// </summary>
    private const float c_staticSpeed = 0.2f;
    private const float c_forceMul = 0.3f;
    private const float c_fraction = 20f;
    private const float c_stopThresh = 3f;
    private const float c_snapTime = 0.5f;
    private const float c_soundCD = 0.1f;

    /// <summary>
    /// Rows and columns per page: each page holds m_number squared cards, kept between 1 and 3 by
    /// OnAdd and OnSub.
    /// </summary>
    [NonSerialized]
    public int m_number = 1;
    [NonSerialized]
    public int m_pageScale = 0;
    public float ChildScale
    {
        get
        {
            return m_pageScale;
        }
    }
    
    private float m_currentRot = 0.0f;
    [NonSerialized]
    public List<PropertyField> m_cardList = null;

    private bool m_pressing = false;

    private Sprite_BookPage m_previousPage = null;
    private Sprite_BookPage m_currentPage = null;
    private Sprite_BookPage m_nextPage = null;
    private LinkedList<float> m_forceList = new LinkedList<float>();
    private ForceDir m_forceDir = ForceDir.Stop;
    private float m_remainSpeed = 0.0f;
    private bool m_snapping = false;
    private float m_snapBeginRot = 0.0f;
    private float m_snapEndRot = 90.0f;
    private float m_snapT = 0.0f;
    private float m_soundT = 0;

    private GameObject m_pageTemplate = null;
    private void Awake()
    {
		Application.targetFrameRate = 60;
        DB_Card.InitializeDB();
        // The settings object is assigned only when MainGameRoot has none yet; only cards with an
        // id below 10000 are listed.
        MainGameRoot.SetPlayerSettings(new PlayerSettings());

        List<PropertyField> cards = DB_Card.GetCardList();
        m_cardList = new List<PropertyField>();
        foreach (var c in cards)
        {
            if (c.m_id < 10000)
            {
                m_cardList.Add(c);
            }
        }

        m_pageTemplate = Resources.Load<GameObject>("Prefabs/Others/Page");

        UIEventListener addEvt = transform.Find("Options/Add").GetComponent<UIEventListener>();
        addEvt.onClick = OnAdd;

        UIEventListener subEvt = transform.Find("Options/Sub").GetComponent<UIEventListener>();
        subEvt.onClick = OnSub;
    }

    private void Start()
    {
        if (m_cardList.Count > 0)
        {
            // Because m_number starts at 1, each page holds one card, so the second page begins at
            // index 1. An empty list creates no pages.
            SetCurrent(CreatePage(0));

            if (m_cardList.Count > 1)
            {
                SetNext(CreatePage(1));
            }
            m_forceDir = ForceDir.Stop;
        }
    }

    private void Update()
    {
        if (m_remainSpeed > 0f && m_forceDir != ForceDir.Stop)
        {
            // Speed drops by c_fraction every frame, regardless of frame time. A release speed of
            // 180 at 60 fps turns 3, then 2.67 degrees and so on, stopping after nine frames and
            // about 15 degrees in total.
            float dir = (m_forceDir == ForceDir.Forward) ? m_remainSpeed : -m_remainSpeed;
            Move(dir * RealTime.deltaTime);
            m_remainSpeed -= c_fraction;
            if (m_remainSpeed < c_stopThresh)
            {
                m_remainSpeed = 0;
                m_forceDir = ForceDir.Stop;
            }

            m_snapping = false;
        }
        else if (!m_snapping && !m_pressing && m_currentRot > 0.001f && m_currentRot < 89.999f)
        {
            m_snapping = true;

            m_snapBeginRot = m_currentRot;
            // Once inertia has ended and the finger is up, a page left part way is eased to 0 if
            // it is at most 45 degrees, otherwise to 90.
            m_snapEndRot = (m_currentRot > 45.0f) ? 90.0f : 0.0f;

            m_snapT = 0f;
        }
        else if (m_snapping)
        {
            m_snapT += RealTime.deltaTime;
            if (m_snapT >= c_snapTime)
            {
                // At the end the remaining gap is closed exactly. Before that, PowLerp with
                // exponent 2 gives the target angle for the elapsed fraction, and Move applies the
                // difference.
                Move(m_snapEndRot - m_currentRot);
                m_snapping = false;
            }
            else
            {
                Move(Utils.PowLerp(m_snapBeginRot, m_snapEndRot, m_snapT / c_snapTime, 2) - m_currentRot);
            }
        }


        if (m_soundT > 0)
        {
            m_soundT -= RealTime.deltaTime;
        }
    }

    private void SetPrevious(Sprite_BookPage page)
    {
        m_previousPage = page;
        if (page != null)
        {
            page.transform.localPosition = new Vector3(0, 0, -6f);
            page.transform.localRotation = Quaternion.AngleAxis(90f, Utils.Y_AXIS);
        }
    }

    private void SetCurrent(Sprite_BookPage page)
    {
        m_currentPage = page;
        if (page != null)
        {
            page.transform.localPosition = new Vector3(0, 0, 0f);
            page.transform.localRotation = Quaternion.identity;
        }
    }

    private void SetNext(Sprite_BookPage page)
    {
        m_nextPage = page;
        if (page != null)
        {
            page.transform.localPosition = new Vector3(0, 0, 6f);
            page.transform.localRotation = Quaternion.identity;
        }
    }

    private void PlaySound(string name, int randomize, float cd)
    {
        if (m_soundT <= 0)
        {
            SoundPlayer.Play(name, randomize);
            m_soundT = cd;
        }
    }

    private void PlaySound(string name, float cd = c_soundCD)
    {
        if (m_soundT <= 0)
        {
            SoundPlayer.Play(name);
            m_soundT = cd;
        }
    }

    /// <summary>
    /// Adds delta degrees to the turn and rolls the pages when the angle leaves 0 to 90. Moving
    /// back with no previous page, or forward with no next page, resets the turn to 0 instead.
    /// Example: at 85 degrees with a next page, delta 10 gives 95. The next page becomes current, a
    /// new page is created from its m_endIndex, and the angle becomes 5.
    /// </summary>
    private void Move(float delta)
    {
        if (m_previousPage == null && delta < 0f)
        {
            m_currentRot = 0.0f;
            PlaySound("00_System/Yes", 0.4f);
        }
        else if (m_nextPage == null && delta > 0f)
        {
            m_currentRot = 0.0f;
            PlaySound("00_System/Yes", 0.4f);
        }
        else
        {
            m_currentRot += delta;

            if (m_currentRot < 0.0f)
            {
                if (m_previousPage != null)
                {
                    int beginPage = m_previousPage.m_beginIndex;

                    if (m_nextPage != null)
                    {
                        UITools.RemoveGameObject(m_nextPage.gameObject);
                    }
                    SetNext(m_currentPage);
                    SetCurrent(m_previousPage);

                    // Going back, the new previous page starts one page size earlier; below index
                    // 0 there is no previous page.
                    int temp = beginPage - m_number * m_number;
                    if (temp > -1)
                    {
                        SetPrevious(CreatePage(temp));
                    }
                    else
                    {
                        m_previousPage = null;
                    }

                    m_currentRot += 90.0f;
                }
                else
                {
                    m_currentRot = 0.0f;
                }

                PlaySound("03_Character/CardChange", 5, c_soundCD);
            }

            if (m_currentRot > 90.0f)
            {
                if (m_nextPage != null)
                {
                    int endPage = m_nextPage.m_endIndex;

                    if (m_previousPage != null)
                    {
                        UITools.RemoveGameObject(m_previousPage.gameObject);
                    }
                    SetPrevious(m_currentPage);
                    SetCurrent(m_nextPage);

                    // The new current page's m_endIndex is where the following page starts; at the
                    // end of the list there is no next page.
                    if (endPage < m_cardList.Count)
                    {
                        SetNext(CreatePage(endPage));
                    }
                    else
                    {
                        m_nextPage = null;
                    }

                    m_currentRot -= 90.0f;
                }
                else
                {
                    m_currentRot = 0.0f;
                }

                PlaySound("03_Character/CardChange", 5, c_soundCD);
            }
        }

        m_currentPage.transform.localRotation = Quaternion.AngleAxis(m_currentRot, Utils.Y_AXIS);
    }

    /// <summary>
    /// A negative x, dragging left, is Forward. Reversing direction drops the old samples. Each
    /// sample is abs(delta) * 0.3 / frame time, so 10 px in a 1/60 s frame gives 180.
    /// </summary>
    private void SetDelta(float delta)
    {
        ForceDir dir = (delta < 0) ? ForceDir.Forward : ForceDir.Backward;
        if (m_forceDir != dir)
        {
            m_forceList.Clear();
            m_forceDir = dir;
        }

        m_forceList.AddLast(Utils.Abs(delta) * c_forceMul / RealTime.deltaTime);
        if (m_forceList.Count > 10)
        {
            m_forceList.RemoveFirst();
        }
    }

    public void OnPress(bool pressed)
    {
        m_pressing = pressed;

        // On release, the average of the kept samples becomes the inertia speed. Pressing cancels
        // any snap or inertia and clears the samples.
        if (!pressed)
        {
            if (m_forceDir != ForceDir.Stop)
            {
                float sum = 0f;
                foreach (float f in m_forceList)
                {
                    sum += f;
                }

                m_remainSpeed = sum / (float)m_forceList.Count;
            }
        }
        else
        {
            m_snapping = false;
            m_remainSpeed = 0;
            m_forceList.Clear();
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (m_pressing)
        {
            // Dragging 10 px left adds 2 degrees of turn, toward the next page.
            Move(-delta.x * c_staticSpeed);
            SetDelta(delta.x);
        }
    }

    private Sprite_BookPage CreatePage(int beginIndex)
    {
        GameObject pageGo = UITools.AddGameObject(m_pageTemplate, transform);

        Sprite_BookPage pageSprite = pageGo.GetComponent<Sprite_BookPage>();
        pageSprite.SetInfo(this, beginIndex);

        return pageSprite;
    }

    /// <summary>
    /// OnAdd lowers m_number to as few as 1 (fewer, larger cards), and OnSub raises it to at most
    /// 3. Both play the No sound at the limit.
    /// </summary>
    private void OnAdd(GameObject go)
    {
        if (m_number > 1)
        {
            SetNumber(m_number - 1);
            PlaySound("00_System/ClickBigButton", 0f);
        }
        else
        {
            PlaySound("00_System/No", 0f);
        }
    }

    private void OnSub(GameObject go)
    {
        if (m_number < 3)
        {
            SetNumber(m_number + 1);
            PlaySound("00_System/ClickBigButton", 0f);
        }
        else
        {
            PlaySound("00_System/No", 0f);
        }
    }

    private void SetNumber(int number)
    {
        if (m_number != number)
        {
            // m_number is set first because pages read it in SetInfo. The current start index is
            // kept and the neighbours are placed one new page size away: start 9, going from 3 to
            // 2, puts previous at 5 and next at 13.
            m_number = number;
            int beginIndex = m_currentPage.m_beginIndex;

            int temp;

            temp = beginIndex - number * number;
            if (temp > -1)
            {
                if (m_previousPage != null)
                {
                    m_previousPage.SetInfo(this, temp);
                }
                else
                {
                    SetPrevious(CreatePage(temp));
                }
            }
            else if (m_previousPage != null)
            {
                UITools.RemoveGameObject(m_previousPage.gameObject);
                m_previousPage = null;
            }

            m_currentPage.SetInfo(this, beginIndex);

            temp = beginIndex + number * number;
            if (temp < m_cardList.Count)
            {
                if (m_nextPage != null)
                {
                    m_nextPage.SetInfo(this, temp);
                }
                else
                {
                    SetNext(CreatePage(temp));
                }
            }
            else if (m_nextPage != null)
            {
                UITools.RemoveGameObject(m_nextPage.gameObject);
                m_nextPage = null;
            }
        }
    }
}
