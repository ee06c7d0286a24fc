using System.Collections.Generic;

public class YJPathHelper {

    /// <summary>
    /// Joins with "/", leaving out empty parts (RUNTIME_ASSET_DIR is "").
    /// </summary>
    public static string JoinPath(params string[] parts)
    {
        List<string> kept = new List<string>();
        foreach (string part in parts)
        {
            if (!string.IsNullOrEmpty(part))
            {
                kept.Add(part.Trim('/'));
            }
        }
        return string.Join("/", kept.ToArray());
    }

    /// <summary>
    /// The last path segment without its extension: "UI/Panels/BuildingContent.prefab" gives
    /// "BuildingContent".
    /// </summary>
    public static string GetChildName(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        int dot = name.LastIndexOf('.');
        return dot > 0 ? name.Substring(0, dot) : name;
    }

}
