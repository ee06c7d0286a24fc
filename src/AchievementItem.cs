/*
 * Shows one achievement row. Init caches the child widgets, fills the fixed reward once, then
 * subscribes to achievement updates so DetermineState redraws the lock state, name and background
 * whenever the topic fires.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementItem : MonoBehaviour
{
    public string Key;
    Image bg;
    Transform locked;
    Transform finished;
    Text achiName;
    Text reward;

    Image rewardImage;

    public Color Active = Color.white;
    /// <summary>
    /// Background tint used while the achievement is still locked.
    /// </summary>
    public Color Disable = new Color(94f / 255, 94f / 255, 94f / 255, 1f);

    public void Init(string key)
    {
        Key = key;
        bg = GetComponent<Image>();
        locked = transform.Find("Lock");
        finished = transform.Find("Finished");
        achiName = transform.Find("Text/Text").GetComponent<Text>();

        reward = transform.Find("Reward/Text").GetComponent<Text>();

        rewardImage = transform.Find("Reward/Image").GetComponent<Image>();

        int diamondPrize = YJDataManager.Instance.GetInt("achievements", Key, "diamond");
        int goldPrize = YJDataManager.Instance.GetInt("achievements", Key, "gold");

        rewardImage.sprite = Sprites.GetResourcesSprite(goldPrize > 0 ? "gold" : "diamond");
        reward.text = String.Format("+{0}", goldPrize > 0 ? goldPrize : diamondPrize);

        // The direct DetermineState call below draws the current state without waiting for the
        // first update.
        YJTopicManager.Instance.Subscribe("onachievementupdated", DetermineState);
        DetermineState(null);
    }

    void DetermineState(object obj)
    {
        // Only a stored value of exactly 1 counts as unlocked; a locked row hides its name behind
        // "???".
        bool unlocked = (int)DataStore.Instance.Achievements[Key] == 1;

        bg.color = unlocked ? Active : Disable;

        locked.gameObject.SetActive(!unlocked);
        finished.gameObject.SetActive(unlocked);
        achiName.text = unlocked ? YJDataManager.Instance.GetString("achievements", Key, "name") : "???";
    }
}
