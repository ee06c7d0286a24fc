/*
 * On start, fills the sibling Text with the localized string for Key, formatting a fixed amount
 * into it for five keys; any other key leaves the text untouched.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class GiftLocalizedLabel : MonoBehaviour
{
	public string Key;

	// Use this for initialization
	void Start()
	{

		if (Key == "gifttext1")
			GetComponent<Text>().text = string.Format(LocalizedText.Texts[Key], "+1500");
		if (Key == "gifttext2")
			GetComponent<Text>().text = string.Format(LocalizedText.Texts[Key], "+100");
		if (Key == "gifttext3")
			GetComponent<Text>().text = string.Format(LocalizedText.Texts[Key], "+10");
		if (Key == "gifttext4")
			GetComponent<Text>().text = LocalizedText.Texts[Key];
		if (Key == "gifttext5")
			GetComponent<Text>().text = string.Format(LocalizedText.Texts[Key], "+1000");
		if (Key == "gifttext6")
			GetComponent<Text>().text = string.Format(LocalizedText.Texts[Key], "30");

	}
}
