// Stand-in for SFJSONObject, the JSON reader of the payment SDK's Unity wrapper (Yijie/1SDK) that
// SdkManager uses on the SDK's answers (stubs/sfunityoffline). get(key) gives the value: a string
// for a JSON string, null for a missing key or text that is not a JSON object.
using System.Collections.Generic;

public class SFJSONObject
{
    private readonly Dictionary<string, object> values;

    public SFJSONObject(string json)
    {
        values = MiniJSON.Json.Deserialize(json) as Dictionary<string, object> ?? new Dictionary<string, object>();
    }

    public object get(string key)
    {
        object value;
        return key != null && values.TryGetValue(key, out value) ? value : null;
    }
}
