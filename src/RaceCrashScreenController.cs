/*
 * Shows the race-end reward screen with the coins earned from tricks during the race. The player
 * can collect them, or watch a rewarded video to get double. Labels are filled on enable from
 * RotationManager.NewCoinsTotal. The ad path goes from a request flag to the IronSource rewarded
 * callback and then the closed callback. Each payout records challenge progress, adds coins and
 * leaves for the prize screen.
 */
using TMPro;
using UnityEngine;

public class RaceCrashScreenController : MenuController {
    public delegate void RewardEvent(int x);
    public delegate void GameEvent();

    public static event GameEvent OnRaceEnd;
    public static event RewardEvent OnRewardClaimed;


    /// <summary>
    /// Set by ButtonRewardVideo and consumed by OnRewardReceived, so rewards for ads requested by
    /// other screens on the same static events are ignored here.
    /// </summary>
    private bool _calledForRV;
    private bool _gotRewardFromAd;
    private int _currentReward;

    [SerializeField]
    private TextMeshProUGUI _rewardLabel;
    [SerializeField]
    private TextMeshProUGUI _rewardLabelAmount;
    [SerializeField]
    private TextMeshProUGUI _rewardLabelAmount1;

    private int currentPos;
    public int amountOfHours;
    public int earned;
    #region IronSource
    public void OnRewardReceived(IronSourcePlacement placement)
    {
        if (_calledForRV)
        {
            _gotRewardFromAd = true;
            _calledForRV = false;
        }
    }

    /// <summary>
    /// Pays double on the ad close that follows this screen's own rewarded request.
    /// </summary>
    public void OnRewardedVideoClosed()
    {
        if (_gotRewardFromAd)
        {
            _gotRewardFromAd = false;
            ExecuteReward2(true);
        }
    }
    #endregion
    protected override void OnEnable()
    {
        base.OnEnable();

        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;
        
        // With 40 coins earned, the labels read $40, DOuBLE $80 and Collect $40, matching what
        // each button pays.
        _rewardLabel.text = "$" + RotationManager.Instance.NewCoinsTotal + "";
        _rewardLabelAmount.text = "DOuBLE $" + RotationManager.Instance.NewCoinsTotal * 2 + "";
        _rewardLabelAmount1.text = "Collect $" +  RotationManager.Instance.NewCoinsTotal;
    }
    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;
    }
    private void ExecuteReward(bool isDailyReward = true)
    {
        Challenges.Instance.addCrash();
        Challenges.Instance.addScore();
        Challenges.Instance.unlockedPrizesCheck();
        int fromCurrency = PersistenceEngine.Instance.Currency;

        PersistenceEngine.Instance.Currency += RotationManager.Instance.NewCoinsTotal;

        int toCurrency = PersistenceEngine.Instance.Currency;

        // Raised only when there is a subscriber, because invoking a null event would throw.
        if (OnRaceEnd != null)
        {
			OnRaceEnd();
		}


        Disable(() =>
        {
            CanvasController.Instance.TransitionToPrizeScreen();
            CanvasController.Instance.CurrencyAnimation.Animate(0f);
        });

    }

    private void ExecuteReward2(bool isDailyReward = true)
    {
        Challenges.Instance.addCrash();
        Challenges.Instance.addScore();
        Challenges.Instance.unlockedPrizesCheck();
        int fromCurrency = PersistenceEngine.Instance.Currency;
        int rewardlabelValue = amountOfHours * PersistenceEngine.Instance.Offline;
        
        // Pays double the race's trick coins, so with NewCoinsTotal 40 this adds 80.
        PersistenceEngine.Instance.Currency += RotationManager.Instance.NewCoinsTotal * 2;
        
        int toCurrency = PersistenceEngine.Instance.Currency;
        Disable(() =>
        {
            CanvasController.Instance.TransitionToPrizeScreen();
            CanvasController.Instance.CurrencyAnimation.Animate(0f);
        });
    }

    public void ButtonClaim()
    {
        ExecuteReward(true);
    }

    public void ButtonRewardVideo()
    {
        _calledForRV = true;
        // No payment happens here; it waits for OnRewardReceived and then OnRewardedVideoClosed.
        MonoSingleton<IronSourceController>.Instance.ShowDailyRewardRewardedAd();
    }

}
