/*
 * Routes UI clicks, identified by the sender's full path, to callbacks registered with OnClick,
 * optionally limited to a whitelist of paths. After any click that passes the filter, every
 * listener added with RegisterUiClickedEvent receives the sender.
 */
using System;
using System.Collections.Generic;

public class YJUIEventManager : YJManager {

    public static YJUIEventManager Instance { get; private set; }

    /// <summary>
    /// Holds one callback and one argument per path; a later OnClick for the same path replaces
    /// both.
    /// </summary>
    Dictionary<string, Action<object>> callbacks = new Dictionary<string, Action<object>>();
    Dictionary<string, object> callbackArgs = new Dictionary<string, object>();

    /// <summary>
    /// An empty list means no filter, so every path may click.
    /// </summary>
    List<string> allowedClicks = new List<string>();

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    private event Action<object> UiClickedPostEvents;
    public void RegisterUiClickedEvent(Action<object> callback)
    {
        this.UiClickedPostEvents += callback;
    }

    public void UnregisterUiClickedEvent(Action<object> callback)
    {
        this.UiClickedPostEvents -= callback;
    }

    /// <summary>
    /// 仅允许前端触发所传入的
    /// </summary>
    /// <param name="clicks">Sender FUllPath</param>
    public void AllowPartialClicks(List<string> clicks)
    {
        // Keeps the caller's list itself, so later changes to that list change the filter; passing
        // an empty list lifts the filter.
        this.allowedClicks = clicks;
    }

    public void AllowAllClicks()
    {
        this.allowedClicks = new List<string>();
    }

    public void OnClick(string fullPath, Action<object> callback, object args)
    {
        callbacks[fullPath] = callback;
        callbackArgs[fullPath] = args;
    }

    public void HandleClick(YJUIEventSender evtSender)
    {
        string fullPath = evtSender.FullPath;
        if (string.IsNullOrEmpty(fullPath))
        {
            return;
        }
        if (this.allowedClicks.Count > 0 && !this.allowedClicks.Contains(fullPath))
        {
            return;
        }

        Action<object> callback = null;
        object args = null;
        callbacks.TryGetValue(fullPath, out callback);
        callbackArgs.TryGetValue(fullPath, out args);
        if (callback != null)
        {
            callback(args);
        }
        // Runs after the path callback, and runs even when no callback is registered for the path.
        if (this.UiClickedPostEvents != null)
        {
            this.UiClickedPostEvents(evtSender);
        }
    }

    public void Unregister(YJUIEventSender evtSender)
    {
        string fullPath = evtSender.FullPath;
        if (string.IsNullOrEmpty(fullPath))
        {
            return;
        }

        callbacks.Remove(fullPath);
        callbackArgs.Remove(fullPath);
    }

}
