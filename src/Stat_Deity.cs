/*
 * Lists which of the four deity achievements (fields, battle, underworld, cats) are at 1,
 * refreshed on every gametick and at start. When all four are 0 it shows nodeity. Otherwise each
 * deity at 1 is appended in its own rich-text color, always in the order fields, battle,
 * underworld, cats, and the list is placed in the deityed text.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Deity : MonoBehaviour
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
		// A value other than 0 or 1 still takes the else branch but adds no name, so the list can
		// be empty.
		if ((int)DataStore.Instance.Achievements["cats"] == 0 && (int)DataStore.Instance.Achievements["battle"] == 0 && (int)DataStore.Instance.Achievements["fields"] == 0 && (int)DataStore.Instance.Achievements["underworld"] == 0)
		{
			text.text = LocalizedText.Texts["nodeity"];
		}
		else
		{
			var builder = new System.Text.StringBuilder();

			if ((int)DataStore.Instance.Achievements["fields"] == 1)
			{
				builder.Append(string.Format("<color=orange>{0}  </color>", LocalizedText.Texts["deityfields"]));
			}

			if ((int)DataStore.Instance.Achievements["battle"] == 1)
			{
				builder.Append(string.Format("<color=brown>{0}  </color>", LocalizedText.Texts["deitybattle"]));
			}

			if ((int)DataStore.Instance.Achievements["underworld"] == 1)
			{
				builder.Append(string.Format("<color=lightblue>{0}  </color>", LocalizedText.Texts["deityunderworld"]));
			}

			if ((int)DataStore.Instance.Achievements["cats"] == 1)
			{
				builder.Append(string.Format("<color=magenta>{0}  </color>", LocalizedText.Texts["deitycats"]));
			}

			text.text = string.Format(LocalizedText.Texts["deityed"], builder);
		}

	}
}
