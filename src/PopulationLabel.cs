/*
 * Shows the population entry named by Key on each game tick. The value is rounded up before number
 * formatting, so 3.2 is displayed as 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopulationLabel : MonoBehaviour {
  public string Key;
  Text text;

  void Start() {
    YJTopicManager.Instance.Subscribe("gametick", Gametick);
    text = GetComponent<Text>();
    Gametick(null);
  }

  void Gametick(object o) {
    if (!DataStore.Instance.Population.ContainsKey(Key) || text == null) return;
    text.text = FormatNumber.Format((long)Mathf.CeilToInt((float)DataStore.Instance.Population[Key]));
  }
}
