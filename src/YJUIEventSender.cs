using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on a tappable object and hands each tap to YJUIEventManager, which routes it by FullPath
/// to the callback registered for it.
/// </summary>
public class YJUIEventSender : MonoBehaviour, IPointerClickHandler {

    /// <summary>
    /// The object's path from its root, such as "AlertDialog/Contents/Confirm".
    /// </summary>
    public string FullPath
    {
        get
        {
            string path = name;
            for (Transform tr = transform.parent; tr != null; tr = tr.parent)
            {
                path = tr.name + "/" + path;
            }
            return path;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        YJUIEventManager.Instance.HandleClick(this);
    }

    void OnDestroy()
    {
        if (YJUIEventManager.Instance != null)
        {
            YJUIEventManager.Instance.Unregister(this);
        }
    }

}
