/*
 * A small value type holding one Int16 amount per element, with comparison and arithmetic helpers.
 * Comparisons hold only when all five components satisfy the relation, and the operators work
 * component by component, casting each result back to Int16.
 */
using System;

public struct Elemental
{
    public Int16 m_nature;
    public Int16 m_fire;
    public Int16 m_earth;
    public Int16 m_water;
    public Int16 m_dark;

    public Elemental(Int16 nature, Int16 fire, Int16 earth, Int16 water, Int16 dark)
    {
        m_nature = nature;
        m_fire = fire;
        m_earth = earth;
        m_water = water;
        m_dark = dark;
    }

    /// <summary>
    /// The check is componentwise. For example, (1,5,0,0,0) against (2,3,1,1,1) is neither LessThan
    /// nor GreaterOrEqualThan, because the components disagree.
    /// </summary>
    public bool LessThan(Elemental e)
    {
        return (m_nature < e.m_nature) && (m_fire < e.m_fire) && (m_earth < e.m_earth) && (m_water < e.m_water) && (m_dark < e.m_dark);
    }
    public bool LessOrEqualThan(Elemental e)
    {
        return (m_nature <= e.m_nature) && (m_fire <= e.m_fire) && (m_earth <= e.m_earth) && (m_water <= e.m_water) && (m_dark <= e.m_dark);
    }
    public bool GreaterThan(Elemental e)
    {
        return (m_nature > e.m_nature) && (m_fire > e.m_fire) && (m_earth > e.m_earth) && (m_water > e.m_water) && (m_dark > e.m_dark);
    }
    public bool GreaterOrEqualThan(Elemental e)
    {
        return (m_nature >= e.m_nature) && (m_fire >= e.m_fire) && (m_earth >= e.m_earth) && (m_water >= e.m_water) && (m_dark >= e.m_dark);
    }

    /// <summary>
    /// This is the default struct with all five components zero; because Elemental is a value type,
    /// zero hands out a copy.
    /// </summary>
    private static Elemental m_zero = new Elemental();
    public static Elemental zero { get { return m_zero; } }

    public static Elemental operator +(Elemental e1, Elemental e2)
    {
        return new Elemental((Int16)(e1.m_nature + e2.m_nature), (Int16)(e1.m_fire + e2.m_fire), (Int16)(e1.m_earth + e2.m_earth), (Int16)(e1.m_water + e2.m_water), (Int16)(e1.m_dark + e2.m_dark));
    }

    public static Elemental operator -(Elemental e1, Elemental e2)
    {
        return new Elemental((Int16)(e1.m_nature - e2.m_nature), (Int16)(e1.m_fire - e2.m_fire), (Int16)(e1.m_earth - e2.m_earth), (Int16)(e1.m_water - e2.m_water), (Int16)(e1.m_dark - e2.m_dark));
    }

    /// <summary>
    /// Each product is computed as an int and then cast to Int16, so values outside the Int16 range
    /// do not survive the cast.
    /// </summary>
    public static Elemental operator *(Elemental e, int m)
    {
        return new Elemental((Int16)(e.m_nature * m), (Int16)(e.m_fire * m), (Int16)(e.m_earth * m), (Int16)(e.m_water * m), (Int16)(e.m_dark * m));
    }
}
