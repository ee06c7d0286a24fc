/*
 * Shows the deity panel and loads its content prefab asynchronously the first time it opens. Show
 * calls SpawnContent, which turns on a loading overlay and requests the prefab under Content. The
 * load callback caches the list parent and item template, then a coroutine initialises the panel's
 * child components one type per frame and clones one item per upgraded key. After the last clone,
 * InitDone waits a frame, hides the overlay and publishes "ondeitypanelopened". Later Show calls
 * skip loading and only re-enable Content.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeityPanel : MonoBehaviour
{
    public static DeityPanel Instance;

    private Transform loading;
    private Transform content;
    private Transform tr;
    private Transform upgradedTr;
    private Transform upgradedItemTemplate;

    /// <summary>
    /// Set before the async request, so repeated Show calls never load the prefab twice.
    /// </summary>
    private bool contentSpawned;
    /// <summary>
    /// Counts down as upgraded items are cloned, and reaching zero triggers InitDone. Start sets it
    /// from the list size, which is 12 here.
    /// </summary>
    private int totalItemCount;

    private List<string> upgraded = new List<string>()
    {
        "riddle",
        "throne",
        "lament",
        "blessing",
        "waste",
        "stay",
        "book",
        "feast",
        "secrets",
        "lure",
        "companion",
        "comfort",
    };

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        tr = transform;
        content = tr.Find("Content");
        loading = tr.Find("Loading");
        totalItemCount = upgraded.Count;
    }

    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }
        // SpawnContent deactivates Content, so this call must come after it for Content to end up
        // visible.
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

    private void SpawnContent()
    {
        if (contentSpawned)
        {
            return;
        }
        contentSpawned = true;

        ToggleLoading(true);
        content.gameObject.SetActive(false);

        YJUIManager.Instance.CreateUIAsync("UI/Panels/DeityContent.prefab", content, delegate(GameObject o, object o1)
        {
            o.name = "DeityContent";
            upgradedTr = o.transform.Find("Upgraded/Upgraded/Content");
            upgradedItemTemplate = o.transform.Find("Template/upgraded_item");

            SpawnUpgraded();
        });
    }

    private void SpawnUpgraded()
    {
        StartCoroutine(SpawnItems(upgraded, upgradedTr));
    }

    private IEnumerator SpawnItems(List<string> items, Transform itemTr)
    {
        // Components are collected once here, including inactive ones, and each type is then
        // initialised in its own frame.
        var deityTypePanels = GetComponentsInChildren<DeityTypePanel>(true);
        var upgradeItems = GetComponentsInChildren<UpgradeItem>(true);
        var buildingItems = GetComponentsInChildren<BuildingItem>(true);
        var iconoclasms = GetComponentsInChildren<Iconoclasm>(true);

        for (var j = 0; j < deityTypePanels.Length; j++)
        {
            deityTypePanels[j].Init();
        }
        yield return null;

        for (var j = 0; j < upgradeItems.Length; j++)
        {
            upgradeItems[j].Init(string.Empty, false);
        }
        yield return null;

        for (var j = 0; j < buildingItems.Length; j++)
        {
            buildingItems[j].Init(string.Empty);
        }
        yield return null;

        for (var j = 0; j < iconoclasms.Length; j++)
        {
            iconoclasms[j].Init(string.Empty);
        }
        yield return null;

        for (var i = 0; i < items.Count; i++)
        {
            var item = Instantiate(upgradedItemTemplate);
            item.name = items[i];
            item.SetParent(itemTr);
            item.localPosition = Vector3.zero;
            item.localScale = upgradedItemTemplate.localScale;
            item.gameObject.AddComponent<UpgradedItem>().Init(items[i]);

            // With 12 keys the counter reaches zero on the last clone, at i = 11.
            totalItemCount--;
            if (totalItemCount == 0)
            {
                InitDone();
            }

            // Yields after the clones at i = 0, 5 and 10, so the 12 items are spread over four
            // frames.
            if (i%5 == 0)
            {
                yield return null;
            }
        }
        yield return null;
    }

    private void InitDone()
    {
        // The overlay stays up for one more frame after the last clone, and subscribers to
        // "ondeitypanelopened" are notified in that same delayed callback.
        YJScheduleManager.Instance.RunAfterFrame(1, delegate(object o2)
        {
            ToggleLoading(false);
            YJTopicManager.Instance.Publish("ondeitypanelopened", null);
        });
    }

    private void ToggleLoading(bool show)
    {
        loading.gameObject.SetActive(show);
    }

    private void ToggleContent(bool show)
    {
        content.gameObject.SetActive(show);
    }
}
