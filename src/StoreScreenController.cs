/*
 * Store screen that shows the currency balance and a rewarded-video button whose payout steps up
 * with the Tricks count. OnEnable subscribes to currency, rewarded video and offerwall events, and
 * OnDisable removes them. ButtonPlus100RV stores the amount in _rewardAsked and shows the ad if
 * one is available; when the reward arrives and the ad closes on the shop placement, that amount
 * is added to Currency. Currency changes animate the label upward or set it directly.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine; 
using UnityEngine.UI;

public class StoreScreenController : MenuController
{
     
    [SerializeField]
    private TextMeshProUGUI _currencyLabel;

    [SerializeField]
    private TextMeshProUGUI _videoText;


    [SerializeField]
    private GameObject _shopHeader;

    bool _calledForRV;
    bool _gotRewardFromAd;

    /// <summary>
    /// Placement from the reward callback, checked when the ad closes.
    /// </summary>
    IronSourcePlacement _currentPlacement;

    /// <summary>
    /// Amount paid by the next crediting event; set by ButtonPlus100RV and overwritten by
    /// OfferwallAdCreditedEvent.
    /// </summary>
    int _rewardAsked;

    protected override void OnEnable()
    {
        _shopHeader.SetActive(true);
        base.OnEnable();

        // Subscribe to events
        PersistenceEngine.OnCurrencyChange += UpdateDiamondCounter;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;
        IronSourceEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;

        _currencyLabel.text = "$" + MonoSingleton<PersistenceEngine>.Instance.Currency.ToString();

         MonoSingleton<StoreController>.Instance.UpdateStore();

        // Thresholds are checked from highest down: 150, 100, 50 and 20 tricks give 10000, 5000,
        // 2500 and 1000, anything lower gives 100; 75 tricks shows "+$2500".
        if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
        {
            _videoText.text = "+$10000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
        {
            _videoText.text = "+$5000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
        {
            _videoText.text = "+$2500";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
        {
            _videoText.text = "+$1000";
        }
        else
        {
            _videoText.text = "+$100";
        }
    }

    private void OnDisable()
    {
        // Unsubscribe from events
        PersistenceEngine.OnCurrencyChange -= UpdateDiamondCounter;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;
        IronSourceEvents.onOfferwallAdCreditedEvent -= OfferwallAdCreditedEvent;

        _shopHeader.SetActive(false);
    }

    void OnRewardReceived(IronSourcePlacement placement)
    {
        if (_calledForRV)
        {
            _gotRewardFromAd = true;
            _calledForRV = false;
            _currentPlacement = placement;
        }
    }

    void OnRewardedVideoClosed()
    {
        if (_gotRewardFromAd)
        {
            _gotRewardFromAd = false;

            // Only the shop placement pays, so rewards granted for other placements add nothing
            // here.
            if (_currentPlacement.getPlacementName() == MonoSingleton<IronSourceController>.Instance.RVPlacementPlus100Shop)
            {
                MonoSingleton<PersistenceEngine>.Instance.Currency += _rewardAsked;
                _currencyLabel.text = "$" + MonoSingleton<PersistenceEngine>.Instance.Currency + "";
            }
        }
    }

    void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
    {
        // If "credits" does not parse as an integer, TryParse sets _rewardAsked to 0 and nothing
        // is added.
        int.TryParse((string)dict["credits"], out _rewardAsked);
        MonoSingleton<PersistenceEngine>.Instance.Currency += _rewardAsked;
    }

    void UpdateDiamondCounter(int x)
    {
        // Normally I wouldn't parse values from text like this, but in this case the value is correct already, and will
        // be updated immediately so no need to get it from the data source again
        int label;
        // Stripping '$' recovers the balance shown before this change; a failed parse yields 0.
        int.TryParse(_currencyLabel.text != null ? _currencyLabel.text.TrimStart('$') : null, out label);

        // Example: label "$250" and new balance 350 counts 250 to 350 after 0.5 seconds; a drop or
        // no change is written at once.
        if (x > label)
        {
            float delay = 0.5f;
            // Counts up from the balance the label showed before this change.
            int from = label;
            int to = MonoSingleton<PersistenceEngine>.Instance.Currency;
            MonoSingleton<ScoreController>.Instance.AnimateLabelCount(from, to, _currencyLabel, delay);
            MonoSingleton<CanvasController>.Instance.CurrencyAnimation.Animate(delay);
        }
        else
        {
            _currencyLabel.text = "$" + x.ToString();
        }


        // The video amount is refreshed because a currency change can come with a change in
        // Tricks.
        if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
        {
            _videoText.text = "+$10000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
        {
            _videoText.text = "+$5000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
        {
            _videoText.text = "+$2500";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
        {
            _videoText.text = "+$1000";
        }
        else
        {
            _videoText.text = "+$100";
        }
    }

    #region Button Handling
    public void ButtonBack()
    {
        IdleCheck.ReportAction();

        // Set before the pop-out so the title screen sees it when the transition runs.
        MonoSingleton<CanvasController>.Instance.TitleScreen.ShouldAutoPopLevelsBox = true;
        Disable(() =>
        {
            MonoSingleton<CanvasController>.Instance.TransitionToTitleScreen();
        });
    }

    public void ButtonPlus100RV()
    {
        IdleCheck.ReportAction();

        if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
        {
            _videoText.text = "+$10000";
            _rewardAsked = 10000;
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
        {
            _videoText.text = "+$5000";
            _rewardAsked = 5000;
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
        {
            _videoText.text = "+$2500";
            _rewardAsked = 2500;
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
        {
            _videoText.text = "+$1000";
            _rewardAsked = 1000;
        }
        else 
        {
            _videoText.text = "+$100";
            _rewardAsked = 100;
        }


        // The request flag is set only when an ad can actually be shown; otherwise the no-video
        // window opens instead.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            _calledForRV = true;
            MonoSingleton<IronSourceController>.Instance.ShowShopPlus100RewardedAd();

        }
        else
        {
            MonoSingleton<CanvasController>.Instance.ShowNoRVWindow();
        }
    }

    /// <summary>
    /// Credits from the offerwall are added by OfferwallAdCreditedEvent while the screen stays
    /// enabled.
    /// </summary>
    public void ButtonOfferwall()
    {
        IdleCheck.ReportAction();

        MonoSingleton<IronSourceController>.Instance.ShowOfferwall();
    }

    #endregion
}
