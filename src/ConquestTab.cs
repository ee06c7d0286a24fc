/*
 * Shows the tabs only while the standard upgrade equals 1, rechecking whenever any upgrade
 * completes.
 */
using UnityEngine;

public class ConquestTab : MonoBehaviour {

    public void Init() {
        YJTopicManager.Instance.Subscribe ("upgradecompleted", DetermineState);
        DetermineState (null);
    }

    private void DetermineState(object o) {
        this.gameObject.SetActive (DataStore.Instance.Upgrades ["standard"] == 1);
    }

}
