/*
 * Shows a message dialog by toggling its "Contents" subtree, and reports the user's choice through
 * a stored callback. Open stores the callback and its argument. Confirm and Close each hide the
 * dialog first, then call back with true or false and the same argument.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using zenvorix;

public class AlertDialog : YJPanel {
    public static AlertDialog Instance { get; private set; }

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
    }

	public void OnClickConfirm(object param) {
		Close ();

		if(callback != null) {
			callback (true, args);
     	}
	}

    public void OnClickClose(object param) {
        Close();

        if(callback != null) {
            callback(false, args);
        }
    }

	/// <summary>
	/// A later Open overwrites any callback still pending, so only the latest caller hears the
	/// result.
	/// </summary>
	public void Open(string msg, Action<bool, object> callback = null, object args = null) {
        ActiveChildren(true, "Contents");

        SetText("Contents/Desc", msg);

		this.callback = callback;
		this.args = args;
    }

	public void Close() {
        ActiveChildren(false, "Contents");
	}
}
