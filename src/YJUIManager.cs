/*
 * Finds and caches the UI root and its four layer containers by name, destroys UI objects, and
 * creates UI from prefabs loaded asynchronously through YJAssetManager. Each new instance is
 * parented and named before it is handed to the caller.
 */
using System;

using UnityEngine;

public class YJUIManager : YJManager {

    public static YJUIManager Instance { get; private set; }

    public const string NAME_DESTROYED = "__destroyed__";

    Transform root;
    Transform hudRoot;
    Transform normalRoot;
    Transform coverRoot;
    Transform overlayRoot;

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public Transform GetUIRoot(YJUIType uiType)
    {
        // Lookups are cached and repeated only while the cached value is null, e.g. after the
        // object is destroyed. The root must exist and be active on the first call, since
        // GameObject.Find skips inactive objects.
        if (root == null)
        {
            root = GameObject.Find(YJEngineConfig.PATH_UI_ROOT).transform;
        }
        switch (uiType)
        {
            case YJUIType.Hud:
                {
                    if (hudRoot == null)
                    {
                        hudRoot = root.Find(YJEngineConfig.PATH_UI_HUD);
                    }
                    return hudRoot;
                }
            case YJUIType.Normal:
                {
                    if (normalRoot == null)
                    {
                        normalRoot = root.Find(YJEngineConfig.PATH_UI_NORMAL);
                    }
                    return normalRoot;
                }
            case YJUIType.Cover:
                {
                    if (coverRoot == null)
                    {
                        coverRoot = root.Find(YJEngineConfig.PATH_UI_COVER);
                    }
                    return coverRoot;
                }
            case YJUIType.Overlay:
                {
                    if (overlayRoot == null)
                    {
                        overlayRoot = root.Find(YJEngineConfig.PATH_UI_OVERLAY);
                    }
                    return overlayRoot;
                }
            default:
                return null;
        }
    }

    public static void DestroyUI(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Object.Destroy takes effect only at the end of the frame, so the rename lets code that
        // searches by name skip this object until then.
        go.name = NAME_DESTROYED;
        GameObject.Destroy(go);
    }

    public static void DestroyUI(Transform tr)
    {
        if (tr == null)
        {
            return;
        }
        DestroyUI(tr.gameObject);
    }

    public void CreateUIAsync(string prefab, Transform parent, Action<GameObject, object> callback, object args = null)
    {
        YJAssetManager.Instance.LoadAsync(prefab, (UnityEngine.Object o, object cbArgs) =>
        {
            GameObject go = GameObject.Instantiate(o) as GameObject;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            go.transform.SetParent(parent, false);
            go.name = YJPathHelper.GetChildName(prefab);
            if (callback != null)
            {
                callback(go, cbArgs);
            }
        }, args);
    }

}
