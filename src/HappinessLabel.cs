/*
 * Maps the happiness efficiency value to a localized mood word on each game tick. It falls back to
 * the "normal" text whenever the current population is zero or less.
 */
using UnityEngine.UI;
using UnityEngine;

public class HappinessLabel : MonoBehaviour {
  Text text;

  void Start() {
    YJTopicManager.Instance.Subscribe("gametick", Gametick);
    text = GetComponent<Text>();
    Gametick(null);
  }

  void Gametick(object o) {
    var happiness = (float)DataStore.Instance.Efficiency["happiness"];
    if ((float)DataStore.Instance.Population["current"] > 0) {
      // The thresholds are strict: 1.3 gives "glad", while exactly 1.2 falls through to "normal".
      if (happiness > 1.4f) {
        text.text = LocalizedText.Texts["happy"];
      } else if (happiness > 1.2f) {
        text.text = LocalizedText.Texts["glad"];
      } else if (happiness > 0.8f) {
        text.text = LocalizedText.Texts["normal"];
      } else if (happiness > 0.6f) {
        text.text = LocalizedText.Texts["nothappy"];
      } else {
        text.text = LocalizedText.Texts["hate"];
      }
    }
    else{
text.text = LocalizedText.Texts["normal"];
    }
  }
}
