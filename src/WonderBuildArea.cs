/*
 * Offers the button that starts building the wonder, visible only while the stored notstart value
 * is true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class WonderBuildArea : MonoBehaviour
{
    Button buildBtn;

    public void Init()
    {
        buildBtn = transform.Find("BuildBtn").GetComponent<Button>();
        buildBtn.onClick.AddListener(BuildWonder);

        // Visibility is rechecked on each of these three topics and once right away below.
        YJTopicManager.Instance.Subscribe("onwonderupdated", DetermineState);
        YJTopicManager.Instance.Subscribe("onwonderbegin", DetermineState);
        YJTopicManager.Instance.Subscribe("onwonderrewardpicked", DetermineState);

        DetermineState(null);
    }

    void DetermineState(object obj)
    {
        // Convert.ToBoolean reads the stored notstart value; true keeps the area shown.
        transform.gameObject.SetActive(Convert.ToBoolean(DataStore.Instance.Wonder["notstart"]));
    }

    void BuildWonder()
    {
        if (SoundManager.Instance) {
            SoundManager.Instance.PlayClickSound();
        }

        DataStore.Instance.StartBuildWonder();
    }
}
