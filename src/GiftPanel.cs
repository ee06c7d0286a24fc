/*
 * Holds the gift offer popup under a static handle set in Awake. The buy button passes the product
 * id "product6" and the localised gift name to SdkManager.Pay, and the close button hides Content.
 * Show and Hide toggle Content and do nothing before an instance has woken.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPanel : MonoBehaviour
{
    public static GiftPanel Instance;

    private Transform tr;
    private Transform content;
    private Button buy;
    private Button close;

    private void Awake()
    {
        Instance = this;
        tr = transform;
        content = tr.Find("Content");
        buy = content.Find("Container/Buy").GetComponent<Button>();
        close = content.Find("Container/Close").GetComponent<Button>();
        buy.onClick.AddListener(OnBuy);
        close.onClick.AddListener(OnClose);
    }

    private void OnClose()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        content.gameObject.SetActive(false);
    }

    private void OnBuy()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlayClickSound();
        }
        // Buying leaves the popup open, and closing it is left to Hide or the close button.
        SdkManager.Instance.Pay("product6", LocalizedText.Texts["giftname"]);
    }

    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.content.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.content.gameObject.SetActive(false);
    }
}
