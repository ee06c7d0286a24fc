/*
 * Maps the happiness efficiency to a mood label each gametick: above 1.4 happy, above 1.2 glad,
 * above 0.8 normal, above 0.6 nothappy, otherwise hate. For example, 1.0 shows normal.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Happiness : MonoBehaviour
{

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
		var happiness = (float)DataStore.Instance.Efficiency["happiness"];
		// With no current population, the mood always shows normal, whatever the happiness value.
		if ((float)DataStore.Instance.Population["current"] > 0)
		{
			if (happiness > 1.4f)
			{
				text.text = LocalizedText.Texts["happy"];
			}
			else if (happiness > 1.2f)
			{
				text.text = LocalizedText.Texts["glad"];
			}
			else if (happiness > 0.8f)
			{
				text.text = LocalizedText.Texts["normal"];
			}
			else if (happiness > 0.6f)
			{
				text.text = LocalizedText.Texts["nothappy"];
			}
			else
			{
				text.text = LocalizedText.Texts["hate"];
			}
		}
		else
		{
			text.text = LocalizedText.Texts["normal"];
		}
	}
}
