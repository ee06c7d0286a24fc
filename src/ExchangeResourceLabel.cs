/*
 * Shows DataStore's ExchangeAmount as "+N", so 5 becomes "+5". It is set in Start and again on
 * every "ontradeupdated" topic until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeResourceLabel : MonoBehaviour {
  Text text;

  void Start() {
    text = GetComponent<Text>();
    YJTopicManager.Instance.Subscribe("ontradeupdated", DetermineState);
    DetermineState(null);
  }

  void OnDestroy() {
    YJTopicManager.Instance.Unsubscribe("ontradeupdated", DetermineState);
  }

  void DetermineState(object obj) {
    text.text = string.Format("+{0}", DataStore.Instance.ExchangeAmount);
  }
}
