/*
 * Clickable tab that shows its panel and OnColor when On, and otherwise moves the panel
 * off-screen. Clicking an inactive tab clears its group, sets itself On, then refreshes every tab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton : MonoBehaviour, IPointerClickHandler {
	public bool On;
	public Transform ActiveTransform;
	public Color OffColor, OnColor;
	public Image Graphic;
	public TabGrounp Grounp;

	Vector2 originPos, hidePos = new Vector2(-2000f, -2000f);
	RectTransform activeRectTransform;

	void Awake()
	{
		if(Graphic == null)
			return;
		activeRectTransform = ActiveTransform.GetComponent<RectTransform>();
		originPos = activeRectTransform.anchoredPosition;
	}

	// Use this for initialization
	void Start () {
		// Activates the panel once; from then on, tabs hide it by position instead of deactivating
		// it.
		ActiveTransform.gameObject.SetActive(true);
		SwitchTab();
	}

	public void SwitchTab()
	{
		Graphic.color = On ? OnColor : OffColor;
		activeRectTransform.anchoredPosition = On ? originPos : hidePos;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(SoundManager.Instance)
			SoundManager.Instance.PlayClickSound();

		if(On)return;
		if(Grounp == null)return;

		Grounp.TurnOff();

		On = true;
		Grounp.Switch();
	}

}
