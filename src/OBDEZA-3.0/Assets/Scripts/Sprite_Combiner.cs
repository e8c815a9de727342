/*
 * Plays a one-shot merge animation on a UI frame. Awake clones the front circle and locks user
 * input, and Setup starts the merge particle. Update then spins the circle faster and faster for
 * five seconds while the clone fades in, and afterwards fades the clone out and unwinds the circle
 * over half a second. CallEnd runs once, either at the end of the fade or from OnDisable, and it
 * invokes the finish callback, cleans up, unlocks input and removes this component.
 */
using UnityEngine;

public class Sprite_Combiner : MonoBehaviour
{
    #region 初始化使用）
    // 外層圓（會旋轉）
    private UISprite m_circle;
    // 內層圓（顯示Boost文字）
    private UISprite m_clonedCircle;
    // 特效
    private UIParticle m_particle;
    #endregion

    #region 運行時使用）
    // 時間計數器
    private float m_t;
    // 當前角度
    private float m_currentAngle;
    // 轉動速度
    private float m_angleSpeed;
    // 結束回調
    private IntDelegate m_onFinish;
    // 結束回調用的物品ID
    private int m_item;
    // 淡出
    private bool m_fading;
    // 合成展示中
    private bool m_running;
    #endregion

    private void Awake()
    {
        this.m_circle = this.transform.Find("Combine/Frame/FrontCircle").GetComponent<UISprite>();
        // The clone sits under the original, 100 units nearer on z with depth 100, and starts
        // invisible; it rotates with its parent.
        this.m_clonedCircle = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.m_circle.gameObject).GetComponent<UISprite>();
        this.m_clonedCircle.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, -100.0f);
        this.m_clonedCircle.transform.SetParent(this.m_circle.transform, false);
        this.m_clonedCircle.depth = 100;
        this.m_clonedCircle.alpha = 0.0f;
        // Input stays locked until CallEnd unlocks it.
        MainGameRoot.LockUserControl();
        this.m_running = true;
    }

    private void OnDisable()
    {
        this.CallEnd();
    }

    public void Setup(bool upgrade)
    {
        // CallEnd calls EndParticle on this result, so Setup must run before the animation ends or
        // the component is disabled.
        this.m_particle = UIParticle.Play(upgrade ? "Prefabs/Effect/UI/HighMerge" : "Prefabs/Effect/UI/Merge", 
			this.m_circle.transform.parent, null);
    }

    private void Update()
    {
        this.m_t += UnityEngine.Time.deltaTime;
        if (!this.m_fading)
        {
            // Speed grows by 180 degrees per second every second, so the angle is roughly 90·t².
            // At five seconds that is about 2250 degrees, turning at 900 degrees per second.
            this.m_angleSpeed += 180f * UnityEngine.Time.deltaTime;
            this.m_currentAngle += this.m_angleSpeed * UnityEngine.Time.deltaTime;
            this.m_circle.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.m_currentAngle, new UnityEngine.Vector3(0f, 0f, 1f));
            // 顯示boost字體
            this.m_clonedCircle.alpha = Utils.Saturate(this.m_t / 1f);
            if (this.m_t > 5f)
            {
                // 5秒過後淡出外圓和內圓
                this.m_fading = true;
                // The timer restarts here so the fade below measures its own 0.5 seconds.
                this.m_t = 0f;
            }
        }
        else
        {
            // 淡出中
            float num2 = 1f - Utils.Saturate(this.m_t / 0.5f);
            // num2 falls from 1 to 0 over 0.5 seconds. At 0.25 seconds it is 0.5, which halves
            // both the clone's alpha and the rotation angle.
            this.m_clonedCircle.alpha = num2;
            this.m_circle.transform.localRotation = UnityEngine.Quaternion.AngleAxis(this.m_currentAngle * num2, new UnityEngine.Vector3(0f, 0f, 1f));
            if (this.m_t > 0.5f)
            {
                // 淡出回調，銷毀實例
                this.CallEnd();
            }
        }
    }

    // 淡出完成回調，銷毀實例
    private void CallEnd()
    {
        // m_running makes this run only once. Destroy(this) disables the component, and the
        // OnDisable call that follows finds the flag already false.
        if (this.m_running)
        {
            this.m_running = false;
            if (this.m_onFinish != null)
            {
                // The callback runs before cleanup and receives the item id from
                // SetOnFinishDelegate; if none is set, only the cleanup runs.
                this.m_onFinish(this.m_item);
            }
            this.m_circle.transform.localRotation = UnityEngine.Quaternion.identity;
            UITools.RemoveGameObject(this.m_clonedCircle.gameObject);
            this.m_particle.EndParticle();
            this.m_particle = null;
            MainGameRoot.UnlockUserControl();
            UnityEngine.Object.Destroy(this);
        }
    }

    public void SetOnFinishDelegate(IntDelegate onFinish, int item)
    {
        // Only a callback set before CallEnd runs is ever invoked.
        this.m_onFinish = onFinish;
        this.m_item = item;
    }
}
