/*
 * When clicked, switches to the help panel and then activates its help content, but only if a
 * HelpPanel instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HelpButton : MonoBehaviour, IPointerClickHandler
{
	#region IPointerClickHandler implementation

	public void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
		PanelSwitcher.Instance.ShowPanel (PanelType.Help, null);

		if(HelpPanel.Instance)
		{
			HelpPanel.Instance.ActiveHelp ();
		}
	}

	#endregion

}
