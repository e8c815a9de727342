/*
 * Shows a text dialog with confirm and cancel buttons and reports the choice to one callback. Each
 * static helper loads one of three prefabs from Resources, instantiates it, fills it through a
 * ShowMessage overload and parents it under /UI Root. Each overload sets the text, hooks both
 * buttons, stores its own callback kind and clears the other three, so OnConfirm and OnCancel find
 * at most one to call before destroying the dialog. Void and object callbacks make a single-button
 * notice; bool callbacks keep both buttons unless null.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class MessageDialog : MonoBehaviour {
    /// <summary>
    /// Plain dialog prefab; a null onFinish leaves confirm only closing the dialog.
    /// </summary>
    public static void ShowNoOpt(string text, VoidDelegate onFinish = null) {
        GameObject prefab = Resources.Load("Prefabs/Tool/Dialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        // ShowMessage runs before parenting, so the dialog is filled and activated while still at
        // the scene root.
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        // False keeps the prefab's local position, rotation and scale under UI Root instead of
        // preserving its world placement.
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void ShowNoOpt(string text, ObjectDelegate onFinish, object data) {
        GameObject prefab = Resources.Load("Prefabs/Tool/Dialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish, data);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void Show(string text, MessageDialogDelegate onFinish = null) {
        GameObject prefab = Resources.Load("Prefabs/Tool/Dialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void Show(string text, MessageWithDataDialogDelegate onFinish, object data) {
        GameObject prefab = Resources.Load("Prefabs/Tool/Dialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish, data);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }

    /// <summary>
    /// Same patterns as the Dialog helpers but with the BattleDialog prefab; none of these lets
    /// onFinish default to null.
    /// </summary>
    public static void ShowNoOptBattle(string text, VoidDelegate onFinish) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BattleDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void ShowBattle(string text, MessageDialogDelegate onFinish) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BattleDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void ShowBattle(string text, MessageWithDataDialogDelegate onFinish, object data) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BattleDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish, data);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }

    /// <summary>
    /// Same patterns again with the BeginDialog prefab.
    /// </summary>
    public static void ShowNoOptBegin(string text, VoidDelegate onFinish) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BeginDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void ShowNoOptBegin(string text, ObjectDelegate onFinish, object data) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BeginDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish, data);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void ShowBegin(string text, MessageDialogDelegate onFinish) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BeginDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
    public static void ShowBegin(string text, MessageWithDataDialogDelegate onFinish, object data) {
        GameObject prefab = Resources.Load("Prefabs/Tool/BeginDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish, data);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }

    /// <summary>
    /// After a ShowMessage call with a callback, exactly one of these four is non-null.
    /// m_customData is passed back only to the object and bool-with-data kinds.
    /// </summary>
    VoidDelegate m_onFinishVoid;
    ObjectDelegate m_onFinishObject;
    MessageDialogDelegate m_onFinish;
    MessageWithDataDialogDelegate m_onFinishEx;
    object m_customData;

    /// <summary>
    /// Notice mode: cancel is hidden and confirm is moved to x = 0 of its parent, keeping its y.
    /// </summary>
    public void ShowMessage(string text, VoidDelegate onFinish) {
        transform.Find("Sprite/Description").GetComponent<UILabel>().text = text;
        Transform confirm = transform.Find("Sprite/Confirm");
        confirm.GetComponent<UIEventListener>().onClick += OnConfirm;
        Transform cancel = transform.Find("Sprite/Cancel");
        cancel.GetComponent<UIEventListener>().onClick += OnCancel;
        this.m_customData = null;

        confirm.localPosition = new Vector3(0, confirm.localPosition.y, 0);
        cancel.gameObject.SetActive(false);

        m_onFinishVoid = onFinish;
        m_onFinishObject = null;
        m_onFinish = null;
        m_onFinishEx = null;
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// Object mode: the same one-button notice as the void overload, with the data handed back on
    /// close.
    /// </summary>
    public void ShowMessage(string text, ObjectDelegate onFinish, object data) {
        transform.Find("Sprite/Description").GetComponent<UILabel>().text = text;
        Transform confirm = transform.Find("Sprite/Confirm");
        confirm.GetComponent<UIEventListener>().onClick += OnConfirm;
        Transform cancel = transform.Find("Sprite/Cancel");
        cancel.GetComponent<UIEventListener>().onClick += OnCancel;
        this.m_customData = data;

        confirm.localPosition = new Vector3(0, confirm.localPosition.y, 0);
        cancel.gameObject.SetActive(false);

        m_onFinishVoid = null;
        m_onFinishObject = onFinish;
        m_onFinish = null; 
        m_onFinishEx = null;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// A null callback turns this into the same one-button notice; otherwise both buttons stay as
    /// laid out in the prefab.
    /// </summary>
    public void ShowMessage(string text, MessageDialogDelegate onFinish) {
        transform.Find("Sprite/Description").GetComponent<UILabel>().text = text;
        Transform confirm = transform.Find("Sprite/Confirm");
        confirm.GetComponent<UIEventListener>().onClick += OnConfirm;
        Transform cancel = transform.Find("Sprite/Cancel");
        cancel.GetComponent<UIEventListener>().onClick += OnCancel;
        this.m_customData = null;
        if (onFinish == null) {
            confirm.localPosition = new Vector3(0, confirm.localPosition.y, 0);
            cancel.gameObject.SetActive(false);
        }

        m_onFinishVoid = null;
        m_onFinishObject = null;
        m_onFinish = onFinish;
        m_onFinishEx = null;
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// Like the bool overload, but the data is passed back with the choice.
    /// </summary>
    public void ShowMessage(string text, MessageWithDataDialogDelegate onFinish, object data) {
        transform.Find("Sprite/Description").GetComponent<UILabel>().text = text;
        Transform confirm = transform.Find("Sprite/Confirm");
        confirm.GetComponent<UIEventListener>().onClick += OnConfirm;
        Transform cancel = transform.Find("Sprite/Cancel");
        cancel.GetComponent<UIEventListener>().onClick += OnCancel;
        this.m_customData = data;
        if (onFinish == null) {
            confirm.localPosition = new Vector3(0, confirm.localPosition.y, 0);
            cancel.gameObject.SetActive(false);
        }
        m_onFinishVoid = null;
        m_onFinishObject = null;
        m_onFinish = null;
        m_onFinishEx = onFinish;
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checked in field order; since ShowMessage clears the others, only the stored kind runs.
    /// Confirm reports true to bool callbacks, and the dialog is destroyed even with no callback.
    /// </summary>
    void OnConfirm(GameObject gameObj) {
        if (m_onFinishVoid != null)
            m_onFinishVoid();
        else if (m_onFinishObject != null)
            m_onFinishObject(m_customData);
        else if (m_onFinish != null)
            m_onFinish(true);
        else if (m_onFinishEx != null)
            m_onFinishEx(true, m_customData);
        // Destroy is deferred to the end of the frame, so the callback may still use this dialog's
        // objects.
        GameObject.Destroy(gameObject);
    }
    /// <summary>
    /// Cancel reports false to bool callbacks; void and object callbacks get the same call as on
    /// confirm, so they can't tell which button closed the dialog.
    /// </summary>
    void OnCancel(GameObject gameObj) {
        if (m_onFinishVoid != null)
            m_onFinishVoid();
        else if (m_onFinishObject != null)
            m_onFinishObject(m_customData);
        else if (m_onFinish != null)
            m_onFinish(false);
        else if (m_onFinishEx != null)
            m_onFinishEx(false, m_customData);
        GameObject.Destroy(gameObject);
    }
}
