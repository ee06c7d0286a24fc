/*
 * Shows how many achievements have the value 1, recounted on every gametick and once at start; any
 * other value is not counted.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Achievement : MonoBehaviour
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
		int result = 0;
		foreach (var pair in DataStore.Instance.Achievements)
		{
			if ((int)pair.Value == 1)
				result++;
		}
		text.text = string.Format(LocalizedText.Texts["ge"], result);
	}
}
