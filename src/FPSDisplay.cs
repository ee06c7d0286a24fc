/*
 * Shows a smoothed frame rate in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour {
	Text text;
	float deltaTime = 0;

	void Awake() {
		text = this.GetComponent<Text>();
	}

	// Update is called once per frame
	void Update () {
		if (this.text == null) {
			return;
		}

		// Moves the average 10% toward each new frame time. For example, 0.02 and a 0.01 frame
		// give 0.019, shown as "53 fps".
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		float fps = 1.0f / deltaTime;
		text.text = string.Format("{0:0.} fps", fps);
	}
}
