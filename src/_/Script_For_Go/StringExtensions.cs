/*
 * String helpers: turn every line break style into CRLF, and take the text after the last forward
 * slash of a path.
 */
using System;

public static class StringExtensions
{
    public static string ConvertToCRLF(string inStr)
    {
        if (inStr == null)
            return string.Empty;
       
        // Pairs are replaced before lone characters, so "\r\n" and "\n\r" each count as one break.
        // A placeholder is used so the \r\n inserted at the end is not split again: "a\n\rb\nc"
        // becomes "a\r\nb\r\nc".
        string buffer = inStr.Replace("\r\n", "__TEMP_STR_9fg35SFt34ba2agelp3azppf__");
        buffer = buffer.Replace("\n\r", "__TEMP_STR_9fg35SFt34ba2agelp3azppf__");
        buffer = buffer.Replace("\r", "__TEMP_STR_9fg35SFt34ba2agelp3azppf__");
        buffer = buffer.Replace("\n", "__TEMP_STR_9fg35SFt34ba2agelp3azppf__");
        buffer = buffer.Replace("__TEMP_STR_9fg35SFt34ba2agelp3azppf__", "\r\n");

        return buffer;
    }

    public static string LastStringInPath(this string origStr)
    {
        // With no slash, LastIndexOf gives −1 and the whole string comes back. "a/b/c.png" gives
        // "c.png".
        return origStr.Substring(origStr.LastIndexOf('/') + 1);
    }
}
