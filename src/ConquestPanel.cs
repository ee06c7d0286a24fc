/*
 * Builds the conquest screen the first time Show is called, and afterwards only toggles its
 * visibility. SpawnContent loads a content prefab asynchronously under Content, initializes its
 * fixed sections, and starts two coroutines that clone soldier and upgrade items from templates.
 * Both coroutines count down a shared total, and whichever clone brings it to zero calls InitDone.
 * InitDone hides the loading view a frame later and publishes onconquestpanelopened. Show and Hide
 * do nothing until Awake has set Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConquestPanel : MonoBehaviour {
    public static ConquestPanel Instance;

    private Transform           loading;
    private Transform           content;
    private Transform           soldierTr;
    private Transform           soldierUpgradesTr;

    private Transform           tr;
    /// <summary>
    /// Ids passed to SoldierItem.Init; each id also becomes its clone's name.
    /// </summary>
    private List<string>        soldiers = new List<string>{ "melee", "range", "fly", "angle" };
    /// <summary>
    /// Tiers 2 to 9 for each of the four soldier ids, 32 entries in all.
    /// </summary>
    private List<string>        soldierUpgrades = new List<string>{ "melee2", "melee3", "melee4", "melee5", "melee6", "melee7", "melee8", "melee9",
                                                                    "range2", "range3", "range4", "range5", "range6", "range7", "range8", "range9",
                                                                    "fly2", "fly3", "fly4", "fly5", "fly6", "fly7", "fly8", "fly9",
                                                                    "angle2", "angle3", "angle4", "angle5", "angle6", "angle7", "angle8", "angle9"}; 

    private Transform           soldierItemTemplate;
    private Transform           soldierUpgradeItemTemplate;

    /// <summary>
    /// Guards SpawnContent so the prefab is requested at most once per panel.
    /// </summary>
    private bool                contentSpawned = false;
    /// <summary>
    /// Counts clones still to create: it is set to 4 + 32 = 36 in Start and reaches 0 at the last
    /// clone of whichever coroutine finishes later.
    /// </summary>
    private int                 totalItemCount = 0;

	private void Awake () {
        Instance    = this;
    }
    
    void Start () {
        tr			= transform;
        content     = tr.Find ("Content");
        loading     = tr.Find ("Loading");

        // Show relies on Start having set content and loading first.
        totalItemCount = soldiers.Count + soldierUpgrades.Count;
    }

    
    public static void Show() {
        if (Instance == null) { return; }
        Instance.SpawnContent ();
        Instance.ToggleContent (true);
    }
    
    public static void Hide() {
        if (Instance == null) { return; }
        Instance.ToggleContent (false);
    }

    private void SpawnContent() {
        if(contentSpawned) { return; }
        contentSpawned = true;
        
        // The loading view stays visible until InitDone hides it.
        ToggleLoading (true);
        content.gameObject.SetActive (false);
        // The callback runs when the load completes, and the fields it sets stay null until then.
        // The coroutines start last because they read the templates and parents found just before.
        YJUIManager.Instance.CreateUIAsync ("UI/Panels/ConquestContent.prefab", content, delegate(GameObject o, object o1) {
            o.name = "ConquestContent";
            soldierTr = o.transform.Find ("Conquest/Soldiers");
            soldierUpgradesTr = o.transform.Find ("Upgrade");
            soldierItemTemplate = o.transform.Find ("Template/soldier_item");
            soldierUpgradeItemTemplate = o.transform.Find ("Template/soldier_upgrade_item");
            // ConquestArea, ConquestTab and HornButton subscribe to their topics only inside these
            // Init calls.
            o.transform.Find("Standard").GetComponent<UpgradeItem>().Init ("standard", false);
            o.transform.Find("Tabs").GetComponent<ConquestTab>().Init ();
            o.transform.Find("Conquest/ConquestArea").GetComponent<ConquestArea>().Init ();
            o.transform.Find ("Conquest/Horn").GetComponent<HornButton> ().Init ();
            StartCoroutine (SpawnSoldiers ());
            StartCoroutine (SpawnSoldierUpgrades ());
        }, null);
    }

    private IEnumerator SpawnSoldiers() {
        for(int i = 0; i < soldiers.Count; i++) {
            // SetParent keeps world position by default, so local position and scale are reset to
            // the template's values afterwards.
            Transform item = Object.Instantiate<Transform> (soldierItemTemplate);
            item.name = soldiers [i];
            item.SetParent (soldierTr);
            item.localPosition = Vector3.zero;
            item.localScale = soldierItemTemplate.localScale;
            item.gameObject.AddComponent<SoldierItem> ().Init (soldiers[i]);
            totalItemCount--;
            if (totalItemCount == 0) {
                InitDone ();
            }
            // Yields after i = 0, 5, 10 and so on to spread the work over frames: the 4 soldiers
            // yield once, and the 32 upgrades yield seven times.
            if (i % 5 == 0) {
                yield return null;
            }
        }
    }

    private IEnumerator SpawnSoldierUpgrades() {
        for(int i = 0; i < soldierUpgrades.Count; i++) {
            Transform item = Object.Instantiate<Transform> (soldierUpgradeItemTemplate);
            item.name = soldierUpgrades [i];
            item.SetParent (soldierUpgradesTr);
            item.localPosition = Vector3.zero;
            item.localScale = soldierUpgradeItemTemplate.localScale;
            item.gameObject.AddComponent<UpgradeItem> ().Init (soldierUpgrades [i], true);
            totalItemCount--;
            if (totalItemCount == 0) {
                InitDone ();
            }
            if (i % 5 == 0) {
                yield return null;
            }
        }
    }

    private void InitDone() {
        // Waits one frame before hiding the loading view and announcing the opened panel.
        YJScheduleManager.Instance.RunAfterFrame (1, delegate(object o2) {
            ToggleLoading (false);
            YJTopicManager.Instance.Publish ("onconquestpanelopened");
        });
    }
    
    private void ToggleLoading(bool show) {
        loading.gameObject.SetActive (show);
    }
    
    private void ToggleContent(bool show) {
        content.gameObject.SetActive (show);
    }

}
