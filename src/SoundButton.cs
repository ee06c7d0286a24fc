/*
 * Toggle for the saved audio-on setting. On start the sprite reflects LocalSave. Each click flips
 * the stored flag, updates the sprite and passes the new state to the sound manager if one exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour, IPointerClickHandler
{
	public Sprite OnSprite;
	public Sprite OffSprite;

	Image image;


	void Start()
	{
		image = GetComponent<Image>();
		image.sprite = LocalSave.GetAudioOn() ? OnSprite : OffSprite;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (SoundManager.Instance)
			SoundManager.Instance.PlayClickSound();
		LocalSave.SetAudioOn(!LocalSave.GetAudioOn());
		image.sprite = LocalSave.GetAudioOn() ? OnSprite : OffSprite;

		if (SoundManager.Instance)
			SoundManager.Instance.SetIsOn(LocalSave.GetAudioOn());
	}



}
