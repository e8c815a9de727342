/*
 * Show clones a label anchor and writes the signed amount in the color GetColor picks for the
 * kind. It then starts a Translationer move and an Alphator fade over the same c_time, and the
 * fade's callback destroys the clone.
 */
using UnityEngine;

// 飄字 (Scrolling Combat Text): 複製施法者資訊上的文字, 顯示數值後往上 (敵方往下) 飄並淡出
public class SCT : MonoBehaviour
{
    public enum Kind
    {
        HealthGain,
        HealthLose,
        ManaGain,
        ManaLose,
        ActionGain,
        ActionLose,
    }

    /// <summary>
    /// Shorthand so callers can write SCT.HealthGain instead of SCT.Kind.HealthGain.
    /// </summary>
    public const Kind HealthGain = Kind.HealthGain;
    public const Kind HealthLose = Kind.HealthLose;
    public const Kind ManaGain = Kind.ManaGain;
    public const Kind ManaLose = Kind.ManaLose;
    public const Kind ActionGain = Kind.ActionGain;
    public const Kind ActionLose = Kind.ActionLose;

    private const float c_time = 1.0f;
    private const float c_distance = 60f;

    public static Color GetColor(Kind kind)
    {
        switch (kind)
        {
            case Kind.HealthGain: return new Color(0.3f, 1f, 0.3f, 1f);
            case Kind.HealthLose: return new Color(1f, 0.25f, 0.25f, 1f);
            case Kind.ManaGain: return new Color(0.4f, 0.7f, 1f, 1f);
            case Kind.ManaLose: return new Color(0.6f, 0.3f, 1f, 1f);
            case Kind.ActionGain: return new Color(1f, 0.9f, 0.3f, 1f);
            // ActionLose and any value outside the enum fall here.
            default: return new Color(1f, 0.6f, 0.2f, 1f);
        }
    }

    public static void Show(GameObject anchor, Kind kind, int amount, bool ally)
    {
        // The clone sits beside the anchor under the same parent, so both share one local space.
        // It is activated because the anchor it copies may be inactive.
        GameObject go = UITools.AddGameObject(anchor, anchor.transform.parent);
        go.SetActive(true);

        UILabel label = go.GetComponent<UILabel>();
        // Positive amounts get a plus sign, zero shows "0" and negatives keep their minus: 25
        // gives "+25", -7 gives "-7".
        label.text = amount > 0 ? "+" + amount : amount.ToString();
        label.color = GetColor(kind);

        Vector3 from = anchor.transform.localPosition;
        // Allies float up 60 units, others float down 60.
        Vector3 to = from + new Vector3(0f, ally ? c_distance : -c_distance, 0f);
        Translationer.Begin(go, from, to, c_time, TransitionMethod.TM_Damping01);
        Alphator.Begin(go, 1f, 0f, c_time, delegate() { Destroy(go); });
    }
}
