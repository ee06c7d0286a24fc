/*
 * Fills one shop purchase row from the "trade" data table for the given key. On a click it passes
 * the key and its display name to SdkManager.Pay. Init must run before the row is used, because it
 * caches the children and wires the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTradeItem : MonoBehaviour {
  const string tradeTable = "trade";
  public string Key;
  Text desc;
  Image itemImage;
  Text gold;
  Text rmb;
  Image goldImage;
  Button increaseButton;

  public void Init(string key) {
    Key = key;
    desc = transform.Find("Texts/Desc").GetComponent<Text>();
    itemImage = transform.Find("ItemImage").GetComponent<Image>();
    gold = transform.Find("Gain/Text").GetComponent<Text>();
    goldImage = transform.Find("Gain/Image").GetComponent<Image>();
    rmb = transform.Find("Cost/Text").GetComponent<Text>();
    desc.text = YJDataManager.Instance.GetString(tradeTable, Key, "name");
    // A non-zero mmgold marks a gold pack. Otherwise the row shows the diamond sprite and the
    // mmdiamond amount.
    var isGold = YJDataManager.Instance.GetInt(tradeTable, Key, "mmgold") != 0;
    itemImage.sprite = Sprites.GetTradeSprite(YJDataManager.Instance.GetString(tradeTable, Key, "sprite"));
    goldImage.sprite = Sprites.GetResourcesSprite(isGold ? "gold" : "diamond");
    gold.text = string.Format("+{0}", YJDataManager.Instance.GetInt(tradeTable, Key, isGold ? "mmgold" : "mmdiamond"));
    rmb.text = YJDataManager.Instance.GetString(tradeTable, Key, "mmprice");
    // On telecom the amount and price come from the egame columns, but the choice between gold and
    // diamond above still rests on mmgold.
    if (SdkManager.IsTelecom()) {
        gold.text = string.Format("+{0}", YJDataManager.Instance.GetInt(tradeTable, Key, isGold ? "egamegold" : "egamediamond"));
        rmb.text = YJDataManager.Instance.GetString(tradeTable, Key, "egameprice");
    }
    increaseButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();
    increaseButton.onClick.AddListener(Buy);
  }

  void Buy() {
    if (SoundManager.Instance) {
      SoundManager.Instance.PlayClickSound();
    }
  
    SdkManager.Instance.Pay(Key, YJDataManager.Instance.GetString(tradeTable, Key, "name"));
  }
}
