/*
 * Drives one tutorial overlay with several modes kept as child nodes: a highlighted hole that
 * forwards a click to whatever lies beneath it, a hole variant that waits for a tap anywhere, a
 * typed-out conversation frame, a three-option choice panel, a tap-to-continue panel and a plain
 * blocking layer. Most Setup methods switch on their own node, switch off the others and store a
 * callback in m_onFinish or m_onFinishConversation. The click handlers unsubscribe themselves and
 * clear m_onFinish before invoking it. The WaitingForClick coroutine keeps running only while
 * m_onFinish is non-null, so clearing it also ends the animation. Every Find path assumes the
 * layout of the prefab loaded by Initialize.
 */
using System.Collections;
using UnityEngine;

public class MaskTool : MonoBehaviour {

    /// <summary>
    /// Chooses the side of the highlighted hole where SetupPivotPosition places the hint label.
    /// </summary>
    public enum TextPosition {
        Left,
        Right,
        Up,
        Down,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
    }

    /// <summary>
    /// ShowText uses this as its normal rate; after a tap on the black mask it switches to 120.
    /// </summary>
    public const float c_conversationSpeed = 30;    // 對話每秒顯示的文字數量

    /// <summary>
    /// One pending callback is shared by the hole, hole-waiting and waiting modes, so a new setup
    /// replaces any earlier callback without invoking it.
    /// </summary>
    private VoidDelegate m_onFinish;
    /// <summary>
    /// Set by OnMaskClicked and reset at the start of every ShowText, so a tap only speeds up the
    /// text currently being typed.
    /// </summary>
    private bool m_maskSwitch;  // 對話中點螢幕加速用的
    /// <summary>
    /// Receives the 0-based index of the chosen option from OnClick01, OnClick02 or OnClick03.
    /// </summary>
    private IntDelegate m_onFinishConversation = null;  // 對話用的

    private void Awake() {
        // Wired once for the component's lifetime, so the prefab must contain
        // Conversation/BlackMask with a UIEventListener.
        transform.Find("Conversation/BlackMask").GetComponent<UIEventListener>().onClick = OnMaskClicked;
    }

    #region 引導
    /// <summary>
    /// Same as the full overload with the second hole hidden.
    /// </summary>
    public void SetupHole(Vector3 position, int width, int height, string text, TextPosition textPos, VoidDelegate onFinish) {
        SetupHole(position, width, height, false, Vector3.zero, 0, 0, text, textPos, onFinish);
    }

    /// <summary>
    /// The callback is stored last and runs only from OnHoleClicked, when the player taps inside
    /// the hole.
    /// </summary>
    public void SetupHole(Vector3 position, int width, int height, bool secondHole, Vector3 position2, int width2, int height2, string text, TextPosition textPos, VoidDelegate onFinish) {
        transform.Find("Hole").gameObject.SetActive(true);
        transform.Find("Conversation").gameObject.SetActive(false);
        transform.Find("Hiding").gameObject.SetActive(false);

        UISprite hole = transform.Find("Hole/Offset/Hole").GetComponent<UISprite>();
        UISprite glow = transform.Find("Hole/Offset/Glow").GetComponent<UISprite>();

        hole.transform.localPosition = position;
        glow.transform.localPosition = position - new Vector3(0, 0, 1);
        // Adjust size.
        hole.width = width;
        hole.height = height;

        SetupSecondHole(secondHole, position2, width2, height2);

        // Adjust Collider.
        BoxCollider collider = transform.Find("Hole/Offset/Clickable").GetComponent<BoxCollider>();
        collider.center = position;
        // Shrinks the clickable area by 10 on each axis but never below 10, so taps right at the
        // rim miss it; width 100 gives 90, width 15 gives 10.
        collider.size = new Vector3(Utils.Max(width - 10, 10), Utils.Max(height - 10, 10), 1);
        collider.GetComponent<UIEventListener>().onClick += OnHoleClicked;

        // Setup text
        UILabel label = transform.Find("Hole/Offset/Text").GetComponent<UILabel>();
        label.text = text;
        SetupPivotPosition(label, textPos, position, width, height);
        // Must run after SetupPivotPosition, because it reads the pivot and position that call has
        // just set.
        AdjustLabelSize(label);

        // Setup Cursor
        Transform cursor = transform.Find("Hole/Cursor");
        // Places the cursor 20 units inside the hole's lower-right corner; a 200 by 100 hole at
        // the origin puts it at (80, -30, -2).
        cursor.transform.localPosition = position + new Vector3(width * 0.5f - 20, 20 - height * 0.5f, -2);
        cursor.gameObject.SetActive(true);
        transform.Find("Hole/WaitingText").gameObject.SetActive(false);

        m_onFinish = onFinish;
    }

