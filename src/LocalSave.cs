/*
 * Stores three player flags in Unity PlayerPrefs as the integers 0 or 1: audio, gift purchase and
 * ad display. Only SetAudioOn calls PlayerPrefs.Save, and the other setters leave flushing to
 * Unity.
 */
using UnityEngine;

public class LocalSave
{
    public const string KEY_AUDIO_ON = "audioOn";
    public const string KEY_HAS_GIFT = "hasGift";
    public const string KEY_HAS_SHOW_AD = "hasShowAd";

    public static void SetAudioOn(bool on)
    {
        Debug.LogWarning(string.Format("Audio on {0}", on));
        PlayerPrefs.SetInt(KEY_AUDIO_ON, on ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetAudioOn()
    {
        // Defaults to 1, so audio counts as on when nothing has been stored. Any nonzero value
        // reads as true.
        int audio = PlayerPrefs.GetInt(KEY_AUDIO_ON, 1);
        return audio == 0 ? false : true;
    }
    
    public static void SetHasBoughtGift()
    {
        PlayerPrefs.SetInt(KEY_HAS_GIFT, 1);
    }

    public static bool HasBoughtGift()
    {
        int hasGift = PlayerPrefs.GetInt(KEY_HAS_GIFT, 0);
        return hasGift == 0 ? false : true;
    }

    public static bool ShouldShowAd()
    {
        int hasShowAd = PlayerPrefs.GetInt(KEY_HAS_SHOW_AD, 0);
        return hasShowAd == 0 ? false : true;
    }

    public static void SetShouldShowAd()
    {
        PlayerPrefs.SetInt(KEY_HAS_SHOW_AD, 1);
    }
}
