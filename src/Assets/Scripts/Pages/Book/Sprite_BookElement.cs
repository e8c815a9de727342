/*
 * A single card cell inside a book page. SetInfo records the owning book, page and card field and
 * hands the field to the child Card's Sprite_StaticCard, while press and drag input is passed
 * straight to the book, so dragging on a card turns pages.
 */
using UnityEngine;
using System;

public class Sprite_BookElement : MonoBehaviour
{
    [NonSerialized]
    public Sprite_CardBook m_book = null;
    [NonSerialized]
    public Sprite_BookPage m_page = null;
    [NonSerialized]
    public PropertyField m_field = null;

    private float m_dragCoe = 1.0f;

    private void Awake()
    {
        // Expects a child named Card carrying a BoxCollider2D; if either is missing, this line
        // throws.
        BoxCollider2D box2d = transform.Find("Card").GetComponent<BoxCollider2D>();
        box2d.enabled = false;
    }

    public void SetInfo(Sprite_CardBook book, Sprite_BookPage page, PropertyField field)
    {
        m_book = book;
        m_page = page;
        m_field = field;

        Sprite_StaticCard sprite = transform.Find("Card").GetComponent<Sprite_StaticCard>();

        sprite.SetInfo(field);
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
