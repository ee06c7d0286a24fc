/*
 * Activates this object when Init runs and again on every "upgradecompleted" topic; it never
 * deactivates it.
 */
using UnityEngine;

public class TradeContentArea : MonoBehaviour {
  public void Init() {
    YJTopicManager.Instance.Subscribe("upgradecompleted", DetermineState);
    DetermineState(null);
  }

  void DetermineState(object obj) {
      transform.gameObject.SetActive(true);
  }
}
