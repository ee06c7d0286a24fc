/*
 * Drives one purchasable upgrade row. Init caches the row's child UI, reads the upgrade's config
 * row (name, description, devotion, sprite, prerequisites, resource costs, time, required
 * building) and subscribes DetermineState to game ticks, manual resource changes and completed
 * upgrades or buildings. DetermineState switches the row between two modes. The idle mode shows
 * costs and enables the button only when every requirement is met. The running mode shows progress
 * and a gold speed-up price. The button starts a new upgrade or, while one runs, pays gold to
 * speed it up. DetermineVisibility hides the row once it is owned or while prerequisites are
 * unmet.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UpgradeItem : MonoBehaviour
{
    const string upgradeTable = "upgrade";
    public string Key;
    public bool IsDeity = false;

    List<string> requireUpgrades;
    Dictionary<string, float> requireResources;
    int upgradeTime;
    string requireBuilding;
    int requireDevotion;

    Text desc;
    Text nameText;
    Image itemImage;

    Transform cost;
    List<Transform> costs;
    Dictionary<string, Text> costText;

    Transform progress;
    Slider progressSlider;
    Text progressText;

    Button increaseButton;
    Text increaseButtonText;
    Text increasePrise;
    Transform increaseCoin;

    int speedupPrice;
    bool isSoldierUpgrade;

    /// <summary>
    /// An empty key keeps the Key already set on the component. isSoldier chooses which sprite set
    /// supplies the item image.
    /// </summary>
    public void Init(string key = "", bool isSoldier = false)
    {
        if (!String.IsNullOrEmpty(key))
        {
            Key = key;
        }

        isSoldierUpgrade = isSoldier;
        desc = transform.Find("Texts/Desc").GetComponent<Text>();
        nameText = transform.Find("Texts/Name").GetComponent<Text>();
        itemImage = transform.Find("ItemImage").GetComponent<Image>(); 

        cost = transform.Find("Costs");
        costs = new List<Transform>();
        // Only the slots Cost1 to Cost4 are collected, so at most four resources with a positive
        // cost can be shown per upgrade. A fifth would index past this list in InitElements.
        for (int i = 1; i < 5; i++)
        {
            costs.Add(cost.Find(String.Format("Cost{0}", i)));
        }

        progress = transform.Find("Progress");
        progressSlider = transform.Find("Progress/Slider").GetComponent<Slider>();
        progressText = transform.Find("Progress/Slider/ProgressTime").GetComponent<Text>();

        increaseButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();
        increaseButtonText = transform.Find("IncreaseButton Group/IncreaseButton/Background/Text").GetComponent<Text>();
        increasePrise = transform.Find("IncreaseButton Group/IncreaseButton/Background/Price").GetComponent<Text>();
        increaseCoin = transform.Find("IncreaseButton Group/IncreaseButton/Background/Coin");

        InitElements();

        YJTopicManager.Instance.Subscribe("gametick", DetermineState);
        YJTopicManager.Instance.Subscribe("resourcemanualchanged", DetermineState);
        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);
        YJTopicManager.Instance.Subscribe("buildingcompleted", DetermineState);

        // The first call sets the row's mode and visibility at once instead of waiting for the
        // next published topic.
        DetermineState(null);
    }

    void InitElements()
    {
        requireDevotion = YJDataManager.Instance.GetInt(upgradeTable, Key, "devotion");

        nameText.text = YJDataManager.Instance.GetString(upgradeTable, Key, "name");
        desc.text = YJDataManager.Instance.GetString(upgradeTable, Key, "desc");
        if (requireDevotion > 0)
        {
            // For example, a devotion of 3 appends " - 3" and the localized day-devotion text to
            // the description.
            desc.text = String.Format("{0} - {1}{2}", desc.text, requireDevotion, LocalizedText.Texts["daydevotion"]);
        }

        itemImage.sprite = isSoldierUpgrade ? Sprites.GetFightUnitSprite(YJDataManager.Instance.GetString(upgradeTable, Key, "sprite")) : Sprites.GetUpgradeSprite(YJDataManager.Instance.GetString(upgradeTable, Key, "sprite"));

        HandleRequireUpgrades();

        // Only resources with a cost above zero enter the dictionary. Its entries fill the cost
        // slots in enumeration order, and each slot's text is keyed by resource name so it can be
        // recoloured later.
        requireResources = new Dictionary<string, float>();
        AppendRequires("food");
        AppendRequires("wood");
        AppendRequires("stone");
        AppendRequires("skins");
        AppendRequires("herbs");
        AppendRequires("ore");
        AppendRequires("leather");
        AppendRequires("metal");
        AppendRequires("piety");
        AppendRequires("corpses");
        AppendRequires("gold");
        AppendRequires("diamond");

        costText = new Dictionary<string, Text>();
        int i = 0;
        foreach (KeyValuePair<string, float> keyValuePair in requireResources)
        {
            Transform tmp = costs[i];
            tmp.gameObject.SetActive(true);
            Text valueText = tmp.Find("Text").GetComponent<Text>();
            valueText.text = keyValuePair.Value.ToString();
            costText.Add(keyValuePair.Key, valueText);
            tmp.Find("Image").GetComponent<Image>().sprite = Sprites.GetResourcesSprite(keyValuePair.Key);
            i++;
        }

        upgradeTime = YJDataManager.Instance.GetInt(upgradeTable, Key, "time");
        requireBuilding = YJDataManager.Instance.GetString(upgradeTable, Key, "requireBuilding");

        increaseButton.onClick.AddListener(Upgrade);

    }

    void Upgrade()
    {
        if (SoundManager.Instance)
        {
			SoundManager.Instance.PlayClickSound();
        }

		// If a timer exists for this key, the upgrade is running, so the same button acts as the
		// speed-up.
		if (DataStore.Instance.UpgradeTimer.ContainsKey(Key))
        {
            SpeedUpUpgradeTimer();
        }
        else
        {
            TryNewUpgrade();
        }
    }

    void TryNewUpgrade()
    {
        // The upgrade starts only when the callback reports true; on false nothing is charged or
        // started.
        OfflineManager.SetLastTickTime((b) =>
        {
            if (b)
            {
                NewUpgrade();
            }
        });
    }

    void SpeedUpUpgradeTimer()
    {
        // When CostGold returns false, the pay tutorial is shown and the timer is left unchanged.
        if (!DataStore.Instance.CostGold(speedupPrice))
        {
            PayTutorial.InsufficientGold();
            Debug.LogWarning("Insufficient gold.");
            return;
        }
        DataStore.Instance.UpgradeTimerUpdate(Key, -1);
    }

    void NewUpgrade()
    {
        DataStore.Instance.NewUpgradeTimer(Key, upgradeTime);

        // Costs are sent as negative changes. Both lists come from the same dictionary, so keys
        // and amounts stay aligned: food 50 and wood 20 become ["food", "wood"] with [-50, -20].
        List<float> costAmount = new List<float>();
        foreach (float amount in requireResources.Values)
        {
            costAmount.Add(-amount);
        }

        DataStore.Instance.ResourceManualChanged(new List<string>(requireResources.Keys), costAmount);
    }

    void HandleRequireUpgrades()
    {
        List<object> requireList = YJDataManager.Instance.GetList(upgradeTable, Key, "requires");
        requireUpgrades = new List<string>();
        // A missing list leaves requireUpgrades empty rather than null, and DetermineVisibility
        // treats that as having no prerequisites.
        if (requireList == null)
        {
            return;
        }
        for (int i = 0; i < requireList.Count; i++)
        {
            requireUpgrades.Add(requireList[i].ToString());
        }
    }

    void AppendRequires(string key)
    {
        int req = YJDataManager.Instance.GetInt(upgradeTable, Key, key);
        if (req > 0)
        {
            requireResources.Add(key, req);
        }
    }

    void DetermineState(object obj)
    {
        if (DataStore.Instance.UpgradeTimer.ContainsKey(Key))
        {
            // The speed-up price is the remaining timer value times the gold rate, rounded up. For
            // example, 31 remaining at 0.5 per second gives 15.5, which is charged as 16.
            speedupPrice = Mathf.CeilToInt(DataStore.Instance.UpgradeTimer[Key] * DataStore.Instance.GoldPerSecond);
            // The price is shown in red only while the gold held is less than it.
            increasePrise.text = speedupPrice <= DataStore.Instance.Resources["gold"] ? FormatNumber.FormatAmount(speedupPrice) : String.Format("<color=red>{0}</color>", FormatNumber.FormatAmount(speedupPrice));
            // This is the fraction completed. With upgradeTime 60 and 45 remaining, the slider
            // shows (60 - 45) / 60 = 0.25. The 1.0f factor makes the division floating-point.
            progressSlider.value = (upgradeTime - DataStore.Instance.UpgradeTimer[Key]) * 1.0f / upgradeTime;
            progressText.text = TimeWrapper.FormatTimeString(DataStore.Instance.UpgradeTimer[Key]);

            // While the upgrade runs, the button stays enabled whatever the gold held; gold is
            // checked on click in SpeedUpUpgradeTimer.
            increaseButton.interactable = true;
            Text[] texts = increaseButton.GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                text.color = Color.white;
            }
        }
        else
        {
            // The cost texts are refreshed first. After that, a missing required building or too
            // little devotion can still turn the result to false.
            bool enough = UpdateCostTexts();

            if (!String.IsNullOrEmpty(requireBuilding) && DataStore.Instance.Buildings[requireBuilding] < 1)
            {
                enough = false;
            }

            if (requireDevotion > 0 && DataStore.Instance.DeityDevotion < requireDevotion)
            {
                enough = false;
            }

            increaseButton.interactable = enough;
            Text[] texts = increaseButton.GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                text.color = enough ? Color.white : Color.grey;
            }
        }

        // The running state is read from the timer again, and it swaps the cost rows and button
        // label for the progress bar, price and coin icon.
        cost.gameObject.SetActive(!DataStore.Instance.UpgradeTimer.ContainsKey(Key));
        increaseButtonText.gameObject.SetActive(!DataStore.Instance.UpgradeTimer.ContainsKey(Key));
        progress.gameObject.SetActive(DataStore.Instance.UpgradeTimer.ContainsKey(Key));
        increasePrise.gameObject.SetActive(DataStore.Instance.UpgradeTimer.ContainsKey(Key));
        increaseCoin.gameObject.SetActive(DataStore.Instance.UpgradeTimer.ContainsKey(Key));


        DetermineVisibility();
    }

    bool UpdateCostTexts()
    {
        // The loop does not stop at the first shortfall, so every cost text gets its colour, red
        // when more is needed than is held.
        bool enough = true;
        foreach (KeyValuePair<string, float> pair in requireResources)
        {
            if (pair.Value > DataStore.Instance.Resources[pair.Key])
            {
                enough = false;
            }
            string value = pair.Value > DataStore.Instance.Resources[pair.Key] ? String.Format("<color=red>{0}</color>", FormatNumber.Format(pair.Value)) : String.Format("{0}", FormatNumber.Format(pair.Value));
            costText[pair.Key].text = value;
        }
        return enough;
    }

    void DetermineVisibility()
    {
        // Once any of the four deity upgrades is owned, every row flagged IsDeity is hidden.
        if (IsDeity && (
         DataStore.Instance.Upgrades["deityBattle"] == 1 ||
         DataStore.Instance.Upgrades["deityFields"] == 1 ||
         DataStore.Instance.Upgrades["deityUnderworld"] == 1 ||
         DataStore.Instance.Upgrades["deityCats"] == 1
         ))
        {
            gameObject.SetActive(false);
            return;
        }

        // A completed upgrade (entry 1) hides its own row, and UpgradedItem shows it instead.
        if (DataStore.Instance.Upgrades[Key] == 1)
        {
            gameObject.SetActive(false);
            return;
        }

        if (requireUpgrades.Count == 0)
        {
            gameObject.SetActive(true);
            return;
        }

        // Every prerequisite must be 1 for the row to show; one unmet entry keeps the row hidden.
        bool required = true;
        for (int i = 0; i < requireUpgrades.Count; i++)
        {
            if (DataStore.Instance.Upgrades[requireUpgrades[i]] != 1)
            {
                required = false;
            }
        }

        gameObject.SetActive(required);
    }
}
