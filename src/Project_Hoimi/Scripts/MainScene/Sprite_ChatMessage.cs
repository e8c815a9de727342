/*
 * Shows one chat line as a label made of the sender's name and the message, tinted by sender, plus
 * a portrait taken from the sender's character. Clicking the portrait opens that sender's
 * character detail. The static SetData creates the prefab under a parent and fills it in one step.
 */
using UnityEngine;

public partial class Sprite_ChatMessage : MonoBehaviour
{
    public ChatData m_chatData;

    public void SetData(ChatData chatData)
    {
        m_chatData = chatData;

        string senderName;
        Color messageColor;
        // GetSender gives both the name prefix and the colour of the line; the label text is that
        // prefix followed directly by the message.
        GetSender(chatData.m_sender, out senderName, out messageColor);
        var label = GetComponent<UILabel>();
        label.text = senderName + chatData.m_message;
        label.color = messageColor;

        var charField = DB_Character.GetCharacterFieldByID(chatData.m_sender.m_characterData.ID);
        // An unknown character ID leaves the portrait with an empty sprite name.
        transform.Find("Portrait").GetComponent<UISprite>().spriteName = charField != null ? charField.m_resourceName : string.Empty;
        // Uses assignment, not +=, so calling SetData again replaces the click handler instead of
        // adding a second one.
        transform.Find("Portrait").GetComponent<UIEventListener>().onClick = OnPortraitClicked;
    }

    public static Sprite_ChatMessage SetData(Transform parent, ChatData chatData)
    {
        var chatMessageRes = Resources.Load<GameObject>("Prefabs/Main/Social/ChatMessage");
        var chatMessageObj = UITools.AddGameObject(chatMessageRes, parent);
        var chatMessageSpt = chatMessageObj.GetComponent<Sprite_ChatMessage>();

        chatMessageSpt.SetData(chatData);

        return chatMessageSpt;
    }

    private void OnPortraitClicked(GameObject go)
    {
        CharacterDetail.Show(m_chatData.m_sender);
    }
}
