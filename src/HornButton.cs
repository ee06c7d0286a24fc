/*
 * Shows the horn button only during a raid. Pressing it plays a sound and calls DataStore.Horn,
 * and on updatehornprogress it fills a slider from HornFactor over HornMaxFactor.
 */
using UnityEngine;
using UnityEngine.UI;

public class HornButton : MonoBehaviour {
    private Slider progress;

    public void Init() {
        GetComponent<Button> ().onClick.AddListener (Horn);
        progress = transform.Find ("Slider").GetComponent<Slider> ();
        progress.value = 0;
        YJTopicManager.Instance.Subscribe ("gametick", DetermineState);
        YJTopicManager.Instance.Subscribe ("onstartconquest", DetermineState);
        YJTopicManager.Instance.Subscribe ("onendconquest", DetermineState);
        YJTopicManager.Instance.Subscribe ("updatehornprogress", HornProgress);
        DetermineState (null);
    }

    private void HornProgress(object obj) {
        // Both values are cast to float before dividing; for example, a factor of 3 with a maximum
        // of 12 fills the slider to 0.25.
        progress.value = (float)DataStore.Instance.HornFactor / (float)DataStore.Instance.HornMaxFactor;
    }

    private void Horn() {
		if(SoundManager.Instance){SoundManager.Instance.PlayHornSound ();}
        DataStore.Instance.Horn ();
    }

    private void DetermineState(object o) {
        this.gameObject.SetActive (DataStore.Instance.Raiding);
    }
}
