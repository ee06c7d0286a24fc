/*
 * Lists the wonder bonus for each of nine resources plus a status line. Init clones one BonusLabel
 * per key into the grid, then redraws the status text whenever the wonder updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyWonderArea : MonoBehaviour
{
    Text text;
    Transform grid;

    List<string> keys = new List<string>() { "food", "wood", "stone", "skins", "herbs", "ore", "leather", "metal", "piety" };
    
    public void Init(Transform bonusLabelTemplate)
    {
        text = transform.Find("notfinished").GetComponent<Text>();
        grid = transform.Find("grid");

        for (int i = 0; i < keys.Count; i++) {
            Transform item = Instantiate(bonusLabelTemplate);
            item.name = keys[i];

            // Each label subscribes on its own and hides itself while its level is below 1.
            item.gameObject.AddComponent<BonusLabel>().Init(keys[i]);

            item.SetParent(grid);
            item.localPosition = Vector3.zero;
            item.localScale = bonusLabelTemplate.localScale;
        }

        YJTopicManager.Instance.Subscribe("onwonderupdated", DetermineState);
        DetermineState(null);
    }

    void DetermineState(object obj)
    {
        // Any total above zero shows the bonus text; otherwise the not-finished text is shown.
        text.text = Convert.ToInt32(DataStore.Instance.Wonder["total"]) > 0 ? LocalizedText.Texts["wonderbuff"] : LocalizedText.Texts["notfinished"];
    }
}
