/*
 * Lays out one page of the card book as a grid of up to m_number by m_number cards, taken from the
 * book's card list starting at m_beginIndex. SetNumber scales and shifts the Anchor so every grid
 * size fills the same area. SetInfo rebuilds the elements from a shared template and records the
 * range shown, so the book can chain pages. Press and drag input on the page is forwarded to the
 * book.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Sprite_BookPage : MonoBehaviour
{
    private Transform m_anchor = null;

    [NonSerialized]
    public Sprite_CardBook m_book = null;
    [NonSerialized]
    public int m_number = -1;
    [NonSerialized]
    public int m_beginIndex = 0;
    [NonSerialized]
    public int m_endIndex = 0;
    [NonSerialized]
    public int m_count = 0;

    [NonSerialized]
    public List<Sprite_BookElement> m_elements = new List<Sprite_BookElement>();

    private int m_elementWidth = 400;
    private int m_elementHeight = 640;
    private float m_rectWidth = 1300;
    private float m_rectHeight = 2048;

    private static GameObject s_elementTemplate = null;

    private void Awake()
    {
        m_anchor = transform.Find("CardRect/Anchor");
        if (s_elementTemplate == null)
        {
            s_elementTemplate = Resources.Load<GameObject>("Prefabs/Others/Element");
        }
    }

    public void SetNumber(int number)
    {
        m_number = number;
        // Scale is 3/number: 1 for a 3x3 grid, 1.5 for 2x2 and 3 for a single card, so the grid
        // spans about the same width whatever its size.
        m_anchor.localScale = Utils.ToVector3((float)(3.0f / number));

        // Moves the anchor up and left so the scaled grid stays centered: number 2 gives off 0.25
        // and position (-325, 512), while number 1 gives (0, 0).
        float off = (number - 1) / (number * 2.0f);
        m_anchor.localPosition = new Vector3(- m_rectWidth * off, m_rectHeight * off);
    }

    public void SetInfo(Sprite_CardBook book, int beginIndex)
    {
        m_book = book;
        m_beginIndex = beginIndex;

        if (book.m_number != m_number)
        {
            SetNumber(book.m_number);
        }

        foreach (Sprite_BookElement element in m_elements)
        {
            UITools.RemoveGameObject(element.gameObject);
        }
        m_elements.Clear();

        List<PropertyField> cards = book.m_cardList;

        // The last page may be short. With 10 cards, begin 9 and a 3x3 grid, m_count is 1 and
        // m_endIndex is 10, which the book uses as the start of the following page.
        m_count = (int)Mathf.Min(m_number * m_number, cards.Count - beginIndex);
        m_endIndex = m_beginIndex + m_count;

        int index = 0;

        for (int i = 0; i < m_number; ++i)
        {
            for (int j = 0; j < m_number && index < m_count; ++j, ++index)
            {
                PropertyField field = cards[beginIndex + index];
                GameObject element = UITools.AddGameObject(s_elementTemplate, m_anchor);
                Sprite_BookElement elementSprite = element.GetComponent<Sprite_BookElement>();
                elementSprite.SetInfo(m_book, this, field);
                // Cells run left to right in 400-unit columns and downward in 640-unit rows,
                // filling each row before the next.
                elementSprite.transform.localPosition = new Vector3(m_elementWidth * j, -m_elementHeight * i);
                m_elements.Add(elementSprite);
            }
        }
    }

    public void OnPress(bool pressed)
    {
        if (m_book != null)
        {
            m_book.OnPress(pressed);
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (m_book != null)
        {
            m_book.OnDrag(delta);
        }
    }
}
