using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Loads assets by their path under the resources folder, extension included
/// ("Database/building.json", "UI/Panels/BuildingContent.prefab").
/// </summary>
public class YJAssetManager : YJManager {

    public static YJAssetManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    /// <summary>
    /// Resources.Load takes the path without its extension. A missing asset gives null.
    /// </summary>
    public UnityEngine.Object Load(string path)
    {
        string fullPath = YJPathHelper.JoinPath(new string[] { YJEngineConfig.RUNTIME_ASSET_DIR, path });
        int dot = fullPath.LastIndexOf('.');
        if (dot > fullPath.LastIndexOf('/'))
        {
            fullPath = fullPath.Substring(0, dot);
        }
        return Resources.Load(fullPath);
    }

    /// <summary>
    /// The callback runs on a later frame with the asset (or null) and the args passed in.
    /// </summary>
    public void LoadAsync(string path, Action<UnityEngine.Object, object> callback, object args)
    {
        StartCoroutine(LoadLater(path, callback, args));
    }

    private IEnumerator LoadLater(string path, Action<UnityEngine.Object, object> callback, object args)
    {
        yield return null;

        UnityEngine.Object asset = Load(path);
        if (asset == null)
        {
            Debug.LogError("asset not found:" + path);
        }
        if (callback != null)
        {
            callback(asset, args);
        }
    }

}
