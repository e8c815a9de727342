/*
 * Drives the main menu's shortcut buttons, its level locks and its notice marks. Awake wires four
 * option buttons, and each acts on its page only when that page is not in the middle of a
 * TweenPosition move. While enabled, the controller greys out and blocks features below their
 * unlock level, records them in m_lockedFlags, and clears them in OnLevelChanged as the level
 * rises. It also keeps exclamation marks on the mailbox, the friend request entry and the shared
 * social button in line with mail and friend data, and OnDisable removes the three player-data
 * subscriptions made during OnEnable.
 */
using UnityEngine;
using System.Collections;

public class Sprite_UIController : MonoBehaviour {

#region Events
    /// <summary>
    /// Bit flags for features still locked; Invitation marks an invite reward waiting for level 30
    /// rather than a greyed-out button.
    /// </summary>
    [System.Flags]
    enum LockedFlag {
        Jewelry = 1 << 0,
        Reinforce = 1 << 1,
        Exchange = 1 << 2,
        Chat = 1 << 3,
        Invitation = 1 << 20,
    }

    /// <summary>
    /// Sources that want the exclamation on the shared social button; the mark stays while either
    /// bit is set.
    /// </summary>
    [System.Flags]
    enum SocialFlag {
        Mail = 1 << 0,
        FriendRequest = 1 << 1,
    }

    void Awake() {
        transform.Find("MainOptions/Option01").GetComponent<UIEventListener>().onClick += OnOption01Clicked;
        transform.Find("MainOptions/Option02").GetComponent<UIEventListener>().onClick += OnOption02Clicked;
        transform.Find("MainOptions/Option05").GetComponent<UIEventListener>().onClick += OnOption05Clicked;
        transform.Find("MainOptions/Option06").GetComponent<UIEventListener>().onClick += OnOption06Clicked;
    }
    /// <summary>
    /// Acts only when the level panel is at rest and holds exactly one child with a
    /// Sprite_LevelNode; the node is turned off only if TurnOn on its data's ancestor returns true.
    /// </summary>
    void OnOption01Clicked(GameObject go) {
        Transform level = transform.Find("MainPanel/I_Level");

        if (!level.GetComponent<TweenPosition>().enabled && level.childCount == 1) {
            Sprite_LevelNode levelNode = level.GetChild(0).GetComponent<Sprite_LevelNode>();
            if (levelNode != null) {
                DataNodeBase dataNode = levelNode.GetData();
                if (dataNode != null && dataNode.GetAncestor().TurnOn()) {
                    dataNode.TurnOff();
                }
            }
        }
    }

    void OnOption02Clicked(GameObject go) {
        Transform character_page = transform.Find("MainPanel/II_Character");
        if (character_page.gameObject.activeInHierarchy && !character_page.GetComponent<TweenPosition>().enabled) {
            character_page.Find("Options/Character").GetComponent<UIToggle>().value = true;
            // The intro toggle is set after a 0.1-second wait, not in the same frame as the
            // Character toggle.
            StartCoroutine(WaitASecondAndDo(ToggleIntro));
        }
    }

    void ToggleIntro() {
        transform.Find("MainPanel/II_Character/A_Character/FixPart/Options/Button_Intro").GetComponent<UIToggle>().value = true;
    }

    void OnOption05Clicked(GameObject go) {
        Transform social = transform.Find("MainPanel/V_Social");
        if (social.gameObject.activeInHierarchy && !social.GetComponent<TweenPosition>().enabled) {
            social.GetComponent<Sprite_Social>().OnLeave();
        }
    }

    void OnOption06Clicked(GameObject go) {
        Transform setting = transform.Find("MainPanel/VI_Setting");
        if (setting.gameObject.activeInHierarchy && !setting.GetComponent<TweenPosition>().enabled) {
            // Returns to the menu only when no Menu(Clone) object is already under the settings
            // page.
            if (setting.Find("Menu(Clone)") == null) {
                setting.GetComponent<Sprite_Settings>().ToMenu(true);
            }
        }
    }

    /// <summary>
    /// Despite its name, waits 0.1 seconds before calling the delegate.
    /// </summary>
    IEnumerator WaitASecondAndDo(VoidDelegate nextDelegate) {
        yield return new WaitForSeconds(0.1f);
        nextDelegate();
    }
    #endregion


    #region Exclamations
    void OnEnable() {
        // On a later enable, flags kept from the previous pass are checked first, so features
        // whose level was reached while disabled unlock before HandleLevelLock runs again.
        OnLevelChanged(MainGameRoot.s_playerData.Level);
        HandleLevelLock();
        HandleNewMail();
        HandleFriendRequest();

        // The mail and friend subscriptions are made inside HandleNewMail and HandleFriendRequest.
        MainGameRoot.s_playerData.m_evt_LevelChanged += OnLevelChanged;
    }
    
