/*
 * A singleton overlay wraps two server calls, fetching offline time and setting the last tick
 * time. It shows loading, or an error panel with retry and cancel, and reports the outcome through
 * a stored callback. Both flows share one callback and one retry slot, so starting a flow replaces
 * the previous caller. On success the callback gets true and the overlay hides. On failure the
 * error panel waits: Retry reruns the same routine, while Cancel passes false and hides the
 * overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OfflineManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake. The static entry points report false immediately when it is unset.
    /// </summary>
    public static OfflineManager Instance;
    /// <summary>
    /// Holds the last value the server returned. A failed request leaves it unchanged, and
    /// ResetOfflineTime zeroes it.
    /// </summary>
    public int OfflineTime;

    Transform content;
    Image contentImage;
    Transform loadingTr;
    Transform containerTr;
    Text hintText;
    Text loadingText;
    Button cancelButton;
    Button retryButton;

    /// <summary>
    /// This single slot is used by both flows. The routines themselves never clear it.
    /// </summary>
    Action<bool> callback;
    Action retryCallback;

    /// <summary>
    /// Cleared when the set-last-tick reply arrives, so the delayed ShowLoading does nothing if the
    /// server answered within a second.
    /// </summary>
    bool shouldShowLoadingAfter1Sec;
    void Awake()
    {
        Instance = this;
        //Variables
        content = transform.Find("Content");
        contentImage = content.GetComponent<Image>();
        loadingTr = transform.Find("Content/Loading");
        containerTr = transform.Find("Content/Container");
        hintText = containerTr.Find("Text").GetComponent<Text>();
        loadingText = loadingTr.Find("Text").GetComponent<Text>();
        cancelButton = containerTr.Find("Cancel").GetComponent<Button>();
        retryButton = containerTr.Find("Confirm").GetComponent<Button>();
        //Listener
        cancelButton.onClick.AddListener(Cancel);
        retryButton.onClick.AddListener(Retry);
    }
    void Retry()
    {
        // Reruns whichever routine last set retryCallback. The callback is kept, so a later
        // success still reaches the original caller.
        if(retryCallback != null)
        {
            retryCallback();
        }
    }
    void Cancel()
    {
        if(callback != null)
        {
            callback(false);
        }
        // The overlay hides whether or not a callback was registered.
        content.gameObject.SetActive(false);
    }

    #region GetOfflineTime
    public static void GetOfflineTime(Action<bool> cb)
    {
        if(Instance == null)
        {
            // Without an instance the caller hears false synchronously, and no overlay appears.
            if(cb != null){cb(false);}
            return;
        }
        Instance.callback = cb;
        Instance.GetOfflineTimeRotine();
    }
    void GetOfflineTimeRotine()
    {
        retryCallback = GetOfflineTimeRotine;
        containerTr.gameObject.SetActive(false);
        loadingTr.gameObject.SetActive(true);
        loadingText.text = LocalizedText.Texts["offlinegathering"];
        // An alpha of 200/255 dims the screen while loading shows.
        contentImage.color = new Color(0,0,0,200f/255);
        content.gameObject.SetActive(true);
        //Communicate with server
        ClansNetwork.GetOfflineTime(OnGetOfflineTimeReturn);
    }
    void OnGetOfflineTimeReturn(bool success, int offlineTime)
    {
        if(success)
        {
            OfflineTime = offlineTime;
            if(callback != null){callback(true);}
            content.gameObject.SetActive(false);
        }
        else
        {
            hintText.text = LocalizedText.Texts["offlinegathererror"];
            containerTr.gameObject.SetActive(true);
            // The callback isn't called here. The caller waits until Retry succeeds or Cancel is
            // pressed.
            loadingTr.gameObject.SetActive(false);
            
        }
    }
    public static void ResetOfflineTime()
    {
        if(Instance == null) {return;}
        Instance.OfflineTime = 0;
    }
    #endregion GetOfflineTime
    #region SetLastTickTime
    public static void SetLastTickTime(Action<bool> cb)
    {
        if(Instance == null)
        {
            if(cb != null){cb(false);}
            return;
        }
        Instance.callback = cb;
        Instance.SetLastTickTimeRotine();
    }
    void SetLastTickTimeRotine()
    {
        retryCallback = SetLastTickTimeRotine;
        containerTr.gameObject.SetActive(false);
        // The spinner stays hidden and the background is almost transparent (alpha 1/255), so a
        // reply within a second shows nearly nothing.
        loadingTr.gameObject.SetActive(false);
        loadingText.text = LocalizedText.Texts["communicating"];
        contentImage.color = new Color(0,0,0,1f/255);
        content.gameObject.SetActive(true);
        shouldShowLoadingAfter1Sec = true;
        // After one second ShowLoading dims the screen and shows the spinner, but only if no reply
        // has arrived yet.
        YJScheduleManager.Instance.RunAfterTime(1, ShowLoading, null);
        //Communicate with server
        ClansNetwork.SetLastTickTime(OnSetLastTickTimeReturn);
    }
    void ShowLoading(object obj)
    {
        if(!shouldShowLoadingAfter1Sec) { return;}
        contentImage.color = new Color(0,0,0,200f/255);
        loadingTr.gameObject.SetActive(true);
    }
    void OnSetLastTickTimeReturn(bool success)
    {
        shouldShowLoadingAfter1Sec = false;
        if(success)
        {
            if(callback != null){callback(true);}
            content.gameObject.SetActive(false);
        }
        else
        {
            // The dim alpha is restored here because a failure can come back before ShowLoading
            // ever ran.
            contentImage.color = new Color(0,0,0,200f/255);
            hintText.text = LocalizedText.Texts["offlinetaskerror"];
            containerTr.gameObject.SetActive(true);
            loadingTr.gameObject.SetActive(false);
        }
    }
    #endregion SetLastTickTime
}
