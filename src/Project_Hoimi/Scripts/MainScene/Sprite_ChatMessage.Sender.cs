/*
 * Gives a chat sender's nickname followed by a full-width colon, and yellow when the sender's ID
 * matches the local player's, otherwise white, including when no local player data exists.
 */
using UnityEngine;

public partial class Sprite_ChatMessage
{
    private static readonly Color s_selfColor = new Color(1f, 0.94f, 0f, 1f);
    private static readonly Color s_otherColor = Color.white;

    // 發言者的名稱前綴與訊息顏色: 自己的訊息以黃色顯示
    private static void GetSender(CharacterPackData sender, out string name, out Color color)
    {
        bool self = MainGameRoot.s_playerData != null && sender.m_playerID == MainGameRoot.s_playerData.PlayerID;
        name = sender.m_characterData.Nickname + "：";
        color = self ? s_selfColor : s_otherColor;
    }
}
