// Stand-in for the "Unbiased Time" asset-store plugin: the time that the device clock cannot move.
// Here it is the engine stand-in's wall clock (PlayerLoop.Now), which only the loop and a test's
// own call move forward.
using System;
using UnityEngine;

public class UnbiasedTime
{
    private static readonly UnbiasedTime instance = new UnbiasedTime();

    public static UnbiasedTime Instance
    {
        get { return instance; }
    }

    public DateTime Now()
    {
        return PlayerLoop.Now;
    }
}
