/*
 * Shows the localized string for Key in the sibling Text, optionally with a full-width colon;
 * SetText reapplies it.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
	public string Key;
	public bool AppendColon;

	// Use this for initialization
	void Start()
	{
		SetText();
	}

	public void SetText()
	{
		GetComponent<Text>().text = AppendColon ? string.Format("{0}：", LocalizedText.Texts[Key]) : LocalizedText.Texts[Key];
	}
}
