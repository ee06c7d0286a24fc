/*
 * Sets up the trade video entry. Init hides it, fills the gain label with the product1 dollarsgold
 * value from the trade table as "+N", clears the cost label, and wires the button to the SDK
 * video.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class VideoItem : MonoBehaviour {
	private Text gold;
	private Text rmb;
	private Button increaseButton;

	public void Init() {
		gameObject.SetActive(false);

		gold = transform.Find("Gain/Text").GetComponent<Text>();
		rmb = transform.Find("Cost/Text").GetComponent<Text>();
		increaseButton = transform.Find("IncreaseButton Group/IncreaseButton").GetComponent<Button>();

		increaseButton.onClick.AddListener(Watch);

		gold.text = string.Format("+{0}", YJDataManager.Instance.GetInt("trade", "product1", "dollarsgold"));
		rmb.text = string.Empty;
	}

	private void Watch() {
		SdkManager.ShowVideo();
	}
}
