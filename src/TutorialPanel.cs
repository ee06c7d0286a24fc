/*
 * Drives the tutorial overlay under its Content node. Each step lifts a target control out of its
 * parent into content, points a shared arrow at it, and sets the description text and the text box
 * position. The target is a resource button, panel button, tent, create-human item or farmer. Each
 * lift records the original parent, and for panel buttons also the sibling index and a holder
 * object that fills the vacated slot. A later Hide or Show puts everything back. TutorialManager
 * calls these methods in step order, and every restore reads fields that only the matching earlier
 * Show sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TutorialPanel : MonoBehaviour {
	public static TutorialPanel Instance;

	private Transform tr;
	private Transform content;
	private Transform container;
	private Text desc;
	private Button confirm1;
	private Transform arrow;
	/// <summary>
	/// Parent the arrow returns to whenever a highlight is cleared.
	/// </summary>
	private Transform arrowOriginParent;
	/// <summary>
	/// Placeholder from PanelSwitcher, reused by every panel-button step; holderOriginParent is
	/// overwritten each time it is taken.
	/// </summary>
	private Transform holder;
	private Transform holderOriginParent;
	private Transform clickResourceButton;
	private Transform clickResourceButtonOriginParent;
	private Transform buildingButtonTr;
	private Transform buildingButtonOriginParent;
	/// <summary>
	/// Sibling index recorded before the button leaves its parent, so it goes back to the same
	/// position among its siblings.
	/// </summary>
	private int buildingButtonIndex;
	private Transform tentButtonTr;
	private Transform tentButtonOriginParent;
	private Transform populationButtonTr;
	private Transform populationButtonOriginParent;
	private int populationButtonIndex;
	private Transform createHumanTransform;
	private Transform createHumanTransformOriginParent;
	private Transform farmerTransform;
	private Transform farmerTransformOriginParent;
	private Transform upgradeButtonTr;
	private Transform upgradeButtonOriginParent;
	private int upgradeButtonIndex;
	private Transform tradeButtonTr;
	private Transform tradeButtonOriginParent;
	private int tradeButtonIndex;
	private Transform conquestButtonTr;
	private Transform conquestButtonOriginParent;
	private int conquestButtonIndex;
	private Transform deityButtonTr;
	private Transform deityButtonOriginParent;
	private int deityButtonIndex;

	private void Awake() {
		Instance = this;

		tr = transform;
		content = tr.Find("Content");
		container = content.Find("Container");
		desc = content.Find("Container/Text").GetComponent<Text>();
		confirm1 = content.Find("Container/Confirm1").GetComponent<Button>();

		arrow = content.Find("Arrow");
		arrowOriginParent = arrow.parent;

		arrow.gameObject.SetActive(false);
		confirm1.gameObject.SetActive(false);

		// The confirm button is only made visible in ShowStep3; pressing it closes the overlay
		// through Hide.
		confirm1.onClick.AddListener(Hide);
	}

	/// <summary>
	/// The click sound plays only when a SoundManager exists. Only content is hidden; no lifted
	/// transform is restored here.
	/// </summary>
	private void Hide() {
		if (SoundManager.Instance) {
			SoundManager.Instance.PlayClickSound();
		}

		content.gameObject.SetActive(false);
	}

	// Step 0
	public void ShowStep0() {
		clickResourceButton = ProductionPanel.GetClickResourceButton();
		clickResourceButtonOriginParent = clickResourceButton.parent;
		// The parent is recorded before the button is moved, because after SetParent its parent is
		// content.
		clickResourceButton.SetParent(content);

		// Parenting the arrow to the target makes the anchored offset relative to that button, so
		// the arrow moves with it.
		arrow.SetParent(clickResourceButton);
		arrow.localScale = new Vector3(1f, 1f, 1f);
		arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 98f);
		arrow.gameObject.SetActive(true);

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 243f);

		desc.text = LocalizedText.Texts["toustep0"];

		content.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only the text changes; the arrow and the lifted button stay as ShowStep0 left them.
	/// </summary>
	public void ShowStep01() {
		desc.text = LocalizedText.Texts["toustep01"];
	}

	public void ShowStep02() {
		desc.text = LocalizedText.Texts["toustep02"];
	}

	public void HideStep0() {
		// The arrow is detached first; if it were still a child of the button, it would follow the
		// button back into the button's parent.
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);

		clickResourceButton.SetParent(clickResourceButtonOriginParent);
	}

	// Step 1
	public void ShowStep1() {
		// Find
		buildingButtonTr = PanelSwitcher.Instance.GetButtonTr(PanelType.Building);
		buildingButtonOriginParent = buildingButtonTr.parent;
		buildingButtonIndex = buildingButtonTr.GetSiblingIndex();
		buildingButtonTr.SetParent(content);

		holder = PanelSwitcher.Instance.GetHolder();
		holderOriginParent = holder.parent;
		// The holder takes the building button's slot at the same sibling index while the button
		// sits in content.
		holder.SetParent(buildingButtonOriginParent);
		holder.SetSiblingIndex(buildingButtonIndex);
		holder.gameObject.SetActive(true);

		// Highlight
		arrow.SetParent(buildingButtonTr);
		arrow.localScale = new Vector3(1f, 1f, 1f);
		arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65f);
		arrow.gameObject.SetActive(true);

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235f);

		desc.text = LocalizedText.Texts["toustep1"];

		PanelSwitcher.ShowHint(PanelType.Building);

		content.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reverses ShowStep1 (arrow, then button to its index, then holder) before lifting the tent.
	/// It depends on the fields that ShowStep1 set.
	/// </summary>
	public void ShowStep11() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);

		buildingButtonTr.SetParent(buildingButtonOriginParent);
		buildingButtonTr.SetSiblingIndex(buildingButtonIndex);

		holder.SetParent(holderOriginParent);
		holder.gameObject.SetActive(false);

		// Find
		tentButtonTr = BuildingPanel.Instance.GetTent();
		tentButtonOriginParent = tentButtonTr.parent;
		tentButtonTr.SetParent(content);

		arrow.SetParent(tentButtonTr);
		// The negative y scale flips the arrow vertically and stretches it by 1.25.
		arrow.localScale = new Vector3(1, -1.25f, 1f);
		arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(250f, -44f);
		arrow.gameObject.SetActive(true);

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -181f);

		desc.text = LocalizedText.Texts["toustep11"];
	}

	/// <summary>
	/// Only the tent is returned here, because ShowStep11 already put the building button and
	/// holder back.
	/// </summary>
	public void HideStep1() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);

		tentButtonTr.SetParent(tentButtonOriginParent);
	}

	// Step 2
	public void ShowStep2() {
		// Find
		populationButtonTr = PanelSwitcher.Instance.GetButtonTr(PanelType.Population);
		populationButtonOriginParent = populationButtonTr.parent;
		populationButtonIndex = populationButtonTr.GetSiblingIndex();
		populationButtonTr.SetParent(content);

		holder = PanelSwitcher.Instance.GetHolder();
		holderOriginParent = holder.parent;
		holder.SetParent(populationButtonOriginParent);
		holder.SetSiblingIndex(populationButtonIndex);
		holder.gameObject.SetActive(true);

		// Highlight
		arrow.SetParent(populationButtonTr);
		arrow.localScale = new Vector3(1f, 1f, 1f);
		arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65f);
		arrow.gameObject.SetActive(true);

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235f);

		desc.text = LocalizedText.Texts["toustep2"];

		PanelSwitcher.ShowHint(PanelType.Population);

		content.gameObject.SetActive(true);
	}

	/// <summary>
	/// Same reversal as ShowStep11, for the population button, followed by the create-human item.
	/// </summary>
	public void ShowStep21() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);

		populationButtonTr.SetParent(populationButtonOriginParent);
		populationButtonTr.SetSiblingIndex(populationButtonIndex);

		holder.SetParent(holderOriginParent);
		holder.gameObject.SetActive(false);

		// Find
		createHumanTransform = PopulationPanel.Instance.GetCreateHumanItem();
		createHumanTransformOriginParent = createHumanTransform.parent;
		createHumanTransform.SetParent(content);

		// Highlight
		arrow.SetParent(createHumanTransform);
		arrow.localScale = new Vector3(1, -1, 1f);
		arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(215f, -43f);
		arrow.gameObject.SetActive(true);

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -226f);

		desc.text = LocalizedText.Texts["toustep21"];
	}

	/// <summary>
	/// Reached from ShowStep21 or from the newunemployed topic; either way it reads
	/// createHumanTransform, which ShowStep21 sets.
	/// </summary>
	public void ShowStep22() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);

		createHumanTransform.SetParent(createHumanTransformOriginParent);

		// Find
		farmerTransform = PopulationPanel.Instance.GetFarmer();
		// The farmer is made first among its current siblings before its parent is recorded;
		// HideStep2 puts it back in that parent as first sibling again.
		farmerTransform.SetAsFirstSibling();
		farmerTransformOriginParent = farmerTransform.parent;
		farmerTransform.SetParent(content);

		// Highlight
		arrow.SetParent(farmerTransform);
		arrow.localScale = new Vector3(1, 1.25f, 1f);
		arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(253f, 48f);
		arrow.gameObject.SetActive(true);

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 74f);

		desc.text = LocalizedText.Texts["toustep22"];
	}

	/// <summary>
	/// The arrow is left as a child of the farmer and travels back with it; ShowStep3 then
	/// deactivates it.
	/// </summary>
	public void HideStep2() {
		farmerTransform.SetParent(farmerTransformOriginParent);
		farmerTransform.SetAsFirstSibling();
	}

	// Step 3
	public void ShowStep3() {
		arrow.gameObject.SetActive(false);

		desc.text = LocalizedText.Texts["toustep3"];

		container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

		confirm1.gameObject.SetActive(true);

		content.gameObject.SetActive(true);
	}

	// Step 4
	public void ShowUpgrade() {
		confirm1.gameObject.SetActive(false);
		upgradeButtonTr = PanelSwitcher.Instance.GetButtonTr(PanelType.Upgrade);
		upgradeButtonTr.gameObject.SetActive(true);

		YJScheduleManager.Instance.RunAfterFrame(1, o => {
			upgradeButtonOriginParent = upgradeButtonTr.parent;
			upgradeButtonIndex = upgradeButtonTr.GetSiblingIndex();
			upgradeButtonTr.SetParent(content);

			holder = PanelSwitcher.Instance.GetHolder();
			holderOriginParent = holder.parent;
			holder.SetParent(upgradeButtonOriginParent);
			holder.SetSiblingIndex(upgradeButtonIndex);
			holder.gameObject.SetActive(true);

			arrow.SetParent(upgradeButtonTr);
			arrow.localScale = new Vector3(1f, 1f, 1f);
			arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65f);
			arrow.gameObject.SetActive(true);

			desc.text = LocalizedText.Texts["toustep4"];

			PanelSwitcher.ShowHint(PanelType.Upgrade);

			container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235f);

			content.gameObject.SetActive(true);
		}, null);
	}

	/// <summary>
	/// Same reversal order as the earlier steps. Content is hidden too, because no further screen
	/// follows in this step.
	/// </summary>
	public void HideUpgrade() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);
		upgradeButtonTr.SetParent(upgradeButtonOriginParent);
		upgradeButtonTr.SetSiblingIndex(upgradeButtonIndex);
		holder.SetParent(holderOriginParent);
		holder.gameObject.SetActive(false);

		content.gameObject.SetActive(false);
	}

	// Step 5
	public void ShowTrade() {
		confirm1.gameObject.SetActive(false);
		tradeButtonTr = PanelSwitcher.Instance.GetButtonTr(PanelType.Trade);
		tradeButtonTr.gameObject.SetActive(true);

		YJScheduleManager.Instance.RunAfterFrame(1, o => {
			tradeButtonOriginParent = tradeButtonTr.parent;
			tradeButtonIndex = tradeButtonTr.GetSiblingIndex();
			tradeButtonTr.SetParent(content);

			holder = PanelSwitcher.Instance.GetHolder();
			holderOriginParent = holder.parent;
			holder.SetParent(tradeButtonOriginParent);
			holder.SetSiblingIndex(tradeButtonIndex);
			holder.gameObject.SetActive(true);

			arrow.SetParent(tradeButtonTr);
			arrow.localScale = new Vector3(1f, 1f, 1f);
			arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65f);
			arrow.gameObject.SetActive(true);

			desc.text = LocalizedText.Texts["toustep5"];

			PanelSwitcher.ShowHint(PanelType.Trade);

			container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235f);

			content.gameObject.SetActive(true);
		}, null);
	}

	public void HideTrade() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);
		tradeButtonTr.SetParent(tradeButtonOriginParent);
		tradeButtonTr.SetSiblingIndex(tradeButtonIndex);
		holder.SetParent(holderOriginParent);
		holder.gameObject.SetActive(false);

		content.gameObject.SetActive(false);
	}

	// Step 6
	public void ShowConquest() {
		confirm1.gameObject.SetActive(false);
		conquestButtonTr = PanelSwitcher.Instance.GetButtonTr(PanelType.Conquest);
		conquestButtonTr.gameObject.SetActive(true);

		YJScheduleManager.Instance.RunAfterFrame(1, o => {
			conquestButtonOriginParent = conquestButtonTr.parent;
			conquestButtonIndex = conquestButtonTr.GetSiblingIndex();
			conquestButtonTr.SetParent(content);

			holder = PanelSwitcher.Instance.GetHolder();
			holderOriginParent = holder.parent;
			holder.SetParent(conquestButtonOriginParent);
			holder.SetSiblingIndex(conquestButtonIndex);
			holder.gameObject.SetActive(true);

			arrow.SetParent(conquestButtonTr);
			arrow.localScale = new Vector3(1f, 1f, 1f);
			arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65f);
			arrow.gameObject.SetActive(true);

			desc.text = LocalizedText.Texts["toustep6"];

			PanelSwitcher.ShowHint(PanelType.Conquest);

			container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235f);

			content.gameObject.SetActive(true);
		}, null);
	}

	public void HideConquest() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);
		conquestButtonTr.SetParent(conquestButtonOriginParent);
		conquestButtonTr.SetSiblingIndex(conquestButtonIndex);
		holder.SetParent(holderOriginParent);
		holder.gameObject.SetActive(false);

		content.gameObject.SetActive(false);
	}

	// Step 7
	public void ShowDeity() {
		confirm1.gameObject.SetActive(false);
		deityButtonTr = PanelSwitcher.Instance.GetButtonTr(PanelType.Deity);
		deityButtonTr.gameObject.SetActive(true);

		YJScheduleManager.Instance.RunAfterFrame(1, o => {
			deityButtonOriginParent = deityButtonTr.parent;
			deityButtonIndex = deityButtonTr.GetSiblingIndex();
			deityButtonTr.SetParent(content);

			holder = PanelSwitcher.Instance.GetHolder();
			holderOriginParent = holder.parent;
			holder.SetParent(deityButtonOriginParent);
			holder.SetSiblingIndex(deityButtonIndex);
			holder.gameObject.SetActive(true);

			arrow.SetParent(deityButtonTr);
			arrow.localScale = new Vector3(1f, 1f, 1f);
			arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65f);
			arrow.gameObject.SetActive(true);

			desc.text = LocalizedText.Texts["toustep7"];

			PanelSwitcher.ShowHint(PanelType.Deity);

			container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235f);

			content.gameObject.SetActive(true);
		}, null);
	}

	public void HideDeity() {
		arrow.SetParent(arrowOriginParent);
		arrow.localScale = Vector3.one;
		arrow.gameObject.SetActive(false);
		deityButtonTr.SetParent(deityButtonOriginParent);
		deityButtonTr.SetSiblingIndex(deityButtonIndex);
		holder.SetParent(holderOriginParent);
		holder.gameObject.SetActive(false);

		content.gameObject.SetActive(false);
	}
}
