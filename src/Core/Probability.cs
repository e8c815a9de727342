/// <summary>
/// Holds four outcome weights L, M, R and C as running totals, so each getter gets its share by
/// subtracting the previous total, and C is whatever remains below 1. The static presets are built
/// through the same constructor; for example, Stone5C4 stores 0.001, 0.006 and 0.106, so M reads
/// 0.005, R reads 0.1 and C reads 0.894.
/// </summary>
public struct Probability
{
	public Probability(float l, float m, float r)
	{
		m_probL = l;
		// Each field adds onto the one before it, so m_probR is the sum of all three inputs, and
		// inputs that sum above 1 make C negative.
		m_probM = m + m_probL;
		m_probR = r + m_probM;
	}

	public float L {
		get {
		    return m_probL;
		}
	}

	public float M
	{
		get {
			return m_probM - m_probL;
		}
	}

	public float R
	{
		get {
            return m_probR - m_probM;
		}
	}

	public float C
	{
		get
		{
		    return 1 - m_probR;
		}
	}

	/// <summary>
	/// These public fields hold the running totals, not the shares, so writing them directly must
	/// keep m_probL &lt;= m_probM &lt;= m_probR for the getters to stay non-negative.
	/// </summary>
	public float m_probL;
	public float m_probM;
	public float m_probR;

	public static Probability Stone5C1 = new Probability(0.0545f, 0.2724f, 0.6731f);
	public static Probability Stone5C2 = new Probability(0.0053f, 0.0266f, 0.4533f);
	public static Probability Stone5C3 = new Probability(0.0026f, 0.0131f, 0.2122f);
	public static Probability Stone5C4 = new Probability(0.0010f, 0.0050f, 0.1000f);
	public static Probability Stone5C5 = new Probability(0.0010f, 0.0050f, 0.1000f);

	public static Probability Gold10000C1 = new Probability(0.018f, 0.120f, 0.600f);
	public static Probability Gold10000C2 = new Probability(0.005f, 0.023f, 0.350f);
	public static Probability Gold10000C3 = new Probability(0.001f, 0.010f, 0.150f);
	public static Probability Gold10000C4 = new Probability(0.0003f, 0.0050f, 0.0800f);
	public static Probability Gold10000C5 = new Probability(0.0002f, 0.0030f, 0.0300f);

	public static Probability Gold5000C1 = new Probability(0.0001f, 0.0003f, 0.0530f);
	public static Probability Gold5000C2 = new Probability(0.0000f, 0.0002f, 0.0150f);
	public static Probability Gold5000C3 = new Probability(0.0000f, 0.0001f, 0.0030f);
	public static Probability Gold5000C4 = new Probability(0.0000f, 0.0000f, 0.0030f);
	public static Probability Gold5000C5 = new Probability(0.0000f, 0.0000f, 0.0030f);
}
