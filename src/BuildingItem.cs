/*
 * Drives one row of the building panel. Init caches the widgets, reads the name, description,
 * required upgrade and per-resource costs from the building table, fills the cost slots, and
 * subscribes DetermineState to tick, resource, cap and completion topics. DetermineState either
 * shows a running build timer with its gold price, or works out how many units can be afforded and
 * refreshes the cost texts. A click then builds one unit at once, starts a timer for larger
 * amounts, or pays gold toward the running timer.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuildingItem : MonoBehaviour
{
    private const string buildingTable = "building";

    public string Key;

    public bool IsAltar;

    /// <summary>
    /// Upgrade key that must equal 1 in DataStore.Upgrades for the row to be visible; an empty
    /// value means the row is always visible.
    /// </summary>
    string requireUpgrade;

    /// <summary>
    /// Base per-unit costs, holding only the resources the table gives a positive amount.
    /// </summary>
    private Dictionary<string, float> requireResources;
    /// <summary>
    /// Scaled costs for the altar, mill and fortification, rebuilt by CalculateMaxAmount on every
    /// state pass.
    /// </summary>
    private Dictionary<string, float> increaseResources;
    /// <summary>
    /// Negative resource deltas for the amount about to be built, filled by UpdateCostTexts and
    /// passed to ResourceManualChanged.
    /// </summary>
    private Dictionary<string, float> adjustedRequireResources;

    Text desc;
    Text nameText;
    Text amount;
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

    /// <summary>
    /// Units the next click builds: the lower of the click cap and what resources allow. A value of
    /// 0 disables the button.
    /// </summary>
    int clickAmount;

    /// <summary>
    /// Gold price of the running timer, recomputed on each DetermineState.
    /// </summary>
    int speedupPrice;

    /// <summary>
    /// An empty key keeps the Key already set on the component.
    /// </summary>
    public void Init(string key = "")
    {
        if (!String.IsNullOrEmpty(key)) {
            Key = key;
        }

        desc = transform.Find("Texts/Desc").GetComponent<Text>();
        nameText = transform.Find("Texts/Name").GetComponent<Text>();
        amount = transform.Find("Texts/Amount2").GetComponent<Text>();
        itemImage = transform.Find("ItemImage").GetComponent<Image>();

        cost = transform.Find("Costs");
        costs = new List<Transform>();
        // Slots Cost1 to Cost3; InitElements fills them in order, one per positive cost.
        for (int i = 1; i < 4; i++) {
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
        YJTopicManager.Instance.Subscribe("buildingclickcapschanged", DetermineState);
        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);
        YJTopicManager.Instance.Subscribe("buildingcompleted", DetermineState);

        DetermineState(null);
    }

    void InitElements()
    {
        nameText.text = YJDataManager.Instance.GetString(buildingTable, Key, "name");
        desc.text = YJDataManager.Instance.GetString(buildingTable, Key, "desc");
        itemImage.sprite = Sprites.GetBuildingSprite(IsAltar ? "altar" : Key);
        requireUpgrade = YJDataManager.Instance.GetString(buildingTable, Key, "require");
        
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

        // Starts as a copy so every cost key is present before UpdateCostTexts overwrites the
        // values with negative amounts.
        adjustedRequireResources = new Dictionary<string, float>(requireResources);

        /* Init costs UIs */
        costText = new Dictionary<string, Text>();

        int i = 0;
        foreach (var r in requireResources) {
            Transform itemTransform = costs[i];
            itemTransform.gameObject.SetActive(true);
            Text text = itemTransform.Find("Text").GetComponent<Text>();
            text.text = r.Value.ToString();
            costText.Add(r.Key, text);
            itemTransform.Find("Image").GetComponent<Image>().sprite = Sprites.GetResourcesSprite(r.Key);
            i++;
        }

        increaseButton.onClick.AddListener(Increase);
    }

    void AppendRequires(string key)
    {
        // Zero or negative entries are skipped, so such resources get no slot and never limit the
        // amount.
        int req = YJDataManager.Instance.GetInt(buildingTable, Key, key);
        if (req > 0) {
            requireResources.Add(key, req);
        }
    }

    void Increase()
    {
        if (SoundManager.Instance) {
            SoundManager.Instance.PlayClickSound();
        }

        // A running timer turns the button into a gold payment; otherwise it starts a new build.
        if (DataStore.Instance.BuildingTimer.ContainsKey(Key)) {
            SpeedUpBuildingTimer();
            return;
        } else {
            SpawnNewBuilding();
        }

        
    }

    void SpawnNewBuilding()
    {
        // A single unit is built at once; larger amounts go through a timer.
        if (clickAmount == 1) {
            DataStore.Instance.NewBuilding(Key, 1);
            DataStore.Instance.ResourceManualChanged(new List<string>(adjustedRequireResources.Keys), new List<float>(adjustedRequireResources.Values));

        } else {
            TryNewBuildingTimer();
        }
    }

    void TryNewBuildingTimer() {
        // The timer only starts when SetLastTickTime reports true through its callback.
        OfflineManager.SetLastTickTime(b => {
            if (b) {
                NewBuildingTimer();
            }
        });
    }

    void NewBuildingTimer()
    {
        DataStore.Instance.NewBuildingTimer(Key, clickAmount);
        // Resources are deducted with the negative deltas computed by the last UpdateCostTexts.
        DataStore.Instance.ResourceManualChanged(new List<string>(adjustedRequireResources.Keys), new List<float>(adjustedRequireResources.Values));
    }

    void SpeedUpBuildingTimer()
    {
        // When CostGold returns false, the insufficient-gold prompt is shown and
        // BuildingTimerUpdate is not called.
        if (!DataStore.Instance.CostGold(speedupPrice)) {
            PayTutorial.InsufficientGold();
            Debug.LogWarning("Insufficient gold.");
            return;
        }

        DataStore.Instance.BuildingTimerUpdate(Key, -1);
    }

    void DetermineState(object obj)
    {
        if (DataStore.Instance.BuildingTimer.ContainsKey(Key)) {
            // Example: 10 remaining units, TimePerUnit 0.5 and GoldPerSecond 3 give ceil(15) = 15
            // gold.
            speedupPrice = Mathf.CeilToInt(DataStore.Instance.BuildingTimer[Key]["timercurrentcount"] *
                DataStore.Instance.TimePerUnit * DataStore.Instance.GoldPerSecond);
            // Red when gold is short; an exactly equal balance pays, so it is not red.
            increasePrise.text = speedupPrice <= DataStore.Instance.Resources["gold"] ? FormatNumber.FormatAmount(speedupPrice) : String.Format("<color=red>{0}</color>", FormatNumber.FormatAmount(speedupPrice));

            // Fraction done: with a total of 20 and a current count of 5, the slider reads 15/20 =
            // 0.75.
            progressSlider.value = (DataStore.Instance.BuildingTimer[Key]["timertotalcount"]
                - DataStore.Instance.BuildingTimer[Key]["timercurrentcount"]) * 1f / DataStore.Instance.BuildingTimer[Key]["timertotalcount"];

            progressText.text = TimeWrapper.FormatTimeString(Mathf.CeilToInt(DataStore.Instance.BuildingTimer[Key]["timercurrentcount"] *
                DataStore.Instance.TimePerUnit));

            increaseButton.interactable = true;

            foreach (var b in increaseButton.GetComponentsInChildren<Text>()) {
                b.color = Color.white;
            }
        } else {
            // Example: a cap of 10 and resources for 4 units give clickAmount 4. With no positive
            // costs the resource limit stays int.MaxValue and the cap decides.
            int maxAmount = DataStore.Instance.ClickCaps["buildingcaps"];
            int resourceCap = CalculateMaxAmount();

            clickAmount = maxAmount < resourceCap ? maxAmount : resourceCap;

            increaseButton.interactable = clickAmount != 0;
            increaseButtonText.color = clickAmount != 0 ? Color.white : Color.grey;
            
            // The altar's button label is never rewritten here.
            if (!IsAltar)
            increaseButtonText.text = clickAmount == 0 ? FormatNumber.FormatAmount("+", 1) : FormatNumber.FormatAmount("+", clickAmount);

            // Must follow CalculateMaxAmount, which rebuilds the increaseResources that
            // UpdateCostTexts reads for scaled buildings.
            UpdateCostTexts();
        }

        amount.text = DataStore.Instance.Buildings[Key].ToString();

        // While a timer runs, the costs and the + label are hidden and the progress bar, price and
        // coin are shown; otherwise it is the reverse.
        cost.gameObject.SetActive(!DataStore.Instance.BuildingTimer.ContainsKey(Key));
        increaseButtonText.gameObject.SetActive(!DataStore.Instance.BuildingTimer.ContainsKey(Key));
        progress.gameObject.SetActive(DataStore.Instance.BuildingTimer.ContainsKey(Key));
        increasePrise.gameObject.SetActive(DataStore.Instance.BuildingTimer.ContainsKey(Key));
        increaseCoin.gameObject.SetActive(DataStore.Instance.BuildingTimer.ContainsKey(Key));


        transform.gameObject.SetActive(String.IsNullOrEmpty(requireUpgrade) || (int)DataStore.Instance.Upgrades[requireUpgrade] == 1);
    }

    void UpdateCostTexts()
    {
        // Scaled buildings show the current per-unit price from CalculateMaxAmount; all others
        // show the base costs.
        var res = (Key == "mill" || Key == "fortification" || IsAltar) ? increaseResources : requireResources;

        foreach (var r in res) {
            // A zero amount still shows the single-unit cost, in red where it cannot be afforded.
            float amount = clickAmount == 0 ? r.Value : r.Value * clickAmount;

            string text = amount > DataStore.Instance.Resources[r.Key]
                ? String.Format("<color=red>{0}</color>", FormatNumber.Format(amount))
                : String.Format("{0}", FormatNumber.Format(amount));

            costText[r.Key].text = text;

            // Stored as a negative value so ResourceManualChanged subtracts it; for example, 3
            // units at 40 wood gives -120.
            adjustedRequireResources[r.Key] = -amount;
        }
    }

    int CalculateMaxAmount()
    {
        int maxAmount = int.MaxValue;

        if (IsAltar) {
            long amount = DataStore.Instance.Buildings[Key];

            increaseResources = new Dictionary<string, float>();

            foreach (var r in requireResources) {
                // The altar price grows linearly with the count built: a base of 50 with 3 built
                // gives floor(50 * 4) = 200.
                increaseResources.Add(r.Key, Mathf.FloorToInt(r.Value * (amount + 1)));
            }

            foreach (var r in increaseResources) {
                // Each resource allows floor(stock / price) units and the smallest wins; for
                // example, 250/100 = 2 and 90/30 = 3 give 2.
                int newMaxAmount = (int)(DataStore.Instance.Resources[r.Key] / r.Value);
                if (newMaxAmount < maxAmount) {
                    maxAmount = newMaxAmount;
                }
            }

            // We only want a single wheel everytime
            if (maxAmount > 1) maxAmount = 1;
            return maxAmount;
        } else if (Key == "mill" || Key == "fortification") {
            long amount = DataStore.Instance.Buildings[Key];

            increaseResources = new Dictionary<string, float>();

            foreach (var r in requireResources) {
                // The price grows by a further 5 percent per built unit: a base of 100 with 2
                // built gives floor(100 * 3 * 1.1025) = 330.
                increaseResources.Add(r.Key, Mathf.FloorToInt(r.Value * (amount + 1) * Mathf.Pow(1.05f, amount)));
            }

            foreach (var r in increaseResources) {
                int newMaxAmount = (int)(DataStore.Instance.Resources[r.Key] / r.Value);
                if (newMaxAmount < maxAmount) {
                    maxAmount = newMaxAmount;
                }
            }

            // We only want a single wheel everytime
            if (maxAmount > 1) maxAmount = 1;
            return maxAmount;
        } else {
            /* Check maximum amount */
            foreach (var r in requireResources) {
                // Same floor-and-minimum rule on base costs, with no limit of one unit.
                int newMaxAmount = (int)(DataStore.Instance.Resources[r.Key] / r.Value);
                if (newMaxAmount < maxAmount) {
                    maxAmount = newMaxAmount;
                }
            }
        }
        return maxAmount;
    }
}
