/*
 * Tracks an estimate of server time in seconds. It starts from the local UTC clock, is reset by
 * each server sync, and advances with real time since the last sync.
 */
using System;
using UnityEngine;

public class YJTimeManager : YJManager {

    public static YJTimeManager Instance { get; private set; }

    //=========================================
    // time
    //=========================================

    /// <summary>
    /// unit:second
    /// </summary>
    public double serverTime;
    private double lastSyncTime;

    //=========================================
    // logic
    //=========================================
    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        serverTime = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        lastSyncTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// unit:second
    /// </summary>
    public void OnSyncServerTime(int servTime, int milliSec)
    {
        serverTime = servTime + milliSec * 0.001;
        lastSyncTime = Time.realtimeSinceStartup;
    }

    public int GetServerTime()
    {
        // Example: synced to 1000.25 and read 4.9 real seconds later gives 1005.15, truncated to
        // 1005.
        return (int)(Time.realtimeSinceStartup - lastSyncTime + serverTime);
    }

}
