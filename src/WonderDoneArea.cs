/*
 * Shows the completed-wonder panel, visible only while the wonder's "completed" entry is true.
 * Init clones the given template once per resource key into the grid, names each clone after its
 * key and attaches a BonusButton for that key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WonderDoneArea : MonoBehaviour {

	Transform grid;
	List<string> keys = new List<string>{
		"food",
		"wood",
		"stone",
		"skins",
		"herbs",
		"ore",
		"leather",
		"metal",
		"piety"
	};

	public WonderDoneArea()
	{
	}

	public void Init(Transform bonusTemplate) {

		grid = transform.Find ("grid");

		for (int i = 0; i < keys.Count; i++) {
			Transform t = UnityEngine.Object.Instantiate(bonusTemplate);
			t.name = keys [i];
			t.gameObject.AddComponent <BonusButton>().Init(keys[i]);
			t.SetParent (grid);
			// SetParent keeps the world transform by default, so the local position is zeroed and
			// the template's scale is copied after parenting.
			t.localPosition = Vector3.zero;
			t.localScale = bonusTemplate.localScale;

		}

		YJTopicManager.Instance.Subscribe ("onwondercompleted", DetermineState);
		YJTopicManager.Instance.Subscribe ("onwonderupdated", DetermineState);

		DetermineState (null);
	}

	private void DetermineState(object obj) {
		transform.gameObject.SetActive (Convert.ToBoolean(DataStore.Instance.Wonder ["completed"]));
	}
}
