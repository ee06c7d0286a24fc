/*
 * Runs callbacks after a number of frames or seconds. RunAfterFrame and RunAfterTime add entries
 * to two lists. A coroutine started in Awake then, once per frame, runs the due frame entries and
 * then the due time entries, removing each entry after its callback. A callback that throws is
 * logged as a warning, and its entry is still removed. The returned entry can be passed to the
 * Remove methods to cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class YJFrameSchedule
{
    public int InvokeFrame;
    public Action<object> Callback;
    public object Arguments;
}

public class YJTimeSchedule
{
    public float InvokeTime;
    public Action<object> Callback;
    public object Arguments;
}

public class YJScheduleManager : YJManager {

    public static YJScheduleManager Instance { get; private set; }

    /// <summary>
    /// dealedFrame counts only frames ticked while timeScale is nonzero, so frame schedules stall
    /// during a pause.
    /// </summary>
    int dealedFrame;
    float dealedTime;

    List<YJFrameSchedule> frameSchedules = new List<YJFrameSchedule>();
    List<YJTimeSchedule> timeSchedules = new List<YJTimeSchedule>();

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        StartCoroutine(UpdateSchedule());
    }

    void HandleFrameSchedule()
    {
        if (Math.Abs(Time.timeScale) > float.Epsilon)
        {
            dealedFrame++;
        }
        int frameNow = dealedFrame;
        // Due entries run in the order they were scheduled, from a copy, so a callback may add,
        // remove or clear schedules; one removed meanwhile no longer runs.
        YJFrameSchedule[] schedules = frameSchedules.ToArray();

        // 此处如果改成迭代处理，那么调度的回调函数中如果还有调度行为，则会因为陷入逻辑而无法执行
        for (int i = 0; i < schedules.Length; i++)
        {
            YJFrameSchedule frameSchedule = schedules[i];
            if (frameSchedule.InvokeFrame > frameNow || !frameSchedules.Contains(frameSchedule))
            {
                continue;
            }

            if (frameSchedule.Callback != null)
            {
                try
                {
                    frameSchedule.Callback(frameSchedule.Arguments);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("frame schedule exception:" + ex);
                }
            }

            frameSchedules.Remove(frameSchedule);
        }
    }

    void HandleTimeSchedule()
    {
        // Time.time is scaled game time, so time schedules also stop advancing while timeScale is
        // zero.
        dealedTime = Time.time;
        float dTimeNow = dealedTime;
        YJTimeSchedule[] schedules = timeSchedules.ToArray();

        // 此处如果改成迭代处理，那么调度的回调函数中如果还有调度行为，则会因为陷入逻辑而无法执行
        for (int i = 0; i < schedules.Length; i++)
        {
            YJTimeSchedule timeSchedule = schedules[i];
            if (timeSchedule.InvokeTime > dTimeNow || !timeSchedules.Contains(timeSchedule))
            {
                continue;
            }

            if (timeSchedule.Callback != null)
            {
                try
                {
                    timeSchedule.Callback(timeSchedule.Arguments);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("time schedule exception:" + ex);
                }
            }

            timeSchedules.Remove(timeSchedule);
        }
    }

    private IEnumerator UpdateSchedule()
    {
        while (true)
        {
            HandleFrameSchedule();
            HandleTimeSchedule();

            // Yields one frame, so each list gets at most one pass per frame, and an entry added
            // by a callback waits at least until the next pass.
            yield return null;
        }
    }

    public YJFrameSchedule RunAfterFrame(int frame, Action<object> callback, object args = null)
    {
        YJFrameSchedule frameSchedule = new YJFrameSchedule();
        // Example: with dealedFrame at 10, RunAfterFrame(1) gives InvokeFrame 11; the next pass
        // raises dealedFrame to 11 and runs it. A frame of 0 runs on the next pass too.
        frameSchedule.InvokeFrame = dealedFrame + frame;
        frameSchedule.Callback = callback;
        frameSchedule.Arguments = args;
        frameSchedules.Add(frameSchedule);
        return frameSchedule;
    }

    public YJTimeSchedule RunAfterTime(float time, Action<object> callback, object args = null)
    {
        YJTimeSchedule timeSchedule = new YJTimeSchedule();
        // Measured from Time.time at the call: called at 3.5 s with time 2, the entry becomes due
        // on the first pass where Time.time reaches 5.5.
        timeSchedule.InvokeTime = Time.time + time;
        timeSchedule.Callback = callback;
        timeSchedule.Arguments = args;
        timeSchedules.Add(timeSchedule);
        return timeSchedule;
    }

    public void RemoveTimeSchedule(YJTimeSchedule timeSchedule)
    {
        timeSchedules.Remove(timeSchedule);
    }

    public void RemoveFrameSchedule(YJFrameSchedule frameSchedule)
    {
        frameSchedules.Remove(frameSchedule);
    }

    public void ClearAllSchedules()
    {
        timeSchedules.Clear();
        frameSchedules.Clear();
    }
}
