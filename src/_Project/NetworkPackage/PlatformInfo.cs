/*
 * Serializes the client's platform, device model, language and OS version, with language
 * defaulting to zhTW and the strings to empty.
 */
using Newtonsoft.Json;

public class PlatformInfo
{
    [JsonProperty]
    public Platform m_platform;
    [JsonProperty]
    public string m_model = string.Empty;
    [JsonProperty]
    public Settings.Language m_language = Settings.Language.zhTW;
    [JsonProperty]
    public string m_OSVersion = string.Empty;

    public PlatformInfo()
    {
    }

    public PlatformInfo Clone()
    {
        return new PlatformInfo()
        {
            m_platform = this.m_platform,
            m_model = (this.m_model == null) ? string.Empty : string.Copy(this.m_model),
            m_OSVersion = (this.m_OSVersion == null) ? string.Empty : string.Copy(this.m_OSVersion),
            m_language = this.m_language
        };
    }

    public enum Platform
    {
        Default,
        iPhone,
        Android,
        Windows,
        WindowsPhone,
        Website
    }
}
