/*
 * Displays one enemy slot, with Apply choosing the sprite, count line and description for either a
 * wild group or an enemy soldier kind. Clicking the slot opens its description panel and clicking
 * that panel's button closes it, each with a click sound when a SoundManager exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyItem : MonoBehaviour, IPointerClickHandler
{
    private string Key;
    private Image image;
    private Text levelAmount;
    private Transform descPanel;
    private Text desc;

    private void Awake()
    {
        image = transform.Find("Image").GetComponent<Image>();
        levelAmount = transform.Find("LevelAmount").GetComponent<Text>();
        descPanel = transform.Find("DescPanel");
        desc = transform.Find("DescPanel/Text").GetComponent<Text>();

        descPanel.GetComponent<Button>().onClick.AddListener(PanelClick);
    }

    private void PanelClick()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        descPanel.gameObject.SetActive(false);
    }

    public void Apply(string key)
    {
        Key = key;

        string soldierKey;
        // Wild groups use their own key as the fight unit row and show only a count. Soldier kinds
        // always use their level-1 row, "{Key}_1", for the sprite and show both level and count.
        // Counts round up, so 2.3 shows as 3.
        if (Key == "wolves" || Key == "bandits" || Key == "barbarians")
        {
            soldierKey = Key;
            levelAmount.text = string.Format(": {0}",
                Mathf.CeilToInt(DataStore.Instance.Population[Key]));
        }
        else
        {
            soldierKey = string.Format("{0}_{1}", Key, 1);
            levelAmount.text = string.Format("Lv{0}: {1}",
                DataStore.Instance.ESoldierLevel[Key],
                Mathf.CeilToInt(DataStore.Instance.ESoldiers[Key]));
        }
        image.sprite = Sprites.GetFightUnitSprite(YJDataManager.Instance.GetString("fightunit", soldierKey, "sprite"));
        // The description comes from the localised key "{Key}desc" for both wild groups and
        // soldier kinds.
        desc.text = LocalizedText.Texts[string.Format("{0}desc", Key)];
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        descPanel.gameObject.SetActive(true);
    }
}
