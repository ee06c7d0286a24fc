/*
 * Places a pooled human at a random spot with a random tint from Colors. Depth and scale follow
 * its height. The human is then parented to the plain given by ForthPlain. Each frame it despawns
 * itself once its world x drops below -3.9.
 */
using UnityEngine;

public class HumanUnit : MonoBehaviour {

	public Color[] Colors;

	Transform tr;
	SpriteRenderer image;
	float endPos = -3.9f;

	void Start() {
		tr = transform;
		image = tr.Find ("image").GetComponent<SpriteRenderer> ();
	}

	public void Init() {
		// References are looked up here as well, because Init runs right after Spawn, before a new
		// object's Start.
		tr = transform;
		image = tr.Find ("image").GetComponent<SpriteRenderer> ();
		SetStartPos ();
	}

	void SetStartPos () {
		image.color = Colors [Random.Range(0, Colors.Length)];

		float x = Random.Range(-2.53f, 2.58f);
		float y = Random.Range (-4.59f, -3.87f);
		float ratio = (y - (-4.59f)) / (-3.87f - (-4.59f));
		float z = -1f + 2f * ratio;
		float scale = 1.2f - 0.8f * ratio;
		tr.localPosition = new Vector3 (x, y, z);
		tr.localScale = new Vector3 (scale, scale, scale);

		Transform plain = ForthPlain.GetPlain ();
		if (plain == null) {
			return;
		}

		// The check in Update uses world x because the unit is now moved by its parent plain.
		tr.parent = plain;
	}

	void Update() {
		float xpos = tr.position.x;
		if (xpos < endPos) {
			HumanExpression.DespawnUnit (tr);
		}
	}
}
