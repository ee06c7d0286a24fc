/*
 * On a pointer click, makes every LocalizedLabel under root, including those on inactive objects,
 * refresh its text through SetText.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobsSpawner : MonoBehaviour, IPointerClickHandler {

	public string key;

	public Transform root;

	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData eventData)
	{
		var labels = root.GetComponentsInChildren<LocalizedLabel>(true);
		foreach(var l in labels){
			l.SetText();
		}
	}

	#endregion
}
