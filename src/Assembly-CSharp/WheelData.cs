/*
 * Holds one wheel slot's reward: a reward kind from Type plus an Attachment, both serialized by
 * Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

public class WheelData
{
    public enum Type
    {
        Card_L,
        Jewelry,
        Stone_1,
        Gold_0,
        Stone_0,
        Card_M,
        Stone_2,
        Card_C,
        Gold_1,
        Gem,
        Card_R,
        Gold_2,

        /// <summary>
        /// Sentinel equal to the number of real kinds, 12.
        /// </summary>
        Count
    }

    [JsonProperty] public Type m_rewardType;
    [JsonProperty] public Attachment m_attachment = new Attachment();

    /// <summary>
    /// Copies the enum directly and duplicates the attachment through Attachment.Clone.
    /// </summary>
    public WheelData Clone()
    {
        return new WheelData()
        {
            m_rewardType = m_rewardType,
            m_attachment = m_attachment.Clone(),
        };
    }
}
