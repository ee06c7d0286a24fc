/*
 * Result panel that lists plundered resource amounts and hides when its Plunder button is pressed.
 * Start maps eleven resource keys to Text labels under Content/Plunders. Show writes each supplied
 * amount with a plus sign and reveals the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlunderResult : MonoBehaviour {
    public static PlunderResult Instance;

    private Transform tr;
    private Transform content;
    private UnityEngine.UI.Button plunder;
    /// <summary>
    /// Keyed by resource id; every key passed to Show must be one of the eleven added in Start, or
    /// the lookup throws.
    /// </summary>
    private Dictionary<string, UnityEngine.UI.Text> plunderTexts;

	private void Awake () {
        Instance        = this;
	}

    void Start () {
        plunderTexts    = new Dictionary<string, UnityEngine.UI.Text> ();
        tr              = transform;
        content         = tr.Find ("Content");
        plunder         = content.Find ("Plunder").GetComponent<UnityEngine.UI.Button> ();
        plunder.onClick.AddListener (Plunder);

        plunderTexts.Add ("food", content.Find("Plunders/FoodItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("wood", content.Find("Plunders/WoodItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("stone", content.Find("Plunders/StoneItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("skins", content.Find("Plunders/SkinItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("herbs", content.Find("Plunders/HerbItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("ore", content.Find("Plunders/OreItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("leather", content.Find("Plunders/LeatherItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("metal", content.Find("Plunders/MetalItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("land", content.Find("Plunders/LandItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("trophies", content.Find("Plunders/TrophiesItem/Text").GetComponent<UnityEngine.UI.Text> ());
        plunderTexts.Add ("skulls", content.Find("Plunders/SkullItem/Text").GetComponent<UnityEngine.UI.Text> ());
    }

    private void Plunder() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        // Only hides the panel; the labels keep their text until a later Show overwrites them.
        content.gameObject.SetActive (false);
    }
    
    /// <summary>
    /// Keys absent from plunders keep their earlier label text; for example, {food: 12.5} changes
    /// only the food label, to +12.5.
    /// </summary>
    public static void Show(Dictionary<string, float> plunders) {
        if (Instance == null) { return; }
        foreach(KeyValuePair<string, float> kv in plunders) {
            Instance.plunderTexts [kv.Key].text = string.Format("+{0}", kv.Value);
        }
        Instance.content.gameObject.SetActive (true);
    }
}
