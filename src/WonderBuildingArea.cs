/*
 * Shows the wonder-in-progress panel, visible only while the wonder's "building" entry is true,
 * with progress, a speed-up button and a warning line about shortages. The wonder update, begin
 * and completed topics redraw the state, while separate topics show the warning for missing
 * resources or labourers and hide it when resources suffice. Init must run before any topic fires,
 * because every handler uses the children it looks up; its first calls set the state and start
 * with the warning hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WonderBuildingArea : MonoBehaviour {

	Text limited;
	Slider progress;
	Text progressText;
	Button speedUpButton;

	public WonderBuildingArea()
	{
	}

	public void Init() {
	
		limited = transform.Find("limited").GetComponent<Text>();

		progress = transform.Find ("progress/Progress/Slider").GetComponent<Slider> ();
		progressText = transform.Find ("progress/Progress/Slider/ProgressTime").GetComponent<Text> ();

		speedUpButton = transform.Find ("speedup").GetComponent<Button> ();
		speedUpButton.onClick.AddListener (SpeedUp);

		transform.Find ("labourer").GetComponent<HumanItem> ().Init ("laboureres");

		YJTopicManager.Instance.Subscribe ("onwonderupdated", DetermineState);
		YJTopicManager.Instance.Subscribe ("onwonderbegin", DetermineState);
		YJTopicManager.Instance.Subscribe ("onwondercompleted", DetermineState);
		YJTopicManager.Instance.Subscribe ("onwondersufficientresources", SufficientResources);
		YJTopicManager.Instance.Subscribe ("onwonderlimitedresources", LimitedResources);
		YJTopicManager.Instance.Subscribe ("onwonderlimitedlabourers", LimitedLabourers);
	
		DetermineState (null);
		SufficientResources (null);
	}

	void SpeedUp () {
		if (SoundManager.Instance) {
			SoundManager.Instance.PlayClickSound ();
		}
		DataStore.Instance.SpeedUpWonder ();
	}

	private void LimitedLabourers(object obj) {
		limited.gameObject.SetActive (true);
		limited.text = LocalizedText.Texts ["limitedlabourers"];
	}

	private void LimitedResources(object obj) {
		limited.gameObject.SetActive (true);
		string s = string.Empty;
		// Only the first resource below 1 in this fixed order is named; if all are at least 1, the
		// text becomes empty but the line stays visible.
		if ((float)DataStore.Instance.Resources ["food"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["food"]);
		} else if ((float)DataStore.Instance.Resources ["wood"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["wood"]);
		} else if ((float)DataStore.Instance.Resources ["stone"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["stone"]);
		} else if ((float)DataStore.Instance.Resources ["skins"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["skins"]);
		} else if ((float)DataStore.Instance.Resources ["herbs"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["herbs"]);
		} else if ((float)DataStore.Instance.Resources ["ore"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["ore"]);
		} else if ((float)DataStore.Instance.Resources ["leather"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["leather"]);
		} else if ((float)DataStore.Instance.Resources ["piety"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["piety"]);
		} else if ((float)DataStore.Instance.Resources ["metal"] < 1.0f) {
			s = string.Format ("{0}{1}", LocalizedText.Texts ["limitedresources"], LocalizedText.Texts ["metal"]);
		}
		limited.text = s;
	}

	private void SufficientResources(object obj) {
		limited.gameObject.SetActive (false);
	}

	private void DetermineState(object obj) {
		transform.gameObject.SetActive (Convert.ToBoolean (DataStore.Instance.Wonder ["building"]));
		// Progress is stored as a percentage from 0 to 100; for example, 42.5 gives a slider value
		// of 0.425 and the text "42.50%".
		progress.value = Convert.ToSingle(DataStore.Instance.Wonder ["progress"])/100.0f;
		progressText.text = string.Format ("{0}%", Convert.ToSingle (DataStore.Instance.Wonder ["progress"]).ToString ("0.00"));
		// Speed-up is enabled only with at least 10 diamonds; this is re-checked only when a
		// wonder topic fires, not when diamonds change.
		speedUpButton.interactable = (float)DataStore.Instance.Resources ["diamond"] >= 10.0f;
	}
}
