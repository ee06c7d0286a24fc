/*
 * Shows the percentage bonus earned for one resource and redraws it on every wonder update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BonusLabel : MonoBehaviour
{
    public string Key;

    Text text;
    Image image;

    public void Init(string key)
    {
        Key = key;

        text = transform.Find("Text").GetComponent<Text>();
        image = transform.Find("Image").GetComponent<Image>();

        image.sprite = Sprites.GetResourcesSprite(Key);

        YJTopicManager.Instance.Subscribe("onwonderupdated", DetermineState);
        DetermineState(null);
    }

    void DetermineState(object obj)
    {
        // Hidden while the stored level is below 1; each level adds 10 percent, so a stored 3
        // reads "+30%".
        transform.gameObject.SetActive(Convert.ToInt32(DataStore.Instance.Wonder[Key]) >= 1);
        text.text = string.Format("+{0}%", Convert.ToInt32(DataStore.Instance.Wonder[Key]) * 10);
    }
}
