/*
 * Keeps one alert panel and one confirm panel under this object, hides both in Awake and shows
 * them on demand. Opening is set by each open and cleared by each close. The confirm panel holds
 * the caller's callback and args until a button closes it. It then calls back with true for OK,
 * and false for close or cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    GameObject alertGo,
        confirmGo;

    Action<bool, object> callback;
    object args;

    public bool Opening;

    public static Dialog Instance { get; private set; }

    void Awake()
    {
        Instance = this;
        alertGo = transform.Find("Alert").gameObject;
        confirmGo = transform.Find("Confirm").gameObject;
        alertGo.SetActive(false);
        confirmGo.SetActive(false);
    }

    public void OnAlertClose()
    {
        alertGo.SetActive(false);
        Opening = false;
    }

    public void OnConfirmClose()
    {
        Opening = false;

        confirmGo.SetActive(false);
        if (callback != null)
            callback(false, args);
    }

    public void OnConfirmOk()
    {
        Opening = false;

        confirmGo.SetActive(false);
        if (callback != null)
            callback(true, args);
    }

    public void OnConfirmCancel()
    {
        Opening = false;

        confirmGo.SetActive(false);
        if (callback != null)
            callback(false, args);
    }

    public void OpenAlert(string msg)
    {
        alertGo.SetActive(true);
        alertGo.transform.Find("Container/Text").GetComponent<Text>().text = msg;
        // Moving the panel last among its siblings draws it above the other UI under the same
        // parent.
        alertGo.transform.SetAsLastSibling();

        Opening = true;
    }

    public void OpenConfirm(string msg, Action<bool, object> callback, object args = null, string ok = "", string cancel = "")
    {
        confirmGo.SetActive(true);
        confirmGo.transform.Find("Container/Text").GetComponent<Text>().text = msg;
        // A null or empty label falls back to the localized confirm or cancel text.
        confirmGo.transform.Find("Container/Confirm/Text").GetComponent<Text>().text = string.IsNullOrEmpty(ok)
            ? LocalizedText.Texts["confirm"]
            : ok;
        confirmGo.transform.Find("Container/Cancel/Text").GetComponent<Text>().text = string.IsNullOrEmpty(cancel)
            ? LocalizedText.Texts["cancel"]
            : cancel;
        confirmGo.transform.SetAsLastSibling();

        // A later OpenConfirm overwrites the stored callback and args, so only the newest caller
        // is answered.
        this.callback = callback;
        this.args = args;

        Opening = true;
    }
}
