/*
 * Shows a Unity Ads video when one is ready. A fully watched video is passed to SdkManager as a
 * successful payment of "product1". A skipped or failed video, or no ad being ready, shows an
 * alert instead.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
	public static AdManager Instance { get; private set; }         

	void Awake()
	{
		Instance = this;
	}

	void Start () {
		string gameId = "YOUR_UNITY_ADS_GAME_ID";
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = false;
			Advertisement.Initialize (gameId, false);
		} else {
			Debug.Log ("Platform not supported");
		}
	}

	public void ShowVideo() {
		if (Advertisement.isReady ()) {
			ShowOptions options = new ShowOptions ();
			options.pause = true;
			// The callback runs once the ad closes. Only ShowResult.Finished grants the reward, so
			// both Skipped and Failed get the alert.
			options.resultCallback = (ShowResult result) => {
				if (result == ShowResult.Finished) {
					OnVideoSuccessed ();
				}else {
					Dialog.Instance.OpenAlert ("You dit not complete watching the AD video.");
				}
			};
			Advertisement.Show (null, options);
		} else {
			Dialog.Instance.OpenAlert ("AD is not ready, please watch later.");
		}
	}

	public void OnVideoSuccessed() {
		SdkManager.Instance.OnPaySuccess ("product1");
	}
}
