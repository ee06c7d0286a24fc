/*
 * Shows noclan when the clan has zero members; otherwise shows the joinedclan text formatted with
 * the clan name and member count. Refreshed every gametick and at start.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class Stat_Clan : MonoBehaviour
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
		text.text = DataStore.Instance.ClanMembers == 0 ? LocalizedText.Texts["noclan"] : string.Format(LocalizedText.Texts["joinedclan"], DataStore.Instance.ClanName, DataStore.Instance.ClanMembers);
	}
}
