/*
 * Shows one completed upgrade as a single line of name and description. The line is active only
 * while its Upgrades entry is 1, rechecked whenever an upgrade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UpgradedItem : MonoBehaviour
{

    const string upgradeTable = "upgrade";
    public string Key;

    Text nameText;

    public void Init(string key)
    {

        Key = key;
        nameText = transform.Find("Texts/Name").GetComponent<Text>();

        nameText.text = String.Format("<color=yellow><i>·{0} - </i></color> {1}", YJDataManager.Instance.GetString(upgradeTable, Key, "name"), YJDataManager.Instance.GetString(upgradeTable, Key, "desc"));

        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);
        DetermineState(null);

    }

    void DetermineState(object obj)
    {
        // A row spawned before completion stays hidden until the next "upgradecompleted" publish.
        gameObject.SetActive(DataStore.Instance.Upgrades[Key] == 1);
    }

}
