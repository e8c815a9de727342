/*
 * Shows the current character's details and handles two actions on it: switching characters
 * through a selector overlay, and a paid reset. Opening the selector plays the tweens on two
 * object lists in reverse. When the selector's own tween finishes, the objects in the hide list
 * are deactivated; closing reverses all of this and deactivates the selector after its tween. A
 * reset asks for confirmation, rechecks the gold, commits to the server and then updates local
 * data. If the deck is over its limit after the reset, it offers to clear the deck.
 * Character-changed events refresh the displayed data.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_Character : MonoBehaviour
{
    public Sprite_Selector m_selector;
    public List<GameObject> m_hideObjectsWhenSelecting;
    public List<GameObject> m_playTweenWhenSelecting;

    void Start()
    {
        transform.Find("FixPart/Options/Button_Change").GetComponent<UIEventListener>().onClick += OnChangeCharacter;
        transform.Find("FixPart/Options/Button_Reset").GetComponent<UIEventListener>().onClick += OnResetCharacter;
        MainGameRoot.s_playerData.m_evt_CharacterChanged += OnCharacterChanged;
    }

    void OnEnable()
    {
        InvalidateCharacterData();
    }

    void OnDestroy()
    {
        MainGameRoot.s_playerData.m_evt_CharacterChanged -= OnCharacterChanged;
    }

    void InvalidateCharacterData()
    {
        var playerData = MainGameRoot.s_playerData;
        var characterData = playerData.CurrentCharacter;
        var field = DB_Character.GetCharacterFieldByID(characterData.ID);
        var idData = playerData.GetCharacterIDData(characterData.ID);
        
        transform.Find("FixPart/CharacterName").GetComponent<UILabel>().text = field.m_name;
        transform.Find("FixPart/Race").GetComponent<UILabel>().text = DB_Character.ConvertRaceIDToString(field.m_raceID);
        transform.Find("FixPart/Portrait/Image").GetComponent<CharacterAtlasSelector>().SelectByField(field);
        transform.Find("FixPart/Name/Level").GetComponent<UILabel>().text = idData.Level.ToString();
        transform.Find("FixPart/Name/Nickname").GetComponent<UILabel>().text = characterData.Nickname;
        // Float division, so the bar is the fraction of experience earned toward the next level,
        // e.g. 30 / 120 gives 0.25.
        transform.Find("FixPart/Name/ProgressBar").GetComponent<UIProgressBar>().value = (float)idData.CurrentExp / (float)idData.LevelUpExp;
        transform.Find("FloatPart/a_Intro/Story").GetComponent<UILabel>().text = field.m_introduction;
    }

    void ShowCharacterSelector()
    {
        // The selector must be active before its tween plays, and its own OnEnable builds the
        // element list here.
        m_selector.gameObject.SetActive(true);

        // For hiding part
        foreach (var objectToHide in m_hideObjectsWhenSelecting)
        {
            var tweeners = objectToHide.GetComponents<UITweener>();
            foreach (var tweener in tweeners)
            {
                tweener.PlayReverse();
            }
        }

        // For showing part
        foreach (var objectToPlayTween in m_playTweenWhenSelecting)
        {
            var twners = objectToPlayTween.GetComponents<UITweener>();
            foreach (var twner in twners)
            {
                twner.PlayReverse();
            }
        }

        // Passed on so the hide list is deactivated when the selector's show tween completes;
        // selection or leaving calls OnFinishSelectingCharacter.
        var hideCallback = new EventDelegate(OnFinishShowingCharacterSelector);
        m_selector.ShowSelector(hideCallback, OnFinishSelectingCharacter);
    }

    void HideCharacterSelector()
    {
        // For hiding part
        foreach (var objectToHide in m_hideObjectsWhenSelecting)
        {
            // Reactivated first, since these objects were deactivated when the selector finished
            // showing and their tweens need to run.
            objectToHide.SetActive(true);
            var tweeners = objectToHide.GetComponents<UITweener>();
            foreach (var tweener in tweeners)
            {
                tweener.PlayForward();
            }
        }

        // For showing part
        foreach (var objectToPlayTween in m_playTweenWhenSelecting)
        {
            var twners = objectToPlayTween.GetComponents<UITweener>();
            foreach (var twner in twners)
            {
                twner.PlayForward();
            }
        }

        // The selector object is deactivated only after its reverse tween finishes, which also
        // tears down its elements in its OnDisable.
        var showCallback = new EventDelegate(OnFinishHidingCharacterSelector);
        m_selector.HideSelector(showCallback);
    }

    void OnChangeCharacter(GameObject gameObj)
    {
        // Switching is blocked while the current character's deck is marked invalid, and a message
        // dialog is shown instead.
        if (MainGameRoot.s_playerData.CurrentCharacter.m_invalidDeck)
        {
            MessageDialog.Show("你的牌組空間超過上限！\n請先設定你的牌組。", null);
        }
        else
        {
            ShowCharacterSelector();
        }
    }

    void OnResetCharacter(GameObject gameObj)
    {
        var playerData = MainGameRoot.s_playerData;
        var idData = playerData.GetCharacterIDData(playerData.CurrentCharacter.ID);
        // The reset price depends on the character's level.
        int cost = DB_Curve.GetResetCost(idData.Level);
        if (playerData.Money < cost)
        {
            MessageDialog.Show("你的[gold]不足！\n這個行動需花費[gold]" + cost, null);
        }
        else
        {
            // The dialog warns that a reset zeroes talent attributes and removes all equipment.
            // The callback receives the player's yes or no.
            MessageDialog.Show("這個行動會花費你[gold]" + cost + "\n你確定要繼續？\n(重置角色會將天賦屬性歸零，並且卸下所有裝備)", OnFinishResetCharacter);
        }
    }

    void OnFinishResetCharacter(bool val)
    {
        if (val)
        {
            // Check money
            var playerData = MainGameRoot.s_playerData;
            var idData = playerData.GetCharacterIDData(playerData.CurrentCharacter.ID);
            int cost = DB_Curve.GetResetCost(idData.Level);
            // Gold is checked again at the moment of confirmation, not only when the dialog
            // opened.
            if (playerData.Money >= cost)
            {
                // Try to commit to the server
                var server = ServerFactory.GetServer();
                if (server.ResetCharacter(MainGameRoot.s_playerGuid, cost))
                {
                    // Local gold and character data change only after the server accepts the
                    // reset.
                    playerData.Money -= cost;
                    playerData.CurrentCharacter.ResetAll();

                    // After a reset the deck can still exceed its space limit, so the player is
                    // offered a full deck clear.
                    if (playerData.CurrentCharacter.m_invalidDeck)
                    {
                        MessageDialog.Show("你的牌組空間超過上限！\n是否要一併清空牌組？\n(牌組空間超過上限的角色是無法出戰的喔)", OnConfirmClearDeck);
                    }
                    else
                    {
                        MessageDialog.Show("角色重置成功！", null);
                    }
                }
                else
                {
                    MainGameRoot.ShowServerError(null);
                }
            }
        }
    }

    void OnConfirmClearDeck(bool val)
    {
        if (val)
        {
            // An empty deck is committed. The local deck is reset and revalidated only if the
            // server accepts it.
            var deckData = new DeckData();
            var server = ServerFactory.GetServer();
            if (server.CommitDeck(MainGameRoot.s_playerGuid, deckData))
            {
                MainGameRoot.s_playerData.CurrentCharacter.ResetDeck();
                MainGameRoot.s_playerData.CurrentCharacter.UpdateDeckValid();
            }
        }
    }

    void OnFinishShowingCharacterSelector()
    {
        foreach (var tweener in m_hideObjectsWhenSelecting)
        {
            tweener.SetActive(false);
        }
    }

    void OnFinishHidingCharacterSelector()
    {
        m_selector.gameObject.SetActive(false);
    }

    void OnFinishSelectingCharacter()
    {
        HideCharacterSelector();
    }

    void OnCharacterChanged()
    {
        InvalidateCharacterData();
    }

    /// <summary>
    /// Public so it can be wired as a UI callback. It reads the new name from the given object's
    /// label and applies it locally only after the server accepts it.
    /// </summary>
    public void OnNicknameChanged(GameObject gameObj)
    {
        string name = gameObj.GetComponent<UILabel>().text;
        var server = ServerFactory.GetServer();
        if (server.ChangeNickname(MainGameRoot.s_playerGuid, name))
        {
            MainGameRoot.s_playerData.ChangeNickname(name);
        }
    }

}
