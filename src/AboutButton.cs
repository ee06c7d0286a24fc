/*
 * Opens the AboutPanel through its static Show when this object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AboutButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        AboutPanel.Show();
    }
}
