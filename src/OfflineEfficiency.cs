/*
 * Shows the offline efficiency as a percentage, refreshed on each gametick and newunemployed
 * topic. The label is hidden until the firstunemployed switch is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfflineEfficiency : MonoBehaviour
{
	Text value;

	// Use this for initialization
	void Start ()
	{
		value = transform.Find ("Value").GetComponent<Text>();

		YJTopicManager.Instance.Subscribe ("newunemployed", DetermineState);
		YJTopicManager.Instance.Subscribe ("gametick", DetermineState);

		DetermineState (null);
	}

	void DetermineState(object obj)
	{
		transform.gameObject.SetActive (DataStore.Instance.Switches["firstunemployed"]);

		// The stored fraction is scaled by 100, so 0.75 prints "75%".
		value.text = string.Format ("{0}%", (float)DataStore.Instance.OfflineEfficiency * 100);
	}		
}
