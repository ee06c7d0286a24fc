/*
 * Keeps a static handle to the last AboutPanel to run Awake so other code can reveal its Content
 * child, while the Confirm button inside hides Content again. Show does nothing before any
 * instance has woken.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutPanel : MonoBehaviour
{
    public static AboutPanel Instance;

    private Transform tr;
    private Transform content;
    private Button confirm;

    private void Awake()
    {
        Instance = this;
        tr = transform;
        content = tr.Find("Content");
        confirm = content.Find("Container/Confirm").GetComponent<Button>();
        confirm.onClick.AddListener(Hide);
    }

    private void Hide()
    {
        content.gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.content.gameObject.SetActive(true);
    }
}
