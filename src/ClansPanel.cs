/*
 * Drives the clans screen: on the first Show it loads a content prefab asynchronously, fills its
 * containers with fixed numbers of row items over several frames, then attaches the three view
 * controllers and requests clan data. Row items and sub-views call back through static wrappers
 * that route to the single Instance and do nothing when it is null. Server calls go through
 * ClansNetwork. The clan-info, join and create reply handlers hide all three views and then show
 * one of no-network, creation or my-clan, and turn the loading overlay off. Data is requested only
 * when the clans upgrade level is above zero, and only once per successful load unless Retry or
 * RefreshClanList forces a reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClansPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Every static entry point below routes through it and returns silently while it
    /// is null.
    /// </summary>
    public static ClansPanel Instance;

    private Transform loading;
    private Transform content;

    private Transform tr;

    private Transform noNetworkTr;
    private Transform creationTr;
    private Transform myClanTr;
    private Transform randomClansTr;
    private Transform searchClanTr;
    private Transform membersTr;
    private Transform skullRankTr;
    private Transform myskullRankTr;
    private Transform trophyRankTr;
    private Transform myTrophyRankTr;

    private Transform trophyItemTemplate;
    private Transform skullItemTemplate;
    private Transform memberItemTemplate;
    private Transform joinClanItemItemTemplate;

    /// <summary>
    /// Number of row items spawned into each container. Start sums them into totalItemCount, so
    /// changing a count here also changes how many rows MyClan.Init later finds.
    /// </summary>
    private int randomClans = 5;
    private int searchClans = 1;
    private int members = 20;
    private int skullRank = 7;
    private int myskullRank = 3;
    private int trophyRank = 7;
    private int myTrophyRank = 3;
    private bool contentSpawned;

    /// <summary>
    /// Countdown of rows still to spawn across all seven coroutines. With the defaults it starts at
    /// 5+1+20+7+3+7+3 = 46, and InitDone runs when it reaches zero, whichever coroutine spawns the
    /// last row.
    /// </summary>
    private int totalItemCount;

    private NoNetwork noNetwork;
    private ClanCreation clanCreation;
    private MyClan myClan;

    /// <summary>
    /// inited is set once the view controllers exist. gettingData marks a request in flight and
    /// dataGet a completed load; together they stop GetData from requesting twice.
    /// </summary>
    private bool inited;
    private bool gettingData;
    private bool dataGet;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        tr = transform;
        content = tr.Find("Content");
        loading = tr.Find("Loading");

        // Must be set before SpawnContent's coroutines start decrementing it.
        totalItemCount = randomClans + searchClans + members + skullRank + myskullRank + trophyRank + myTrophyRank;
    }

    /// <summary>
    /// Builds the content on the first call only, shows it, and asks for data if initialization has
    /// finished. Before that point, InitDone makes the same request itself.
    /// </summary>
    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.SpawnContent();
        Instance.ToggleContent(true);

        if (Instance.inited)
        {
            Instance.GetData();
        }
    }

    public static void Hide()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.ToggleContent(false);
    }

    /// <summary>
    /// The contentSpawned guard requests the prefab once, even if Show is called again while the
    /// asynchronous load is pending. The loading overlay stays up until InitDone or a data reply
    /// hides it.
    /// </summary>
    private void SpawnContent()
    {
        if (contentSpawned)
        {
            return;
        }

        contentSpawned = true;

        ToggleLoading(true);

        // Runs once the prefab has been created under content. Every lookup below depends on the
        // prefab's child paths; a renamed child returns null from Find.
        YJUIManager.Instance.CreateUIAsync("UI/Panels/ClanContent.prefab", content, (o, o1) =>
        {
            o.name = "ClanContent";
            noNetworkTr = o.transform.Find("NoNetwork");
            creationTr = o.transform.Find("Creation");
            myClanTr = o.transform.Find("MyClan");
            randomClansTr = creationTr.Find("Join/RandomClans");
            searchClanTr = creationTr.Find("Join/SearchResult");
            membersTr = myClanTr.Find("Clan/Members/MemberContainer");
            skullRankTr = myClanTr.Find("Skulls/RankContainer");
            myskullRankTr = myClanTr.Find("Skulls/MyRankContainer");
            trophyRankTr = myClanTr.Find("Trophy/RankContainer");
            myTrophyRankTr = myClanTr.Find("Trophy/MyRankContainer");
            trophyItemTemplate = o.transform.Find("Template/trophy_item");
            skullItemTemplate = o.transform.Find("Template/skull_item");
            memberItemTemplate = o.transform.Find("Template/member_item");
            joinClanItemItemTemplate = o.transform.Find("Template/join_clan_item");

            // Passes the "clans" key, the same key InitDone and GetData read from
            // DataStore.Instance.Upgrades.
            o.transform.Find("Clans").GetComponent<UpgradeItem>().Init("clans", false);

            // The seven coroutines run interleaved and each decrements the shared totalItemCount.
            // All of them must run to completion, or the count never reaches zero and InitDone
            // never runs.
            StartCoroutine(SpawnRandomClan());
            StartCoroutine(SearchResultClan());
            StartCoroutine(SpawnMembers());
            StartCoroutine(SpawnSkullRank());
            StartCoroutine(SpawnMySkullRank());
            StartCoroutine(SpawnTrophyRank());
            StartCoroutine(SpawnMyTrophyRank());
        }, null);
    }

    /// <summary>
    /// Clones the trophy template into the player's trophy rank container, resets local position
    /// and scale after reparenting, and initializes each row. It yields when i % 5 == 0, which
    /// includes i = 0, so with 3 rows the first row appears in one frame and the other two in the
    /// next.
    /// </summary>
    private IEnumerator SpawnMyTrophyRank()
    {
        for (int i = 0; i < myTrophyRank; i++)
        {
            Transform item = Instantiate(trophyItemTemplate);
            item.SetParent(myTrophyRankTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<TrophyRankItem>().Init();

            // Shared with the other spawners. Only the row that brings the count to zero triggers
            // InitDone, so it runs once.
            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield break;
    }

    /// <summary>
    /// Same pattern for the clan trophy ranking. The 7 rows arrive in three batches: row 0, rows 1
    /// to 5, then row 6.
    /// </summary>
    private IEnumerator SpawnTrophyRank()
    {
        for (int i = 0; i < trophyRank; i++)
        {
            Transform item = Instantiate(trophyItemTemplate);
            item.SetParent(trophyRankTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<TrophyRankItem>().Init();

            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield break;
    }

    /// <summary>
    /// Skull template into the player's skull rank container. The 3 rows arrive in two batches.
    /// </summary>
    private IEnumerator SpawnMySkullRank()
    {
        for (int i = 0; i < myskullRank; i++)
        {
            Transform item = Instantiate(skullItemTemplate);
            item.SetParent(myskullRankTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<SkullRankItem>().Init();

            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Seven skull rows for the clan skull ranking, batched like the trophy ranking.
    /// </summary>
    private IEnumerator SpawnSkullRank()
    {
        for (int i = 0; i < skullRank; i++)
        {
            Transform item = Instantiate(skullItemTemplate);
            item.SetParent(skullRankTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<SkullRankItem>().Init();

            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Member rows for the clan member list. The 20 rows arrive in batches: row 0, 1 to 5, 6 to 10,
    /// 11 to 15, 16 to 19. MyClan.Init later numbers these rows by this child order.
    /// </summary>
    private IEnumerator SpawnMembers()
    {
        for (int i = 0; i < members; i++)
        {
            Transform item = Instantiate(memberItemTemplate);
            item.SetParent(membersTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<ClanMemberItem>().Init();

            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// A single join-clan row in the search-result container. It yields once, right after spawning
    /// that row.
    /// </summary>
    private IEnumerator SearchResultClan()
    {
        for (int i = 0; i < searchClans; i++)
        {
            Transform item = Instantiate(joinClanItemItemTemplate);
            item.SetParent(searchClanTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<JoinClanItem>().Init();

            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Five join-clan rows under the random clans container, spawned as row 0, then rows 1 to 4.
    /// </summary>
    private IEnumerator SpawnRandomClan()
    {
        for (int i = 0; i < randomClans; i++)
        {
            Transform item = Instantiate(joinClanItemItemTemplate);
            item.SetParent(randomClansTr);
            item.localPosition = Vector3.zero;
            item.localScale = trophyItemTemplate.localScale;

            item.gameObject.AddComponent<JoinClanItem>().Init(); 

            totalItemCount--;

            if (totalItemCount == 0)
            {
                InitDone();
            }

            if (i % 5 == 0)
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Runs only after every row exists, because MyClan.Init collects its rows with
    /// GetComponentsInChildren; attaching it earlier would find fewer rows. It then either waits
    /// for the clans upgrade or requests data.
    /// </summary>
    private void InitDone()
    {
        noNetwork = noNetworkTr.gameObject.AddComponent<NoNetwork>();
        noNetwork.Init();

        clanCreation = creationTr.gameObject.AddComponent<ClanCreation>();
        clanCreation.Init();

        myClan = myClanTr.gameObject.AddComponent<MyClan>();
        myClan.Init();

        inited = true;

        // The stored upgrade level is unboxed as int. At level 0 no request is made: loading is
        // hidden one frame later, and the panel listens for upgradecompleted instead.
        if ((int) DataStore.Instance.Upgrades["clans"] == 0)
        {
            YJScheduleManager.Instance.RunAfterFrame(1, o2 => { ToggleLoading(false); });
            YJTopicManager.Instance.Subscribe("upgradecompleted", OnUpgradeComplete);
        }
        else
        {
            GetData();
        }
    }

    /// <summary>
    /// Fires on every completed upgrade. Only once the clans level has become 1 does it fetch and
    /// stop listening, so other upgrades leave the subscription in place.
    /// </summary>
    private void OnUpgradeComplete(object obj)
    {
        if ((int)DataStore.Instance.Upgrades["clans"] == 1)
        {
            GetData();
            YJTopicManager.Instance.Unsubscribe("upgradecompleted", OnUpgradeComplete);
        }
    }

    /// <summary>
    /// Skips while clans are at level 0, while a request is in flight, or after a successful load.
    /// Retry and RefreshClanList call LoadDataFromServer directly and bypass these checks.
    /// </summary>
    private void GetData()
    {
        if ((int)DataStore.Instance.Upgrades["clans"] == 0)
        {
            return;
        }

        if (dataGet || gettingData)
        {
            return;
        }

        if (CheckNetwork())
        {
            LoadDataFromServer();
        }
    }

    /// <summary>
    /// Checks only the device's reachability setting, not the server. When unreachable, the
    /// no-network view is the only one left visible and the loading overlay is dropped.
    /// </summary>
    private bool CheckNetwork()
    {
        HideAll();

        bool networkAvailable = Application.internetReachability != NetworkReachability.NotReachable;

        noNetworkTr.gameObject.SetActive(!networkAvailable);
        if (!networkAvailable)
        {
            ToggleLoading(false);
        }

        return networkAvailable;
    }

    private void HideAll()
    {
        noNetworkTr.gameObject.SetActive(false);
        creationTr.gameObject.SetActive(false);
        myClanTr.gameObject.SetActive(false);
    }

    private void ToggleLoading(bool show)
    {
        loading.gameObject.SetActive(show);
    }

    private void ToggleContent(bool show)
    {
        content.gameObject.SetActive(show);
    }

    /// <summary>
    /// Static wrappers used by row items and sub-views. Each does nothing when no panel instance
    /// exists.
    /// </summary>
    public static void JoinClan(string id)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.JoinClanAtServer(id);
    }

    /// <summary>
    /// Retry and RefreshClanList both force a full reload, ignoring the dataGet and gettingData
    /// flags.
    /// </summary>
    public static void Retry()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.LoadDataFromServer();
    }

    public static void Search(string code)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.SearchClanAtServer(code);
    }

    public static void RefreshClanList()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.LoadDataFromServer();
    }

    public static void CreateClan(CreateClanData data)
    {
        if (Instance == null)
        {
            return;
        }

        Debug.LogWarningFormat("Creating clan {0}, {1}, {2}", data.Name, data.IsPrivate, data.Flag);

        Instance.CreateClanAtServer(data);
    }

    public static void Leave()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.LeaveClanAtServer();
    }

    public static void Private()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.PrivateAtServer();
    }

    public static void Public()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.PublicAtServer();
    }

    /// <summary>
    /// Sets gettingData before the request, so GetData calls return early until a successful
    /// OnClanInfoReturn clears it.
    /// </summary>
    private void LoadDataFromServer()
    {
        HideAll();
        gettingData = true;
        ToggleLoading(true);
        ClansNetwork.GetClanInfo(OnClanInfoReturn);
    }

    /// <summary>
    /// Also handles the leave reply. On failure only the no-network view is shown, and both flags
    /// keep their values.
    /// </summary>
    private void OnClanInfoReturn(bool success, GetClanInfoReturnData data)
    {
        HideAll();
        if (!success)
        {
            noNetworkTr.gameObject.SetActive(true);
            ToggleLoading(false);
            return;
        }

        // No clan in the reply: local membership is cleared, and the reply's clan list is offered
        // in the creation view.
        if (data.MyClan == null)
        {
            DataStore.Instance.LeaveClan();
            clanCreation.ShowRandomClans(data.ClanList);
            creationTr.gameObject.SetActive(true);
        }
        else
        {
            myClan.Apply(data.MyClan);
            myClanTr.gameObject.SetActive(true);
        }

        // dataGet stops later Show calls from reloading. Only Retry or RefreshClanList fetch again
        // after this.
        dataGet = true;
        gettingData = false;

        ToggleLoading(false);
    }

    private void CreateClanAtServer(CreateClanData data)
    {
        ToggleLoading(true);
        ClansNetwork.CreateClan(data, OnCreateClanReturn);
    }

    /// <summary>
    /// Result codes as handled here: 2 keeps the creation view and reports a duplicate, 1 switches
    /// to the no-network view, and 0 shows the new clan and charges piety.
    /// </summary>
    private void OnCreateClanReturn(int code, MyClanData clan)
    {
        if (code == 2)
        {
            clanCreation.ShowDuplicate();
            ToggleLoading(false);
            return;
        }

        if (code == 1)
        {
            HideAll();
            noNetworkTr.gameObject.SetActive(true);
            ToggleLoading(false);
            return;
        }

        if (code == 0)
        {
            HideAll();
            myClan.Apply(clan);
            myClanTr.gameObject.SetActive(true);
            ToggleLoading(false);

            // The piety change is applied locally as a delta of -90, passed as parallel lists of
            // resource names and amounts.
            DataStore.Instance.ResourceManualChanged(new List<string>{"piety"}, new List<float>{-90f});
        }
    }

    /// <summary>
    /// Both toggles share OnPrivateReturn, which hands the result to MyClan so it can update its
    /// label and re-enable its button.
    /// </summary>
    private void PrivateAtServer()
    {
        ClansNetwork.SetClanToPrivate(OnPrivateReturn);
    }

    private void PublicAtServer()
    {
        ClansNetwork.SetClanToPublic(OnPrivateReturn);
    }

    private void OnPrivateReturn(bool success, bool isPrivate)
    {
        myClan.OnPrivateReture(success, isPrivate);
    }

    private void SearchClanAtServer(string code)
    {
        ToggleLoading(true);
        ClansNetwork.SearchClans(code, OnSearchClanReturn);
    }

    /// <summary>
    /// Errors and empty results are reported in dialogs without changing the current view. A
    /// non-empty list goes to the creation view.
    /// </summary>
    private void OnSearchClanReturn(bool success, List<JoinClanItemData> clans)
    {
        if (!success)
        {
            Dialog.Instance.OpenAlert(LocalizedText.Texts["networkerror"]);
            ToggleLoading(false);
            return;
        }

        if (clans.Count == 0)
        {
            Dialog.Instance.OpenAlert(LocalizedText.Texts["noserial"]);
        }
        else
        {
            clanCreation.ShowSearchClans(clans);
        }

        ToggleLoading(false);
    }

    private void JoinClanAtServer(string id)
    {
        ToggleLoading(true);
        ClansNetwork.JoinClan(id, OnJoinClanReturn);
    }

    /// <summary>
    /// Failure switches to the no-network view, whose retry button reloads the full clan info.
    /// </summary>
    private void OnJoinClanReturn(bool success, MyClanData clan)
    {
        if (!success)
        {
            HideAll();
            noNetworkTr.gameObject.SetActive(true);
            ToggleLoading(false);
            return;
        }

        HideAll();
        myClan.Apply(clan);
        myClanTr.gameObject.SetActive(true);
        ToggleLoading(false);
    }

    private void LeaveClanAtServer()
    {
        ToggleLoading(true);
        ClansNetwork.LeaveClan(OnLeaveClanReturn);
    }

    /// <summary>
    /// Local membership is cleared only on success. The reply is then handled like a clan-info
    /// load, which shows the creation view when MyClan is null.
    /// </summary>
    private void OnLeaveClanReturn(bool success, GetClanInfoReturnData data)
    {
        if (success)
        {
            DataStore.Instance.LeaveClan();
        }

        OnClanInfoReturn(success, data);
    }
}
