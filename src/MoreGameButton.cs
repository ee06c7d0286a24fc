using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Opens the SDK's more-games page.
/// </summary>
public class MoreGameButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        SdkManager.OpenEgameMoreGame();
    }
}
