/*
 * Keeps a player status bar (portrait, name, level, experience, energy with a regen timer, gold
 * and power stone) in step with the shared player data. Awake caches the child widgets by path.
 * Start subscribes six handlers to player-data events and then calls InvalidateState, and
 * OnDestroy removes the same six handlers. Each handler rereads current totals from
 * MainGameRoot.s_playerData and uses its own arguments only to choose particle effects and sounds.
 */
using UnityEngine;

public class Sprite_PlayerInfo : MonoBehaviour {



    UISprite m_portrait;
    UILabel m_playerName;
    UILabel m_level;
    ProgressBarController m_experience;
    ProgressBarController m_energy;
    UILabel m_timer;
    UILabel m_gold;
    UILabel m_powerStone;

	private void Awake () {
        // These child paths must exist in the prefab; Timer is found under Energy, and the
        // currency labels under the Gold and PowerStone children.
        m_portrait = transform.FindChild("Portrait").GetComponent<UISprite>();
        m_playerName = transform.FindChild("PlayerName").GetComponent<UILabel>();
        m_level = transform.FindChild("Level").GetComponent<UILabel>();
        m_experience = transform.FindChild("Experience").GetComponent<ProgressBarController>();
        m_energy = transform.FindChild("Energy").GetComponent<ProgressBarController>();
        m_timer = transform.FindChild("Energy/Timer").GetComponent<UILabel>();
        m_gold = transform.FindChild("Gold/Label").GetComponent<UILabel>();
        m_powerStone = transform.FindChild("PowerStone/Label").GetComponent<UILabel>();
    }

    // Use this for initialization
    void Start () {
        PlayerData playerData = MainGameRoot.s_playerData;

        playerData.m_evt_TimeChanged += OnTimeChanged;
        playerData.m_evt_CurrencyChanged += OnCurrencyChanged;
        playerData.m_evt_LevelChanged += OnLevelChanged;
        playerData.m_evt_CharacterChanged += OnCharacterChanged;
        playerData.m_pvpData.m_evt_HonorChanged += OnHonorChanged;
        playerData.ActivityCoinOwned.m_evt_CoinChanged += OnActivityCoinChanged;
        // Called only after every subscription is in place, so any event it raises already reaches
        // the handlers below.
        playerData.InvalidateState();

        GetComponent<UIEventListener>().onClick = OnPortraitClicked;

    }

    void OnDestroy() {
        PlayerData playerData = MainGameRoot.s_playerData;
        playerData.m_evt_TimeChanged -= OnTimeChanged;
        playerData.m_evt_CurrencyChanged -= OnCurrencyChanged;
        playerData.m_evt_LevelChanged -= OnLevelChanged;
        playerData.m_evt_CharacterChanged -= OnCharacterChanged;
        playerData.m_pvpData.m_evt_HonorChanged -= OnHonorChanged;
        playerData.ActivityCoinOwned.m_evt_CoinChanged -= OnActivityCoinChanged;
    }

#region Callbacks
    void OnPortraitClicked(GameObject go) {
        Sprite_PlayerIntro.Show();
    }


    void OnTimeChanged() {
        PlayerData playerData = MainGameRoot.s_playerData;;

        int currentEnergy = playerData.CurrentEnergy;
        int maxEnergy = playerData.MaxEnergy;

        // With 30 of 50 energy the label reads "30/50" and the bar fills to 0.6.
        m_energy.SetLabel(currentEnergy.ToString() + "/" + maxEnergy.ToString());
        m_energy.SetProgress((float)currentEnergy / (float)maxEnergy);

        // At or above the cap the timer is blanked; otherwise seconds are zero-padded, so 4
        // minutes 5 seconds shows "4:05".
        if (currentEnergy >= maxEnergy) {
            m_timer.text = string.Empty;
        }
        else {
            int minute = playerData.TimeToRegen.Minutes;
            int second = playerData.TimeToRegen.Seconds;
            m_timer.text = minute.ToString() + ":" + second.ToString("00");
        }
    }


    /// <summary>
    /// gold and stone are signed amounts used only for feedback: a stone gain plays the crystal
    /// effect on the stone label plus the stone sound, a loss plays the sound alone, and any
    /// nonzero gold plays the gold sound.
    /// </summary>
    void OnCurrencyChanged(long gold, int stone) {
        PlayerData playerData = MainGameRoot.s_playerData;

        m_gold.text = FormatInt(playerData.Money);
        m_powerStone.text = FormatInt(playerData.Diamond);

        if (stone > 0) {
            UIParticle.Play("Prefabs/Effect/UI/ShoppingCrystalMallEffects", ((Component)m_powerStone.transform).transform);
            SoundPlayer.Play("00_System/Stone");
        }
        else if (stone < 0) {
            SoundPlayer.Play("00_System/Stone");
        }

        if (gold != 0L) {
            SoundPlayer.Play("00_System/Gold");
        }

    }

    /// <summary>
    /// Only a negative change plays the medal sound; gains are silent.
    /// </summary>
    void OnHonorChanged(int changedAmount) {
        if (changedAmount < 0) 
            SoundPlayer.Play("00_System/Medal");
    }

    void OnActivityCoinChanged(ActivityCoinSet.CoinType coinType, int amount) {
        SoundPlayer.Play("00_System/ActivityCoin");
    }

    /// <summary>
    /// Displayed values come from playerData; the level argument only decides, when above zero,
    /// whether the portrait gets the upgrade effect. With 120 of 400 experience the bar fills to
    /// 0.3.
    /// </summary>
    void OnLevelChanged(int level) {

        PlayerData playerData = MainGameRoot.s_playerData;

        m_level.text = playerData.Level.ToString();
        int currentExp = playerData.CurrentExp;
        int levelUpExp = playerData.LevelUpExp;

        m_experience.SetLabel(FormatInt(currentExp) + "/" + FormatInt(levelUpExp));
        m_experience.SetProgress((float)currentExp / (float)levelUpExp);

        if (level > 0) {
            UIParticle.Play("Prefabs/Effect/UI/UpgradeHead", this.transform.Find("Portrait"));
        }

    }

    void OnCharacterChanged() {

        PlayerData playerData = MainGameRoot.s_playerData;

        m_playerName.text = playerData.CurrentCharacter.Nickname;
        // The sprite name is the resource name from the current character's database record.
        m_portrait.spriteName = DB_Character.GetCharacterFieldByID(playerData.CurrentCharacter.ID).m_resourceName;

    }


    /// <summary>
    /// The pattern groups thousands, so 1234567 becomes "1,234,567" and zero prints "0"; the long
    /// overload takes 64-bit values.
    /// </summary>
    string FormatInt(int val) {
        return string.Format("{0:#,###0}", val);
    }

    string FormatInt(long val) {
        return string.Format("{0:#,###0}", val);
    }


#endregion
}
