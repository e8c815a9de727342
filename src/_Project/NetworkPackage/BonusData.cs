/*
 * Records when the bonus wheel was last used and decides from Settings.BONUSDATA_WHEEL_COOLDOWN
 * whether another spin is allowed.
 */
using Newtonsoft.Json;
using System;

public class BonusData
{
    [JsonProperty]
    protected DateTime m_lastWheelTime = DateTime.MinValue;

    public BonusData()
    {
    }

    public bool CheckAllowWheel(DateTime utcNow)
    {
        // The MinValue default lets the first check pass; a check made exactly when the cooldown
        // ends is still refused.
        return ((this.m_lastWheelTime + Settings.BONUSDATA_WHEEL_COOLDOWN) < utcNow);
    }

    public BonusData Clone()
    {
        return new BonusData
        {
            m_lastWheelTime = this.m_lastWheelTime
        };
    }

    public void ResetWheelTime(DateTime utcNow)
    {
        this.m_lastWheelTime = utcNow;
    }

    [JsonIgnore]
    public DateTime LastWheelTime
    {
        get
        {
            return this.m_lastWheelTime;
        }
    }
}
