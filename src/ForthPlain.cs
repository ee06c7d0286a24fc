/*
 * Offers, through a static GetPlain, whichever of the two assigned transforms has the larger local
 * x. It returns null before Awake has set Instance.
 */
using UnityEngine;

public class ForthPlain : MonoBehaviour {

	public static ForthPlain Instance;
	public Transform Plain1;
	public Transform Plain2;

	void Awake() {
		ForthPlain.Instance = this;
	}

	public static Transform GetPlain() {
		if (ForthPlain.Instance == null) {
			return null;
		}
		return ForthPlain.Instance.GetLeftPlain ();
	}

	Transform GetLeftPlain() {
		float p1x = Plain1.transform.localPosition.x;
		float p2x = Plain2.transform.localPosition.x;

		return p1x > p2x ? Plain1 : Plain2;
	}
}
