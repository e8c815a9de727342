/*
 * Runs the settings screen, which holds either the menu or a single sub-page, kept in
 * m_mainObject. ToMenu and ToObjects work the same way: set fullscreen mode, tween the current
 * object out, then create the new one and store it. A reverse tween removes the old object once it
 * finishes. Fullscreen pages hide every object in m_hidingForFullScreen, and going back to any
 * non-fullscreen view shows them again. Menu entries open sub-pages through ToObjects, and each
 * sub-page's leave button returns to the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_Settings : MonoBehaviour
{
    /// <summary>
    /// The single menu or sub-page currently on show; it is replaced on every switch.
    /// </summary>
    private GameObject m_mainObject;
    private bool m_fullscreen = false;
    /// <summary>
    /// Objects hidden while a fullscreen page is open.
    /// </summary>
    public List<GameObject> m_hidingForFullScreen = new List<GameObject>();

    private void OnEnable()
    {
        ToMenu(false);
    }

    /// <summary>
    /// Destroys the current object at once, without a tween, so the next OnEnable starts by
    /// building a fresh menu.
    /// </summary>
    private void OnDisable()
    {
        if (m_mainObject != null)
        {
            Destroy(m_mainObject);
            m_mainObject = null;
        }
    }

    /// <summary>
    /// The parameter defaults to true, but OnEnable passes false, so the menu skips its entry tween
    /// when the screen opens.
    /// </summary>
    public void ToMenu(bool tween = true)
    {
        SwitchFullScreen(false);
        // Must run before m_mainObject is replaced below, or the old object would never be tweened
        // out and removed.
        LeaveCurrent();

        GameObject menuRes = Resources.Load("Prefabs/Main/Settings/Menu", typeof(GameObject)) as GameObject;
        GameObject main = UITools.AddGameObject(menuRes, transform);
        if (tween)
        {
            UITools.ActiveAndPlayAllTweener(main);
        }

        var table = main.transform.Find("ScrollView/Table");
        table.Find("Forum").GetComponent<UIEventListener>().onClick += OnForum;
        table.Find("Tutorial").GetComponent<UIEventListener>().onClick += OnTutorial;
        table.Find("Settings").GetComponent<UIEventListener>().onClick += OnSettings;
        table.Find("Collection").GetComponent<UIEventListener>().onClick += OnCollection;
        table.Find("Contact").GetComponent<UIEventListener>().onClick += OnContact;
        table.Find("Invitation").GetComponent<UIEventListener>().onClick += OnInvitation;
        table.Find("Explanation").GetComponent<UIEventListener>().onClick += OnExplanation;
        table.Find("Questionnaire").gameObject.SetActive(false);

        // Accounts that are already bound lose the Bind entry completely; the others get its click
        // handler.
        if ( MainGameRoot.s_playerData.HasFlag( PlayerData.Flags.PF_HasBinding ) )
        {
            Destroy(table.Find("Bind").gameObject );
        }
        else
        {
            table.Find("Bind").GetComponent<UIEventListener>().onClick += OnBind;
        }

        m_mainObject = main;
    }

    /// <summary>
    /// Does nothing when the mode does not change, so objects are not hidden or shown twice. Hiding
    /// plays reverse tweens that deactivate each object when finished; showing reactivates and
    /// plays them forward.
    /// </summary>
    private void SwitchFullScreen(bool fullscreen)
    {
        if (m_fullscreen != fullscreen)
        {
            if (fullscreen)
            {
                foreach (var deactive in m_hidingForFullScreen)
                {
                    UITools.PlayAllTweener(deactive, false, this, "OnFinishTweenAndDeactive", true);
                }
            }
            else
            {
                foreach (var active in m_hidingForFullScreen)
                {
                    UITools.ActiveAndPlayAllTweener(active);
                }
            }
            m_fullscreen = fullscreen;
        }
    }

    private void ToObjects(string name, bool fullscreen = false)
    {
        SwitchFullScreen(fullscreen);
        LeaveCurrent();

        GameObject res = Resources.Load("Prefabs/Main/Settings/" + name, typeof(GameObject)) as GameObject;
        GameObject main = UITools.AddGameObject(res, transform);

        if (fullscreen)
        {
            // Fullscreen pages get a fixed offset, and Collection is the only menu entry that
            // opens one.
            main.transform.localPosition = new Vector3(62.5f, 40f, 0f);
        }

        UITools.ActiveAndPlayAllTweener(main);

        main.transform.Find("LeaveButton").GetComponent<UIEventListener>().onClick += OnLeaveContain;

        m_mainObject = main;
    }

    private void OnLeaveContain(GameObject go)
    {
        ToMenu(true);
    }

    private void LeaveCurrent()
    {
        if (m_mainObject != null)
        {
            UITools.PlayAllTweener(m_mainObject, false, this, "OnFinishTween", true);
        }
    }

    /// <summary>
    /// Removes only after a reverse tween, so the forward entry tweens of a new object do not
    /// remove it.
    /// </summary>
    private void OnFinishTween(UITweener tw)
    {
        if (tw.direction == AnimationOrTween.Direction.Reverse)
        {
            UITools.RemoveGameObject(tw.gameObject);
        }
    }

    private void OnFinishTweenAndDeactive(UITweener tw)
    {
        if (tw.direction == AnimationOrTween.Direction.Reverse)
        {
            tw.gameObject.SetActive(false);
        }
    }

    private void OnForum(GameObject go)
    {
        ToObjects("Forum");
    }

    private void OnTutorial(GameObject go)
    {
        ToObjects("Tutorial");
        // Relies on ToObjects having just stored the new Tutorial object in m_mainObject.
        m_mainObject.GetComponent<Sprite_TutorialRoot>().Setup(MainGameRoot.s_playerData);
    }

    private void OnSettings(GameObject go)
    {
        ToObjects("SettingOptions");
    }

    private void OnCollection(GameObject go)
    {
        ToObjects("Collection", true);
    }

    private void OnInvitation(GameObject go)
    {
        ToObjects("Invitation");
    }

    private void OnBind(GameObject go)
    {
        ToObjects("Bind");
    }

    /// <summary>
    /// Opens an external form in the system browser; nothing in the settings screen changes.
    /// </summary>
    private void OnContact(GameObject go)
    {
        Application.OpenURL("https://forms.example/d/contact");
    }

    private void OnQuestionnaire(GameObject go)
    {
        Application.OpenURL("https://forms.example/d/questionnaire");
    }

    private void OnExplanation(GameObject go)
    {
        ToObjects("Explanation");
    }
}
