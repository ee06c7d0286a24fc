/*
 * Reads Unity's game clock and turns second counts and Unix timestamps into display strings, the
 * former through localized patterns chosen by the largest nonzero unit.
 */
using System;
using UnityEngine;
using System.Globalization;

public class TimeWrapper {

    public static float GetTime() {
        return Time.time;
    }

    public static string FormatTimeString(double seconds) {
        TimeSpan t = TimeSpan.FromSeconds( seconds );

        // 90061 seconds gives 1 day, 1 hour, 1 minute, 1 second; Days wins, so the seconds are not
        // shown.
        if(t.Days > 0) {
            return string.Format(LocalizedText.Texts["dhm"],
                t.Days,
                t.Hours,
                t.Minutes);
        } else if(t.Hours > 0) {
            return string.Format(LocalizedText.Texts["hms"],
                t.Hours,
                t.Minutes,
                t.Seconds);
        } else if(t.Minutes>0) {
            return string.Format(LocalizedText.Texts["ms"],
                t.Minutes,
                t.Seconds);
        } else {
            return string.Format(LocalizedText.Texts["s"],
                t.Seconds);
        }

    }

    public static string FormatTimeStringFromUnixTime(string text) {
        System.DateTime unixEpoch     = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Invariant culture keeps "." as the decimal point on any device; the date shown is the
        // UTC one.
        double unixTimeStampInSeconds = double.Parse(text, CultureInfo.InvariantCulture);
        return string.Format("{0:yyyy-MM-dd}", unixEpoch.AddSeconds(unixTimeStampInSeconds));
    }
}
