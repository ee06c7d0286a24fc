using UnityEngine;

[ExecuteInEditMode]
public class ShowWorldPos : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Also runs in edit mode, logging the world position every frame.
		Debug.LogWarning (transform.position);
	}
}
