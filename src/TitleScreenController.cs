/*
 * Drives the title menu. On each enable it fills the high score, currency and level labels,
 * subscribes to ad, offerwall, currency and game-start events, and picks the endless or levels
 * layout, which a remote settings update can later change. Rewarded-video credit takes three
 * steps: ButtonPlus100RV records the tier amount and sets _calledForRV, OnRewardReceived stores
 * the placement, and OnRewardedVideoClosed adds currency by trick count. The trick thresholds of
 * 20, 50, 100 and 150 appear in four methods and must stay the same in each.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class TitleScreenController : MenuController
{
	[SerializeField] private GameObject _levelsModeButton = null;
	[SerializeField] private GameObject _endlessModeButton = null;
	[SerializeField] private GameObject _levelsBox = null;
	[SerializeField] private TextMeshProUGUI _highscore = null;
	[SerializeField] private TextMeshProUGUI _currency = null;
	[SerializeField] private TextMeshProUGUI _levelDescription = null;
	[SerializeField] private TextMeshProUGUI _levelCompleteLabel = null;
	[SerializeField] private Image _highscoreIcon = null;
    [SerializeField] private HorizontalMovement _instructions = null;
	[SerializeField] private GameObject _fakeSplashScreen = null;
	[SerializeField] private GameObject _storeNoticeDot = null;
    [SerializeField] private ExpandableMenu _expandableMenu = null;
    [SerializeField] private TextMeshProUGUI _scoreLabelT = null;
    [SerializeField] private TextMeshProUGUI _plusCoinsLabel = null;
    [SerializeField] public TextMeshProUGUI _Instructions;

    public bool _shouldAutoPopLevelsBox = false;
	public bool ShouldAutoPopLevelsBox
	{
		get { return _shouldAutoPopLevelsBox; }
		set { _shouldAutoPopLevelsBox = value; }
	}

	/// <summary>
	/// Stays false until HandleRemoteSettingsUpdate reads LevelsMode, so any enable before remote
	/// settings arrive shows the endless layout.
	/// </summary>
	private bool _levelsModeEnabled = false;
	private bool _startWithLevelsMode = false;
	/// <summary>
	/// When a remote update leaves this false, the splash cover is hidden at once; when true it
	/// stays active.
	/// </summary>
	private bool _shouldDisplaySplashInterstitial = false;
    /// <summary>
    /// Set only when this screen requests a video, so OnRewardReceived ignores reward events that
    /// arrive while it is false.
    /// </summary>
    private bool _calledForRV = false;
    private bool _gotRewardFromAd = false;
    /// <summary>
    /// Placement from the reward event, read on close to decide whether the title reward applies.
    /// </summary>
    private IronSourcePlacement _currentPlacement;
    /// <summary>
    /// Amount of the last requested or credited reward; UpdateDiamondsCounter subtracts it from the
    /// current currency to get the count-up start.
    /// </summary>
    private int _rewardAsked = 0;


    public Animator mask;

	//------------------------------------------
	void Start()
	{
		_levelsModeEnabled = false;
		_startWithLevelsMode = false;
		_shouldDisplaySplashInterstitial = false;
		// The splash cover starts visible and is hidden by HandleRemoteSettingsUpdate unless
		// StaticInterstitial is true.
		_fakeSplashScreen.SetActive(true);
		_shouldAutoPopLevelsBox = false;

		// Subscribed in Start rather than OnEnable, so the handler stays attached while the screen
		// is disabled.
		RemoteSettings.Updated += HandleRemoteSettingsUpdate;
	}

	//------------------------------------------
	protected override void OnEnable()
	{
		base.OnEnable();

        // Each subscription here has a matching removal in OnDisable; a new one needs its removal
        // there too.
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;
            IronSourceEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
        PersistenceEngine.OnCurrencyChange += UpdateDiamondsCounter;

        _highscore.text = MonoSingleton<PersistenceEngine>.Instance.HighScore.ToString();
		_currency.text = "$" + MonoSingleton<PersistenceEngine>.Instance.Currency.ToString();
        MonoSingleton<UpgradeManager>.Instance.CheckUpgradesInfo();
        MonoSingleton<UpgradeManager>.Instance.UpdateStats();
        // Invoke finds the method by its name string, so AnimateInstructions must keep that exact
        // name.
        Invoke("AnimateInstructions", 0.5f);
        // The stored Level is shown plus one, so a stored 0 reads LVL: 1.
        _scoreLabelT.text = "LVL: " + (MonoSingleton<PersistenceEngine>.Instance.Level + 1);
        // Lets PlayerController start the game the same way the start button does.
        PlayerController.OnRequestGameStart += ButtonStart;

		// Before remote settings arrive the endless layout is used; after that, the mode
		// GameController holds picks the layout.
		if (!_levelsModeEnabled)
		{
			SetupEndlessMode();
		}
		else if (MonoSingleton<GameController>.Instance.Mode == GameMode.Endless)
		{
			SetupEndlessMode();
		}
		else
		{
			SetupLevelsMode();
		}

        // The menu button is pressed only when the menu reports Opened, as each button handler
        // below also does.
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();

		UpdateStoreButtonDotStatus();

        // Shows the reward the coins button would give now; for example, 60 tricks reach the 50
        // tier and show +$2500.
        if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
        {
            _plusCoinsLabel.text = "+$10000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
        {
            _plusCoinsLabel.text = "+$5000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
        {
            _plusCoinsLabel.text = "+$2500";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
        {
            _plusCoinsLabel.text = "+$1000";
        }
        else
        {
            _plusCoinsLabel.text = "+$100";
        }
    }

	//------------------------------------------
	void OnDisable()
	{
		// Also runs when ButtonStart's pop-out sequence deactivates this object.
		PlayerController.OnRequestGameStart -= ButtonStart;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;
            IronSourceEvents.onOfferwallAdCreditedEvent -= OfferwallAdCreditedEvent;
        PersistenceEngine.OnCurrencyChange -= UpdateDiamondsCounter;
    }

    private void OnRewardReceived(IronSourcePlacement placement)
    {
        // The reward is only stored here; OnRewardedVideoClosed grants currency and needs
        // _gotRewardFromAd set first, so a close with no reward before it grants nothing.
        if (_calledForRV == true)
        {
            _gotRewardFromAd = true;
            // Clearing the request flag makes a second reward event for the same request do
            // nothing.
            _calledForRV = false;
            _currentPlacement = placement;
        }
    }

    private void OnRewardedVideoClosed()
    {
        if (_gotRewardFromAd == true)
        {
            _gotRewardFromAd = false;

            // Only the title coins placement pays here; a reward from another placement is cleared
            // without credit.
            if (_currentPlacement.getPlacementName() == MonoSingleton<IronSourceController>.Instance.RVPlacementPlus100Title)
            {
                // The tier is read again at close time, with the same thresholds as
                // ButtonPlus100RV; 25 tricks, for example, adds 1000.
                if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency += 10000;
                }
                else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency += 5000;
                }
                else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency += 2500;
                }
                else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency += 1000;
                }
                else
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency += 100;
                }
                _currency.text = "$" + MonoSingleton<PersistenceEngine>.Instance.Currency;
            }
        }
    }

	//------------------------------------------
	private void HandleRemoteSettingsUpdate()
	{
		// Missing keys default to false, which gives the endless layout and hides the splash
		// cover.
		_levelsModeEnabled = RemoteSettings.GetBool("LevelsMode", false);
		_startWithLevelsMode = RemoteSettings.GetBool("StartWithLevelsMode", false);
		_shouldDisplaySplashInterstitial = RemoteSettings.GetBool("StaticInterstitial", false);

        if (!_levelsModeEnabled)
		{
			// SetupEndlessMode changes only the layout; GameController's Mode is left as it was.
			SetupEndlessMode();
		}
		else if (_fakeSplashScreen.activeSelf)
		{
			if (_startWithLevelsMode)
			{
				SetupLevelsMode();
			}
			else
			{
				SetupEndlessMode();
			}
		}
		else if (MonoSingleton<GameController>.Instance.Mode == GameMode.Endless)
		{
			SetupEndlessMode();
		}
		else
		{
			SetupLevelsMode();
		}

		if (!_shouldDisplaySplashInterstitial)
		{
			_fakeSplashScreen.SetActive(false);
		}
	}

	//------------------------------------------
	private void SetupLevelsMode()
	{
		_levelsModeButton.SetActive(false);
		_endlessModeButton.SetActive(true);
		_levelsBox.SetActive(true);

		// Set from outside through ShouldAutoPopLevelsBox and used once: the box scales to 0.7
		// over 0.2 s and the level-complete label shrinks to nothing.
		if (_shouldAutoPopLevelsBox)
		{
			_shouldAutoPopLevelsBox = false;
			_levelsBox.transform.DOScale(Vector3.one * 0.7f, 0.2f).SetEase(Ease.OutSine);
			_levelCompleteLabel.gameObject.transform.localScale = Vector3.zero;
		}

		// Only the levels setup writes the mode; for endless, ButtonEndlessMode sets it
		// separately.
		MonoSingleton<GameController>.Instance.Mode = GameMode.Levels;

		_levelDescription.text = MonoSingleton<LevelsModeController>.Instance.CurrentLevelDescription;
	}

	//------------------------------------------
	private void SetupEndlessMode()
	{
		_levelsModeButton.SetActive(true);
		_endlessModeButton.SetActive(false);
		_levelsBox.SetActive(false);

		// Clears any pending auto-pop so a later switch to levels mode does not animate.
		_shouldAutoPopLevelsBox = false;
		_levelCompleteLabel.gameObject.SetActive(false);
	}

    //----------------------------------
    private void AnimateInstructions()
    {
        _instructions.enabled = true;
    }

    //------------------------------------------
    private void UpdateCurrency()
	{
		_currency.text = "$" + MonoSingleton<PersistenceEngine>.Instance.Currency.ToString();
		UpdateStoreButtonDotStatus();
	}

	//------------------------------------------
	private void UpdateStoreButtonDotStatus()
	{
		// The dot shows when currency is at least 1000 or an unlocked item is waiting to be
		// claimed.
		if (MonoSingleton<PersistenceEngine>.Instance.Currency >= 1000 || MonoSingleton<PersistenceEngine>.Instance.IsItemUnlockedButNotClaimed())
		{
			_storeNoticeDot.SetActive(true);
		}
		else
		{
			_storeNoticeDot.SetActive(false);
		}
	}

    //------------------------------------------
    private void Update()
    {
        // Recomputed every frame so the label follows trick count changes while the screen is
        // open; the thresholds match OnEnable.
        if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
        {
            _plusCoinsLabel.text = "+$10000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
        {
            _plusCoinsLabel.text = "+$5000";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
        {
            _plusCoinsLabel.text = "+$2500";
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
        {
            _plusCoinsLabel.text = "+$1000";
        }
        else
        {
            _plusCoinsLabel.text = "+$100";
        }

        // UpgradeManager signals through this flag rather than an event; clearing it after one
        // refresh stops the label being rewritten every frame.
        if (MonoSingleton<UpgradeManager>.Instance.currencyChange == true)
        {
            _currency.text = "$" + MonoSingleton<PersistenceEngine>.Instance.Currency + "";
            MonoSingleton<UpgradeManager>.Instance.currencyChange = false;
        }
    }

    //------------------------------------------
    private void UpdateDiamondsCounter(int x)
    {
        float animationTime = 0.5f;
        // The argument is not used; the start value comes from _rewardAsked. With Currency at 3500
        // after a 2500 reward, the label counts from 1000 to 3500 over 0.5 s.
        int startingValue = MonoSingleton<PersistenceEngine>.Instance.Currency - _rewardAsked;
        int finalValue = MonoSingleton<PersistenceEngine>.Instance.Currency;
        MonoSingleton<ScoreController>.Instance.AnimateLabelCount(startingValue, finalValue, _currency, animationTime);
        MonoSingleton<CanvasController>.Instance.CurrencyAnimation.Animate(animationTime);

        // Unlike UpdateStoreButtonDotStatus, this checks only the 1000 currency threshold.
        if (MonoSingleton<PersistenceEngine>.Instance.Currency >= 1000)
        {
            _storeNoticeDot.SetActive(true);
        }
        else
        {
            _storeNoticeDot.SetActive(false);
        }
    }

	//------------------------------------------
	private void FinishedSharing( eShareResult _result )
	{
		if (Debug.isDebugBuild)
			Debug.Log("Finished sharing");
		if (Debug.isDebugBuild)
			Debug.Log("Share Result = " + _result);
	}

	//------------------------------------------
	public void SetupLevelComplete()
	{
		// The label grows in 0.15 s and starts its text effect, holds for 1 s, slides to x = -600
		// in 0.3 s, and then the levels box grows to 0.7 in 0.15 s, about 1.6 s in all.
		var labelGO = _levelCompleteLabel.gameObject;
		var labelRT = labelGO.GetComponent<RectTransform>();
		var originalPos = labelRT.anchoredPosition;

		labelRT.localScale = Vector3.zero;
		labelGO.SetActive(true);
		_levelsBox.transform.localScale = Vector3.zero;

		var s = DOTween.Sequence();

		s.Append(
				labelRT.DOScale(Vector3.one, 0.15f).OnComplete(() => 
				{
					// The label's first child must carry an OutwardTextEffect.
					labelGO.transform.GetChild(0).GetComponent<OutwardTextEffect>().Animate(_levelCompleteLabel.text);
				})
			)
			.AppendInterval(1)
			.Append(labelRT.DOAnchorPosX(-600, 0.3f))
			.Append(_levelsBox.transform.DOScale(Vector3.one * 0.7f, 0.15f))
			.OnComplete(() => 
			{
				// Restores the slide offset so the next call starts from the original position.
				labelRT.anchoredPosition = originalPos;
				labelRT.localScale = Vector3.zero;
			});
	}

	//------------------------------------------
	public void ButtonStore()
	{
        _levelsBox.transform.DOScale(Vector3.zero, 0.2f);
        Disable(() =>
        {
            MonoSingleton<CanvasController>.Instance.TransitionToStoreScreen();
        });
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonStart()
	{
		// The transition to the game runs in the callback of MenuController's Disable.
		Disable(() => 
		{
			MonoSingleton<CanvasController>.Instance.TransitionToGame2();
        });
        _highscoreIcon.transform.localScale = Vector3.zero;
		_highscore.transform.localScale = Vector3.zero;
		_levelsBox.transform.DOScale(Vector3.zero, 0.2f);
        MonoSingleton<Challenges>.Instance.RaceReset();
        // Deactivating after the pop-out runs OnDisable, which drops this screen's event
        // subscriptions.
        Sequence s = PopOutUI();
        s.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonEndlessMode()
	{
		SetupEndlessMode();
		// SetupEndlessMode does not change GameController's mode, so it is set here.
		MonoSingleton<GameController>.Instance.Mode = GameMode.Endless;
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonLevelsMode()
	{
		// SetupLevelsMode sets the mode to Levels itself.
		SetupLevelsMode();
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonRemoveAds()
	{
        MonoSingleton<AdsController>.Instance.OverrideFocusInterstitial = true;
        MonoSingleton<IAPController>.Instance.BuyItem(MonoSingleton<IAPController>.Instance.GetProduct(IAPController.RemoveAdsProductID));

        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonInstagram()
	{
        MonoSingleton<AdsController>.Instance.OverrideFocusInterstitial = true;
        MonoSingleton<SocialAccountsController>.Instance.OpenInstagram(string.Empty);
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonPlus100RV()
	{
        // Recorded before the ad shows so UpdateDiamondsCounter can count up from the old total;
        // 120 tricks, for example, records 5000.
        if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 150)
        {
            _rewardAsked = 10000;
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 100)
        {
            _rewardAsked = 5000;
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 50)
        {
            _rewardAsked = 2500;
        }
        else if (MonoSingleton<PersistenceEngine>.Instance.Tricks >= 20)
        {
            _rewardAsked = 1000;
        }
        else
        {
            _rewardAsked = 100;
        }

        // With no video ready, nothing is shown and _calledForRV is not set, so no reward can be
        // stored for this press.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            _calledForRV = true;
            MonoSingleton<IronSourceController>.Instance.ShowTitlePlus100RewardedAd();
        }
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	public void ButtonShare()
	{
		ShareSheet _shareSheet	= new ShareSheet();
        // The share text uses the current score and the stored level plus one, as the LVL label
        // does.
        _shareSheet.Text = MonoSingleton<ScoreController>.Instance.CurrentScore.ToString() + " in #Tricks. My Level is " + (MonoSingleton<PersistenceEngine>.Instance.Level + 1).ToString();
		_shareSheet.AttachScreenShot();
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
        if (_expandableMenu.Opened)
            _expandableMenu.OnButtonPress();
        IdleCheck.ReportAction();
    }

	//------------------------------------------
	private void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
	{
        // A credits value that does not parse leaves _rewardAsked at 0 and the currency unchanged;
        // a parsed amount also sets the count-up start used by UpdateDiamondsCounter.
        int.TryParse((string)dict["credits"], out _rewardAsked);
        MonoSingleton<PersistenceEngine>.Instance.Currency += _rewardAsked;
	}

    //----------------------------------
    private void UpdateDiamondCounter(int x)
    {
        int valueNow;
        // TryParse leaves valueNow at 0 when the label text does not parse as a whole number.
        int.TryParse(_currency.text, out valueNow);
        // A value above the parsed label animates from Currency minus _rewardAsked; any other
        // value is written straight to the label.
        if (x > valueNow)
        {
            float animationTime = 0.5f;
            int startingValue = MonoSingleton<PersistenceEngine>.Instance.Currency - _rewardAsked;
            int finalValue = MonoSingleton<PersistenceEngine>.Instance.Currency;
            MonoSingleton<ScoreController>.Instance.AnimateLabelCount(startingValue, finalValue, _currency, animationTime);
            MonoSingleton<CanvasController>.Instance.CurrencyAnimation.Animate(animationTime);
        }
        else
        {
            _currency.text = "$" + x.ToString();
        }
    }

    public void reward10000Coins()
    {
        MonoSingleton<PersistenceEngine>.Instance.Currency += 10000;
    }

    public void ButtonOfferwall()
    {
        IdleCheck.ReportAction();
        MonoSingleton<IronSourceController>.Instance.ShowOfferwall();
    }

    public void TurnOnNotif()
    {
        _storeNoticeDot.SetActive(true);
    }

    public void TurnOffNotif()
    {
        _storeNoticeDot.SetActive(false);
    }

    public void TurnOnMask()
    {
        // A FirstTime3 value below 1 means the upgrade hint has not been dismissed; TurnOffMask
        // sets it to 1, after which this does nothing.
        if (MonoSingleton<PersistenceEngine>.Instance.FirstTime3 < 1){
            mask.SetTrigger("in");
            _Instructions.text = "upgrade your bike to win more races!";
        }
    }

    public void TurnOffMask()
    {
        MonoSingleton<AnalyticsEvents>.Instance.TutorialFinished();
        mask.SetTrigger("out");
        // Stored as 1 so TurnOnMask no longer triggers the mask, and the instructions go back to
        // the normal control hint.
        MonoSingleton<PersistenceEngine>.Instance.FirstTime3 = 1;
        _Instructions.text = "hold to move\nhold to flip";
    }
}
