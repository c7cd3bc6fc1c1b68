using LitJson;

/// <summary>
/// JsonData.Contains(string) as the game calls it: true when an object holds the key.
/// </summary>
public static class JsonDataExtensions
{
    public static bool Contains(this JsonData data, string key)
    {
        return data.IsObject && data.ContainsKey(key);
    }
}
