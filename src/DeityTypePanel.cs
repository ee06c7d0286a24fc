/*
 * Shows one deity's name with the current devotion figure, and stays active only while the upgrade
 * named by Key equals 1. Init must run first. It caches the text, resolves the name and
 * re-evaluates whenever an upgrade or building completes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DeityTypePanel : MonoBehaviour
{
    public string Key;

    private Text deityDesc;
    private string deityName;

    public void Init()
    {
        deityDesc = transform.Find("Texts/Text").GetComponent<Text>();
        deityName = GetDeityName();

        YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);
        YJTopicManager.Instance.Subscribe("buildingcompleted", DetermineState);

        DetermineState(null);
    }

    private void DetermineState(object obj)
    {
        deityDesc.text = string.Format("{0} - {1}{2}",
            deityName,
            DataStore.Instance.DeityDevotion,
            LocalizedText.Texts["daydevotion"]);
        gameObject.SetActive(DataStore.Instance.Upgrades[Key] == 1);
    }

    /// <summary>
    /// Only the four deity keys map to a localised name, and any other Key yields an empty name.
    /// </summary>
    private string GetDeityName()
    {
        if (Key == "deityBattle")
        {
            return LocalizedText.Texts["deitybattle"];
        }
        if (Key == "deityFields")
        {
            return LocalizedText.Texts["deityfields"];
        }
        if (Key == "deityUnderworld")
        {
            return LocalizedText.Texts["deityunderworld"];
        }
        if (Key == "deityCats")
        {
            return LocalizedText.Texts["deitycats"];
        }
        return string.Empty;
    }
}
