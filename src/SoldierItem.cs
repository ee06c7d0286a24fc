/*
 * Manages one soldier kind by showing its count and cap and by recruiting or releasing soldiers in
 * batches. Batch size is limited by the conquest click cap, resources, remaining cap and
 * unemployed population. Init caches the UI, wires the buttons and subscribes DetermineState to
 * population, conquest and unemployment events. It subscribes DetermineInitState to upgrade
 * completion, which reloads per-level costs before refreshing. DetermineState computes the batch
 * sizes and UpdateCostTexts turns the batch into the negative amounts Increase spends, so Increase
 * relies on the last refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoldierItem : MonoBehaviour
{
    private const string FIGHTUNIT = "fightunit";

    public string Key;

    /// <summary>
    /// Per-unit costs for the current soldier level. adjustedRequireResources holds the negated
    /// total for the current increase batch.
    /// </summary>
    private Dictionary<string, float> requireResources;
    private Dictionary<string, float> adjustedRequireResources;
    private string requireBuilding;
    private string requireBuildingText;
    private Text desc;
    private Text amount;
    private Image itemImage;
    private Transform cost;
    private List<Transform> costs;
    private Dictionary<string, Text> costText;
    private Button descrease;
    private Text descreaseText;
    private Button increase;
    private Text increaseText;

    /// <summary>
    /// Batch sizes shown on the buttons and recomputed on each DetermineState. Increase and
    /// Descrease use the last computed values.
    /// </summary>
    private int increaseAmount;
    private int decreaseAmount;

    public void Init(string key)
    {
        Key = key;

        desc = transform.Find("Texts/Desc").GetComponent<Text>();
        amount = transform.Find("Texts/Amount2").GetComponent<Text>();
        itemImage = transform.Find("ItemImage").GetComponent<Image>();
        cost = transform.Find("Costs");
        costs = new List<Transform>();
        for (var i = 1; i < 4; i++)
        {
            costs.Add(cost.Find(string.Format("Cost{0}", i)));
        }
        descrease = transform.Find("DecreaseButton Group/DecreaseButton").GetComponent<Button>();
        descreaseText = transform.Find("DecreaseButton Group/DecreaseButton/Background/Text").GetComponent<Text>();
        increase = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();
        increaseText = transform.Find("IncreaseButton Group/IncreaseButton/Background/Text").GetComponent<Text>();

        InitElements();

        YJTopicManager.Instance.Subscribe("populationchanged", DetermineState);
        YJTopicManager.Instance.Subscribe("conquestclickcapschanged", DetermineState);
        YJTopicManager.Instance.Subscribe("unemployoccupied", DetermineState);
        YJTopicManager.Instance.Subscribe("unemployreleased", DetermineState);
        YJTopicManager.Instance.Subscribe("newunemployed", DetermineState);
        YJTopicManager.Instance.Subscribe("onstartconquest", DetermineState);
        YJTopicManager.Instance.Subscribe("onendconquest", DetermineState);
        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineInitState);

        DetermineInitState(null);
    }

    private void DetermineInitState(object obj)
    {
        CalculateRequires();
        DetermineState(null);
    }

    private void InitElements()
    {
        // The required building, its text and the sprite are always read from the level-1 row,
        // whatever the current level.
        var soldierLevelKey = string.Format("{0}_{1}", Key, 1);
        requireBuilding = YJDataManager.Instance.GetString(FIGHTUNIT, soldierLevelKey, "requireBuilding");
        requireBuildingText = YJDataManager.Instance.GetString(FIGHTUNIT, soldierLevelKey, "requireBuildingText");
        itemImage.sprite = Sprites.GetFightUnitSprite(YJDataManager.Instance.GetString(FIGHTUNIT, soldierLevelKey, "sprite"));

        descrease.onClick.AddListener(Descrease);
        increase.onClick.AddListener(Increase);
    }

    private void CalculateRequires()
    {
        // Rebuilt from scratch, so a level change that drops a resource also drops its cost entry
        // and text.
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

        // Starts as a copy of the per-unit costs, and UpdateCostTexts overwrites each entry with
        // the negated batch cost.
        adjustedRequireResources = new Dictionary<string, float>(requireResources);
        costText = new Dictionary<string, Text>();
        // A level that needs fewer resources leaves the slots it does not use hidden.
        foreach (var slot in costs)
        {
            slot.gameObject.SetActive(false);
        }
        var i = 0;
        foreach (var req in requireResources)
        {
            var cost = costs[i];
            cost.gameObject.SetActive(true);

            var txt = cost.Find("Text").GetComponent<Text>();
            txt.text = req.Value.ToString();
            costText.Add(req.Key, txt);

            cost.Find("Image").GetComponent<Image>().sprite = Sprites.GetResourcesSprite(req.Key);
            i++;
        }
    }

    private void AppendRequires(string key)
    {
        // Costs come from the row for the current level, so at level 2 the row is "{Key}_2".
        var soldierLevel = (int)DataStore.Instance.SoldierLevel[Key];
        var soldierLevelKey = string.Format("{0}_{1}", Key, soldierLevel);
        var req = YJDataManager.Instance.GetInt(FIGHTUNIT, soldierLevelKey, key);
        if (req > 0)
        {
            requireResources.Add(key, req);
        }
    }

    private void Descrease()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        // Releasing refunds the per-unit cost for each released soldier as a positive change.
        // Releasing 4 at 10 food each returns 40 food.
        DataStore.Instance.UnemployReleaseFromSolider(Key, decreaseAmount);

        var keys = new List<string>();
        var values = new List<float>();
        foreach (var req in requireResources)
        {
            keys.Add(req.Key);
            values.Add(req.Value * decreaseAmount);
        }
        DataStore.Instance.ResourceManualChanged(keys, values);
    }

    private void Increase()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        // This key goes through OccupyUnemployToAngle and spends the batch cost unconditionally.
        // Other kinds spend only when the occupy call reports success.
        if (Key == "angle")
        {
            DataStore.Instance.OccupyUnemployToAngle(Key, increaseAmount);
            DataStore.Instance.ResourceManualChanged(new List<string>(adjustedRequireResources.Keys),
                new List<float>(adjustedRequireResources.Values));
            return;
        }
        var occupied = DataStore.Instance.OccupyUnemployToSoldier(Key, increaseAmount);
        if (!occupied)
        {
            return;
        }
        DataStore.Instance.ResourceManualChanged(new List<string>(adjustedRequireResources.Keys),
            new List<float>(adjustedRequireResources.Values));
    }

    private void DetermineState(object o)
    {
        var soldierLevel = (int)DataStore.Instance.SoldierLevel[Key];
        var soldierLevelKey = string.Format("{0}_{1}", Key, soldierLevel);
        var name = YJDataManager.Instance.GetString(FIGHTUNIT, soldierLevelKey, "name");

        // Until the required building exists, the text names that requirement instead of the cap.
        if ((long) DataStore.Instance.Buildings[requireBuilding] == 0)
        {
            desc.text = string.Format("{0}{1}",
                name,
                requireBuildingText);
        }
        else
        {
            // The cap turns red once the soldier count has reached it.
            var cap = DataStore.Instance.Caps.ContainsKey(Key) &&
                DataStore.Instance.Caps[Key] <= DataStore.Instance.Soldiers[Key]
                ? string.Format("<color=red>{0}</color>", Mathf.RoundToInt(DataStore.Instance.Caps[Key]))
                : Mathf.RoundToInt(DataStore.Instance.Caps[Key]).ToString();
            desc.text = string.Format("{0} ({1}{2})",
                name,
                LocalizedText.Texts["soldiercap"],
                cap);
        }

        var maxByClicks = DataStore.Instance.ClickCaps["conquestcaps"];
        var maxByResources = CalculateMaxAmount();
        // The batch is the smaller of the conquest click cap and CalculateMaxAmount. A click cap
        // of 10 with resources for 2 gives +2.
        increaseAmount = maxByClicks < maxByResources

            ? maxByClicks
            : maxByResources;
        // A batch of 0 disables the button but the label still reads "+1".
        increase.interactable = increaseAmount != 0 && SoldierCaps() > 0;
        increaseText.color = increaseAmount != 0 && SoldierCaps() > 0
            ? Color.white
            : Color.grey;
        increaseText.text = increaseAmount == 0 ? "+1" : string.Format("+{0}", increaseAmount);
        UpdateCostTexts();

        // Releasing is blocked while raiding and when none of this kind are left.
        descrease.interactable = !DataStore.Instance.Raiding && DataStore.Instance.Soldiers[Key] > 0;
        descreaseText.color = !DataStore.Instance.Raiding && DataStore.Instance.Soldiers[Key] > 0
            ? Color.white
            : Color.grey;
        // The release batch is the smaller of the click cap and the current count. A cap of 10
        // with 4 soldiers gives -4.
        decreaseAmount = DataStore.Instance.ClickCaps["conquestcaps"] > DataStore.Instance.Soldiers[Key]
            ? (int)DataStore.Instance.Soldiers[Key]
            : DataStore.Instance.ClickCaps["conquestcaps"];
        descreaseText.text = decreaseAmount == 0 ? "-1" : string.Format("-{0}", decreaseAmount);
        // This kind can only be recruited here, never released.
        if (Key == "angle")
        {
            descrease.gameObject.SetActive(false);
        }

       amount.text = Mathf.CeilToInt(DataStore.Instance.Soldiers[Key]).ToString();
    }

    private void UpdateCostTexts()
    {
        foreach (var req in requireResources)
        {
            // A zero batch prices one unit, matching the "+1" label.
            var cost = increaseAmount == 0
                ? req.Value
                : req.Value*increaseAmount;
            var text = cost > DataStore.Instance.Resources[req.Key]
                ? string.Format("<color=red>{0}</color>", FormatNumber.Format(cost))
                : string.Format("{0}", FormatNumber.Format(cost));
            costText[req.Key].text = text;

            // Stored negated so Increase can pass these values straight to ResourceManualChanged
            // as a spend.
            adjustedRequireResources[req.Key] = -cost;
        }
    }

    /// <summary>
    /// Each resource limits the batch to stock divided by unit cost, truncated. For example, 35
    /// food at 10 each allows 3 and 40 wood at 5 each allows 8, so the limit is 3. A remaining cap
    /// of 2 then lowers it to 2, and the unemployed count applies last except for "angle". With no
    /// requirements, only the cap and unemployed limits apply.
    /// </summary>
    private int CalculateMaxAmount()
    {
        var min = int.MaxValue;
        foreach (var req in requireResources)
        {
            var amount = (int) ((float) DataStore.Instance.Resources[req.Key]/req.Value);
            if (amount < min)
            {
                min = amount;
            }
        }
        if (min > SoldierCaps())
        {
            min = (int)SoldierCaps();
        }
        if (Key != "angle" && min > DataStore.Instance.Population["unemployed"])
        {
            min = (int)DataStore.Instance.Population["unemployed"];
        }
        return min;
    }

    /// <summary>
    /// Free capacity is the cap minus current soldiers. It is floored at 0, with a warning, when
    /// the count exceeds the cap.
    /// </summary>
    private float SoldierCaps()
    {
        var val = DataStore.Instance.Caps[Key] - DataStore.Instance.Soldiers[Key];
        if (val < 0)
        {
            Debug.LogWarning("Why soldier cap less than 0");
            val = 0;
        }
        return val;
    }
}