    void OnDisable() {
        MainGameRoot.s_playerData.m_evt_LevelChanged -= OnLevelChanged;
        MainGameRoot.s_playerData.m_evt_MailChanged -= OnMailChanged;
        MainGameRoot.s_playerData.m_evt_FriendChanged -= OnFriendRequestChanged;
    }

    LockedFlag     m_lockedFlags;
    SocialFlag     m_socialFlags;
    #region Handle lock state
    void HandleLevelLock() {
        // The thresholds below are 5, 20, 25 and 30, so from level 30 to 39 the template loads but
        // nothing is locked. At level 12, Chat stays open while Jewelry, Reinforce and Exchange
        // lock, giving flags 1 | 2 | 4 = 7.
        if (MainGameRoot.s_playerData.Level < 40) {
            GameObject lockTemplate = Resources.Load<GameObject>("Prefabs/Main/Common/LockLevel");
            if (MainGameRoot.s_playerData.Level < 5) {
                Transform socialChat = transform.Find("MainPanel/V_Social/Options/Scroll/Chat");
                socialChat.GetComponent<BoxCollider2D>().enabled = false;
                socialChat.GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                // Each locked entry has its collider disabled, is tinted dark grey and gets a lock
                // overlay whose Level label shows the unlock level; social entries put the overlay
                // under their Label child.
                UITools.AddGameObject(lockTemplate, socialChat.Find("Label")).transform.Find("Level").GetComponent<UILabel>().text = 5.ToString();
                m_lockedFlags |= LockedFlag.Chat;
            }

            if (MainGameRoot.s_playerData.Level < 20) {
                Transform characterJewelry = transform.Find("MainPanel/II_Character/Options/Jewelry");
                characterJewelry.GetComponent<BoxCollider2D>().enabled = false;
                characterJewelry.GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                // Jewelry takes the overlay directly on the button, so unlocking it later destroys
                // every child of the button itself.
                UITools.AddGameObject(lockTemplate, characterJewelry).transform.Find("Level").GetComponent<UILabel>().text = 20.ToString();
                m_lockedFlags |= LockedFlag.Jewelry;
            }

            if (MainGameRoot.s_playerData.Level < 25) {
                Transform socialReinforce = transform.Find("MainPanel/V_Social/Options/Scroll/Reinforce");
                socialReinforce.GetComponent<BoxCollider2D>().enabled = false;
                socialReinforce.GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                UITools.AddGameObject(lockTemplate, socialReinforce.Find("Label")).transform.Find("Level").GetComponent<UILabel>().text = 25.ToString();
                m_lockedFlags |= LockedFlag.Reinforce;
            }

            if (MainGameRoot.s_playerData.Level < 30) {
                Transform socialExchange = transform.Find("MainPanel/V_Social/Options/Scroll/Exchange");
                socialExchange.GetComponent<BoxCollider2D>().enabled = false;
                socialExchange.GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
                UITools.AddGameObject(lockTemplate, socialExchange.Find("Label")).transform.Find("Level").GetComponent<UILabel>().text = 30.ToString();

                m_lockedFlags |= LockedFlag.Exchange;
            }
        }

        // The invite reward applies only when an inviter is set and the reward flag is still off.
        // Below 30 it is deferred through the Invitation bit; at 30 or above it is requested now,
        // and the flag is set only if the server call returns true.
        if (MainGameRoot.s_playerData.InviterID > 0 && !MainGameRoot.s_playerData.HasFlag(PlayerData.Flags.PF_HasInviteReward)) {
            if (MainGameRoot.s_playerData.Level < 30) {
                m_lockedFlags |= LockedFlag.Invitation;
            }
            else {
                if (ServerFactory.GetServer().RequestInvitationReward(MainGameRoot.s_playerGuid)) {
                    MainGameRoot.s_playerData.SetFlag(PlayerData.Flags.PF_HasInviteReward);
                }
            }
        }
    }

