/*
 * At Start, puts the Cn sprite into this object's Image at native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLogo : MonoBehaviour {
	public Sprite En;
	public Sprite Cn;

	void Start () {
        Image image = GetComponent<Image>();
        image.sprite = Cn;
        image.SetNativeSize();
	}

}
