/*
 * Shows the amount of the resource named by Key, refreshed on game ticks and on new-unemployed,
 * manual and click resource changes. The value turns red when it has reached its cap or, for
 * "freeland", when it is exactly zero. Gold and diamond are shown as plain integers.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class ResourceLabel : MonoBehaviour {
    public string Key;

    Text text;

    void Start() {
        YJTopicManager.Instance.Subscribe("gametick", Gametick);
        YJTopicManager.Instance.Subscribe("newunemployed", Gametick);
        YJTopicManager.Instance.Subscribe("resourcemanualchanged", Gametick);
        YJTopicManager.Instance.Subscribe("resourceclickchanged", Gametick);

        text = GetComponent<Text>();
        Gametick(null);
    }

    void Gametick(object o) {
        if (!DataStore.Instance.Resources.ContainsKey(Key) || text == null) return;
        // && binds tighter than ||, so this reads as (capped) or (freeland at zero). A resource
        // without a cap entry can only turn red through the freeland case.
        if (DataStore.Instance.ResourcesCap.ContainsKey(Key) && (float)DataStore.Instance.Resources[Key] >= (float)DataStore.Instance.ResourcesCap[Key] || (Key == "freeland" && (float)DataStore.Instance.Resources[Key] == 0)) {
            text.text = string.Format("<color=red>{0}</color>", FormatNumber.Format((float)DataStore.Instance.Resources[Key]));
        } else {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 12.5
            // gold shows as 12 and 12.6 as 13.
            text.text = Key == "gold" || Key == "diamond" ? Convert.ToInt32((float)DataStore.Instance.Resources[Key]).ToString() : FormatNumber.Format((float)DataStore.Instance.Resources[Key]);
        }
    }
}
