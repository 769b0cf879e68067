/*
 * Reports game events to the Tenjin SDK. It connects on Start and again on every resume from
 * pause. While enabled, it listens for purchases, rewarded and interstitial ad views from
 * PersistenceEngine, and daily reward claims. Ad events are sent only when the saved view count
 * hits a milestone, with the count in the event name. Event sends nothing when the name is empty,
 * and includes a value only when one is given.
 */
using UnityEngine;

public class TenjinController : MonoBehaviour
{
    #region Attributes

    [SerializeField] private string _apiKey;

    /// <summary>
    /// Milestone counts. An ad event is sent only when the saved count equals one of them.
    /// </summary>
    private int[] _reportInterstitialNumber = new int[] {1, 3, 5, 10};
    private int[] _reportCompletedRVsNumber = new int[] {1, 3, 5, 10};

    #endregion






    #region MonoBehaviour Methods

    private void Start()
    {
        BaseTenjin instance = Tenjin.getInstance(_apiKey);
        instance.Connect();
    }

    private void OnEnable()
    {
        IAPController.OnIAPPurchase += IAPPurchase;
        PersistenceEngine.OnRewardedVideoView += OnRewardedVideoCompleted;
        PersistenceEngine.OnInterstitialView += OnInterstitialAdClosed;
        DailyRewardScreenController.OnRewardClaimed += OnDailyRewardClaimed;
    }

    private void OnDisable()
    {
        IAPController.OnIAPPurchase -= IAPPurchase;
        PersistenceEngine.OnRewardedVideoView -= OnRewardedVideoCompleted;
        PersistenceEngine.OnInterstitialView -= OnInterstitialAdClosed;
        DailyRewardScreenController.OnRewardClaimed -= OnDailyRewardClaimed;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Pausing does nothing. Resuming connects again.
        if (pauseStatus)
        {
        }
        else
        {
            BaseTenjin instance = Tenjin.getInstance(_apiKey);
            instance.Connect();
        }
    }

    #endregion


    #region Custom Methods

    private void OnInterstitialAdClosed(int qty)
    {
        for (int i = 0; i < _reportInterstitialNumber.Length; i++)
        {
            // Example: InterstitialsViews 5 sends "interstitial_view5", while 4 sends nothing.
            // break stops after the first match.
            if (_reportInterstitialNumber[i] == PersistenceEngine.Instance.InterstitialsViews)
            {
                Event("interstitial_view" + PersistenceEngine.Instance.InterstitialsViews);
                if (Debug.isDebugBuild) Debug.Log("TENJIN CONTROLLER: Fired Event - interstitial_view" + PersistenceEngine.Instance.InterstitialsViews);
                break;
            }
        }
    }

    private void OnRewardedVideoCompleted(int qty)
    {
        for (int i = 0; i < _reportCompletedRVsNumber.Length; i++)
        {
            // Same milestone rule, using the saved rewarded-video count.
            if (_reportCompletedRVsNumber[i] == PersistenceEngine.Instance.RewardedVideosCompleted)
            {
                Event("rewarded_video_completed" + PersistenceEngine.Instance.RewardedVideosCompleted);
                if (Debug.isDebugBuild) Debug.Log("TENJIN CONTROLLER: Fired Event - rewarded_video_completed" + PersistenceEngine.Instance.RewardedVideosCompleted);
                break;
            }
        }
    }

    private void OnDailyRewardClaimed(int x)
    {
        // Example: x 3 sends "Daily_Reward3".
        Event("Daily_Reward" + x);
        if (Debug.isDebugBuild) Debug.Log("TENJIN CONTROLLER: Fired Event - Daily_Reward" + x);
    }

    private void IAPPurchase(string id)
    {
        BaseTenjin instance = Tenjin.getInstance(_apiKey);
        // Every purchase is reported as one unit priced 1.99 USD, whatever the product id.
        instance.Transaction(id, "USD", 1, 1.99, null, null, null);
    }

    private void Event(string name = "", string value = "")
    {
        // An empty name returns early, so calling Event with no arguments sends nothing.
        if (name == string.Empty) return;

        BaseTenjin instance = Tenjin.getInstance(_apiKey);
        if (value == string.Empty)
        {
            instance.SendEvent(name);
        }
        else
        {
            instance.SendEvent(name, value);
        }
    }

    #endregion
}