    /// <summary>
    /// Passes the tap through to the widget under the hole, then finishes the step. The callback is
    /// copied and cleared before it runs, so it can start another step that stores a new callback
    /// without that callback being wiped.
    /// </summary>
    public void OnHoleClicked(GameObject go) {
        BoxCollider blocker = transform.Find("Hole/Blocker").GetComponent<BoxCollider>();
        BoxCollider collider = transform.Find("Hole/Offset/Clickable").GetComponent<BoxCollider>();

        collider.GetComponent<UIEventListener>().onClick -= OnHoleClicked;

        UICamera uiCamera = GameObject.Find("/UI Root/Camera").GetComponent<UICamera>();
        blocker.enabled = false;
        collider.enabled = false;
        // Both colliders must be off while this raycast runs; otherwise it would hit the clickable
        // area again instead of the widget beneath.
        UICamera.Raycast(UICamera.currentTouch);
        UICamera.Notify(UICamera.currentTouch.current, "OnClick", null);
        collider.enabled = true;
        // Re-enabled so the overlay keeps blocking taps outside the hole.
        blocker.enabled = true;

        if (m_onFinish != null) {
            VoidDelegate call = m_onFinish;
            m_onFinish = null;
            call();
        }
    }

    public void SetupHoleWaiting(Vector3 position, int width, int height, string text, TextPosition textPos, VoidDelegate onFinish) {
        SetupHoleWaiting(position, width, height, false, Vector3.zero, 0, 0, text, textPos, onFinish);
    }

    /// <summary>
    /// Unlike SetupHole, this disables the clickable area and listens on the blocker. Any tap then
    /// ends the step without being forwarded, and the tap-to-continue text animates until
    /// OnHoleWaitingClicked clears m_onFinish.
    /// </summary>
    public void SetupHoleWaiting(Vector3 position, int width, int height, bool secondHole, Vector3 position2, int width2, int height2, string text, TextPosition textPos, VoidDelegate onFinish) {
        transform.Find("Hole").gameObject.SetActive(true);
        transform.Find("Conversation").gameObject.SetActive(false);
        transform.Find("Hiding").gameObject.SetActive(false);

        UISprite hole = transform.Find("Hole/Offset/Hole").GetComponent<UISprite>();
        UISprite glow = transform.Find("Hole/Offset/Glow").GetComponent<UISprite>();

        hole.transform.localPosition = position;
        glow.transform.localPosition = position - new Vector3(0, 0, 1);
        // Adjust size.
        hole.width = width;
        hole.height = height;

        SetupSecondHole(secondHole, position2, width2, height2);

        // Adjust Collider.
        transform.Find("Hole/Offset/Clickable").GetComponent<BoxCollider>().enabled = false;
        transform.Find("Hole/Blocker").GetComponent<UIEventListener>().onClick += OnHoleWaitingClicked;


        // Setup Text.
        UILabel label = transform.Find("Hole/Offset/Text").GetComponent<UILabel>();
        label.text = text;
        SetupPivotPosition(label, textPos, position, width, height);
        AdjustLabelSize(label);

        // Setup Cursor
        Transform cursor = transform.Find("Hole/Cursor");
        cursor.gameObject.SetActive(false);
        transform.Find("Hole/WaitingText").gameObject.SetActive(true);

        m_onFinish = onFinish;

        StartCoroutine(WaitingForClick(transform.Find("Hole/WaitingText").GetComponent<UILabel>()));
    }

