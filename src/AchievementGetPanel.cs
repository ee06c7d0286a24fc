/*
 * Pops up a notice for one unlocked achievement. The static Show forwards a key to the single
 * scene instance, which fills the name and reward from the achievements table, reveals the content
 * child and writes a localized line to the game log. The confirm button hides it again.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementGetPanel : MonoBehaviour
{
    public static AchievementGetPanel Instance;

    Transform tr;
    Transform content;

    Text achiName;
    Text reward;

    Image rewardImage;
    Button confirm;


    void Awake()
    {
        // Show relies on this static reference, so calls made before Awake runs are ignored.
        Instance = this;
        tr = this.transform;
        content = tr.Find("Content");

        achiName = content.Find("Container/Name").GetComponent<Text>();
        reward = content.Find("Container/DiamondText").GetComponent<Text>();

        rewardImage = content.Find("Container/Diamond").GetComponent<Image>();

        confirm = content.Find("Container/Iknow").GetComponent<Button>();
        confirm.onClick.AddListener(Hide);
    }

    /// <summary>
    /// Only the content child is hidden, so the component stays active and can be shown again.
    /// </summary>
    void Hide()
    {
        content.gameObject.SetActive(false);
    }

    // Made public for outside use
    public static void Show(string key)
    {
        if (Instance == null) {
            return;
        }

        Instance.ShowAchievement(key);
    }

    void ShowAchievement(string key)
    {
        string name = YJDataManager.Instance.GetString("achievements", key, "name");
        achiName.text = name;

        int diamondPrize = YJDataManager.Instance.GetInt("achievements", key, "diamond");
        int goldPrize = YJDataManager.Instance.GetInt("achievements", key, "gold");

        // Gold wins when it is above zero; otherwise the diamond amount is shown. For example,
        // gold 0 and diamond 5 gives the diamond sprite and "+5".
        rewardImage.sprite = Sprites.GetResourcesSprite(goldPrize > 0 ? "gold" : "diamond");

        reward.text = String.Format("+{0}", goldPrize > 0 ? goldPrize : diamondPrize);

        content.gameObject.SetActive(true);

        // Show the achievement info in the log area
        GameMaster.GameLog(String.Format(LocalizedText.Texts["achievementget"], name));
    }
}
