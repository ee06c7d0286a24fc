/*
 * Builds the trade screen the first time it is shown. Show loads the trade content prefab
 * asynchronously under the Content node and initializes its areas and fixed items. A coroutine
 * then clones one shop entry for each trade table row whose show column is 1. A loading indicator
 * stays up until the last entry exists; one frame later it is hidden and ontradepanelopened is
 * published. Later Show calls only toggle the content.
 */
using UnityEngine;

public class TradePanel : MonoBehaviour {

	private const string tradeTable = "trade";

	/// <summary>
	/// Assigned in Awake; Show and Hide return without doing anything while it is null.
	/// </summary>
	public static TradePanel Instance;

	private Transform loading;
	private Transform content;
	private Transform tradeTr;

	private Transform tr;
	private Transform shopTradeItemTemplate;

	/// <summary>
	/// Set before the asynchronous request starts, so a second Show during loading does not request
	/// the prefab again.
	/// </summary>
	private bool contentSpawned;

	/// <summary>
	/// Entries still to spawn; the entry that brings it to zero triggers InitDone.
	/// </summary>
	private int totalItemCount;

	private void Awake() {
		Instance = this;
	}

	private void Start() {
		tr = transform;
		content = tr.Find("Content");
		loading = tr.Find("Loading");
	}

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

	private void SpawnContent() {
		if (contentSpawned) {
			return;
		}
		contentSpawned = true;

		ToggleLoading(true);

		content.gameObject.SetActive(false);
		YJUIManager.Instance.CreateUIAsync("UI/Panels/TradeContent.prefab", content, (o, o1) => {
			o.name = "TradeContent";

			shopTradeItemTemplate = o.transform.Find("Template/shop_trade");

			var contentAreas = o.transform.GetComponentsInChildren<TradeContentArea>(true);
			foreach (var t in contentAreas) {
				t.Init();
			}

			tradeTr = o.transform.Find("ContentArea/Trades");
			tradeTr.Find("private_trade").GetComponent<PrivateTradeItem>().Init();
			tradeTr.Find("video").GetComponent<VideoItem>().Init();

			// Spawning starts only here, after the template and the Trades container have been
			// found in the loaded prefab.
			StartCoroutine(SpawnTrades());
		}, null);
	}

	private System.Collections.IEnumerator SpawnTrades() {
		var table = YJDataManager.Instance.GetWholeTable(tradeTable);

		var items = new System.Collections.Generic.List<string>();

		foreach (string key in table.Keys) {
			if (YJDataManager.Instance.GetInt(tradeTable, key, "show") == 1) {
				items.Add(key);
			}
		}

		// If no row has show equal to 1, the loop never runs, InitDone is not called, and the
		// loading indicator stays visible.
		totalItemCount = items.Count;

		for (int i = 0; i < items.Count; ++i) {
			var item = Transform.Instantiate(shopTradeItemTemplate);

			item.name = items[i];
			item.SetParent(tradeTr);
			item.localPosition = Vector3.zero;
			item.localScale = shopTradeItemTemplate.localScale;

			var shopItem = item.gameObject.AddComponent<ShopTradeItem>();
			shopItem.Init(items[i]);

			totalItemCount -= 1;
			if (totalItemCount == 0) {
				InitDone();
			}

			// Yields after indices 0, 5, 10 and so on. With 12 entries, one frame spawns entry 0,
			// the next spawns 1 to 5, the next 6 to 10, and the last spawns 11. InitDone runs
			// before the final yield check.
			if (i % 5 == 0) {
				yield return null;
			}
		}
	}

	private void InitDone() {
		// Waits one frame after the last entry is spawned before hiding the loading indicator and
		// announcing the opened panel.
		YJScheduleManager.Instance.RunAfterFrame(1, o2 => {
			ToggleLoading(false);
			YJTopicManager.Instance.Publish("ontradepanelopened", null);
		}, null);
	}

	private void ToggleLoading(bool show) {
		loading.gameObject.SetActive(show);
	}

	private void ToggleContent(bool show) {
		content.gameObject.SetActive(show);
	}
}
