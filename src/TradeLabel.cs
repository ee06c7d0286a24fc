/*
 * Shows DataStore's TradeTimes count, set in Start and refreshed on each "ontradeupdated" topic.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeLabel : MonoBehaviour {
  Text text;

  void Start() {
    text = GetComponent<Text>();
    YJTopicManager.Instance.Subscribe("ontradeupdated", DetermineState);
    DetermineState(null);
  }

  void DetermineState(object obj) {
    text.text = DataStore.Instance.TradeTimes.ToString();
  }
}
