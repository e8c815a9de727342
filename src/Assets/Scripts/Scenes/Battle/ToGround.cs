/*
 * Moves an object's local position from where it is to a target along a shared curve, then calls a
 * callback with caller data and removes itself. The static Begin either finishes at once or adds
 * or reuses the component. It then calls the instance Begin, which sets up the axes Update uses to
 * map curve values.
 */
using UnityEngine;
using Object = System.Object;

public class ToGround : MonoBehaviour {

    private Vector3 m_initPos;
    private Vector3 m_targetPos;
    private float m_time;
    private ObjectDelegate m_onFinish;
    private object m_data;

    private Vector3 m_refX;
    private Vector3 m_refY;

    /// <summary>
    /// Built once by the first Awake and shared by all instances. Curve y is the fraction of the
    /// way to the target and z an added local z offset (-200 at half time).
    /// </summary>
    private static Track_Vector3 s_curve = null;
    private void Awake() {
        if (s_curve == null) {
            s_curve = new Track_Vector3();
            s_curve.AddNode(0, Vector3.zero);
            s_curve.AddNode(0.5f, new Vector3(0, 0.67f, -200f));
            s_curve.AddNode(1, new Vector3(0, 1, 0));
            s_curve.AddNode(1.5f, new Vector3(0, 1, 5));
        }
    }

    /// <summary>
    /// Disabling before arrival still fires the callback; clearing it first keeps the disable
    /// caused by Destroy from calling it again.
    /// </summary>
    private void OnDisable() {
        if (m_onFinish != null) {
            m_onFinish(m_data);
            m_onFinish = null;
        }
        Destroy(this);
    }

    private float m_t;
    private void Update() {
        m_t += Time.deltaTime;
        float x = m_t / m_time;
        if (x < 1) {
            Vector3 pos = s_curve.GetValue(x);
            this.transform.localPosition = m_initPos + m_refX*pos.x + m_refY*pos.y + new Vector3(0, 0, pos.z);
        }
        else {
            if (m_onFinish != null) {
                m_onFinish(m_data);
                m_onFinish = null;
            }
            Destroy(this);
        }
    }

    public void Begin(Vector3 targetPos, float time, ObjectDelegate onFinish, object data) {
        m_initPos = this.transform.localPosition;
        m_targetPos = targetPos;
        m_time = time;
        m_onFinish = onFinish;
        m_data = data;

        // For a move of (0,100,0), refX = Cross(refY, forward) = (100,0,0): perpendicular in the
        // XY plane and as long as refY.
        m_refY = m_targetPos - m_initPos;
        Vector3 refZ = new Vector3(0, 0, 1);
        m_refX = Vector3.Cross(m_refY, refZ);
    }

    public static ToGround Begin(GameObject go, Vector3 targetPos, float time, ObjectDelegate onFinish, object data) {
        // An inactive object would never run Update, so it snaps to the target and calls back at
        // once, as do zero times and near-arrived objects.
        if (time <= 0
            || !go.activeInHierarchy
            || Utils.NearlyEqualTo(go.transform.localPosition, targetPos)
            ) {
            go.transform.localPosition = targetPos;
            if (onFinish != null) {
                onFinish(data);
            }
            return null;
        }
        ToGround ret = go.GetComponent<ToGround>();
        if (ret == null) {
            ret = go.AddComponent<ToGround>();
        }
        ret.Begin(targetPos, time, onFinish, data);
        return ret;
    }
}
