/*
 * Shows the population entry named by Key as an int, each gametick and at start; a missing key
 * leaves the text unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Population : MonoBehaviour
{
	public string Key;

	private Text text;

	// Use this for initialization
	void Start()
	{
		YJTopicManager.Instance.Subscribe("gametick", Gametick);

		text = GetComponent<Text>();
		Gametick(null);
	}

	void Gametick(object o)
	{
		if (!DataStore.Instance.Population.ContainsKey(Key) || text == null)
			return;
		// Convert.ToInt32 rounds halves to even, so 2.5 shows 2 and 3.5 shows 4.
		text.text = Convert.ToInt32((float)DataStore.Instance.Population[Key]).ToString();
	}
}
