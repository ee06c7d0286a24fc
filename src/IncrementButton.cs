/*
 * On click, plays the collect sound if a SoundManager exists, then passes the pointer's screen
 * position to GameMaster.Increse.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IncrementButton : MonoBehaviour, IPointerClickHandler
{
	#region IPointerClickHandler implementation

	public void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(SoundManager.Instance)
		{
			SoundManager.Instance.PlayCollectSound ();
		}

		GameMaster.Increse (eventData.position);
	}

	#endregion



}
