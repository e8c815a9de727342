/*
 * Describes a merchant offer with original and final price and amount, an image and a trade ID.
 * Its availability is gated by an optional time window and an optional RegularTime schedule.
 */
using System;

public class MerchantData
{
    public enum ServerType { ZensaLia = 0 }
    public float m_originPrice;
    public float m_finalPrice;
    public int m_originAmount;
    public int m_finalAmount;
    public TimeLimit m_timeLimit;
    public RegularTime m_regularTime;
    public ImageObject m_imageObject;
    public string m_tradeID = string.Empty;

    public MerchantData()
    {
    }

    public bool IsAvailable()
    {
        return IsAvailable(DateTime.UtcNow);
    }

    public bool IsAvailable(DateTime time)
    {
        // A null TimeLimit or RegularTime imposes no limit; the parameterless overload checks
        // against the current UTC time.
        if ((this.m_timeLimit != null) && !TimeUtility.IsContain(time, this.m_timeLimit.m_beginTime, this.m_timeLimit.m_endTime))
        {
            return false;
        }
        return ((this.m_regularTime == null) || this.m_regularTime.IsAvailable(time));
    }

    public class TimeLimit
    {
        public DateTime m_beginTime = TimeUtility.StandardDateTime;
        public DateTime m_endTime = TimeUtility.StandardDateTime;

        public TimeLimit()
        {
        }
    }
}
