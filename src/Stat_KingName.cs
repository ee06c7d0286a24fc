/*
 * Shows the king's name, or the localized default when it is null or empty, refreshed on every
 * gametick and at start.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_KingName : MonoBehaviour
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
		text.text = string.IsNullOrEmpty(DataStore.Instance.KingName) ? LocalizedText.Texts["defaultkingname"] : DataStore.Instance.KingName;
	}
}
