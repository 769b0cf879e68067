/*
 * Shows the offline-earnings panel. On Awake it counts whole hours since the last recorded play
 * time and hides itself when that is under one hour. Otherwise it shows those hours times the
 * current offline rate. Claiming pays that amount once, and the rewarded-video path pays it twice
 * through two flags and the IronSource rewarded and closed callbacks. Both paying paths then store
 * the current time as the last play time and return to the title screen with an animated currency
 * label.
 */
using System;
using TMPro;
using UnityEngine;

public class OfflineTimer : MenuController {
    public delegate void RewardEvent(int x);
    [SerializeField]
    private Material _spriteFlashMaterial;
    [SerializeField]
    private TextMeshProUGUI _diamondsLabel;

    [SerializeField]
    private TextMeshProUGUI _titleScreenDiamondsLabel;
    [SerializeField]
    private TextMeshProUGUI _earnings;
    [SerializeField]
    private GameObject _claimButton;
    [SerializeField]
    private GameObject _TwoXclaimButton;
    
    private GameObject _prefabPreview;
    private StoreItem _currentFifthDayPrize;
    /// <summary>
    /// Set only when this panel requests the ad. The IronSource events are static and other screens
    /// subscribe to them too, so this flag keeps the panel from paying out on their ads.
    /// </summary>
    private bool _calledForRV;
    private bool _gotRewardFromAd;
    private int _currentReward;
    
    public int amountOfHours;
    public int earned;
    

    public static event RewardEvent OnRewardClaimed;
    protected override void Awake()
    {
        // ShouldEnable runs before base.Awake, so a panel with under an hour of offline time is
        // deactivated before any base setup. It also fills amountOfHours, which both payouts
        // reuse.
        if (!ShouldEnable())
        {
            gameObject.SetActive(false);
        }
        base.Awake();
    }
    #region IronSource
    public void OnRewardReceived(IronSourcePlacement placement)
    {
        if (_calledForRV)
        {
            _gotRewardFromAd = true;
            _calledForRV = false;
        }
    }

    public void OnRewardedVideoClosed()
    {
        // Pays only once OnRewardReceived has turned this panel's request into a granted reward.
        // The flag is cleared first, so a second close event cannot pay again.
        if (_gotRewardFromAd)
        {
            _gotRewardFromAd = false;
            _TwoXclaimButton.SetActive(false);
            ExecuteReward2(false);
            PersistenceEngine.Instance.LastOnGame = DateTime.Now;
        }
    }
    #endregion
    private void FakeSplashScreenOpened()
    {
        if (_prefabPreview != null)
        {
            _prefabPreview.SetActive(false);
        }
    }

    private void FakeSplashScreenClosed()
    {
        if (_prefabPreview != null)
        {
            _prefabPreview.SetActive(true);
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;

        FakeSplashScreenController.OnOpen += FakeSplashScreenOpened;
        FakeSplashScreenController.OnClose += FakeSplashScreenClosed;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;

        FakeSplashScreenController.OnOpen -= FakeSplashScreenOpened;
        FakeSplashScreenController.OnClose -= FakeSplashScreenClosed;
    }

    private void ExecuteReward(bool isDailyReward = true)
    {
        int fromCurrency = PersistenceEngine.Instance.Currency;
        // Recomputed from amountOfHours and the current CurrOfflines rather than read from earned.
        // For example, 5 hours at 20 per hour adds 100.
        var rewardlabelValue = amountOfHours * UpgradeManager.Instance.CurrOfflines;
        
        PersistenceEngine.Instance.Currency += rewardlabelValue;

        int toCurrency = PersistenceEngine.Instance.Currency;

        Disable(() =>
        {
            CanvasController.Instance.TransitionToTitleScreen();
            ScoreController.Instance.AnimateLabelCount(fromCurrency, toCurrency, _titleScreenDiamondsLabel);
            CanvasController.Instance.CurrencyAnimation.Animate(0f);
        });
    }

    private void ExecuteReward2(bool isDailyReward = true){
		
		int fromCurrency = PersistenceEngine.Instance.Currency;
		int rewardlabelValue = amountOfHours * UpgradeManager.Instance.CurrOfflines;
		
		// Double payout: with 5 hours at 20 per hour the label showed $100, and this adds 200.
		PersistenceEngine.Instance.Currency += rewardlabelValue * 2;

		int toCurrency =  PersistenceEngine.Instance.Currency;
		
		Disable(() =>
		{
			CanvasController.Instance.TransitionToTitleScreen();
			ScoreController.Instance.AnimateLabelCount( fromCurrency, toCurrency, _titleScreenDiamondsLabel);
			CanvasController.Instance.CurrencyAnimation.Animate(0f);          });
	}

    private DateTime TimeNow()
    {
        return DateTime.Now;
    }

    public void ButtonClaim()
    {
        ExecuteReward(true);
        // Restarting the offline clock here means the next launch counts hours only from this
        // claim.
        PersistenceEngine.Instance.LastOnGame = DateTime.Now;
    }

    public void ButtonClose()
    {
        // LastOnGame is not updated, so the elapsed time keeps counting from its earlier value.
        Disable(() =>
        {
            CanvasController.Instance.TransitionToTitleScreen();
        });
    }
	
	public bool ShouldEnable()
    { 
        var timeNow = DateTime.Now;
        var lastTime = PersistenceEngine.Instance.LastOnGame;
        var timeDifference = timeNow - lastTime;
        
        // TotalHours is truncated, so 5 h 40 min gives 5 hours. A stored time in the future makes
        // the difference negative, which also hides the panel.
        if (timeDifference.TotalHours >= 1)
        {
            amountOfHours = (int)timeDifference.TotalHours;
            
            earned = amountOfHours * UpgradeManager.Instance.CurrOfflines;
            _earnings.text = "$" + earned;
            
            return true;
        }
        return false;
    }

    public void ButtonRewardVideo()
    {
        _calledForRV = true;
        IronSourceController.Instance.ShowDailyRewardRewardedAd();
    }
}
