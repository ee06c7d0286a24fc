/*
 * A publish/subscribe hub keyed by topic string. Subscribe and Cancel change the handler table at
 * once, while Unsubscribe and Publish are both queued one frame through YJScheduleManager and run
 * in the order they were queued. A handler that throws is logged, and the remaining handlers still
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YJTopicManager:YJManager {

    public static YJTopicManager Instance { get; private set; }

    Dictionary<string, List<Action<object>>> handlerTable = new Dictionary<string, List<Action<object>>>();

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public override void Clear()
    {
        base.Clear();
        handlerTable.Clear();
    }

    private List<Action<object>> EnsureGetHandlers(string topic)
    {
        List<Action<object>> handlers = null;
        handlerTable.TryGetValue(topic, out handlers);
        if (handlers != null)
        {
            return handlers;
        }

        handlers = new List<Action<object>>();
        // Topics touched only by Unsubscribe or Publish thus get an empty entry that stays until
        // Cancel or Clear.
        handlerTable.Add(topic, handlers);
        return handlers;
    }

    public void Subscribe(string topic, Action<object> handler)
    {
        if (string.IsNullOrEmpty(topic))
        {
            Debug.LogError("subscribe empty topic");
            return;
        }
        var handlers = EnsureGetHandlers(topic);
        // Duplicates are kept, so a handler subscribed twice is called twice per publish and needs
        // two Unsubscribes to be removed.
        handlers.Add(handler);
    }

    /// <summary>
    /// Deferred one scheduled frame, so a handler may unsubscribe itself while it is being called,
    /// and a Publish issued just before still reaches this handler.
    /// </summary>
    public void Unsubscribe(string topic, Action<object> handler)
    {
        YJScheduleManager.Instance.RunAfterFrame(1, (object o) =>
        {
            var handlers = EnsureGetHandlers(topic);
            handlers.Remove(handler);
        }, null);
    }

    public void Publish(string topic, object args = null)
    {
        YJScheduleManager.Instance.RunAfterFrame(1, (object o) =>
        {
            var handlers = EnsureGetHandlers(topic);
            // A copy, so a handler may subscribe while the topic is delivered.
            foreach (var handler in handlers.ToArray())
            {
                try
                {
                    handler(args);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }, null);

    }

    public void Cancel(string topic)
    {
        // A Publish still queued will find no handlers, unless the topic is subscribed again
        // before it runs.
        handlerTable.Remove(topic);
    }
}
