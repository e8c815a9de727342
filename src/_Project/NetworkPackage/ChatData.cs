/// <summary>
/// Holds one chat message together with its index and sender data.
/// </summary>
public class ChatData
{
    public uint m_index;
    public CharacterPackData m_sender;
    public string m_message = string.Empty;

    public ChatData()
    {
    }
}
