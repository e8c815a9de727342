/*
 * Plays a battle effect at a target, or flies it from a source to a target. Initialize plays the
 * sound and clears the motion flags and the callback; a Set* call then places the object and
 * passes a freeze time, an end time and the callback to Setup. Each frame Update advances m_t,
 * moves or follows, fires the callback once the freeze time has passed, and destroys the object at
 * the end time.
 */
using UnityEngine;

// 特效在哪個時機播放 (EffectDescMap 的鍵; ClientData/CardEffect 以數值儲存)
public enum EffectType
{
    // 卡片自己的時機
    ET_OnCast,
    ET_OnBeforeCast,
    ET_OnResistCast,
    ET_OnCycle,
    ET_OnBeforeCycle,
    ET_OnTriggerTrap,
    ET_OnTriggerRitual,
    ET_OnTriggerAbility,
    ET_OnActivated,
    ET_OnDeath,
    ET_OnResetRitual,
    ET_OnCompleteRitual,
    ET_OnModRitualProgress,
    ET_OnSummonPermanent,
    ET_OnResistLifeChange,
    ET_OnAddStatus,
    ET_OnRemoveStatus,
    ET_OnRedirection,
    // 對目標造成的影響
    ET_ToAttack,
    ET_ToDamageLife,
    ET_ToHealLife,
    ET_ToLoseLife,
    ET_ToGainLife,
    ET_ToLoseMana,
    ET_ToGainMana,
    ET_ToLoseAction,
    ET_ToGainAction,
    ET_ToAttach,
    ET_ToDetach,
    ET_ToDestroy,
    ET_ToNether,
    // 卡片自訂的特效 (BattleEventDesc_CustomEffectPlay.m_playIndex 1, 2, ...)
    ET_Custom1,
    ET_Custom2,
    ET_Custom3,
    ET_Custom4,
    ET_Custom5,
}

// 特效的播放方式 (EffectDesc.m_style)
public enum EffectPlayStyle
{
    EPS_Once,       // 在目標處播放一次
    EPS_Loop,       // 跟著目標持續播放 m_styleParam 秒
    EPS_Speed,      // 由來源以 m_styleParam 的速度飛向目標
    EPS_Time,       // 由來源花 m_styleParam 秒飛向目標
}

// 特效的目標 (EffectDesc.m_targetType)
public enum EffectTarget
{
    CT_Default,     // 事件的目標
    CT_Self,
    CT_Target,
    CT_Middle,
    CT_AllyGround,
    CT_AllyNether,
    CT_AllyPile,
    CT_EnemyGround,
    CT_EnemyNether,
    CT_EnemyPile,
}

// 戰鬥特效: 放到目標或由來源飛向目標; freezeTime 秒後通知 (戰鬥流程在這段時間內暫停), 播完後移除
public class ParticleEffect : MonoBehaviour
{
    public delegate void FreezeOutDelegate(ParticleEffect effect);

    public string m_soundSource = string.Empty;
    public float m_lifeTime = 2.0f;             // 單次播放的長度

    private Transform m_target;
    private Vector3 m_from;
    private float m_moveTime;
    private bool m_follow;
    private bool m_moving;
    private float m_freezeTime;
    private float m_endTime;
    private FreezeOutDelegate m_onFreezeOut;
    private float m_t;

    /// <summary>
    /// Must run before a Set* call, because it clears m_onFreezeOut and would drop a callback set
    /// earlier; it leaves m_freezeTime and m_endTime as they were.
    /// </summary>
    public void Initialize()
    {
        m_t = 0f;
        m_moving = false;
        m_follow = false;
        m_onFreezeOut = null;
        if (m_soundSource != null && m_soundSource != string.Empty)
        {
            SoundPlayer.Play(m_soundSource);
        }
    }

    /// <summary>
    /// The effect keeps following the target until loopTime (or freezeTime, if that is larger) has
    /// passed.
    /// </summary>
    public void SetTarget(Transform target, float loopTime, float freezeTime, FreezeOutDelegate onFreezeOut)
    {
        m_target = target;
        m_follow = true;
        PlaceAt(target);
        Setup(freezeTime, loopTime, onFreezeOut);
    }

    public void SetTargetOnce(Transform target, float freezeTime, FreezeOutDelegate onFreezeOut)
    {
        PlaceAt(target);
        Setup(freezeTime, m_lifeTime, onFreezeOut);
    }

    /// <summary>
    /// Example: 10 units at speed 5 give m_moveTime 2, so the callback fires and the effect ends on
    /// arrival after 2 seconds; a speed of 0 or less gives 0, and the effect snaps to the target on
    /// its first frame.
    /// </summary>
    public void SetMoving(Transform source, Transform target, float speed, FreezeOutDelegate onFreezeOut)
    {
        BeginMoving(source, target);
        float distance = Vector3.Distance(m_from, TargetPosition());
        m_moveTime = speed > 0f ? distance / speed : 0f;
        // 飛到目標時才放開戰鬥流程
        Setup(m_moveTime, m_moveTime, onFreezeOut);
    }

    public void SetMovingWithTime(Transform source, Transform target, float time, float freezeTime, FreezeOutDelegate onFreezeOut)
    {
        BeginMoving(source, target);
        m_moveTime = time;
        // With time 1 and freezeTime 0.5 the effect ends at 1 second; Setup takes the same maximum
        // again.
        Setup(freezeTime, Utils.Max(time, freezeTime), onFreezeOut);
    }

    private void BeginMoving(Transform source, Transform target)
    {
        m_target = target;
        PlaceAt(source);
        m_from = transform.position;
        m_moving = true;
    }

    private void Setup(float freezeTime, float endTime, FreezeOutDelegate onFreezeOut)
    {
        m_freezeTime = freezeTime;
        // Raising the end time to the freeze time keeps the object from being destroyed before the
        // callback has run.
        m_endTime = Utils.Max(endTime, freezeTime);
        m_onFreezeOut = onFreezeOut;
    }

    private void PlaceAt(Transform trans)
    {
        if (trans != null)
        {
            transform.position = trans.position;
        }
    }

    private Vector3 TargetPosition()
    {
        // Without a target, a moving effect aims at its own start point and stays there.
        return m_target != null ? m_target.position : m_from;
    }

    private void Update()
    {
        m_t += Time.deltaTime;

        if (m_moving)
        {
            // A zero move time would divide by zero, so the rate jumps straight to 1.
            float rate = m_moveTime > 0f ? Utils.Saturate(m_t / m_moveTime) : 1f;
            transform.position = Utils.Lerp(m_from, TargetPosition(), rate);
        }
        else if (m_follow)
        {
            PlaceAt(m_target);
        }

        if (m_onFreezeOut != null && m_t >= m_freezeTime)
        {
            // The field is cleared before the call so the callback fires only once, even if it
            // calls back into this effect.
            FreezeOutDelegate call = m_onFreezeOut;
            m_onFreezeOut = null;
            call(this);
        }

        // Waiting for a null callback keeps the effect alive until the freeze notice has gone out;
        // both can happen in the same frame.
        if (m_t >= m_endTime && m_onFreezeOut == null)
        {
            Destroy(gameObject);
        }
    }
}
