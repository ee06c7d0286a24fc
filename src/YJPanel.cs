using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace zenvorix
{
    /// <summary>
    /// Base of the dialogs and tips. Paths are relative to the panel's own object.
    /// </summary>
    public class YJPanel : MonoBehaviour {

        protected virtual void Awake()
        {
            StartCoroutine(InitChildren());
        }

        /// <summary>
        /// Wires the panel's children; subclasses override it.
        /// </summary>
        protected virtual IEnumerator InitChildren()
        {
            yield break;
        }

        /// <summary>
        /// Draws the panel above its siblings.
        /// </summary>
        protected void Topmost()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// A tap on the child at path calls callback, routed through YJUIEventManager.
        /// </summary>
        protected void SetButtonCallback(string path, Action<object> callback)
        {
            GameObject button = transform.Find(path).gameObject;
            YJUIEventSender sender = button.GetComponent<YJUIEventSender>();
            if (sender == null)
            {
                sender = button.AddComponent<YJUIEventSender>();
            }
            YJUIEventManager.Instance.OnClick(sender.FullPath, callback, null);
        }

        protected void ActiveChildren(bool active, string path)
        {
            transform.Find(path).gameObject.SetActive(active);
        }

        protected void SetText(string path, string text)
        {
            transform.Find(path).GetComponent<Text>().text = text;
        }

    }
}
