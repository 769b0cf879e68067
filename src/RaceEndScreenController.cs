/*
 * Shows the race result leaderboard and pays out coins scaled by finishing position: 10x for
 * first, 5x for second, 2x for third and 1x otherwise. OnEnable subscribes to rewarded video
 * events, fills rows with random names and scores, marks the player's row and prepares the reward
 * labels. The claim button pays the base amount through ExecuteReward; the video button sets
 * _calledForRV, and only when that ad grants a reward and then closes does ExecuteReward2 pay
 * double. Both paths remove the player's row effect and call Disable, whose callback moves to the
 * prize screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RaceEndScreenController : MenuController
{
    [SerializeField]
    private GameObject popUp;

    [SerializeField]
    private GameObject[] leaderboardObjects;
    [SerializeField]
    private string[] playerNames;
    [SerializeField]
    private TextMeshProUGUI _rewardLabelAmount;
    [SerializeField]
    private TextMeshProUGUI _rewardLabelAmount1;

    public TextMeshProUGUI winningsT;
    public TextMeshProUGUI timesT;

    /// <summary>
    /// One-based finishing position; every use indexes leaderboardObjects with currentPos - 1, so
    /// it must lie between 1 and leaderboardObjects.Length.
    /// </summary>
    int currentPos;

    int coins;
    int origionalCoins;

    /// <summary>
    /// _calledForRV marks an ad this screen asked for, and _gotRewardFromAd holds a granted reward
    /// until the ad closes, so rewards from other screens' ads are ignored.
    /// </summary>
    bool _calledForRV;
    bool _gotRewardFromAd;

    public delegate void GameEvent();
    /// <summary>
    /// Raised only from ExecuteReward, the claim path without an ad.
    /// </summary>
    public static event GameEvent OnRaceEnd;

    int _currentReward;

    public Animator anim;

    public int amountOfHours;

    public int earned;

    protected override void OnEnable()
    {
        base.OnEnable();

        anim = GetComponent<Animator>();

        // Paired with the removals in OnDisable so the handlers do not keep running while the
        // screen is hidden.
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardReceived;

        anim.SetTrigger("in");
        currentPos = MonoSingleton<PositionManager>.Instance.PlayerPos;

        // Integer Random.Range excludes its maximum, so names may repeat and scores run from 15 to
        // 29 times CurrTricks; a roll of 20 with CurrTricks 3 shows "$60".
        for (int i = 0; i < leaderboardObjects.Length; i++)
        {
            int nameVal = UnityEngine.Random.Range(0, playerNames.Length);

            leaderboardObjects[i].GetComponent<LeaderboardPosInfo>().name.text = playerNames[nameVal];

            int scoreVal = UnityEngine.Random.Range(15, 30);

            leaderboardObjects[i].GetComponent<LeaderboardPosInfo>().score.text = "$" + (scoreVal * MonoSingleton<UpgradeManager>.Instance.CurrTricks);
        }

        // Runs after the random fill so the player's row overrides it with "You" and the actual
        // coin total.
        leaderboardObjects[currentPos - 1].GetComponent<LeaderboardPosInfo>().name.text = "You";
        // This pulse effect is destroyed again in ExecuteReward or ExecuteReward2 before the
        // screen closes.
        leaderboardObjects[currentPos - 1].AddComponent<ScaleRotateEffect>();
        leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>()._scalePct = 0.1f;
        leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>()._scaleDuration = 0.5f;
        leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>()._scaleInterval = 1f;
        leaderboardObjects[currentPos - 1].GetComponent<LeaderboardPosInfo>().score.text = "$" + MonoSingleton<RotationManager>.Instance.NewCoinsTotal + "";
        origionalCoins = MonoSingleton<RotationManager>.Instance.NewCoinsTotal;

        // With NewCoinsTotal 40 in second place, coins becomes 200, so the labels below read
        // double 400 and collect 200. First place also spawns confetti and records a win; other
        // positions show the base total in winningsT and clear timesT.
        switch (currentPos)
        {
            case 1:
                MonoSingleton<Conffetti>.Instance.spawnConffetti();
                MonoSingleton<Challenges>.Instance.addWin();
                coins = MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 10;
                break;
            case 2:
                coins = MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 5;
                break;
            case 3:
                coins = MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 2;
                break;

            default:
                coins = MonoSingleton<RotationManager>.Instance.NewCoinsTotal;
                winningsT.text = "$" + MonoSingleton<RotationManager>.Instance.NewCoinsTotal;
                timesT.text = "";
                break;
        }

        _rewardLabelAmount.text = "DOuBLE $ " + coins * 2 + " ";
        _rewardLabelAmount1.text = "Collect $ " + coins + " ";
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardReceived;
    }

    /// <summary>
    /// Accepts the reward only if this screen requested the ad, then clears the request flag.
    /// </summary>
    public void OnRewardReceived(IronSourcePlacement placement)
    {
        if (_calledForRV)
        {
            _gotRewardFromAd = true;
            _calledForRV = false;
        }
    }

    /// <summary>
    /// The payout waits until the ad closes so the screen transition happens after the video is
    /// gone.
    /// </summary>
    public void OnRewardedVideoClosed()
    {
        if (_gotRewardFromAd)
        {
            _gotRewardFromAd = false;
            ExecuteReward2();
        }
    }

    /// <summary>
    /// Counts winningsT up from the base total to the multiplied total over 2 seconds; positions
    /// beyond third get no count because OnEnable already wrote their final label.
    /// </summary>
    public void NextButton()
    {
    
        popUp.SetActive(true);

     

        anim.SetTrigger("pop");

        switch (currentPos)
        {
            case 1:
                AnimateLabelCount(MonoSingleton<RotationManager>.Instance.NewCoinsTotal, MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 10, winningsT, 0f, 2);
                break;
            case 2:
                AnimateLabelCount(MonoSingleton<RotationManager>.Instance.NewCoinsTotal, MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 5, winningsT, 0f, 2);
                break;
            case 3:
                AnimateLabelCount(MonoSingleton<RotationManager>.Instance.NewCoinsTotal, MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 2, winningsT, 0f, 2);
                break;
        }
    }

    /// <summary>
    /// Recomputes the payout from NewCoinsTotal with the same multipliers as OnEnable rather than
    /// reading the coins field.
    /// </summary>
    private void ExecuteReward()
    {
        popUp.SetActive(false);
        MonoSingleton<Challenges>.Instance.addScore();
        MonoSingleton<Challenges>.Instance.unlockedPrizesCheck();
   
        switch (currentPos)
        {       
            case 1:
                MonoSingleton<PersistenceEngine>.Instance.Currency += (MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 10);       
                break;
            case 2:
                MonoSingleton<PersistenceEngine>.Instance.Currency += (MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 5);         
                break;
            case 3:
                MonoSingleton<PersistenceEngine>.Instance.Currency += (MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 2);      
                break;

            default:
                MonoSingleton<PersistenceEngine>.Instance.Currency += MonoSingleton<RotationManager>.Instance.NewCoinsTotal;
                break;
        }

        if (OnRaceEnd != null)
        {
            OnRaceEnd.Invoke();
        }

        Destroy(leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>());
        leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>().Kill();
 
        // After the pop-out finishes, moves to the prize screen and plays the currency animation.
        Disable(() =>
        {
            MonoSingleton<CanvasController>.Instance.TransitionToPrizeScreen();
            MonoSingleton<CanvasController>.Instance.CurrencyAnimation.Animate(0.0f);
        });
    }

    /// <summary>
    /// Pays twice each position's amount; first place with NewCoinsTotal 40 adds 800. Unlike
    /// ExecuteReward, it neither raises OnRaceEnd nor plays the currency animation.
    /// </summary>
    private void ExecuteReward2()
    {
        popUp.SetActive(false);
        MonoSingleton<Challenges>.Instance.addScore();
        MonoSingleton<Challenges>.Instance.unlockedPrizesCheck();

        switch (currentPos)
        {

            case 1:
                MonoSingleton<PersistenceEngine>.Instance.Currency += ((MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 10) * 2);
                break;
            case 2:
                MonoSingleton<PersistenceEngine>.Instance.Currency += ((MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 5) * 2);
                break;
            case 3:
                MonoSingleton<PersistenceEngine>.Instance.Currency += ((MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 2) * 2);
                break;

            default:
                MonoSingleton<PersistenceEngine>.Instance.Currency += (MonoSingleton<RotationManager>.Instance.NewCoinsTotal * 2);
                break;
        }


        Destroy(leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>());
        leaderboardObjects[currentPos - 1].GetComponent<ScaleRotateEffect>().Kill();

        Disable(() =>
        {
            MonoSingleton<CanvasController>.Instance.TransitionToPrizeScreen();
        });
    }


    #region BUTTON_HANDLERS

    public void ButtonClaim()
    {
        // Receive reward normally
        ExecuteReward();
    }

    /// <summary>
    /// The flag is set before the ad is shown so OnRewardReceived accepts the reward that follows.
    /// </summary>
    public void ButtonRewardVideo()
    {
        // Show RV
        _calledForRV = true;
        MonoSingleton<IronSourceController>.Instance.ShowDailyRewardRewardedAd();
    }

    #endregion

    #region Animate Labels
    public void AnimateLabelCount(int from, int to, TextMeshProUGUI label, float delay = 0.0f, int duration = 0)
    {
      
        StartCoroutine(AnimateLabel(from, to, label, delay, duration));
    }

    /// <summary>
    /// Waits for the delay, then spreads the difference over frames estimated from the current
    /// frame time and snaps to the exact target at the end.
    /// </summary>
    private IEnumerator AnimateLabel(int from, int to, TextMeshProUGUI label, float delay = 0.0f, int duration = 0)
    {
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Example: 40 to 400 over 2 seconds at 0.016 s per frame gives 125 frames and 360 / 125 =
        // 2 per frame, reaching 290 before the final set writes 400.
        int amountAdded = to - from;

        //Create duration by frames
        int frames = (int)(duration / Time.deltaTime);

        // Amount per frame
        int amountPerFrame = amountAdded / frames;

        // In case the amount added is small, it can be that the addition rounds the amount per frame to 0. With the if below, we
        // make sure 1 is added every frame.
        if (amountPerFrame == 0)
        {
            // When the per-frame step rounds to zero, the count moves by 1 per frame for
            // amountAdded frames, so it lands on the target exactly.
            amountPerFrame = 1;
            frames = amountAdded;
        }

        // Set label count
        int originalAmount = from;

        for (int i = 0; i < frames; i++)
        {
            // Add last amount
            originalAmount += amountPerFrame;

            // Set label
            label.text = originalAmount.ToString();

            // The suffix shows the position's multiplier; other positions keep the bare number
            // written just above.
            if (currentPos == 1)
            {
                label.text = "$" + originalAmount.ToString() + " x10";
            }
            else if (currentPos == 2)
            {
                label.text = "$" + originalAmount.ToString() + " x5";
            }
            else if (currentPos == 3)
            {
                label.text = "$" + originalAmount.ToString() + " x2";
            }

            yield return null;
        }

        // Reset to orginal final amount (will smooth out any mistake in the animation
        if (currentPos == 1)
        {
            // Writes the exact target, covering the remainder left by integer division.
            label.text = "$" + to.ToString() + " x10";
        }
        else if (currentPos == 2)
        {
            label.text = "$" + to.ToString() + " x5";
        }
        else if (currentPos == 3)
        {
            label.text = "$" + to.ToString() + " x2";
        }
    }
    #endregion
}
