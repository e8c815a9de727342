/*
 * Sets up the tutorial selection scene and runs its dialogs. Awake shows the tutorial panel with
 * its leave button and marks finished nodes. Start then offers the tutorial, moves on to
 * CreateCharacter when the basic tutorial is done, or does nothing.
 */
using UnityEngine;

public class Sprite_TutorialScene : MonoBehaviour 
{
    void Awake()
    {
        transform.Find("Tutorial").gameObject.SetActive(true);
        transform.Find("Tutorial/LeaveButton").gameObject.SetActive(false);
        transform.Find("Tutorial/LeaveTutorial").gameObject.SetActive(true);

        transform.Find("Tutorial/LeaveTutorial").GetComponent<UIEventListener>().onClick += OnLeave;

        if(MainGameRoot.s_playerSettings != null)
        {
            // Copies the saved tutorial bits into the player flags before Setup, so the node locks
            // reflect them.
            MainGameRoot.s_playerData.SetFlag((PlayerData.Flags)MainGameRoot.s_playerSettings.m_tutorialFlag);
        }

        transform.Find("Tutorial").GetComponent<Sprite_TutorialRoot>().Setup(MainGameRoot.s_playerData);
    }
    void Start()
    {
        if(MainGameRoot.s_playerSettings == null || MainGameRoot.s_playerSettings.m_tutorialFlag == 0)
        {
            MessageDialog.Show("是否要進行教學課程呢？\n完成所有教學課程後，\n你可以獲得以下獎勵:\n[gold]20000  [stone]15", OnFinishConfirm);
        }
        else if(MainGameRoot.s_playerData.HasFlag(PlayerData.Flags.PF_Tutorial_Basic_Complete))
        {
            MainGameRoot.LoadScene("CreateCharacter");
        }
    }

    void OnLeave(GameObject go)
    {
        MessageDialog.Show("你確定要離開教學課程嗎？\n完成教學課程可以獲得豐富的獎勵喔。", OnFinishConfirmLeave);
    }
    void OnFinishConfirmLeave(bool val)
    {
        OnFinishConfirm02(val);
    }

    void OnFinishConfirm(bool val)
    {
        // Declining the offer asks for confirmation; accepting leaves the player on the node list.
        if(!val)
        {
            MessageDialog.Show("你確定要離開教學課程嗎？\n完成教學課程可以獲得豐富的獎勵喔。", OnFinishConfirm02);
        }
    }
    void OnFinishConfirm02(bool val)
    {
        // Confirming shows a notice and then loads CreateCharacter; declining stays in the scene.
        if(val)
        {
            MessageDialog.ShowNoOpt("之後可以在[設定]->[教學課程]再次進行此課程。", OnFinishConfirm03);
        }
    }
    void OnFinishConfirm03()
    {
        MainGameRoot.LoadScene("CreateCharacter");
    }
}
