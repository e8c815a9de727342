/*
 * Holds an item type plus one integer parameter, both serialized; Clone makes a field-by-field
 * copy.
 */
using Newtonsoft.Json;

public class Attachment
{
    [JsonProperty]
    public ItemType m_type;
    [JsonProperty]
    public int m_param;

    public Attachment()
    {
    }

    public Attachment Clone()
    {
        Attachment attachment = new Attachment();
        attachment.m_type = this.m_type;
        attachment.m_param = this.m_param;
        return attachment;
    }
}
