/*
 * Drives one pending trade offer row. Init must run before any topic arrives: it caches the child
 * widgets, wires the button to DataStore.CommitTrade and subscribes to the trade topics.
 * "ontradebegin" rebuilds the whole row, including the gained resource's sprite and amount.
 * "ontradeupdated" and "resourcemanualchanged" only refresh the timer, the cost and whether the
 * player can afford it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrivateTradeItem : MonoBehaviour {
  Text timer;
  Image exchageImage;
  Text exchange;
  Image requestImage;
  Text request;
  Button increaseButton;

  public void Init() {
    timer = transform.Find("Texts/Timer").GetComponent<Text>();
    exchageImage = transform.Find("Gain/Image").GetComponent<Image>();
    exchange = transform.Find("Gain/Text").GetComponent<Text>();
    requestImage = transform.Find("Cost/Image").GetComponent<Image>();
    request = transform.Find("Cost/Text").GetComponent<Text>();
    increaseButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();
    increaseButton.onClick.AddListener(CommitTrade);
    YJTopicManager.Instance.Subscribe("ontradebegin", DetermineInitState);
    YJTopicManager.Instance.Subscribe("ontradeupdated", DetermineState);
    YJTopicManager.Instance.Subscribe("resourcemanualchanged", DetermineState);
    DetermineInitState(null);
  }

  void CommitTrade() {
    if (SoundManager.Instance) {
      SoundManager.Instance.PlayClickSound();
    }
    DataStore.Instance.CommitTrade();
  }

  void DetermineState(object obj) {
    // The row stays visible only while the trade timer is positive. The timer is rounded up to
    // whole units before formatting, so 0.3 is formatted as 1.
    transform.gameObject.SetActive(Convert.ToSingle(DataStore.Instance.Trade["timer"]) > 0);
    timer.text = TimeWrapper.FormatTimeString(Mathf.CeilToInt(Convert.ToSingle(DataStore.Instance.Trade["timer"])));
    string requestkey = DataStore.Instance.Trade["requestkey"].ToString();
    int requestAmount = Convert.ToInt32(DataStore.Instance.Trade["request"]);
    // Affordability compares the requested amount with the player's stock of requestkey.
    // Requesting 50 with 40 held shows the cost in red, and the next line disables the button and
    // turns its child texts grey.
    request.text = requestAmount > (float)DataStore.Instance.Resources[requestkey] ? string.Format("<color=red>-{0}</color>", FormatNumber.Format((long)requestAmount)) : string.Format("-{0}", FormatNumber.Format((long)requestAmount));
    increaseButton.interactable = requestAmount <= (float)DataStore.Instance.Resources[requestkey];
    foreach (var text in increaseButton.GetComponentsInChildren<Text>()) {
      text.color = increaseButton.interactable ? Color.white : Color.grey;
    }
  }

  void DetermineInitState(object obj) {
    DetermineState(null);
    exchageImage.sprite = Sprites.GetResourcesSprite(DataStore.Instance.Trade["exchangekey"].ToString());
    exchange.text = string.Format("+{0}", FormatNumber.Format((long)Convert.ToInt32(DataStore.Instance.Trade["exchanges"])));
    requestImage.sprite = Sprites.GetResourcesSprite(DataStore.Instance.Trade["requestkey"].ToString());
  }
}
