/*
 * Tells a tap from a long press. While its collider is enabled, LongPressListener forwards press
 * and release to m_onPress, and on press-down it adds a LongPresser. That component fires the
 * long-press callback after 0.4 s held, or the click callback on an earlier release, then removes
 * itself; a drag cancels both.
 */
using UnityEngine;

public class LongPressListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public VoidDelegate m_onClick;
    public BoolDelegate m_onPress;
    public VoidDelegate m_onLongPress;

    bool isColliderEnabled {
        // A 3D collider decides if present; otherwise a 2D one must exist and be enabled, so an
        // object with no collider ignores presses.
        get {
            Collider c = GetComponent<Collider>();
            if (c != null)
                return c.enabled;

            Collider2D c2d = GetComponent<Collider2D>();
            return (c2d != null && c2d.enabled);
        }
    }

    void OnPress(bool isPressed) {
        if (isColliderEnabled) {
            if (isPressed) {
                if (m_onClick != null || m_onLongPress != null) {
                    LongPresser.Begin(gameObject, m_onClick, m_onLongPress);
                }
            }
            if (m_onPress != null)
                m_onPress(gameObject, isPressed);
        }
    }

}

public class LongPresser : MonoBehaviour {
    public LongPressListener.VoidDelegate m_onClicked;
    public LongPressListener.VoidDelegate m_onLongPressed;

    public float m_t = 0.4f;

    void Update() {
        m_t -= Time.deltaTime;
        if (m_t <= 0) {
            if (m_onLongPressed != null) {
                m_onLongPressed(gameObject);
                // Destroy takes effect at the end of the frame, so clearing the click stops a
                // same-frame release from also firing it.
                m_onClicked = null;
            }
            // Without a long-press handler the component still expires here, so a release after
            // 0.4 s fires no click.
            Destroy(this);
        }
    }

    void Initialize(
        LongPressListener.VoidDelegate onClicked, 
        LongPressListener.VoidDelegate onLongPressed) {
        m_onClicked = onClicked;
        m_onLongPressed = onLongPressed;
    }

    void OnPress(bool isPressed) {
        if (!isPressed) {
            if (m_onClicked != null) {
                m_onClicked(gameObject);
                m_onLongPressed = null;
            }
            Destroy(this);
        }
    }

    void OnDrag(Vector2 delta) {
        Destroy(this);
    }

    public static void Begin(GameObject go, 
        LongPressListener.VoidDelegate onClicked, 
        LongPressListener.VoidDelegate onLongPressed) {
        LongPresser ret = go.AddComponent<LongPresser>();
        ret.Initialize(onClicked, onLongPressed);
    }
}
