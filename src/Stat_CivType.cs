/*
 * Shows the localized label for civtype followed by the civ type, e.g. civtype2 for type 2,
 * refreshed each gametick and at start.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_CivType : MonoBehaviour
{

	private Text text;

	// Use this for initialization
	void Start()
	{
		YJTopicManager.Instance.Subscribe("gametick", Gametick);

		text = GetComponent<Text>();
		Gametick(null);
	}

	void Gametick(object obj)
	{
		text.text = LocalizedText.Texts[string.Format("civtype{0}", DataStore.Instance.CivType)];
	}
}