    void OnLevelChanged(int level) {
        // Any set bit makes the value positive, since the highest bit used is 1 << 20. The level
        // argument is ignored, and thresholds are checked against the current playerData level.
        if (m_lockedFlags > 0) {
            PlayerData playerData = MainGameRoot.s_playerData;

            if ((m_lockedFlags & LockedFlag.Chat) != 0 && MainGameRoot.s_playerData.Level >= 5) {
                Transform socialChat = transform.Find("MainPanel/V_Social/Options/Scroll/Chat");
                socialChat.GetComponent<BoxCollider2D>().enabled = true;
                socialChat.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
                // Removing the Label's children drops the lock overlay added by HandleLevelLock,
                // and full colour and clicks are restored.
                NGUITools.DestroyChildren(socialChat.Find("Label"));
                m_lockedFlags &= ~LockedFlag.Chat;
            }

            if ((m_lockedFlags & LockedFlag.Jewelry) != 0 && MainGameRoot.s_playerData.Level >= 20) {
                Transform characterJewelry = transform.Find("MainPanel/II_Character/Options/Jewelry");
                characterJewelry.GetComponent<BoxCollider2D>().enabled = true;
                characterJewelry.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
                NGUITools.DestroyChildren(characterJewelry);
                m_lockedFlags &= ~LockedFlag.Jewelry;
            }          

            if ((m_lockedFlags & LockedFlag.Reinforce) != 0 && MainGameRoot.s_playerData.Level >= 25) {
                Transform socialReinforce = transform.Find("MainPanel/V_Social/Options/Scroll/Reinforce");
                socialReinforce.GetComponent<BoxCollider2D>().enabled = true;
                socialReinforce.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
                NGUITools.DestroyChildren(socialReinforce.Find("Label"));
                m_lockedFlags &= ~LockedFlag.Reinforce;
            }

            if ((m_lockedFlags & LockedFlag.Exchange) != 0  && MainGameRoot.s_playerData.Level >= 30) {
                Transform socialExchange = transform.Find("MainPanel/V_Social/Options/Scroll/Exchange");
                socialExchange.GetComponent<BoxCollider2D>().enabled = true;
                socialExchange.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
                NGUITools.DestroyChildren(socialExchange.Find("Label"));
                m_lockedFlags &= ~LockedFlag.Exchange;
            }

            // If the request returns false the bit stays set, so the request is tried again on the
            // next level change.
            if ((m_lockedFlags & LockedFlag.Invitation) != 0 && MainGameRoot.s_playerData.Level >= 30) {
                if (ServerFactory.GetServer().RequestInvitationReward(MainGameRoot.s_playerGuid)) {
                    m_lockedFlags &= ~LockedFlag.Invitation;
                    playerData.SetFlag(PlayerData.Flags.PF_HasInviteReward);
                }
            }
        }
    }
    #endregion

    #region Handle new mail
    void HandleNewMail() {
        OnMailChanged();

        MainGameRoot.s_playerData.m_evt_MailChanged += OnMailChanged;
    }

    /// <summary>
    /// Only mail that carries an attachment counts, and the loop stops at the first one found.
    /// </summary>
    void OnMailChanged() {
        bool hasMail = false;
        foreach (Mail mail in MainGameRoot.s_playerData.MailList) {
            if (mail.m_attachment != null) {
                hasMail = true;
                break;
            }
        }

        if (hasMail) {
            // The shared Option05 mark is attached only when no social source was set before, and
            // below it is detached only after both sources clear. With mail and a friend request
            // pending the flags are 3; clearing mail leaves 2, so Option05 keeps its mark.
            if (m_socialFlags == 0) {
                Exclamation.AttachTo(transform.Find("MainOptions/Option05").gameObject);
            }
            Exclamation.AttachTo(transform.Find("MainPanel/V_Social/Options/Scroll/Mailbox").gameObject);
            m_socialFlags |= SocialFlag.Mail;
        }
        else {
            m_socialFlags &= ~SocialFlag.Mail;
            if (m_socialFlags == 0) {
                Exclamation.DetachFrom(transform.Find("MainOptions/Option05").gameObject);
            }
            Exclamation.DetachFrom(transform.Find("MainPanel/V_Social/Options/Scroll/Mailbox").gameObject);
        }
    }
    #endregion

    #region Handle new friend
    void HandleFriendRequest() {
        OnFriendRequestChanged();

        MainGameRoot.s_playerData.m_evt_FriendChanged += OnFriendRequestChanged;
    }

    void OnFriendRequestChanged() {
        // Any pending friend request counts, and the shared button follows the same rules as for
        // mail.
        bool hasRequest = (MainGameRoot.s_playerData.FriendRequestList.Count > 0);
        if (hasRequest) {
            if (m_socialFlags == 0) {
                Exclamation.AttachTo(transform.Find("MainOptions/Option05").gameObject);
            }
            Exclamation.AttachTo(transform.Find("MainPanel/V_Social/Options/Scroll/FriendRequest").gameObject);
            m_socialFlags |= SocialFlag.FriendRequest;
        }
        else {
            m_socialFlags &= ~SocialFlag.FriendRequest;
            if (m_socialFlags == 0) {
                Exclamation.DetachFrom(transform.Find("MainOptions/Option05").gameObject);
            }
            Exclamation.DetachFrom(transform.Find("MainPanel/V_Social/Options/Scroll/FriendRequest").gameObject);
        }
    }
    #endregion

    #endregion
    
}
