using LitJson;

public static class JSONUtil
{
    /// <summary>
    /// False for null, arrays and plain values, so callers can test any JsonData before indexing it.
    /// </summary>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        return data != null && data.IsObject && data.ContainsKey(key);
    }
}
