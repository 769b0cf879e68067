/*
 * Switches the game's UI between full-screen panels, keeping one tracked panel in _currentScreen.
 * Awake caches each controller's GameObject, hides everything but the title panel and top bar, and
 * turns idle checking on. The public Transition methods then go through ManageScreens, which hides
 * the current panel before showing the next. Reward panels open when the splash screen raises
 * OnClose, and the prize panel relies on newPrize and Item, which it shares with UnlockedPopUp.
 * Gameplay transitions start or revive the GameController and switch idle checks off; the title
 * transition switches them back on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class CanvasController : MonoSingleton<CanvasController>
{
    [SerializeField] TitleScreenController _titleScreenController;
    [SerializeField] ContinueScreenController _continueScreenController;
    [SerializeField] StoreScreenController _storeScreenController;
    [SerializeField] DailyRewardScreenController _dailyRewardScreenController;
    [SerializeField] OfflineTimer _OfflineRewardScreenController;
    [SerializeField] NoRVScreenController _noRVScreenController;
    [SerializeField] RaceEndScreenController _raceEndScreenController;
    [SerializeField] RaceCrashScreenController _raceCrashScreenController;
    [SerializeField] UnlockedPopUp _PrizeScreenController;
    [SerializeField] CurrencySpreadEffect _currencyEffect;

    [HideInInspector]
    public TitleScreenController TitleScreen
    {
        get
        {
            return _titleScreenController;
        }
    }

    public GameObject _gameplayScreen;

    [SerializeField] GameObject _processingScreen;

    [SerializeField] GameController _gameController;

    [SerializeField] GameObject _topBar;

    /// <summary>
    /// Cached in Awake from the serialized controllers so ManageScreens can toggle whole panels;
    /// _gameplayScreen and _processingScreen are assigned directly instead.
    /// </summary>
    GameObject _titleScreen,
               _continueScreen,
               _storeScreen,
               _dailyRewardScreen,
               _offlineRewardScreen,
               _noRVScreen,
               _raceEndScreen,
               _raceCrashScreen,
               _showPrizeScreen;

    MenuController _currentActiveController;
    /// <summary>
    /// The panel ManageScreens will hide on the next switch; it starts as the title panel, and the
    /// no-RV and processing overlays are never stored here.
    /// </summary>
    GameObject _currentScreen;

    /// <summary>
    /// Read by TransitionToPrizeScreen and UnlockedPopUp.ShouldEnable, and cleared by UnlockedPopUp
    /// when its pop-up closes.
    /// </summary>
    public bool newPrize;

    public bool InMainMenu;

    /// <summary>
    /// UnlockedPopUp.NewUnlock copies this item, so it must be set before TransitionToPrizeScreen
    /// runs with newPrize true.
    /// </summary>
    public StoreItem Item;

    public CurrencySpreadEffect CurrencyAnimation
    {
        get
        {
            return _currencyEffect;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        CurrencyAnimation.Initialize();

        // Idle checking starts on because the game opens on the title panel; gameplay transitions
        // switch it off.
        IdleCheck.Timeout = 60;
        IdleCheck.Enabled = true;

        _titleScreen = _titleScreenController.gameObject;
        _titleScreen.SetActive(true);

        _continueScreen = _continueScreenController.gameObject;
        _continueScreen.SetActive(false);

        _storeScreen = _storeScreenController.gameObject;
        _storeScreen.SetActive(false);

        _noRVScreen = _noRVScreenController.gameObject;
        _noRVScreen.SetActive(false);
       
        _dailyRewardScreen = _dailyRewardScreenController.gameObject;
        _offlineRewardScreen = _OfflineRewardScreenController.gameObject;
        _dailyRewardScreen.SetActive(false);
        _offlineRewardScreen.SetActive(false);

        _raceEndScreen = _raceEndScreenController.gameObject;
        _raceEndScreen.SetActive(false);

        _raceCrashScreen = _raceCrashScreenController.gameObject;
        _raceCrashScreen.SetActive(false);

        _showPrizeScreen = _PrizeScreenController.gameObject;
        _showPrizeScreen.SetActive(false);

        _gameplayScreen.SetActive(false);
        _processingScreen.SetActive(false);

        // Must match the only panel left active above, or the first ManageScreens call would hide
        // the wrong panel.
        _currentScreen = _titleScreen;

        InMainMenu = true;

        _topBar.SetActive(true);

    }

    private void OnEnable()
    {
        // Added while enabled and removed in OnDisable with the same handler, so the subscription
        // never outlives this component's enabled state.
        FakeSplashScreenController.OnClose += OpenDailyRewardScreen;
    }

    private void OnDisable()
    {
        FakeSplashScreenController.OnClose -= OpenDailyRewardScreen;
    }


    void LevelCompleted()
    {
        _titleScreenController.SetupLevelComplete();
    }

    /// <summary>
    /// Hides the current panel before showing the new one. If screen is already current, it is
    /// deactivated and then reactivated, which reruns its OnDisable and OnEnable.
    /// </summary>
    void ManageScreens(GameObject screen)
    {
        _currentScreen.SetActive(false);
        _currentScreen = screen;
        _currentScreen.SetActive(true);
    }

    /// <summary>
    /// Overlapping variant: the new panel appears at once and the old one is hidden only after
    /// delay seconds, so both are visible meanwhile. After the wait it hides whatever
    /// _currentScreen holds at that moment, so another switch during the delay changes which panel
    /// goes.
    /// </summary>
    IEnumerator ManageScreens(GameObject screen, float delay = 0.5f)
    {
        screen.SetActive(true);

        yield return new WaitForSeconds(delay);

        _currentScreen.SetActive(false);
        _currentScreen = screen;
    }

    void OpenDailyRewardScreen()
    {
        // The daily reward takes priority over the offline reward; when neither applies nothing
        // changes and the title panel stays up.
        if (_dailyRewardScreenController.ShouldEnable() == true)
        {
            ManageScreens(_dailyRewardScreen);
        }
        else if (_OfflineRewardScreenController.ShouldEnable() == true)
        {
            ManageScreens(_offlineRewardScreen);
        }
    }

    /// <summary>
    /// Chooses in order: the offline reward panel, a direct start of play on a first run with the
    /// tutorial test on, or the title panel with the top bar.
    /// </summary>
    public void OpenOfflineRewardScreen()
    {
        if (_OfflineRewardScreenController.ShouldEnable() == true)
        {
            ManageScreens(_offlineRewardScreen);
        }
        // if tutorial is enabled... 
        else if(MonoSingleton<AnalyticsEvents>.Instance.ABTestTutorialEnabled == true && MonoSingleton<PersistenceEngine>.Instance.FirstTime == 0)
        {
            // On a first run with the tutorial test active, play starts straight away.
            ManageScreens(_gameplayScreen);
            _gameController.StartGame();
            // Idle checks stay off during play, the same as in TransitionToGame.
            IdleCheck.Enabled = false;
        }


        else
        {
            ManageScreens(_titleScreen);
            _topBar.SetActive(true);
        }
    }

    public void TransitionToPrizeScreen()
    {
        // Without a pending prize this falls straight through to the title transition.
        if (_PrizeScreenController.ShouldEnable() == true)
        {
            ManageScreens(_showPrizeScreen);
            // NewUnlock reads Item, so Item must already hold the unlocked store item.
            _PrizeScreenController.NewUnlock();
        }
        else
        {
            TransitionToTitleScreen();
        }
    }

    public void TransitionToTitleScreen()
    {
        _topBar.SetActive(true);
        // Resets through the GameController singleton, while the other methods use the serialized
        // _gameController reference.
        MonoSingleton<GameController>.Instance.ResetGame();
        InMainMenu = true;
        ManageScreens(_titleScreen);

        // Gameplay transitions switched idle checks off; returning to the title panel turns them
        // back on.
        IdleCheck.Enabled = true;
        IdleCheck.ReportAction();

        if (MonoSingleton<AnalyticsEvents>.Instance.ABTestTutorialEnabled == true)
        {
            TitleScreen.TurnOnMask();
        }

        // Played once for a finished levels-mode race, not again when the title reopens.
        if (_gameController.Mode == GameMode.Levels && _gameController._raceOver)
        {
            _gameController._raceOver = false;
            LevelCompleted();
        }
    }

    public void TransitionToGameOverScreen()
    {
        ManageScreens(_continueScreen);
    }

    public void TransitionToRaceEndScreen()
    {
        ManageScreens(_raceEndScreen);
    }

    public void TurnOnNotif()
    {
        _titleScreenController.TurnOnNotif();
    }

    public void TransitionToRaceCrashScreen()
    {
        ManageScreens(_raceCrashScreen);
    }

    public void TransitionToStoreScreen()
    {
        ManageScreens(_storeScreen);
        // The store hides the top bar; TransitionToTitleScreen and the offline-reward fallback
        // show it again.
        _topBar.SetActive(false);
        _titleScreenController.TurnOffNotif();
    }

    public void TransitionToGame()
    {
        ManageScreens(_gameplayScreen);
        _gameController.StartGame();
        IdleCheck.Enabled = false;
    }

    public void TransitionToGame2()
    {

        // StartGame runs immediately rather than after the 0.5 s overlap; only the hiding of the
        // old panel waits.
        StartCoroutine(ManageScreens(_gameplayScreen, 0.5f));
        _gameController.StartGame();
        IdleCheck.Enabled = false;
    }

    public void TransitionToRevivedGame()
    {
        // Unlike TransitionToGame, this leaves IdleCheck untouched and calls Revive instead of
        // StartGame.
        ManageScreens(_gameplayScreen);
        _gameController.Revive();
    }


    public void ShowNoRVWindow()
    {
        // An overlay toggled outside ManageScreens, so it neither replaces nor becomes the current
        // panel.
        _noRVScreen.SetActive(true);
    }

    public void HideNoRVWindow()
    {
        _noRVScreen.SetActive(false);
    }



    public void ProcessingScreenStatus(bool status)
    {
        // Idle checks are set to the opposite of the overlay's state, so hiding it turns them on
        // even mid-race; for example, ProcessingScreenStatus(false) during gameplay re-enables
        // idle checking.
        IdleCheck.Enabled = !status;
        _processingScreen.SetActive(status);
    }


}
