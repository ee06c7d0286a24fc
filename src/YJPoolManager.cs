/*
 * Reuses instantiated objects keyed by asset path. Put deactivates an object and parks it under
 * this manager. Get reactivates a parked one, or loads and instantiates a new one through
 * YJAssetManager. Each Put also schedules, through YJScheduleManager, the destruction of one
 * parked object for that path after lifeTime seconds, so idle pools drain over time. Clear
 * destroys everything parked.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class YJPoolManager : YJManager {

    public static YJPoolManager Instance { get; private set; }

    private Dictionary<string, Queue<Transform>> pool = new Dictionary<string, Queue<Transform>>();

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public override void Clear()
    {
        // 清除主对象池中的所有资源
        foreach (Queue<Transform> queueTr in pool.Values)
        {
            foreach (Transform tr in queueTr)
            {
                if (tr == null)
                {
                    continue;
                }
                GameObject.Destroy(tr.gameObject);
            }
        }
        pool.Clear();


        base.Clear();
    }

    void KillOne(string path)
    {
        Queue<Transform> queueTr = null;
        if (!pool.TryGetValue(path, out queueTr))
        {
            return;
        }
        if (queueTr.Count <= 0)
        {
            return;
        }
        // Dequeues the oldest parked object, which need not be the one whose Put set this timer if
        // Get has taken objects in between.
        Transform tr = queueTr.Dequeue();
        if (tr != null)
        {
            GameObject.Destroy(tr.gameObject);
        }
    }

    public void Put(string path, Transform tr, float lifeTime = 10f, int maxCount = 5)
    {
        if (tr == null)
        {
            return;
        }

        Queue<Transform> queueTr = null;
        if (!this.pool.TryGetValue(path, out queueTr))
        {
            queueTr = new Queue<Transform>();
            this.pool[path] = queueTr;
        }

        // With the default maxCount of 5, a sixth parked object for the same path is destroyed
        // instead of queued.
        if (queueTr.Count >= maxCount)
        {
            GameObject.Destroy(tr.gameObject);
            return;
        }
        queueTr.Enqueue(tr);

        tr.parent = this.transform;
        tr.gameObject.SetActive(false);

        YJScheduleManager.Instance.RunAfterTime(lifeTime, (object obj) =>
        {
            YJPoolManager.Instance.KillOne(path);
            return;
        }, null);
    }

    public Transform Get(string path)
    {
        Queue<Transform> queueTr = null;
        if (!this.pool.TryGetValue(path, out queueTr))
        {
            // A throwaway empty queue that is not stored, so an unknown path falls straight
            // through to loading.
            queueTr = new Queue<Transform>();
        }

        while (queueTr.Count > 0)
        {
            Transform tr = queueTr.Dequeue();
            if (tr == null)
            {
                continue;
            }

            tr.gameObject.SetActive(true);
            return tr;
        }

        UnityEngine.Object o = YJAssetManager.Instance.Load(path);
        if (o == null)
        {
            Debug.LogError("bad asset path:" + path);
            return null;
        }
        GameObject go = GameObject.Instantiate(o) as GameObject;
        return go.transform;
    }

}
