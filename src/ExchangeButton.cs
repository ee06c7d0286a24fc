/*
 * Turns the attached button into an exchange trigger for the resource named by Key. A click plays
 * the click sound, stops when held gold is below 1, and otherwise asks DataStore to exchange.
 * Topic subscriptions made in Start are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeButton : MonoBehaviour {
  Button button;
  public string Key;

  void Start() {
    button = GetComponent<Button>();
    button.onClick.AddListener(OnPointerClick);
    YJTopicManager.Instance.Subscribe("gametick", DetermineState);
    YJTopicManager.Instance.Subscribe("resourcemanualchanged", DetermineState);
    DetermineState(null);
  }

  void OnDestroy() {
    YJTopicManager.Instance.Unsubscribe("gametick", DetermineState);
    YJTopicManager.Instance.Unsubscribe("resourcemanualchanged", DetermineState);
  }

  void DetermineState(object obj) {
  }

  public void OnPointerClick() {
    
    if (SoundManager.Instance) {
      SoundManager.Instance.PlayClickSound();
    }
    // The gold check runs before Exchange, so with 0.5 gold the insufficient-gold prompt runs and
    // no exchange is attempted.
    if ((float)DataStore.Instance.Resources["gold"] < 1) {
        PayTutorial.InsufficientGold();
        Debug.LogWarning("黄金不足");
      return;
    }
    DataStore.Instance.Exchange(Key);
  }
}
