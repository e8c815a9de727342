/// <summary>
/// An instance whose text is never set holds "" rather than null.
/// </summary>
public class TipField
{
    /// <summary>
    /// 提示文字
    /// </summary>
    public string m_desc = string.Empty;
}
