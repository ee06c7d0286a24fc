/*
 * Shows the raw click count from DataStore, refreshed on every gametick and once at start.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_ClickLevels : MonoBehaviour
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
		text.text = DataStore.Instance.Clicks.ToString();
	}
}
