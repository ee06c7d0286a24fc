/*
 * Advances the saved tutorial step by reacting to published game topics. After one frame it reads
 * DataStore.TutorialStep, subscribes its handlers, and resumes step 0, 1 or 2 at that step's first
 * screen. Each handler acts only when the stored step matches its own step. Step 0 ends after nine
 * resource clicks, step 1 when a building completes, and step 2 when a worker is assigned and
 * there is at least one farmer. Each Finish method writes the next step, hides the old overlay,
 * saves, and shows the next screen.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class TutorialManager : MonoBehaviour {
	public static TutorialManager Instance;

	/// <summary>
	/// Click count for step 0 in this session only; it is not saved, so restarting at step 0 counts
	/// from zero again.
	/// </summary>
	private int click;

	private void Awake() {
		Instance = this;
	}

	private IEnumerator Start() {
		// Skipping one frame lets other objects finish their Awake and Start before DataStore and
		// the panels are used.
		yield return null;

		var step = DataStore.Instance.TutorialStep;

		YJTopicManager.Instance.Subscribe("resourceclickchanged", Clicked);
		YJTopicManager.Instance.Subscribe("onbuildingpanelopened", BuildingPanelOpen);
		YJTopicManager.Instance.Subscribe("buildingcompleted", BuildingCompleted);
		YJTopicManager.Instance.Subscribe("onpopulationpanelopened", PopulationPanelOpen);
		YJTopicManager.Instance.Subscribe("newunemployed", NewUnemployed);
		YJTopicManager.Instance.Subscribe("unemployoccupied", UnemployOccupied);

		// Steps 3 and above show nothing here, and step 1 or 2 always resumes at its first screen,
		// even if the player had reached a later screen of that step.
		switch (step) {
		case 0:
			HandleStep0();
			break;
		case 1:
			HandleStep1();
			break;
		case 2:
			HandleStep2();
			break;
		}
	}

	private void BuildingCompleted(object obj) {
		var step = DataStore.Instance.TutorialStep;
		if (step != 1) {
			return;
		}

		FinishStep1();
	}

	private void BuildingPanelOpen(object obj) {
		var step = DataStore.Instance.TutorialStep;
		if (step != 1) {
			return;
		}

		HandleStep11();
	}

	private void PopulationPanelOpen(object obj) {
		var step = DataStore.Instance.TutorialStep;
		if (step != 2) {
			return;
		}

		HandleStep21();
	}

	private void NewUnemployed(object obj) {
		var step = DataStore.Instance.TutorialStep;
		if (step != 2) {
			return;
		}

		HandleStep22();
	}

	/// <summary>
	/// Unlocks the panel button flag and saves it before TutorialPanel shows the highlight;
	/// ShowConquest, ShowTrade and ShowUpgrade follow the same pattern.
	/// </summary>
	private void ShowDeity() {
		DataStore.Instance.PanelButtons[PanelType.Deity.ToString()] = true;
		DataStore.Instance.SaveData(false);

		TutorialPanel.Instance.ShowDeity();
	}

	private void ShowConquest() {
		DataStore.Instance.PanelButtons[PanelType.Conquest.ToString()] = true;
		DataStore.Instance.SaveData(false);

		TutorialPanel.Instance.ShowConquest();
	}

	private void ShowTrade() {
		DataStore.Instance.PanelButtons[PanelType.Trade.ToString()] = true;
		DataStore.Instance.SaveData(false);

		TutorialPanel.Instance.ShowTrade();
	}

	private void ShowUpgrade() {
		DataStore.Instance.PanelButtons[PanelType.Upgrade.ToString()] = true;
		DataStore.Instance.SaveData(false);

		TutorialPanel.Instance.ShowUpgrade();
	}

	/// <summary>
	/// Unsubscribes itself, so the hint is hidden only on the first opening of the panel.
	/// </summary>
	private void OnUpgradepanelOpened(object obj) {
		TutorialPanel.Instance.HideUpgrade();

		YJTopicManager.Instance.Unsubscribe("onupgradepanelopened", OnUpgradepanelOpened);
	}

	private void OnTradepanelOpened(object obj) {
		TutorialPanel.Instance.HideTrade();

		YJTopicManager.Instance.Unsubscribe("ontradepanelopened", OnTradepanelOpened);
	}

	private void OnConquestpanelOpened(object obj) {
		TutorialPanel.Instance.HideConquest();

		YJTopicManager.Instance.Unsubscribe("onconquestpanelopened", OnConquestpanelOpened);
	}

	private void OnDeitypanelOpened(object obj) {
		TutorialPanel.Instance.HideDeity();

		YJTopicManager.Instance.Unsubscribe("ondeitypanelopened", OnDeitypanelOpened);
	}

	private void UnemployOccupied(object obj) {
		var step = DataStore.Instance.TutorialStep;
		if (step != 2) {
			return;
		}

		// A worker being assigned completes step 2 only once the farmers count is at least 1.
		if (DataStore.Instance.Population["farmers"] < 1) {
			return;
		}

		FinishStep2();
	}

	private void Clicked(object obj) {
		var step = DataStore.Instance.TutorialStep;
		if (step != 0) {
			return;
		}

		// At 3 clicks the text changes to the second message, at 6 to the third, and at 9 the step
		// finishes. Further clicks return early because the step is then 1.
		click += 1;

		if (click == 3) {
			TutorialPanel.Instance.ShowStep01();
		}

		if (click == 6) {
			TutorialPanel.Instance.ShowStep02();
		}

		if (click == 9) {
			FinishStep0();
		}
	}

	private void HandleStep0() {
		TutorialPanel.Instance.ShowStep0();
	}

	/// <summary>
	/// The new step is saved before the next screen is shown, so a restart resumes at the new step.
	/// </summary>
	private void FinishStep0() {
		DataStore.Instance.TutorialStep = 1;

		TutorialPanel.Instance.HideStep0();

		DataStore.Instance.SaveData(false);

		HandleStep1();
	}

	private void HandleStep1() {
		TutorialPanel.Instance.ShowStep1();
	}

	private void HandleStep11() {
		TutorialPanel.Instance.ShowStep11();
	}

	private void FinishStep1() {
		DataStore.Instance.TutorialStep = 2;

		TutorialPanel.Instance.HideStep1();

		DataStore.Instance.SaveData(false);

		HandleStep2();
	}

	private void HandleStep2() {
		TutorialPanel.Instance.ShowStep2();
	}

	private void HandleStep21() {
		TutorialPanel.Instance.ShowStep21();

		// With no unemployed yet, step 2 waits for the newunemployed topic to reach HandleStep22.
		if (DataStore.Instance.Population["unemployed"] < 1) {
			return;
		}

		HandleStep22();
	}

	private void HandleStep22() {
		TutorialPanel.Instance.ShowStep22();
	}

	private void FinishStep2() {
		DataStore.Instance.TutorialStep = 3;

		TutorialPanel.Instance.HideStep2();

		DataStore.Instance.SaveData(false);

		HandleStep3();
	}

	/// <summary>
	/// Last step handled here; it shows the closing message and opens the Help panel.
	/// </summary>
	private void HandleStep3() {
		TutorialPanel.Instance.ShowStep3();

		PanelSwitcher.Instance.ShowPanel(PanelType.Help, null);
	}
}