    /// <summary>
    /// When hidden, the second hole's sprites keep whatever values they had before.
    /// </summary>
    private void SetupSecondHole(bool visible, Vector3 position, int width, int height) {
        transform.Find("Hole/Offset2").gameObject.SetActive(visible);
        if (visible) {
            UISprite hole2 = transform.Find("Hole/Offset2/Hole").GetComponent<UISprite>();
            UISprite glow2 = transform.Find("Hole/Offset2/Glow").GetComponent<UISprite>();

            hole2.transform.localPosition = position;
            glow2.transform.localPosition = position - new Vector3(0, 0, 1);
            // Adjust size.
            hole2.width = width;
            hole2.height = height;
        }
    }

    /// <summary>
    /// Places the label half the hole size plus 30 units from the hole centre on the chosen side.
    /// The pivot is set to the label edge that faces the hole, so the text grows away from it;
    /// Right with width 200 at x 0 gives x 130 and a Left pivot.
    /// </summary>
    private void SetupPivotPosition(UILabel label, TextPosition textPos, Vector3 position, int width, int height) {
        switch (textPos) {
            case TextPosition.Down:
                label.pivot = UIWidget.Pivot.Top;
                label.transform.localPosition = position - new Vector3(0, 0.5f * (height + 60));
                break;
            case TextPosition.Left:
                label.pivot = UIWidget.Pivot.Right;
                label.transform.localPosition = position - new Vector3(0.5f * (width + 60), 0);
                break;
            case TextPosition.Right:
                label.pivot = UIWidget.Pivot.Left;
                label.transform.localPosition = position + new Vector3(0.5f * (width + 60), 0);
                break;
            case TextPosition.Up:
                label.pivot = UIWidget.Pivot.Bottom;
                label.transform.localPosition = position + new Vector3(0, 0.5f * (height + 60));
                break;
            case TextPosition.UpLeft:
                label.pivot = UIWidget.Pivot.BottomRight;
                label.transform.localPosition = position + new Vector3(-0.5f * (width + 60), 0.5f * (height + 60));
                break;
            case TextPosition.UpRight:
                label.pivot = UIWidget.Pivot.BottomLeft;
                label.transform.localPosition = position + new Vector3(0.5f * (width + 60), 0.5f * (height + 60));
                break;
            case TextPosition.DownLeft:
                label.pivot = UIWidget.Pivot.TopRight;
                label.transform.localPosition = position + new Vector3(-0.5f * (width + 60), -0.5f * (height + 60));
                break;
            case TextPosition.DownRight:
                label.pivot = UIWidget.Pivot.TopLeft;
                label.transform.localPosition = position + new Vector3(0.5f * (width + 60), -0.5f * (height + 60));
                break;
        }
    }

