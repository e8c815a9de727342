/*
 * Stores a rotation as an angle and an axis, converts to and from Unity's Quaternion, and does
 * simple arithmetic on the angle. Scaling changes only the angle. Adding or subtracting combines
 * the angles and takes the plain mean of the two axes, without normalizing it.
 */
using UnityEngine;

public class AngleAxis
{
    public float m_angle;
    public Vector3 m_axis;

    public AngleAxis(float angle, Vector3 axis)
    {
        m_angle = angle;
        m_axis = axis;
    }

    public AngleAxis(Quaternion q)
    {
        q.ToAngleAxis(out m_angle, out m_axis);
    }

    public Quaternion ToQuaternion()
    {
        return Quaternion.AngleAxis(m_angle, m_axis);
    }

    /// <summary>
    /// One shared instance, so any change to its fields is seen by every user of zero.
    /// </summary>
    public static AngleAxis zero = new AngleAxis(0.0f, new Vector3(1.0f, 0.0f, 0.0f));

    public static AngleAxis operator -(AngleAxis a)
    {
        return new AngleAxis(-a.m_angle, a.m_axis);
    }

    public static AngleAxis operator -(AngleAxis a, AngleAxis b)
    {
        // For axes (1,0,0) and (0,1,0), the result axis is (0.5,0.5,0), which is not a unit
        // vector.
        return new AngleAxis(a.m_angle - b.m_angle, (a.m_axis + b.m_axis) * 0.5f);
    }
    public static AngleAxis operator +(AngleAxis a, AngleAxis b)
    {
        return new AngleAxis(a.m_angle + b.m_angle, (a.m_axis + b.m_axis) * 0.5f);
    }

    public static AngleAxis operator *(float d, AngleAxis a)
    {
        return new AngleAxis(a.m_angle * d, a.m_axis);
    }
    public static AngleAxis operator *(AngleAxis a, float d)
    {
        return new AngleAxis(a.m_angle * d, a.m_axis);
    }
    public static AngleAxis operator /(AngleAxis a, float d)
    {
        return new AngleAxis(a.m_angle / d, a.m_axis);
    }
}
