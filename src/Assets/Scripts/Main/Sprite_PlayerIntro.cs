/*
 * Shows a popup with the current character's art, the player ID, PvP rating, and account and
 * character experience bars. Show instantiates the prefab under the UI root, and Start fills every
 * label, slides the frame in and fades the mask. Clicking the mask runs both animations back and
 * destroys the popup once the slide ends.
 */
using UnityEngine;

public class Sprite_PlayerIntro : MonoBehaviour {


	// Use this for initialization
	void Start () {
        PlayerData playerData = MainGameRoot.s_playerData;
        CharacterIDData charData = playerData.CurrentCharacterIDData;

        transform.Find("Frame/Char").GetComponent<CharacterAtlasSelector>().SelectByID(charData.ID);
        transform.Find("Frame/BG/ID").GetComponent<UILabel>().text = "遊戲ID:";
        transform.Find("Frame/BG/ID/Number").GetComponent<UILabel>().text = playerData.PlayerID.ToString();
        transform.Find("Frame/BG/Rating").GetComponent<UILabel>().text = "積分: " + GetFighterString(playerData.m_pvpData);
        // Both bars divide current by level-up experience as floats, so 150 of 600 gives 0.25.
        transform.Find("Frame/BG/AccExpPB").GetComponent<UIProgressBar>().value = (float)playerData.CurrentExp / (float)playerData.LevelUpExp;
        transform.Find("Frame/BG/AccExpPB/Label").GetComponent<UILabel>().text = "帳號";
        transform.Find("Frame/BG/AccExpPB/Level").GetComponent<UILabel>().text = playerData.Level.ToString();
        transform.Find("Frame/BG/AccExpPB/Value").GetComponent<UILabel>().text = playerData.CurrentExp.ToString() + "/" + playerData.LevelUpExp;
        transform.Find("Frame/BG/CharExpPB").GetComponent<UIProgressBar>().value = (float)charData.CurrentExp / (float)charData.LevelUpExp;
        transform.Find("Frame/BG/CharExpPB/Label").GetComponent<UILabel>().text = "角色";
        transform.Find("Frame/BG/CharExpPB/Level").GetComponent<UILabel>().text = charData.Level.ToString();
        transform.Find("Frame/BG/CharExpPB/Value").GetComponent<UILabel>().text = charData.CurrentExp.ToString() + "/" + charData.LevelUpExp;
        transform.Find("Mask").GetComponent<UIEventListener>().onClick = OnLeave;

        // The frame slides from x -948 to -377 in 0.5 seconds; OnLeave passes the same two points
        // in reverse order.
        Translationer.Begin(transform.Find("Frame").gameObject, new Vector3(-948.0f, -39.0f, 0.0f), new Vector3(-377.0f, -39.0f, 0.0f), 0.5f, TransitionMethod.TM_Damping01);
        Alphator.Begin(transform.Find("Mask").gameObject, 0, 0.5f, 0.3f);

        SoundPlayer.Play("CharacterDetail");
    }

    string GetFighterString(PvPData pvpData) {
        // A fight character ID of zero or below returns the fixed unregistered text; otherwise a
        // score of 1500 gives "1500(" plus the title for 1500 and ")".
        if (pvpData.FightCharTID <= 0) {
            return "未註冊";
        }

        return pvpData.m_score.ToString() + "(" + Functions.GetTitleFromScore(pvpData.m_score) + ")";
    }

    void OnLeave(GameObject go) {
        // OnFinishLeave is the slide's completion callback, so the popup is destroyed only after
        // it has moved out.
        Translationer.Begin(transform.Find("Frame").gameObject, new Vector3(-377.0f, -39.0f, 0.0f), new Vector3(-948.0f, -39.0f, 0.0f), 0.5f, TransitionMethod.TM_ReverseDamping01, OnFinishLeave);
        Alphator.Begin(transform.Find("Mask").gameObject, 0.5f, 0, 0.5f);
        SoundPlayer.Play("Click");
    }

    void OnFinishLeave() {
        Destroy(gameObject);
    }

    public static void Show() {
        GameObject newObject = Resources.Load<GameObject>("Prefabs/Main/Intro/CharIntro");
        GameObject intro = UITools.AddGameObject(newObject, GameObject.Find("/UI Root/").transform);
    }
}
