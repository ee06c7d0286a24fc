/*
 * Runs a singleton panel. On the first Show it loads the content prefab asynchronously under
 * Content, then clones a row template for each gatherer and specialist key and attaches a
 * HumanItem to each clone. Once every row exists, it hides the loading indicator and publishes
 * onpopulationpanelopened one frame later. Later Show and Hide calls only toggle Content. It also
 * exposes a few loaded transforms and switches for the gatherers' layout group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopulationPanel : MonoBehaviour
{
	public static PopulationPanel Instance;

	Transform loading;

	Transform content;

	Transform gatherersTr;
	Transform specialistTr;

	Transform tr;
	Transform humanItemTemplate;

	/// <summary>
	/// Keeps the prefab from loading more than once, however often Show is called.
	/// </summary>
	bool contentSpawned = false;

	/// <summary>
	/// Counts down the rows still to create across both coroutines; set in Start to 7 (3 gatherers
	/// plus 4 specialists).
	/// </summary>
	int totalItemCount;

	List<string> gathers = new List<string>(){"farmers", "miners", "woodcutters"};
	List<string> specialist = new List<string>(){"tanners", "blacksmiths", "apothecaries", "clerics"};

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		tr = transform;
		content = tr.Find ("Content");

		loading = tr.Find("Loading");

		totalItemCount = gathers.Count + specialist.Count;
	}

	public static void Show()
	{
		if (Instance == null)
		{
			return;
		}

		Instance.SpawnContent ();
		Instance.ToggleContent (true);
	}

	public static void Hide()
	{
		if (Instance == null)
		{
			return;
		}

		Instance.ToggleContent (false);
	}

	void SpawnContent()
	{
		if(contentSpawned)
		{
			return;
		}

		contentSpawned = true;

		ToggleLoading (true);
		content.gameObject.SetActive (false);

		YJUIManager.Instance.CreateUIAsync("UI/Panels/PopulationContent.prefab", content, (GameObject o, object o1) =>
		{
			o.name = "PopulationContent";

			gatherersTr = o.transform.Find ("Gathers");
			specialistTr = o.transform.Find ("Specialist");

			humanItemTemplate = o.transform.Find ("Template/human_item");

			createTransform = o.transform.Find ("Item");
			gatherLayout = gatherersTr.GetComponent<VerticalLayoutGroup> ();

			SpawnGatherers ();

			SpawnSpecialist ();
		});
	}

	void SpawnGatherers()
	{
		StartCoroutine (SpawnItems(gathers, gatherersTr));
	}

	void SpawnSpecialist()
	{
		StartCoroutine (SpawnItems(specialist, specialistTr));
	}

	IEnumerator SpawnItems(List<string> items, Transform itemTr)
	{
		for(int i = 0; i < items.Count; i++)
		{
			var item = GameObject.Instantiate (humanItemTemplate);
			item.name = items[i];
			item.SetParent (itemTr);
			item.localPosition = Vector3.zero;
			item.localScale = humanItemTemplate.localScale;
			item.gameObject.AddComponent<HumanItem> ().Init (items[i]);

			if(items[i] == "farmers")
			{
				// The three gatherers get fixed anchored positions. The farmers row is kept for
				// GetFarmer.
				item.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (320, 270);
				farmer = item;
			}

			if(items[i] == "miners")
			{
				item.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (320, 196);
			}

			if(items[i] == "woodcutters")
			{
				item.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (320, 121);
			}

			// Both coroutines decrement this shared counter, so InitDone runs once, whichever list
			// finishes last.
			totalItemCount--;

			if(totalItemCount == 0)
			{
				InitDone ();
			}

			// Yields after items 0 and 5, spreading creation over frames; lists of up to 5 items
			// yield only after the first.
			if(i % 5 == 0)
			{
				yield return null;
			}
		}
	}

	void InitDone()
	{
		YJScheduleManager.Instance.RunAfterFrame (1, o2 =>
				{
					ToggleLoading(false);
					YJTopicManager.Instance.Publish("onpopulationpanelopened", null);
				});
	}

	void ToggleLoading(bool show)
	{
		loading.gameObject.SetActive (show);
	}

	void ToggleContent(bool show)
	{
		content.gameObject.SetActive (show);
	}

	Transform createTransform;
	Transform farmer;
	VerticalLayoutGroup gatherLayout;

	/// <summary>
	/// Returns null until the prefab has finished loading.
	/// </summary>
	public Transform GetCreateHumanItem()
	{
		return Instance.createTransform;
	}

	public Transform GetFarmer()
	{
		return Instance.farmer;
	}

	public void DisableGatherLayout()
	{
		gatherLayout.enabled = false;
	}

	public void EnableGatherLayout()
	{
		gatherLayout.enabled = true;
	}
}
