/*
 * Describes how one effect is played: its style, parameter, target type, reverse flag, freeze
 * time, resource name and ranged flag. EffectDescMap groups these descriptions by EffectType for
 * one card or passive, and DB_Effect deserializes into it. CustomizedBehaviour lets a card borrow
 * the ET_ToAttack description of the single card attached to it.
 */
using System.Collections.Generic;

public class EffectDesc
{
    public class CustomizedBehaviour
    {
        public CustomizedBehaviour() { }

        public EffectDesc GetContent(BattleObject source, BattleObject target)
        {
            // Succeeds only for a Card source with exactly one attached Card. No attachment or a
            // non-Card source gives null silently, and more than one attachment logs an error and
            // gives null. A missing attack effect is logged but still returns null.
            Card attachCard = source as Card;
            if (null != attachCard)
            {
                List<Card> attachments = source.GetAttachments<Card>();
                if (1 == attachments.Count)
                {
                    Card card = attachments[0];
                    EffectDesc desc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_ToAttack);
                    if (null == desc)
                    {
                        UnityEngine.Debug.LogError("Effect CustomizedBehaviour can't find attack effect " + card.GetProperty().m_name);
                    }
                    return desc;
                }
                else if (1 < attachments.Count)
                {
                    UnityEngine.Debug.LogError("Effect CustomizedBehaviour find multiple cards in attachments");
                }
            }
            return null;
        }
    }

    public EffectPlayStyle m_style;           // 執行方式
    public float m_styleParam;                // 執行參數
    public EffectTarget m_targetType;         // 目標型態
    public bool m_reverseTarget = false;      // 是否反向
    public float m_freezeTime = 0f;           // 是否暫時停止操作
    public string m_resourceName;             // 特效名稱
    public bool m_ranged;                     // 遠程攻擊
    public CustomizedBehaviour m_cusBehaviour;

    public EffectDesc() { }

    public EffectDesc Clone()
    {
        // This is a shallow copy, so the CustomizedBehaviour reference is shared with the
        // original.
        return new EffectDesc()
        {
            m_cusBehaviour = m_cusBehaviour,
            m_freezeTime = m_freezeTime,
            m_ranged = m_ranged,
            m_resourceName = m_resourceName,
            m_reverseTarget = m_reverseTarget,
            m_style = m_style,
            m_styleParam = m_styleParam,
            m_targetType = m_targetType,
        };
    }
}

public class EffectDescMap
{
    /// <summary>
    /// Starts empty so IsContain works on a map created without JSON data.
    /// </summary>
    public Dictionary<EffectType, EffectDesc> m_map = new Dictionary<EffectType, EffectDesc>();

    public EffectDescMap() { }
    public bool IsContain(EffectType type)
    {
        return m_map.ContainsKey(type);
    }

}