    /// <summary>
    /// Narrows the label so it stays within a horizontal half-range of 630 at z 0, scaled by (905 +
    /// z) / 905. From pivotOffset, 0 at the left edge and 1 at the right, l and r are the label's
    /// left and right edges.
    /// </summary>
    private void AdjustLabelSize(UILabel label) {
        const float depth = 905;
        float sunWidth = 630 * (depth + label.transform.localPosition.z) / depth;

        float l = label.transform.localPosition.x - label.pivotOffset.x * label.localSize.x;
        float r = label.transform.localPosition.x - (label.pivotOffset.x - 1) * label.localSize.x;
        // Only the fraction pivotOffset.x of the width lies left of the pivot, so the overflow is
        // divided by it. With a Right pivot (1), x -300 and width 500, l is -800, the overflow is
        // 170 and the width becomes 330. A left-pivoted label is skipped because shrinking cannot
        // pull in its left edge.
        if (l < -sunWidth && label.pivotOffset.x > 0.1f) {
            // ResizeHeight keeps the reduced width and wraps the text onto more lines.
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width -= (int)((-sunWidth - l) / label.pivotOffset.x);
        } else if (r > sunWidth && label.pivotOffset.x < 0.9f) {
            label.overflowMethod = UILabel.Overflow.ResizeHeight;
            label.width -= (int)((r - sunWidth) / (1 - label.pivotOffset.x));
        } else {
            // Labels that fit keep sizing to their text on one line.
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
    }

    private void OnHoleWaitingClicked(GameObject go) {
        transform.Find("Hole/Blocker").GetComponent<UIEventListener>().onClick -= OnHoleWaitingClicked;

        // Turns back on the clickable area that SetupHoleWaiting disabled, so a later SetupHole
        // works.
        transform.Find("Hole/Offset/Clickable").GetComponent<BoxCollider>().enabled = true;

        if (m_onFinish != null) {
            VoidDelegate call = m_onFinish;
            m_onFinish = null;
            call();
        }
    }
    #endregion

    #region 對話
    /// <summary>
    /// With a null portrait the frame is hidden, the text is ignored and onFinish runs at once;
    /// otherwise ShowText types the text and calls onFinish once it is done.
    /// </summary>
    public void SetupConversation(string portrait, string text, VoidDelegate onFinish) {
        transform.Find("Hole").gameObject.SetActive(false);
        transform.Find("Conversation").gameObject.SetActive(true);
        transform.Find("Hiding").gameObject.SetActive(false);

        if (portrait != null) {
            transform.Find("Conversation/Frame").gameObject.SetActive(true);
            transform.Find("Conversation/Frame/Portrait").GetComponent<UISprite>().spriteName = portrait;
            transform.Find("Conversation/Frame/Text").GetComponent<UILabel>().text = string.Empty;
            StartCoroutine(ShowText(transform.Find("Conversation/Frame/Text").GetComponent<UILabel>(), text, onFinish));
        } else {
            transform.Find("Conversation/Frame").gameObject.SetActive(false);
            if (onFinish != null) {
                onFinish();
            }
        }
    }

    /// <summary>
    /// Same flow as SetupConversation but on Frame2, after hiding the option panel.
    /// </summary>
    public void SetupConversation2(string portrait, string text, VoidDelegate onFinish) {
        transform.Find("Hole").gameObject.SetActive(false);
        transform.Find("Conversation").gameObject.SetActive(true);
        transform.Find("Hiding").gameObject.SetActive(false);
        ResetOptions(false);

        if (portrait != null) {
            transform.Find("Conversation/Frame2").gameObject.SetActive(true);
            transform.Find("Conversation/Frame2/Portrait").GetComponent<UISprite>().spriteName = portrait;
            transform.Find("Conversation/Frame2/Text").GetComponent<UILabel>().text = string.Empty;
            StartCoroutine(ShowText(transform.Find("Conversation/Frame2/Text").GetComponent<UILabel>(), text, onFinish));
        } else {
            transform.Find("Conversation/Frame2").gameObject.SetActive(false);
            if (onFinish != null) {
                onFinish();
            }
        }
    }

    /// <summary>
    /// Each non-null option gets its label text and a click handler, and null options are hidden.
    /// The portrait is set even when it is null.
    /// </summary>
    public void SetupConversationWithOptions(string portrait, string opt1, string opt2, string opt3, IntDelegate onFinish) {
        transform.Find("Hole").gameObject.SetActive(false);
        transform.Find("Conversation").gameObject.SetActive(true);
        transform.Find("Hiding").gameObject.SetActive(false);
        transform.Find("Conversation/Frame2").gameObject.SetActive(false);

        ResetOptions(true);
        Transform optionsNode = transform.Find("Conversation/Options");
        Transform optionNode = null;

        // Opt1
        optionNode = optionsNode.Find("1");
        if (opt1 != null) {
            optionNode.GetComponent<UIEventListener>().onClick += OnClick01;
            optionNode.GetComponent<UILabel>().text = opt1;
        }
        optionNode.gameObject.SetActive(opt1 == null ? false : true);

        // Opt2
        optionNode = optionsNode.Find("2");
        if (opt2 != null) {
            optionNode.GetComponent<UIEventListener>().onClick += OnClick02;
            optionNode.GetComponent<UILabel>().text = opt2;
        }
        optionNode.gameObject.SetActive(opt2 == null ? false : true);

        // Opt3
        optionNode = optionsNode.Find("3");
        if (opt3 != null) {
            optionNode.GetComponent<UIEventListener>().onClick += OnClick03;
            optionNode.GetComponent<UILabel>().text = opt3;
        }
        optionNode.gameObject.SetActive(opt3 == null ? false : true);

        m_onFinishConversation = onFinish;
        transform.Find("Conversation/Options/Portrait").GetComponent<UISprite>().spriteName = portrait;
    }

    /// <summary>
    /// Removes all three handlers, so after one option is chosen the others can no longer fire.
    /// </summary>
    private void ClearEvent() {
        transform.Find("Conversation/Options/1").GetComponent<UIEventListener>().onClick -= OnClick01;
        transform.Find("Conversation/Options/2").GetComponent<UIEventListener>().onClick -= OnClick02;
        transform.Find("Conversation/Options/3").GetComponent<UIEventListener>().onClick -= OnClick03;
    }

    /// <summary>
    /// Re-shows all three option nodes that a previous choice hid; value only controls the panel
    /// itself.
    /// </summary>
    private void ResetOptions(bool value) {
        transform.Find("Conversation/Options").gameObject.SetActive(value);
        transform.Find("Conversation/Options/1").gameObject.SetActive(true);
        transform.Find("Conversation/Options/2").gameObject.SetActive(true);
        transform.Find("Conversation/Options/3").gameObject.SetActive(true);
    }

    /// <summary>
    /// Keeps only the chosen option visible and reports index 0.
    /// </summary>
    private void OnClick01(GameObject go) {
        // An option is selected. goto next dialog.
        ClearEvent();
        transform.Find("Conversation/Options/2").gameObject.SetActive(false);
        transform.Find("Conversation/Options/3").gameObject.SetActive(false);
        if (m_onFinishConversation != null) {
            m_onFinishConversation(0);
        }
    }

    /// <summary>
    /// Keeps only the chosen option visible and reports index 1.
    /// </summary>
    private void OnClick02(GameObject go) {
        // An option is selected. goto next dialog.
        ClearEvent();
        transform.Find("Conversation/Options/1").gameObject.SetActive(false);
        transform.Find("Conversation/Options/3").gameObject.SetActive(false);
        if (m_onFinishConversation != null) {
            m_onFinishConversation(1);
        }
    }

    /// <summary>
    /// Keeps only the chosen option visible and reports index 2.
    /// </summary>
    private void OnClick03(GameObject go) {
        // An option is selected. goto next dialog.
        ClearEvent();
        transform.Find("Conversation/Options/1").gameObject.SetActive(false);
        transform.Find("Conversation/Options/2").gameObject.SetActive(false);
        if (m_onFinishConversation != null) {
            m_onFinishConversation(2);
        }
    }

    private void OnMaskClicked(GameObject go) {
        m_maskSwitch = true;
    }

    /// <summary>
    /// Types the text one character per timePerText, or 1/30 s normally and 1/120 s after a tap,
    /// accumulating frame time in t. The typing sound loops until the whole text is shown, and
    /// onFinish runs after that. Empty text skips the loop and finishes at once.
    /// </summary>
    private IEnumerator ShowText(UILabel label, string text, VoidDelegate onFinish) {
        m_maskSwitch = false;
        float t = 0;
        float speed = c_conversationSpeed;
        int handle = SoundPlayer.PlayLoop("00_System/Typing");

        // Starts at 1, so the first character shows on the first step; the last character is set
        // by the full assignment after the loop.
        int i = 1;
        while (i < text.Length) {
            t += Time.deltaTime;

            // 處理特殊格式
            speed = m_maskSwitch ? 120 : c_conversationSpeed;
            float timePerText = speed > 0 ? 1 / speed : 3000;

            // Can reveal several characters in one frame; at 30 per second a 0.1 s frame reveals
            // three.
            while (t > timePerText && i < text.Length) {
                // A bracketed run appears all at once, together with the character after the
                // closing bracket. For "a[b]c", after "a" the next step shows "a[b]c".
                if (text[i - 1] == '[') {
                    while (i < text.Length && text[i - 1] != ']') {
                        ++i;
                    }
                    if (i < text.Length) {
                        ++i;
                    }
                } 
                label.text = text.Substring(0, i);
                ++i;
                t -= timePerText;
            }
            yield return null;
        }
        label.text = text;
        SoundPlayer.StopLoopByHandle(handle);

        if (onFinish != null) {
            onFinish();
        }
    }
    #endregion

    #region 等待插件
    /// <summary>
    /// Does not hide the other modes. It shares m_onFinish with the hole modes, so it replaces any
    /// pending hole callback.
    /// </summary>
    public void SetupWaiting(VoidDelegate onFinish) {
        transform.Find("Waiting").gameObject.SetActive(true);
        transform.Find("Waiting").GetComponent<UIEventListener>().onClick += OnFinishWaiting;

        m_onFinish = onFinish;

        StartCoroutine(WaitingForClick(transform.Find("Waiting/Text").GetComponent<UILabel>()));
    }

    /// <summary>
    /// Appends 0 to 3 dots, changing every 0.8 s, and stops once m_onFinish has been cleared by a
    /// click handler.
    /// </summary>
    private IEnumerator WaitingForClick(UILabel label) {
        float t = 0;
        label.text = "輕觸畫面以繼續";
        int i = 0;
        while (m_onFinish != null) {
            t += Time.deltaTime;
            if (t > 0.8f) {
                string s = "輕觸畫面以繼續";
                for (int c = 0; c < i; ++c) {
                    s += ".";
                }
                label.text = s;
                t -= 0.8f;
                i = (i + 1) % 4;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Clearing m_onFinish here also ends the WaitingForClick coroutine on its next frame.
    /// </summary>
    private void OnFinishWaiting(GameObject go) {
        transform.Find("Waiting").gameObject.SetActive(false);
        transform.Find("Waiting").GetComponent<UIEventListener>().onClick -= OnFinishWaiting;

        if (m_onFinish != null) {
            VoidDelegate call = m_onFinish;
            m_onFinish = null;
            call();
        }
    }
    #endregion

    #region 隱藏插件
    /// <summary>
    /// Hides the hole, conversation and waiting nodes; with block false the hiding layer is off
    /// too, so nothing is shown.
    /// </summary>
    public void SetupHiding(bool block = true) {
        transform.Find("Hole").gameObject.SetActive(false);
        transform.Find("Conversation").gameObject.SetActive(false);
        transform.Find("Waiting").gameObject.SetActive(false);
        transform.Find("Hiding").gameObject.SetActive(block);
    }
    #endregion

    #region public 方法
    /// <summary>
    /// Instantiates the MaskTool prefab from Resources under parent and returns its component;
    /// every Find path above depends on this prefab's hierarchy.
    /// </summary>
    public static MaskTool Initialize(Transform parent) {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Tool/MaskTool");
        GameObject go = UITools.AddGameObject(prefab, parent);
        return go.GetComponent<MaskTool>();
    }

    #endregion
}
