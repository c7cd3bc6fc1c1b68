using System;
using LitJson;

/// <summary>
/// Checks text before it is handed to JsonMapper, so malformed server replies are not parsed.
/// </summary>
public static class JsonCheck
{
    /// <summary>
    /// True only for a JSON object or array.
    /// </summary>
    public static bool IsJson(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        string text = str.Trim();
        if (!(text.StartsWith("{") && text.EndsWith("}")) && !(text.StartsWith("[") && text.EndsWith("]")))
        {
            return false;
        }
        try
        {
            JsonMapper.ToObject(text);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
