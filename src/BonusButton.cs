/*
 * A selectable wonder reward. Init shows the sprite and localized label for its key, and a click
 * passes that key to DataStore.WonderSelect, playing the click sound only when a SoundManager
 * instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BonusButton : MonoBehaviour, IPointerClickHandler
{
    public string Key;

    Text text;
    Image image;

    public void Init(string key)
    {
        Key = key;

        text = transform.Find("Text").GetComponent<Text>();
        image = transform.Find("Image").GetComponent<Image>();

        image.sprite = Sprites.GetResourcesSprite(Key);
        text.text = LocalizedText.Texts[Key];
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DataStore.Instance.WonderSelect(Key);

        if (SoundManager.Instance) {
            SoundManager.Instance.PlayClickSound();
        }
    }
}
