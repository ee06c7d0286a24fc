/*
 * On click, plays the click sound when available and opens the rename panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RenameButton : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		if (SoundManager.Instance)
			SoundManager.Instance.PlayClickSound();
		RenamePanel.Show();
	}
}
