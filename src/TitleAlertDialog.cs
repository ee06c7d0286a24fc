/*
 * Alert dialog with a title: its Open passes the message, callback and args to the inherited Open,
 * then sets the text at "Contents/Title".
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleAlertDialog : AlertDialog
{
	public static TitleAlertDialog Instance {
		get;
		private set;
	}
	
	public TitleAlertDialog()
		: base()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		// Every Awake overwrites Instance, so it refers to the dialog that awoke most recently.
		Instance = this;
	}
	
	public void Open(string title, string msg, System.Action<bool, object> callback = null, object args = null)
	{
    	Open(msg, callback, args);
    	SetText("Contents/Title", title);
	}
}
