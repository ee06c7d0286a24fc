/*
 * Runs a clan panel with two halves. On the join side, an invitation-code search or a refresh is
 * passed to ClansPanel, and results come back through ShowRandomClans or ShowSearchClans to fill a
 * fixed pool of prebuilt JoinClanItem rows. On the create side, a name, crest and privacy choice
 * are checked and then handed to ClansPanel.CreateClan. Init must run before anything else,
 * because every handler uses the child references it looks up. Topic subscriptions keep the create
 * button's piety-cost state and the crest image up to date.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ClanCreation : MonoBehaviour {

	InputField invitation;
	Button searchButton;
	Button refreshButton;
	Transform randomClansTr;
	Transform searchResultTr;
	public JoinClanItem[] randomClans;
	JoinClanItem[] searchClans;

	InputField clanName;
	Toggle privateToggle;
	Image flag;
	Button flagButton;
	Text errorText;
	Text costText;
	Button createButton;

	public ClanCreation ()
	{
	}

	public void Init() {
	
		invitation = transform.Find ("Join/Invitation").GetComponent<InputField>();

		searchButton = transform.Find ("Join/Search").GetComponent<Button>();
		refreshButton = transform.Find ("Join/Refresh").GetComponent<Button>();
		randomClansTr = transform.Find ("Join/RandomClans");
		searchResultTr = transform.Find ("Join/SearchResult");

		// Passing true includes inactive rows, so hidden pool rows are found too; the row count is
		// fixed here, and later lists longer than the pool are cut off.
		randomClans = randomClansTr.GetComponentsInChildren<JoinClanItem> (true);
		searchClans = searchResultTr.GetComponentsInChildren<JoinClanItem> (true);

		searchButton.onClick.AddListener (Search);
		refreshButton.onClick.AddListener (Refresh);

		// Showing an empty list resets every random row, hides the search results and leaves the
		// random list visible as the starting view.
		ShowRandomClans (new List<JoinClanItemData> ());

		clanName = transform.Find ("Create/Name").GetComponent<InputField>();
		privateToggle = transform.Find ("Create/Private").GetComponent<Toggle> ();
		flag = transform.Find ("Create/Crest/Image").GetComponent<Image> ();
		flagButton = transform.Find ("Create/Crest").GetComponent<Button>();
		errorText = transform.Find ("Create/Error").GetComponent<Text> ();
		costText = transform.Find ("Create/PietyCost").GetComponent<Text> ();
		createButton = transform.Find ("Create/Create").GetComponent<Button>();
	
		flagButton.onClick.AddListener (UpdateFlag);
		createButton.onClick.AddListener (CreateClan);
	
		YJTopicManager.Instance.Subscribe ("gametick", DetermineState);
		YJTopicManager.Instance.Subscribe ("resourcemanualchanged", DetermineState);

		YJTopicManager.Instance.Subscribe ("creatclanflagupdated", FlagUpdated);
	
		// Calling both handlers once with null sets the button state and crest image before any
		// topic has fired.
		DetermineState (null);
		FlagUpdated (null);
	}

	void Refresh() {
		if (SoundManager.Instance) {
			SoundManager.Instance.PlayClickSound ();
		}
	
		ClansPanel.RefreshClanList ();
		// The button is disabled and its text greyed until the scheduled callback restores both 5
		// seconds later, so repeat clicks in that window send no new refresh.
		refreshButton.interactable = false;
		Text[] texts = refreshButton.GetComponentsInChildren<Text> ();
		foreach (Text text in texts) {
			text.color = Color.grey;
		}
		YJScheduleManager.Instance.RunAfterTime (5.0f, (object o) => {
		
			refreshButton.interactable = true;
			Text[] texts2 = refreshButton.GetComponentsInChildren<Text> ();
			foreach (Text text in texts2) {
				text.color = Color.white;
			}
			});
	}

	void Search() {
		if (SoundManager.Instance) {
			SoundManager.Instance.PlayClickSound ();
		}

		// An empty code logs a warning and sends nothing, but a code of only spaces passes because
		// the text is not trimmed here.
		if (string.IsNullOrEmpty (invitation.text)) {
			Debug.LogWarning ("Empty invitation code");
			return;
		}

		ClansPanel.Search (invitation.text);
	}

	public void ShowRandomClans(List<JoinClanItemData> datas) {
	
		searchResultTr.gameObject.SetActive (false);
	
		// Every row is reset first, so rows left over from a longer earlier list do not linger.
		foreach (JoinClanItem item in randomClans) {
			item.Reset ();
		}

		for (int i = 0; i < datas.Count; i++) {
			// The loop stops once i passes the last row index; for example, 7 results with 5 rows
			// shows only the first 5.
			if (i > randomClans.Length - 1) {
				break;
			}
			randomClans [i].Apply (datas [i]);
		}

		randomClansTr.gameObject.SetActive (true);
	}

	public void ShowSearchClans(List<JoinClanItemData> datas) {

		randomClansTr.gameObject.SetActive (false);

		foreach (JoinClanItem item in searchClans) {
			item.Reset ();
		}

		for (int i = 0; i < datas.Count; i++) {
			if (i > searchClans.Length - 1) {
				break;
			}
			searchClans [i].Apply (datas [i]);
		}

		searchResultTr.gameObject.SetActive (true);
	}

	void Reset() {
	
		clanName.text = string.Empty;
		privateToggle.isOn = true;
		errorText.gameObject.SetActive (false);
	}

	void DetermineState(object obj) {
	
		// The threshold is 90 piety: 89.5 gives red cost text and a disabled button, while exactly
		// 90 enables it.
		costText.text = (float)DataStore.Instance.Resources ["piety"] >= 90.0f ? "-90" : "<color=red>-90</color>";
		createButton.interactable = (float)DataStore.Instance.Resources ["piety"] >= 90.0f;
		Text[] texts = createButton.GetComponentsInChildren<Text> ();
		foreach (Text text in texts) {
			// This reads the interactable value set just above, so text colour always matches the
			// button state.
			text.color = createButton.interactable ? Color.white : Color.grey;
		}
	}

	private void FlagUpdated(object obj) {
		flag.sprite = Sprites.GetFlagSprite (FlagPanel.Flag);
	}
	private void UpdateFlag() {
		if (SoundManager.Instance) {
			SoundManager.Instance.PlayClickSound ();
		}
		FlagPanel.Show ();
	}

	void CreateClan() {
		if (SoundManager.Instance) {
			SoundManager.Instance.PlayClickSound ();
		}
	
		// Without a civilization name, a confirm dialog offers the rename panel and creation stops
		// here, so the player must press create again after renaming.
		if (string.IsNullOrEmpty (DataStore.Instance.CivName)) {
			Dialog.Instance.OpenConfirm (LocalizedText.Texts ["renamefirst"], (bool b, object o) => {
				if (b) {
					RenamePanel.Show () ; 
				}
			});
			return;
		}

		// The name is trimmed first, so a name of only spaces counts as empty, and the trimmed
		// value is what gets tested and sent.
		string name = clanName.text.Trim ();
		if (string.IsNullOrEmpty (name)) {
			errorText.text = LocalizedText.Texts ["emptyname"];
			errorText.gameObject.SetActive (true);
			return;
		}
		if (SensitiveWord.Test (name)) {
			errorText.text = LocalizedText.Texts ["illegal"];
			errorText.gameObject.SetActive (true);
			return;
		}
		// The error line is hidden only after every check has passed.
		errorText.gameObject.SetActive (false);

		CreateClanData data = new CreateClanData {
			Name = name,
			Flag = FlagPanel.Flag,
			IsPrivate = privateToggle.isOn
		};

		ClansPanel.CreateClan (data);
	}

	/// <summary>
	/// Called from outside to report that the requested name is already taken, reusing the same
	/// error line.
	/// </summary>
	public void ShowDuplicate() {
		errorText.text = LocalizedText.Texts ["duplicate"];
		errorText.gameObject.SetActive (true);
	}
}
