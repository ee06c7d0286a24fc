/*
 * Shows the unemployed count through the localized "unemployedlabel" format. It updates on four
 * population topics and once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnemployLabel : MonoBehaviour
{
	Text text;

	// Use this for initialization
	void Start ()
	{
		YJTopicManager.Instance.Subscribe("newunemployed", UnemployChanged);
		YJTopicManager.Instance.Subscribe("unemployoccupied", UnemployChanged);
		YJTopicManager.Instance.Subscribe("unemployreleased", UnemployChanged);
		YJTopicManager.Instance.Subscribe("populationchanged", UnemployChanged);

		text = GetComponent<Text> ();

		UnemployChanged (null);
	}

	void UnemployChanged(object obj)
	{
		// A count of zero or less is wrapped in red color tags.
		text.text = string.Format (LocalizedText.Texts ["unemployedlabel"], 
			(float)DataStore.Instance.Population ["unemployed"] > 0 ? DataStore.Instance.Population ["unemployed"].ToString () : string.Format ("<color=red>{0}</color>", DataStore.Instance.Population ["unemployed"]));
	}
}
