/*
 * Shows a pooled resource sprite for the given key at a random spot, with a random tilt. Depth and
 * scale follow its height. The sprite is parented to the plain from ForthPlain. Each frame it
 * despawns itself once its world x falls below -3.5.
 */
using UnityEngine;

public class ResourceUnit : MonoBehaviour {

	Transform tr;
	Transform image;
	float endPos = -3.5f;

	void Start() {
		tr = transform;
		image = tr.Find ("image");
	}

	public void Init(string key) {
		tr = transform;
		image = tr.Find ("image");
		image.GetComponent<SpriteRenderer> ().sprite = Sprites.GetResourcesSprite (key);
		SetStartPos ();
	}

	void SetStartPos () {
		float x = Random.Range(-2.64f, 2.59f);
		float y = Random.Range (-5.02f, -4.04f);
		// 0.98 is the height of the y range, so the ratio runs from 0 to 1. At y=-4.53 it is 0.5,
		// which gives z 0 and scale 0.9.
		float ratio = (y - (-5.02f)) / 0.98f;
		float z = -1f + 2f * ratio;
		float scale = 1.2f - 0.6f * ratio;
		// Integer Random.Range excludes its maximum, so the tilt is a whole number of degrees from
		// -45 to 44.
		float rotation = Random.Range(-45, 45);

		tr.localPosition = new Vector3 (x, y, z);
		tr.localScale = new Vector3 (scale, scale, scale);
		image.localRotation = Quaternion.Euler (image.localEulerAngles.x, image.localEulerAngles.y, rotation);

		Transform plain = ForthPlain.GetPlain ();
		if (plain == null) {
			return;
		}

		tr.parent = plain;
	}

	void Update() {
		float xpos = tr.position.x;
		if (xpos < endPos) {
			ResourceExpression.DespawnUnit (tr);
		}
	}
}
