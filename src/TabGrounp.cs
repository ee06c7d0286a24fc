/*
 * Holds a set of tabs: TurnOff clears every On flag, and Switch reapplies each tab's visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TabGrounp : MonoBehaviour {
	public TabButton[] Tabs;

	public void Switch()
	{
		for(int i = 0; i < Tabs.Length; i ++)
		{
			Tabs[i].SwitchTab();
		}
	}

	public void TurnOff()
	{
		for(int i = 0; i < Tabs.Length; i ++)
		{
			Tabs[i].On = false;
		}
	}
}
