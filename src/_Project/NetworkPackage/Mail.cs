/*
 * Stores a serialized message with its m_reveiveDate, a limit time span, a title, text and an
 * optional attachment; Clone copies the values and makes a separate copy of the attachment.
 */
using Newtonsoft.Json;
using System;

public class Mail
{
    [JsonProperty]
    public DateTime m_reveiveDate;
    [JsonProperty]
    public TimeSpan m_limitTime;
    [JsonProperty]
    public string m_title;
    [JsonProperty]
    public string m_info;
    [JsonProperty]
    public Attachment m_attachment;

    public Mail()
    {
    }

    public Mail Clone()
    {
        Mail mail = new Mail();
        mail.m_title = this.m_title;
        mail.m_info = this.m_info;
        mail.m_reveiveDate = this.m_reveiveDate;
        mail.m_limitTime = this.m_limitTime;
        mail.m_attachment = (this.m_attachment == null) ? null : this.m_attachment.Clone();
        return mail;
    }
}
