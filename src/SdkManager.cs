using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
#if UNITY_5
using UnityEngine.UI;
#endif

public class SdkManager : MonoBehaviour {

	private static SdkManager instance;

	AndroidJavaClass mJc;
	AndroidJavaObject mJo;
	bool isTelecom;

	Dictionary<string, string> productMap;
	string purchasingProduct;
	bool purchasing;

	public SdkManager() {
		productMap = new Dictionary<string, string> ();
		productMap ["product1"] = "0";
		productMap ["product2"] = "1";
		productMap ["product3"] = "2";
		productMap ["product4"] = "3";
		productMap ["product5"] = "4";
		productMap ["product6"] = "5";

		purchasingProduct = string.Empty;
	}

	public static SdkManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
		mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");  

		try {
			isTelecom = mJo.Call<bool>("IsTelecom");
		}catch{}

		YijieInit ();

		Debug.LogWarning(string.Format("Is telecom {0}", isTelecom));
	}

	public static bool IsTelecom() {
		if (instance == null) {
			return false;
		}
		return instance.isTelecom;
	}

	public static void ShowVideo () {
	}

	public void OnVideoSuccessed() {
		int goldCount = YJDataManager.Instance.GetInt ("trade", "product1", "mmgold");
		List<string> changedTypes = new List<string> ();
		List<float> changedAmounts = new List<float> ();
		changedTypes.Add ("gold");
		changedAmounts.Add (goldCount);
		DataStore.Instance.ResourceManualChanged (changedTypes, changedAmounts);
	}

	public void Pay(string item, string desc) {
		if (purchasing) {
			return;
		}
		purchasing = true;
		purchasingProduct = item;
		Debug.LogWarning(string.Format("Buy {0}", item));
		if (DataStore.Instance != null) {
			DataStore.Instance.Purchasing (item);
		}
		YijiePay (item);
		instance.mJo.Call("OnPay", new object[] {item, desc});
	}

	public void OnPaySuccess(string item) {
		purchasing = false;
		Debug.LogWarning (item);
		if (DataStore.Instance == null) {
			return;
		}
		DataStore.Instance.Purchased (item);
		if (item == "product6") {
			HandleProduct6 ();
			return;
		}
		int goldCount = YJDataManager.Instance.GetInt ("trade", item, "mmgold");
		int diamondCount = YJDataManager.Instance.GetInt ("trade", item, "mmdiamond");
		if (isTelecom) {
			goldCount = YJDataManager.Instance.GetInt ("trade", item, "egamegold");
			diamondCount = YJDataManager.Instance.GetInt ("trade", item, "egamediamond");
		}
		List<string> changedTypes = new List<string> ();
		List<float> changedAmounts = new List<float> ();
		changedTypes.Add ("gold");
		changedAmounts.Add (goldCount);
		changedTypes.Add ("diamond");
		changedAmounts.Add (diamondCount);
		DataStore.Instance.ResourceManualChanged (changedTypes, changedAmounts);
		Dialog.Instance.OpenAlert (LocalizedText.Texts["buysuccess"]);
		DataStore.Instance.Traded ();
	}

	void HandleProduct6() {
		DataStore.Instance.BuyPackage ();
		GiftPanel.Hide ();
		LocalSave.SetHasBoughtGift ();
		YJTopicManager.Instance.Publish ("onboughtpackage", null);
		Dialog.Instance.OpenAlert (LocalizedText.Texts["buysuccess"]);
		DataStore.Instance.Traded ();
	}

	public void OnPayFailed() {
		purchasing = false;
		Dialog.Instance.OpenAlert (LocalizedText.Texts["buyfailed"]);
	}

	public void OnPayCancel() {
		purchasing = false;
	}

	public static void OnEgameExit() {
		if (instance == null) {
			return;
		}
	}

	public static void OnCMExit() {
		if (instance == null) {
			return;
		}
	}

	public static void OnBaiduExit() {
	}

	public static void OpenEgameMoreGame() {
		if (instance == null) {
			return;
		}
		instance.YijieMoregame ();
	}

	public static void SetMute() {
		if (instance == null) {
			return;
		}
	}

	public static long GetJavaTime() {
		if (instance == null) {
			return Environment.TickCount;
		}
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.pritedex.iwanttd.GetTime")) {
			return jc.CallStatic<long> ("GetJavaTime");
		}
	}


	/******************************************Yijie SDK************************************************/

	// **************御界接口方法 start***********
	private void YijieInit()
	{
		onInit(mJo.GetRawObject());
	}

	private void YijieExit()
	{
		onExitWithUI(mJo.GetRawObject(), "SdkManager", "ExitResult");
	}

	public void ExitResult(string result)
	{
		Debug.Log("ExitResult:" + base.tag + " result:" + result);
		Debug.Log("ExitResult ####### Application.Quit ");
		Application.Quit();
	}

	private void YijieMoregame()
	{
		viewMoreGames(mJo.GetRawObject());
	}

	private bool YijieMusicEnabled()
	{
		int isEnabled = isMusicEnabled(mJo.GetRawObject());
		if (isEnabled == 1)
		{
			return true;
		}
		return false;
	}

	private void YijiePay(string product)
	{
		pay(mJo.GetRawObject(), productMap[product], "SdkManager", "PayResult");
	}

	public void PayResult(string result)
	{
		String msg = result;
		SFJSONObject resultObject = new SFJSONObject(result);
		String resultcode = (String)resultObject.get("result");
		if ("0" == resultcode)
		{
			OnPaySuccess (purchasingProduct);
		}
		else if ("1" == resultcode)
		{
			OnPayFailed ();
		}
		else if ("2" == resultcode)
		{
			OnPayFailed ();
		}
		Debug.Log(msg);
	}

	[DllImport("sfunityoffline")]
	private static extern void onInit(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern void onInit_listener(IntPtr context, String gameObject, String listener);

	[DllImport("sfunityoffline")]
	private static extern void onExit(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern void onExitWithUI(IntPtr context, String gameObject, String runtimeScriptMethod);

	[DllImport("sfunityoffline")]
	private static extern void pay(IntPtr context, String id, String gameObject, String runtimeScriptMethod);

	[DllImport("sfunityoffline")]
	private static extern int isPaid(IntPtr context, String id);

	[DllImport("sfunityoffline")]
	private static extern void viewMoreGames(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern int isMusicEnabled(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern void onPause(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern void onResume(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern void setPaid(IntPtr context, String id);

	[DllImport("sfunityoffline")]
	private static extern void extend(IntPtr context, String data, String gameObject, String listener);
}
