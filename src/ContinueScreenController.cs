/*
 * Runs a countdown after a crash that offers a revive through a rewarded video. OnEnable resets
 * the timer and moves straight to the crash panel if no revive or video is available. Otherwise
 * Update drains the timer image and, on expiry, moves to the crash panel, as the decline button
 * does. Accepting sets a request flag, the reward event turns it into a granted reward, and the
 * video-closed event then leaves this panel for the revived game.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueScreenController : MenuController
{

    [SerializeField] int _reviveSeconds;
    [SerializeField] Image _timerImage;
    [SerializeField] GameObject _soCloseImage;

    float _currentTimer;
    bool _restarting;
    bool _unseenUnlockedStuff = false;
    /// <summary>
    /// _calledForReviveRV marks that this panel requested the current video, so rewards from videos
    /// shown elsewhere are ignored; _gotRewardFromAd carries the grant from the reward event to the
    /// close event.
    /// </summary>
    bool _calledForReviveRV = false;
    bool _gotRewardFromAd = false;

    /// <summary>
    /// The ad handlers are added each time the screen is enabled and removed in OnDisable.
    /// </summary>
    protected override void OnEnable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;

        _currentTimer = _reviveSeconds;

        bool checkAvailability = MonoSingleton<GameController>.Instance.ReviveAvailable && IronSource.Agent.isRewardedVideoAvailable();
        
        if (!checkAvailability)
        {
            // Moves on right away when either the revive is unavailable or no video is loaded.
            MonoSingleton<CanvasController>.Instance.TransitionToRaceCrashScreen();
        }

        base.OnEnable();

        _soCloseImage.SetActive(true);
        _restarting = false;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;
    }

    void OnRewardReceived(IronSourcePlacement placement)
    {
        if (_calledForReviveRV == true)
        {
            _gotRewardFromAd = true;
            _calledForReviveRV = false;
        }
    }

    void OnRewardedVideoClosed()
    {
        // The revive happens only if the reward event fired before the close event; closing
        // without a reward leaves the countdown running.
        if (_gotRewardFromAd == true)
        {
            _gotRewardFromAd = false;
            Disable(()=>MonoSingleton<CanvasController>.Instance.TransitionToRevivedGame());
        }
    }

    private void Update()
    {
        _currentTimer -= Time.deltaTime;

        // Fraction of time left; for example, 5 revive seconds with 2 s elapsed gives 3 / 5 = 0.6.
        _timerImage.fillAmount = _currentTimer / _reviveSeconds;

        // Once expired, _restarting keeps the pop-out and the crash-screen transition to one.
        if(_currentTimer <= 0 && !_restarting)
        {
            _restarting = true;
            // Both the timeout and declining flag the title panel to pop the levels box; a
            // successful revive does not.
            MonoSingleton<CanvasController>.Instance.TitleScreen.ShouldAutoPopLevelsBox = true;

            Disable(() => MonoSingleton<CanvasController>.Instance.TransitionToRaceCrashScreen());
        }
    }

    public void ButtonContinue()
    {
        _calledForReviveRV = true;
        MonoSingleton<IronSourceController>.Instance.ShowContinueRewardedAd();
    }

    public void ButtonNoThanks()
    {
        MonoSingleton<CanvasController>.Instance.TitleScreen.ShouldAutoPopLevelsBox = true;
        Disable(() => MonoSingleton<CanvasController>.Instance.TransitionToRaceCrashScreen());
    }
}
