/*
 * Builds the building panel on its first Show. It loads the content prefab asynchronously and
 * initializes every WonderBuild and MyWonderArea under the panel with their templates. It then
 * runs four coroutines that clone a BuildingItem row for each key in the house, warehouse,
 * specialist and conquest lists. The coroutines share one countdown of all nineteen keys, and the
 * one that places the last row calls InitDone. InitDone removes the loading cover a frame later
 * and publishes that the panel is open.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuildingPanel : MonoBehaviour
{
    public static BuildingPanel Instance;

    Transform loading;
    Transform content;
    Transform houseTr;
    Transform warehouseTr;
    Transform specialistTr;
    Transform conquestTr;

    Transform tr;
    Transform buildingItemTemplate;
    Transform bonusLabelTemplate;
    Transform bonusTemplate;



    List<string> houses = new List<string>() { "tent", "whut", "cottage", "house", "mansion" };
    List<string> warehouses = new List<string>() { "barn", "stonestock", "woodstock", "graveyard" };
    List<string> specialist = new List<string>() { "tannery", "smithy", "apothecary", "temple", "mill" };
    List<string> conquest = new List<string>() { "barrack", "range", "dragonfield", "heaven", "fortification" };

    private bool contentSpawned = false;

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

        // Shared by the four coroutines, so InitDone runs once, after the last row of any list.
        totalItemCount = houses.Count + warehouses.Count + specialist.Count + conquest.Count;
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
        // Set before the async load so a second Show does not spawn the content again.
        contentSpawned = true;

        ToggleLoading(true);
        content.gameObject.SetActive(false);

        YJUIManager.Instance.CreateUIAsync("UI/Panels/BuildingContent.prefab", content, (go, o) => {
            go.name = "BuildingContent";

            houseTr = go.transform.Find("House");
            warehouseTr = go.transform.Find("Warehouse");
            specialistTr = go.transform.Find("Specialist");
            conquestTr = go.transform.Find("Conquest");
            buildingItemTemplate = go.transform.Find("Template/building_item");

            bonusLabelTemplate = go.transform.Find("Template/bonus_label");
            bonusTemplate = go.transform.Find("Template/bonus");

            // The true argument includes inactive children, so wonder areas on hidden tabs are set
            // up too.
            var builds = GetComponentsInChildren<WonderBuild>(true);
            for (int i = 0; i < builds.Length; i++) {
                builds[i].Init(bonusTemplate);
            }

            var areas = GetComponentsInChildren<MyWonderArea>(true);
            for (int i = 0; i < areas.Length; i++) {
                areas[i].Init(bonusLabelTemplate);
            }

            
            SpawnHouse();
            SpawnWarehouse();
            SpawnSpecialist();
            SpawnConquest();
        }, null);
    }

    void SpawnHouse()
    {
        StartCoroutine(SpawnItems(houses, houseTr));
    }

    void SpawnWarehouse()
    {
        StartCoroutine(SpawnItems(warehouses, warehouseTr));
    }

    void SpawnSpecialist()
    {
        StartCoroutine(SpawnItems(specialist, specialistTr));
    }

    void SpawnConquest()
    {
        StartCoroutine(SpawnItems(conquest, conquestTr));
    }

    IEnumerator SpawnItems(List<string> items, Transform itemTrs) {
        for (int i = 0; i < items.Count; i++) {
            Transform item = Instantiate(buildingItemTemplate);
            item.name = items[i];
            item.SetParent(itemTrs);
            item.localPosition = Vector3.zero;
            item.localScale = buildingItemTemplate.localScale;

            // Init runs after SetParent, so the row is already under its section when its first
            // DetermineState may hide it.
            item.gameObject.AddComponent<BuildingItem>().Init(items[i]);

            if (items[i] == "tent") {
                tent = item;
            }

            totalItemCount--;
            if (totalItemCount == 0) {
                InitDone();
            }

            // Yields after indices 0, 5 and 10, so each list places one row in the first frame and
            // up to five per frame after that.
            if (i % 5 == 0) {
                yield return null;
            }
        }
    }

    void InitDone()
    {
        YJScheduleManager.Instance.RunAfterFrame(1, o2 =>
        {
            ToggleLoading(false);
            YJTopicManager.Instance.Publish("onbuildingpanelopened", null);
        }, null);
    }

    void ToggleLoading(bool show)
    {
        loading.gameObject.SetActive(show);
    }

    void ToggleContent(bool show)
    {
        content.gameObject.SetActive(show);
    }

    Transform tent;
    /// <summary>
    /// Returns null until the tent row has been spawned.
    /// </summary>
    public Transform GetTent()
    {
        return Instance.tent;
    }

}
