/*
 * Runs the world ranking panel as a singleton set in Awake. Show loads the RankContent prefab
 * once, then two coroutines build ten development rows and ten trophy rows from templates. When
 * the shared countdown of remaining rows reaches zero, GetData checks connectivity and whether a
 * king name exists before asking ClansNetwork for ranks. Network callbacks switch between the
 * no-network, first-time and rank views and hide the loading overlay. Sibling components call back
 * into Instance; for example, TrophiesRank reads worldTrophyRankItems and calls Refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : MonoBehaviour {
    #region Common ==================================================
    public static RankPanel Instance;

    private Transform loading;
    private Transform content;

    private Transform tr;
    private Transform noNetworkTr;
    private Transform firstTimeTr;
    private Transform rankTr;

    private RankFirstTime firstTime;

    private DevelopmentRank developmentRank;
    private TrophiesRank trophiesRank;

    private Transform developmentRankTr;
    private Transform trophyRankTr;

    private Transform developmentItemTemplate;
    private Transform worldTrophyItemTemplate;

    public List<DevelopmentRankItem> developmentRankItems;
    public DevelopmentRankItem myDevelopmentRankItem;

    /// <summary>
    /// Filled by SpawnTrophies. TrophiesRank pages through these rows, so its page size in
    /// SwitchPage is this list's count.
    /// </summary>
    public List<WorldTrophyRankItem> worldTrophyRankItems;
    public WorldTrophyRankItem myWorldTrophyRankItem;

    private Button retry;

    /// <summary>
    /// Counts the rows still to be created across both coroutines. Start sets it to 20, and each
    /// row decrements it, so InitDone runs once, after the last row of whichever coroutine finishes
    /// second.
    /// </summary>
    private int totalItemCount;
    private int developmentItems = 10;
    private int trophyItems = 10;

    void Awake() {
        Instance = this;
    }

    void Start() {
        tr = transform;
        content = tr.Find("Content");
        loading = tr.Find("Loading");
        totalItemCount = developmentItems + trophyItems;
    }

    /// <summary>
    /// Does nothing until Awake has set Instance. Otherwise it spawns the content on first use and
    /// shows it.
    /// </summary>
    public static void Show() {
        if (Instance == null) {
            return;
        }
        Instance.SpawnContent();
        Instance.ToggleContent(true);
    }

    public static void Hide() {
        if (Instance == null) {
            return;
        }
        Instance.ToggleContent(false);
    }

    /// <summary>
    /// The flag is set before the asynchronous load starts, so a second Show while the prefab is
    /// still loading does not request it again.
    /// </summary>
    private bool contentSpawned;
    private void SpawnContent() {
        if (contentSpawned) {
            return;
        }

        contentSpawned = true;
        ToggleLoading(true);
        // Everything below runs in the load callback, so the cached transforms and rank components
        // exist only after it fires. The coroutines started at its end rely on rankTr and the
        // templates found here.
        YJUIManager.Instance.CreateUIAsync("UI/Panels/RankContent.prefab", content, (o, o1) => {
            o.name = "RankContent";

            noNetworkTr = o.transform.Find("NoNetwork");
            firstTimeTr = o.transform.Find("FirstTime");
            firstTime = firstTimeTr.gameObject.AddComponent<RankFirstTime>();
            rankTr = o.transform.Find("Rank");

            developmentRankTr = rankTr.Find("Development/RankItems");
            trophyRankTr = rankTr.Find("Trophy/RankItems");

            developmentRank = rankTr.Find("Development").gameObject.AddComponent<DevelopmentRank>();
            trophiesRank = rankTr.Find("Trophy").gameObject.AddComponent<TrophiesRank>();

            developmentItemTemplate = o.transform.Find("Template/development_item");
            worldTrophyItemTemplate = o.transform.Find("Template/trophies_item");
            retry = o.transform.Find("NoNetwork/Retry").GetComponent<Button>();
            retry.onClick.AddListener(Retry);

            // Each child component caches its own widgets in Init, which must come before any
            // Apply made after data arrives.
            firstTime.Init();
            developmentRank.Init();
            trophiesRank.Init();

            StartCoroutine(SpawnDevelopments());
            StartCoroutine(SpawnTrophies());
        }, null);
    }

    /// <summary>
    /// Reruns the full connectivity and first-time check rather than calling the server directly.
    /// </summary>
    private void Retry() {
        GetData();
    }

    private IEnumerator SpawnDevelopments() {
        myDevelopmentRankItem = rankTr.Find("Development/my_development").gameObject.AddComponent<DevelopmentRankItem>();
        myDevelopmentRankItem.Init();
        developmentRankItems = new List<DevelopmentRankItem>();
        for (var i = 0; i < developmentItems; i++) {
            var item = Instantiate(developmentItemTemplate);
            item.SetParent(developmentRankTr);
            item.localPosition = Vector3.zero;
            item.localScale = developmentItemTemplate.localScale;

            var dev = item.gameObject.AddComponent<DevelopmentRankItem>();
            dev.Init();
            developmentRankItems.Add(dev);
            totalItemCount--;
            if (totalItemCount == 0) {
                InitDone();
            }
            // Yields at i of 0 and 5, so the ten rows are spread over frames: one row, then five,
            // then four.
            if (i % 5 == 0) {
                yield return null;
            }
        }
    }

    private IEnumerator SpawnTrophies() {
        myWorldTrophyRankItem = rankTr.Find("Trophy/my_trophies").gameObject.AddComponent<WorldTrophyRankItem>();
        myWorldTrophyRankItem.Init();
        worldTrophyRankItems = new List<WorldTrophyRankItem>();
        for (var i = 0; i < trophyItems; i++) {
            var item = Instantiate(worldTrophyItemTemplate);
            item.SetParent(trophyRankTr);
            item.localPosition = Vector3.zero;
            item.localScale = worldTrophyItemTemplate.localScale;

            var trophy = item.gameObject.AddComponent<WorldTrophyRankItem>();
            trophy.Init();
            worldTrophyRankItems.Add(trophy);
            totalItemCount--;
            if (totalItemCount == 0) {
                InitDone();
            }
            if (i % 5 == 0) {
                yield return null;
            }
        }
    }

    private void InitDone() {
        GetData();
    }

    private void GetData() {
        ToggleLoading(true);
        // The checks short-circuit. With no network, IsFirstTime is not reached and the no-network
        // view stays visible. Otherwise IsFirstTime hides every view again and shows the
        // first-time view when KingName is empty. Neither case contacts the server, and the
        // loading overlay is hidden one frame later.
        if (CheckNetwork() == false || IsFirstTime() == true) {
            YJScheduleManager.Instance.RunAfterFrame(1, o2 => {
                ToggleLoading(false);
            }, null);
            return;
        }
        LoadRankFromServer();
    }

    private bool IsFirstTime() {
        HideAll();
        var firstTime = string.IsNullOrEmpty(DataStore.Instance.KingName);
        firstTimeTr.gameObject.SetActive(firstTime);
        return firstTime;
    }

    private bool CheckNetwork() {
        HideAll();
        var networkOk = Application.internetReachability != NetworkReachability.NotReachable;
        noNetworkTr.gameObject.SetActive(!networkOk);
        return networkOk;
    }

    private void HideAll() {
        noNetworkTr.gameObject.SetActive(false);
        firstTimeTr.gameObject.SetActive(false);
        rankTr.gameObject.SetActive(false);
    }

    private void ToggleLoading(bool show) {
        loading.gameObject.SetActive(show);
    }

    private void ToggleContent(bool show) {
        content.gameObject.SetActive(show);
    }

    #endregion ======================================================

    #region First Time =============================================

    public static void SetKingName(string kingName) {
        if (Instance == null) {
            return;
        }
        Instance.SetKingNameAtServer(kingName);
    }

    private void SetKingNameAtServer(string kingName) {
        ClansNetwork.SetKingName(kingName, OnSetKingNameReturn);
    }

    /// <summary>
    /// These are result codes from ClansNetwork.SetKingName. Code 2 lets the first-time view report
    /// a duplicate name, 1 shows the no-network view, and 0 goes on to load ranks; any other code
    /// changes nothing here.
    /// </summary>
    private void OnSetKingNameReturn(int code, string kingName) {
        if (code == 2) {
            firstTime.OnDuplication();
            ToggleLoading(false);
        } else if (code == 1) {
            HideAll();
            noNetworkTr.gameObject.SetActive(true);
            ToggleLoading(false);
        } else if (code == 0) {
            LoadRankFromServer();
        }
    }
    #endregion ======================================================

    #region get rank from server ===================================
    private void LoadRankFromServer() {
        ToggleLoading(true);
        HideAll();
        ClansNetwork.LoadRank(OnLoadRankReturn);
    }

    /// <summary>
    /// A failed call or null data shows the no-network view. On success both rank sections are
    /// filled before the rank view is revealed.
    /// </summary>
    private void OnLoadRankReturn(bool success, WorldRankData data) {
        if (success == false || data == null) {
            noNetworkTr.gameObject.SetActive(true);
            ToggleLoading(false);
            return;
        }
        developmentRank.Apply(data);
        trophiesRank.Apply(data);
        rankTr.gameObject.SetActive(true);
        ToggleLoading(false);
    }

    #endregion ======================================================

    /// <summary>
    /// Called by TrophiesRank's refresh button. Unlike Retry, it skips the network and first-time
    /// checks.
    /// </summary>
    public void Refresh() {
        ToggleLoading(true);
        LoadRankFromServer();
    }
}
