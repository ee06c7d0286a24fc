/*
 * Lists every achievement in a panel that is built on first use. Show builds the content once by
 * loading the prefab asynchronously. A coroutine then clones one AchievementItem per DataStore
 * entry over several frames. A counter set in Start tells when the last row is in, and at that
 * point the loading indicator is hidden and the list is scrolled to the top.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementsPanel : MonoBehaviour
{
    public static AchievementsPanel Instance;


    Transform loading;
    Transform content;
    Transform itemContent;
    ScrollRect sr;
    Transform achievementTemplate;

    Transform tr;
    bool contentSpawned = false;

    private int totalItemCount;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        tr = this.transform;
        content = tr.Find("Content");
        loading = tr.Find("Loading");

        // Counts down in SpawnAchievements; reaching zero triggers InitDone.
        totalItemCount = DataStore.Instance.Achievements.Count;
    }

    // Made public for outside use
    public static void Show()
    {
        if (Instance == null) {
            return;
        }

        Instance.SpawnContent();
        Instance.ToggleContent(true);
    }

    public static void Hide()
    {
        if (Instance == null) {
            return;
        }

        Instance.ToggleContent(false);
    }

    void SpawnContent()
    {
        if (contentSpawned) {
            return;
        }
        // Set before the async load, so repeated Show calls while the prefab is still loading do
        // not build a second copy.
        contentSpawned = true;

        ToggleLoading(true);

        YJUIManager.Instance.CreateUIAsync("UI/Panels/AchievementContent.prefab", content, (o, o1) =>
        {
            o.name = "AchievementContent";

            sr = o.transform.Find("AchievementContent").GetComponent<ScrollRect>();
            itemContent = o.transform.Find("AchievementContent/Content");
            achievementTemplate = o.transform.Find("AchievementContent/Template/achievement_item");
            StartCoroutine(SpawnAchievements());
        }, null);
    }

    IEnumerator SpawnAchievements()
    {
        int index = 0;
        foreach(var achievement in DataStore.Instance.Achievements)
        {
            Transform item = Instantiate(achievementTemplate);
            item.name = achievement.Key;
            item.SetParent(itemContent);
            item.localPosition = Vector3.zero;
            item.localScale = achievementTemplate.localScale;

            item.gameObject.AddComponent<AchievementItem>().Init(achievement.Key);

            totalItemCount--;
            if (totalItemCount == 0) {
                InitDone();
            }

            // Yields after indices 5, 10 and so on, so the first frame spawns six rows and later
            // frames five each.
            if (index > 0 && index % 5 == 0) {
                yield return null;
            }
            index++;
        }
    }

    void InitDone()
    {
        YJScheduleManager.Instance.RunAfterFrame(1, o2 =>
        {
            ToggleLoading(false);
        }, null);
        // A value of 1 puts the ScrollRect at its top; the loading cover is removed one frame
        // later.
        sr.verticalNormalizedPosition = 1f;
    }

    void ToggleLoading(bool show)
    {
        loading.gameObject.SetActive(show);
    }

    void ToggleContent(bool show)
    {
        content.gameObject.SetActive(show);
    }


}
