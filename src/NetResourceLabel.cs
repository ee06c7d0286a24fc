/*
 * Shows the per-second net rate of the resource named by Key, refreshed on each
 * "netresourceupdated" topic. A yellow "+N%" from DataStore's ClanMembers is put in front when
 * that value is non-zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetResourceLabel : MonoBehaviour {
  public string Key;

  Text text;

  void Start() {
    YJTopicManager.Instance.Subscribe("netresourceupdated", Gametick);
    text = GetComponent<Text>();
    Gametick(null);
  }

  void Gametick(object o) {
    if (!DataStore.Instance.NetResources.ContainsKey(Key) || text == null) return;
    // The sign is written here and only the magnitude is formatted: -2 appears in red with a
    // leading minus, +2 in lime with no plus sign, and 0 uncolored.
    string rateText = (float)DataStore.Instance.NetResources[Key] < 0 ? string.Format("<color=red>-{0}/s</color>", FormatNumber.FormatNetResource(Mathf.Abs((float)DataStore.Instance.NetResources[Key]))) : ((float)DataStore.Instance.NetResources[Key] > 0 ? string.Format("<color=lime>{0}/s</color>", FormatNumber.FormatNetResource(Mathf.Abs((float)DataStore.Instance.NetResources[Key]))) : string.Format("{0}/s", FormatNumber.FormatNetResource(Mathf.Abs((float)DataStore.Instance.NetResources[Key]))));
    var percent = (int)DataStore.Instance.ClanMembers;
    // When the percent is zero the first placeholder is empty, so the text starts with a space.
    text.text = string.Format("{0} {1}", percent == 0 ? string.Empty : string.Format("<color=yellow>+{0}%</color>", percent), rateText);
  }
}
