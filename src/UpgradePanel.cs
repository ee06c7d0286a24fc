/*
 * Builds the upgrade panel lazily. The first Show loads the content prefab asynchronously. Two
 * coroutines then clone templates into the "Upgrade" and "Upgraded" lists and attach UpgradeItem
 * or UpgradedItem to each clone with its key. Both coroutines share a counter that detects the
 * last item spawned, and one frame later the loading indicator is hidden and
 * "onupgradepanelopened" is published. Later Show and Hide calls only toggle the content.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradePanel : MonoBehaviour
{
    public static UpgradePanel Instance;

    Transform loading;
    Transform content;
    Transform upgradeTr;
    Transform upgradedTr;
    Transform upgradeItemTemplate;
    Transform upgradedItemTemplate;

    Transform tr;

    /// <summary>
    /// Each entry is an upgrade key that UpgradeItem uses to read its config row.
    /// </summary>
    List<string> upgrades = new List<string>
    {
        "skinning",
        "harvesting",
        "prospecting",
        "masonry",
        "domestication",
        "butchering",
        "gardening",
        "extraction",
        "construction",
        "corprotation",
        "wheel",
        "range",
        "tenements",
        "weaponry",
        "civilservice",
        "shelling",
        "bucking",
        "dispensary",
        "magnificence",
        "selectivebreeding",
        "knife",
        "dazzling",
        "bait",
        "entertainment",
        "barnfull",
        "train",
        "administration",
        "crazyclick",
        "rich",
        "fertilisers",
        "angle",
        "skillful",
        "kingminer",
        "miraculous",
        "writing",
        "guilds",
        "palisade",
        "codeoflaws",
        "wealthy",
        "irrigation",
        "shield",
        "assaulter",
        "feudalism",
        "granaries",
        "flensing",
        "pharmacy",
        "macerating",
        "barnoverflow",
        "architecture",
        "ploughshares",
        "slums",
        "unbeatable",
        "aesthetics",
        "serfs",
        "nationalism",
        "knifeexpert",
        "minerexpert",
        "woodexpert"
    };
    /// <summary>
    /// Keys for the completed-upgrades list: the same 58 keys plus "standard", "trade", "deity" and
    /// "clans", which are not offered for purchase in this panel.
    /// </summary>
    List<string> upgraded = new List<string>
    {
        "skinning",
        "harvesting",
        "prospecting",
        "masonry",
        "domestication",
        "butchering",
        "gardening",
        "extraction",
        "construction",
        "corprotation",
        "wheel",
        "range",
        "tenements",
        "weaponry",
        "civilservice",
        "shelling",
        "bucking",
        "dispensary",
        "magnificence",
        "selectivebreeding",
        "knife",
        "dazzling",
        "bait",
        "entertainment",
        "barnfull",
        "train",
        "administration",
        "crazyclick",
        "rich",
        "fertilisers",
        "angle",
        "skillful",
        "kingminer",
        "miraculous",
        "writing",
        "guilds",
        "palisade",
        "codeoflaws",
        "wealthy",
        "irrigation",
        "shield",
        "assaulter",
        "feudalism",
        "granaries",
        "flensing",
        "pharmacy",
        "macerating",
        "barnoverflow",
        "architecture",
        "ploughshares",
        "slums",
        "unbeatable",
        "aesthetics",
        "serfs",
        "nationalism",
        "knifeexpert",
        "minerexpert",
        "woodexpert",
        "standard",
        "trade",
        "deity",
        "clans"

    };

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        tr = transform;
        content = tr.Find("Content");
        loading = tr.Find("Loading");

        // Both lists are counted once, 58 + 62 = 120 items. Each spawned item decrements this
        // count until the last one triggers InitDone.
        totalItemCount = upgrades.Count + upgraded.Count;
    }

    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }

        // Spawning happens only on the first Show; ToggleContent then makes the content visible.
        Instance.SpawnContent();

        Instance.ToggleContent(true);
    }

    public static void Hide()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.ToggleContent(false);
    }

    bool contentSpawned = false;

    void SpawnContent()
    {
        // The flag is set before the async load finishes, so a second Show during loading does not
        // start another load.
        if (contentSpawned)
        {
            return;
        }

        contentSpawned = true;

        ToggleLoading(true);

        content.gameObject.SetActive(false);

        // The callback receives the created object. The list and template transforms are looked up
        // here, before the item coroutines use them.
        YJUIManager.Instance.CreateUIAsync("UI/Panels/UpgradeContent.prefab", content, (o, o1) =>
        {
            o.name = "UpgradeContent";

            upgradeTr = o.transform.Find("Upgrade/Content");
            upgradedTr = o.transform.Find("Upgraded/Content");
            upgradeItemTemplate = o.transform.Find("Template/upgrade_item");
            upgradedItemTemplate = o.transform.Find("Template/upgraded_item");

            // The two coroutines interleave frame by frame, so either list may finish first.
            SpawnUpgrade();
            SpawnUpgraded();
        });
    }

    void SpawnUpgraded()
    {
        StartCoroutine(SpawnItems(upgraded, upgradedTr, false));
    }

    void SpawnUpgrade()
    {
        StartCoroutine(SpawnItems(upgrades, upgradeTr, true));
    }

    int totalItemCount;

    /// <summary>
    /// Each clone is reset to a zero local position and the template's scale after reparenting.
    /// Yielding at i = 0, 5, 10, ... spawns one item in the first frame and about five per frame
    /// after that.
    /// </summary>
    IEnumerator SpawnItems(List<string> items, Transform itemTr, bool isUpgradeItem)
    {
        for (int i = 0; i < items.Count; i++)
        {
            var template = isUpgradeItem ? upgradeItemTemplate : upgradedItemTemplate;

            var item = Instantiate(template);
            item.name = items[i];
            item.SetParent(itemTr);
            item.localPosition = Vector3.zero;
            item.localScale = template.localScale;

            if (isUpgradeItem)
            {
                // Init runs on the new component at once, so each item sets its own visibility
                // while spawning.
                item.gameObject.AddComponent<UpgradeItem>().Init(items[i]);
            }
            else
            {
                item.gameObject.AddComponent<UpgradedItem>().Init(items[i]);
            }

            totalItemCount--;
            // Because the counter is shared, only the coroutine that spawns the final item of both
            // lists calls InitDone.
            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }
    }

    void InitDone()
    {
        // Hiding the loading indicator and publishing the opened topic both happen one frame after
        // the last item is spawned.
        YJScheduleManager.Instance.RunAfterFrame(1, (o2) =>
        {
            ToggleLoading(false);

            YJTopicManager.Instance.Publish("onupgradepanelopened");
        });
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
