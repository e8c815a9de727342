/*
 * An axis-aligned rectangle given by its center and size, with corner getters, containment and
 * overlap tests, and scaling about the center. The y axis points up, so the top edge is m_y plus
 * half the height.
 */
using UnityEngine;

public class Box
{
    public Box() { }

    public Box(float x, float y, float width, float height)
    {
        m_x = x;
        m_y = y;
        m_width = width;
        m_height = height;
    }

    public Box(Vector4 vec4)
    {
        m_x = vec4.x;
        m_y = vec4.y;
        m_width = vec4.z;
        m_height = vec4.w;
    }

    /// <summary>
    /// Scales only the size: a box from (0, 0, 4, 2) with extended 1.5 stays centered at the origin
    /// and becomes 6 by 3.
    /// </summary>
    public Box(Vector4 vec4, float extended)
    {
        m_x = vec4.x;
        m_y = vec4.y;
        m_width = vec4.z * extended;
        m_height = vec4.w * extended;
    }

    public float m_x;
    public float m_y;
    public float m_width;
    public float m_height;

    /// <summary>
    /// Corners are offset from the center by half the size: center (0, 0) with width 4 and height 2
    /// has TopLeft (-2, 1).
    /// </summary>
    public Vector2 TopLeft { get { return new Vector2(m_x - m_width * 0.5f, m_y + m_height * 0.5f); } }
    public Vector2 TopRight { get { return new Vector2(m_x + m_width * 0.5f, m_y + m_height * 0.5f); } }
    public Vector2 BottomLeft { get { return new Vector2(m_x - m_width * 0.5f, m_y - m_height * 0.5f); } }
    public Vector2 BottomRight { get { return new Vector2(m_x + m_width * 0.5f, m_y - m_height * 0.5f); } }

    /// <summary>
    /// The comparisons are strict, so a box sharing an edge with this one does not count as
    /// contained.
    /// </summary>
    public bool IsContain(Box smallBox)
    {
        var topRight = this.TopRight;
        var smallTopRight = smallBox.TopRight;
        var bottomLeft = this.BottomLeft;
        var smallBottomLeft = smallBox.BottomLeft;
        return (topRight.x > smallTopRight.x) && (topRight.y > smallTopRight.y) &&
               (bottomLeft.x < smallBottomLeft.x) && (bottomLeft.y < smallBottomLeft.y);
    }

    /// <summary>
    /// Two boxes overlap unless one lies entirely beyond the other on some axis. The comparisons
    /// are strict, so boxes that only touch at an edge count as intersecting.
    /// </summary>
    public bool IsIntercept(Box anotherBox)
    {
        var topRight = this.TopRight;
        var anotherTopRight = anotherBox.TopRight;
        var bottomLeft = this.BottomLeft;
        var anotherBottomLeft = anotherBox.BottomLeft;
        return !((topRight.x < anotherBottomLeft.x)
            || (topRight.y < anotherBottomLeft.y)
            || (anotherTopRight.x < bottomLeft.x)
            || (anotherTopRight.y < bottomLeft.y));
    }

    public static Box operator *(float d, Box box)
    {
        return new Box(box.m_x, box.m_y, box.m_width * d, box.m_height * d);
    }
    public static Box operator *(Box box, float d)
    {
        return new Box(box.m_x, box.m_y, box.m_width * d, box.m_height * d);
    }
}
