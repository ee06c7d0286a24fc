/*
 * Shows a dialog with Confirm, Cancel and Close buttons by toggling its "Contents" subtree, and
 * reports the choice through the callback that Open stores. Confirm reports true, while Cancel and
 * Close both report false. Every handler closes the dialog before calling back, and passes back
 * the args given to Open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using zenvorix;

public class ConfirmDialog : YJPanel {
    public static ConfirmDialog Instance { get; private set; }

    private Action<bool, object> callback;
    private object args;

    protected override void Awake() {
        base.Awake();

        Instance = this;

        Topmost();
    }

    protected override IEnumerator InitChildren() {
        yield return null;

        SetButtonCallback("Contents/Close", OnClickClose);
        SetButtonCallback("Contents/Confirm", OnClickConfirm);
        SetButtonCallback("Contents/Cancel", OnClickCancel);
    }

    private void OnClickClose(object param) {
        Close();

        if(callback != null) {
            callback(false, args);
        }
    }

    private void OnClickConfirm(object param) {
        Close();

        if(callback != null) {
            callback(true, args);
        }
    }

    private void OnClickCancel(object param) {
        Close();

        if(callback != null) {
            callback(false, args);
        }
    }

    /// <summary>
    /// Here callback and args have no defaults, but a null callback is still accepted because each
    /// handler checks for it.
    /// </summary>
    public void Open(string msg, Action<bool, object> callback, object args) {
        ActiveChildren(true, "Contents");

        SetText("Contents/Desc", msg);

        this.callback = callback;
        this.args = args;
    }

    public void Close() {
        ActiveChildren(false, "Contents");
    }
}
