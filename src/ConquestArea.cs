/*
 * Shows three conquest buttons whose targets slide with progress: button i targets max(0,
 * LastConquested - 3) + i. Init caches each button's image, label and canvas group, wires clicks
 * to spawn enemies, and subscribes to game topics. Tick and unemployment topics refresh only
 * interactivity, while conquest start and end also refresh sprites and labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConquestArea : MonoBehaviour {
    private List<Transform>         conquestButtons;
    private List<UnityEngine.UI.Image>        conquestImages;
    private List<UnityEngine.UI.Text>         conquestTexts;
    private List<CanvasGroup>       conquestCanvasGroups;

    public void Init() {
        conquestButtons         = new List<Transform> ();
        conquestImages          = new List<UnityEngine.UI.Image> ();
        conquestTexts           = new List<UnityEngine.UI.Text> ();
        conquestCanvasGroups    = new List<CanvasGroup> ();

        // Children conquest1 to conquest3 fill slots 0 to 2, so index i - 1 always matches child
        // i; Init must run before any topic handler indexes these lists.
        for(int i = 1; i < 4; i++) {
            conquestButtons.Add (transform.Find (string.Format ("conquest{0}", i)));
            conquestImages.Add (conquestButtons [i - 1].GetComponent<UnityEngine.UI.Image> ());
            conquestTexts.Add (conquestButtons [i - 1].Find ("Image/Text").GetComponent<UnityEngine.UI.Text> ());
            conquestCanvasGroups.Add (conquestButtons [i - 1].GetComponent<CanvasGroup> ());
            if (i == 1) {
                conquestButtons [i - 1].GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (Invade1);
            }
            if (i == 2) {
                conquestButtons [i - 1].GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (Invade2);
            }
            if (i == 3) {
                conquestButtons [i - 1].GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (Invade3);
            }
        }
        YJTopicManager.Instance.Subscribe ("gametick", DetermineState);
        YJTopicManager.Instance.Subscribe ("unemployoccupied", DetermineState);
        YJTopicManager.Instance.Subscribe ("unemployreleased", DetermineState);
        YJTopicManager.Instance.Subscribe ("onstartconquest", DetermineInitState);
        YJTopicManager.Instance.Subscribe ("onendconquest", DetermineInitState);
        DetermineInitState (null);
    }

    private void Invade3() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        // With LastConquested 5 the offset is 2, so this button spawns target 5; at 3 or below the
        // offset is 0 and it spawns target 3.
        FightManager.SpawnEnemies (Mathf.Max (0, DataStore.Instance.LastConquested - 3) + 3);
    }

    private void Invade2() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        FightManager.SpawnEnemies (Mathf.Max (0, DataStore.Instance.LastConquested - 3) + 2);
    }

    private void Invade1() {
		if(SoundManager.Instance){SoundManager.Instance.PlayClickSound ();}
        FightManager.SpawnEnemies (Mathf.Max (0, DataStore.Instance.LastConquested - 3) + 1);
    }

    /// <summary>
    /// Refreshes interactivity and then loads each button's sprite and localized label by target
    /// number; for example, target 4 reads key conquesttype4.
    /// </summary>
    private void DetermineInitState(object obj) {
        DetermineState (null);

        for(int i = 1; i < 4; i++) {
            int j = Mathf.Max (0, DataStore.Instance.LastConquested - 3) + i;
            conquestImages[i - 1].sprite = Sprites.GetConquestSprite (j.ToString ());
            conquestTexts [i - 1].text = LocalizedText.Texts [string.Format ("{0}{1}", "conquesttype", j)];
        }
    }

    void DetermineState(object obj) {
        for(int i = 1; i < 4; i++) {
            int j = Mathf.Max (0, DataStore.Instance.LastConquested - 3) + i;
            // A button is usable only if its target is already conquered, the post-fight delay is
            // done and a soldier exists; otherwise it drops to half alpha. With LastConquested 2
            // the targets are 1, 2 and 3, so only the first two are enabled.
            conquestCanvasGroups [i - 1].interactable = j <= DataStore.Instance.LastConquested && DataStore.Instance.IsFightEndDelayDone () && FightManager.HasSoldier ();
            conquestCanvasGroups [i - 1].alpha = j <= DataStore.Instance.LastConquested && DataStore.Instance.IsFightEndDelayDone () && FightManager.HasSoldier () ? 1 : 0.5f;
        }

        // The whole area hides during a raid, which is when HornButton shows itself.
        gameObject.SetActive (!DataStore.Instance.Raiding);
    }
}
