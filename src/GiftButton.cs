/*
 * Opens the gift panel on click and hides itself once the gift is bought. That happens at Start if
 * the purchase is already saved, and otherwise when "onboughtpackage" is published.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour, IPointerClickHandler
{
    private void Start()
    {
        if (LocalSave.HasBoughtGift())
        {
            gameObject.SetActive(false);
            return;
        }
        YJTopicManager.Instance.Subscribe("onboughtpackage", OnBought);
    }

    private void OnBought(object obj)
    {
        gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        GiftPanel.Show();
    }
}
