/*
 * Confirm dialog with a title, set after the inherited Open runs; unlike the titled alert,
 * callback and args here have no defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleConfirmDialog : ConfirmDialog
{
	public static TitleConfirmDialog Instance {
		get;
		private set;
	}
	
	public TitleConfirmDialog()
		: base()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The last dialog to run Awake becomes Instance.
		Instance = this;
	}
	
	public void Open(string title, string msg, System.Action<bool, object> callback, object args)
	{
        Open(msg, callback, args);
        SetText("Contents/Title", title);
    }
}
