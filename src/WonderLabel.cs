/*
 * Shows the wonder's progress with two decimals and a percent sign, so 42.5 becomes "42.50%". It
 * refreshes on game ticks and on "onwonderupdated" topics.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WonderLabel : MonoBehaviour {
  public string Key;
  Text text;

  void Start() {
    YJTopicManager.Instance.Subscribe("gametick", Gametick);
    YJTopicManager.Instance.Subscribe("onwonderupdated", Gametick);
    text = GetComponent<Text>();
    Gametick(null);
  }

  void Gametick(object o) {
    text.text = string.Format("{0}%", Convert.ToSingle(DataStore.Instance.Wonder["progress"]).ToString("0.00"));
  }
}
