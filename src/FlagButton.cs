/*
 * A flag choice in the flag picker, identified by its GameObject name: Init shows the matching
 * sprite and activates the button, and a click reports that name to FlagPanel.SetFlag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FlagButton : MonoBehaviour, IPointerClickHandler {

    private string flag;

    private Image flagImage;

    void Awake ()
    {
        
    }
	
    void Start ()
    {
        
    }

    public void Init()
    {
        flag = name;
        flagImage = transform.Find("Image").GetComponent<Image>();
        flagImage.sprite = Sprites.GetFlagSprite(flag);

        gameObject.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }

        FlagPanel.SetFlag(flag);
    }
}
