/*
 * Presents an action with its resource cost and a button that performs it. Init must run first. It
 * caches child UI, reads the name, description, sprite and costs from the "upgrade" table row
 * named by Key, fills one cost slot per required resource and subscribes to resource, building and
 * upgrade changes. Each change re-checks affordability to colour the costs and enable the button.
 * The item is visible only while one of the four deity upgrades equals 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Iconoclasm : MonoBehaviour
{
    private const string upgradeTable = "upgrade";

    public string Key;

    private Dictionary<string, long> requireResources;
    private Text desc;
    private Text nameText;
    private Image itemImage;
    private Transform cost;
    private List<Transform> costs;
    private Dictionary<string, Text> costText;
    private Button increaseButton;

    /// <summary>
    /// An empty key keeps the Key already set on the component, which is how DeityPanel initialises
    /// it.
    /// </summary>
    public void Init(string key = "")
    {
        if (!string.IsNullOrEmpty(key))
        {
            Key = key;
        }

        desc = transform.Find("Texts/Desc").GetComponent<Text>();
        nameText = transform.Find("Texts/Name").GetComponent<Text>();
        itemImage = transform.Find("ItemImage").GetComponent<Image>();
        cost = transform.Find("Costs");
        costs = new List<Transform>();
        // Four cost slots, Cost1 to Cost4, are available, and requirements take them in the order
        // the dictionary enumerates them.
        for (var i = 1; i < 5; i++)
        {
            costs.Add(cost.Find(string.Format("Cost{0}", i)));
        }
        increaseButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();

        InitElements();

        YJTopicManager.Instance.Subscribe("resourcemanualchanged", DetermineState);
        YJTopicManager.Instance.Subscribe("buildingcompleted", DetermineState);
        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);

        DetermineState(null);
    }

    private void InitElements()
    {
        nameText.text = YJDataManager.Instance.GetString(upgradeTable, Key, "name");
        desc.text = YJDataManager.Instance.GetString(upgradeTable, Key, "desc");
        itemImage.sprite = Sprites.GetUpgradeSprite(YJDataManager.Instance.GetString(upgradeTable, Key, "sprite"));
        requireResources = new Dictionary<string, long>();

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
        increaseButton.onClick.AddListener(Upgrade);
    }

    private void Upgrade()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        // Affordability is not checked here. The button is interactable only when DetermineState
        // found every cost covered.
        DataStore.Instance.Iconoclasm();

        var changeList = new List<float>();
        foreach (var res in requireResources.Values)
        {
            // Costs are sent as negatives, so a requirement of 50 stone removes 50 stone.
            changeList.Add(-res);
        }
        DataStore.Instance.ResourceManualChanged(new List<string>(requireResources.Keys), changeList);
    }

    private void AppendRequires(string key)
    {
        // Only resources with a positive amount in the row become requirements, so a row with none
        // leaves requireResources empty.
        var req = YJDataManager.Instance.GetInt(upgradeTable, Key, key);
        if (req > 0)
        {
            requireResources.Add(key, req);
        }
    }

    private void DetermineState(object o)
    {
        var affordable = UpdateCostTexts();
        increaseButton.interactable = affordable;
        foreach (var txt in increaseButton.GetComponentsInChildren<Text>())
        {
            txt.color = affordable
                ? Color.white
                : Color.grey;
        }
        DetermineVisibility();
    }

    private void DetermineVisibility()
    {
        // Visible once any of the four deity upgrades equals 1, and hidden while none does.
        gameObject.SetActive(
            DataStore.Instance.Upgrades["deityBattle"] == 1 ||
                DataStore.Instance.Upgrades["deityFields"] == 1 ||
                DataStore.Instance.Upgrades["deityUnderworld"] == 1 ||
                DataStore.Instance.Upgrades["deityCats"] == 1);
    }

    private bool UpdateCostTexts()
    {
        var affordable = true;
        foreach (var req in requireResources)
        {
            // A single shortfall makes the whole action unaffordable, and with no requirements it
            // stays affordable.
            affordable &= req.Value <= DataStore.Instance.Resources[req.Key];
            // Costs above current stock turn red. Needing 120 wood with 80 held shows 120 in red.
            var text = req.Value > DataStore.Instance.Resources[req.Key]
                ? string.Format("<color=red>{0}</color>", FormatNumber.Format(req.Value))
                : string.Format("{0}", FormatNumber.Format(req.Value));
            costText[req.Key].text = text;
        }
        return affordable;
    }
}
