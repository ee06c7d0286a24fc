/*
 * Flag picker for clan creation. The chosen flag is kept in the static Flag field, starting at
 * "1", and SetFlag hides the picker and publishes creatclanflagupdated so listeners can read Flag.
 */
using UnityEngine;

public class FlagPanel : MonoBehaviour {
    public static FlagPanel Instance;

    public static string Flag = "1";

    private Transform tr;

    private Transform content;

    void Awake ()
    {
        Instance = this;
    }
	
    void Start () {
        tr = transform;
        content = tr.Find("Content");

        // The true argument includes inactive buttons, which their Init then activates.
        var flagButtons = GetComponentsInChildren<FlagButton>(true);
        foreach (var flagButton in flagButtons)
        {
            flagButton.Init();
        }
    }

    public static void Show()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.content.gameObject.SetActive(true);
    }

    private void Hide()
    {
        content.gameObject.SetActive(false);
    }

    public static void SetFlag(string flag)
    {
        if (Instance == null)
        {
            return;
        }

        Flag = flag;
        Instance.Hide();
        YJTopicManager.Instance.Publish("creatclanflagupdated", null);
    }
}
