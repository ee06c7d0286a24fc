using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class RandomList
{
    static System.Random rng = new System.Random();

    /// <summary>
    /// An in-place Fisher–Yates shuffle. Lists with 0 or 1 items stay unchanged. Every call draws
    /// from the one Random, so two shuffles in the same clock tick differ.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
