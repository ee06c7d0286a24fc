/*
 * Shows online time, cast to int and formatted by TimeWrapper, refreshed each gametick and at
 * start.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Online : MonoBehaviour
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
		text.text = TimeWrapper.FormatTimeString((int)DataStore.Instance.OnLine);
	}
}
