using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : SceneTest
{
    /// <summary>Counts how often its object is enabled.</summary>
    class Enables : MonoBehaviour
    {
        public int Count;

        void OnEnable()
        {
            Count++;
        }
    }

    const string Hud = "Canvas/GameplayScreen/GameplayUI/";

    /// <summary>From the title: starts a race and holds from the first frame of play (t 2.3).</summary>
    static void Ride()
    {
        Do("click TitleScreenController.ButtonStart", "wait 0.3", "hold");
    }

    /// <summary>
    /// Released at t 7.0, the last flight ends on the rider's head at the finish piece (t 8.78); the
    /// continue screen shows half a second later and its countdown runs to t 14.3.
    /// </summary>
    static void RideAndCrash()
    {
        Ride();
        Do("wait 4.7", "release", "wait 3");
    }

    [Fact]
    public void RaceStartsFromTheTitleOnTrackWithEightRivalsAndHudFollowsTheRide()
    {
        Launch();
        ToTitle();
        Do("click TitleScreenController.ButtonStart", "wait 0.3");
        Assert.True(Shown("GameplayScreen"));
        Assert.False(Shown("TitleScreen"));
        var segments = TrackManager.Instance.transform.Cast<Transform>().Select(t => t.name).ToList();
        Assert.Equal(8, segments.Count);
        Assert.Equal("L1Start(Clone)", segments[0]);
        Assert.Equal(8, RacersManager.Instance.SpawnedRacer.Count(r => r != null && r.activeInHierarchy));
        Assert.Equal("9th", Text(Hud + "Position"));
        Assert.Equal("  0 Mph", Text(Hud + "Speed"));
        Assert.Equal("1", Text(Hud + "DistanceCurrent"));

        Do("hold", "wait 2.5");
        var position = GameScene.Player.transform.position;
        Assert.True(position.z > 150);
        Assert.InRange(PositionManager.Instance.PlayerPos, 2, 8);
        Assert.Equal(GameplayScreenManager.AddOrdinal(PositionManager.Instance.PlayerPos), Text(Hud + "Position"));
        Assert.Matches(@"^  1\d\d Mph$", Text(Hud + "Speed"));
        Assert.Equal("$4", Text(Hud + "TrickCoins"));
        Assert.Equal(position.z, Find(Hud + "DistanceSlider").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal(position + new Vector3(0, 7.4f, -15), GameScene.Camera.transform.position);
        NoScriptThrew();
    }

    [Fact]
    public void TutorialRaceStartsAfterTheDailyRewardPausedUntilATap()
    {
        Launch("ABTestTutorialEnabled=true");
        ToTitle();
        var mask = Find("Canvas/GameplayScreen/Mask").GetComponent<Animator>();
        Assert.True(Shown("GameplayScreen"));
        Assert.True(GameController.Instance.Playing);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Find("Canvas/GameplayScreen/PlayText").activeSelf);
        Assert.False(Find("Canvas/GameplayScreen/PlayText2").activeSelf);
        Assert.False(Find(Hud.TrimEnd('/')).activeSelf);
        Assert.Equal("in", mask.LastTrigger);

        Do("tap", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Save.FirstTime);
        Assert.True(Find(Hud.TrimEnd('/')).activeSelf);
        Assert.False(Find("Canvas/GameplayScreen/PlayText").activeSelf);
        Assert.Equal("out", mask.LastTrigger);

        // The first flight above height 2 pauses for the second lesson.
        Do("hold", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Find("Canvas/GameplayScreen/PlayText2").activeSelf);
        Do("tap", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Save.FirstTime2);
        NoScriptThrew();
    }

    [Fact]
    public void HeldFlipsPayTrickCoinsAndAPerfectLandingFromHighBoosts()
    {
        Launch();
        ToTitle();
        Ride();
        Do("wait 2.5");
        Assert.Equal("2 tricks\n$4", Text(Hud + "Tricks"));
        Assert.Equal(2, Challenges.Instance.flips);
        Assert.Equal(2, Save.OverallFlips);
        Assert.Equal(4, RotationManager.Instance.NewCoinsTotal);
        Assert.False(GameScene.Camera.GetComponent<MobileColorGrading>().enabled);

        // Released at t 5.15 the bike turns slowly and lands upright on the finish piece (t 8.77).
        Do("wait 0.35", "release", "wait 3.65");
        Assert.True(Find("Player/flames").activeSelf);
        Assert.True(Find("Player/speedLines").activeSelf);
        Assert.True(Find(Hud + "PerfectLanding").activeSelf);
        Assert.True(GameScene.Camera.GetComponent<MobileColorGrading>().enabled);
        Assert.True(GameScene.Camera.GetComponent<Kino.Bloom>().enabled);
        NoScriptThrew();
    }

    [Fact]
    public void AWinShowsYouFirstPaysTenfoldAndDoublesOnlyForAWatchedVideo()
    {
        Launch();
        ToTitle();
        Host.Seed(133); // rivals the player outruns (depends on the scene's random draws)
        Ride();
        Do("wait 8");
        Assert.True(Shown("RaceEndScreen"));
        Assert.Equal("You", Text("Canvas/RaceEndScreen/Row1/Name"));
        Assert.Equal("$12", Text("Canvas/RaceEndScreen/Row1/Score"));
        Assert.Equal("Collect $ 120 ", Text("Canvas/RaceEndScreen/Collect"));
        Assert.Equal("DOuBLE $ 240 ", Text("Canvas/RaceEndScreen/Double"));
        Assert.Equal(1, Save.OverallWins);
        Assert.Equal(1, Save.Level);

        int before = Save.Currency;
        Do("release", "video off", "click RaceEndScreenController.ButtonRewardVideo", "wait 1");
        Assert.Equal(before, Save.Currency);
        Assert.True(Shown("RaceEndScreen"));
        Do("video on", "click RaceEndScreenController.ButtonRewardVideo", "wait 1");
        Assert.Equal(before + 240, Save.Currency);
        Assert.Equal(12, Save.OverallScore);
        Assert.Equal("showRewardedVideo:DailyReward", IronSource.Calls.Last());
        Assert.True(Shown("PrizeScreen"));
        Assert.Equal("3 flips in one race", Text("Canvas/PrizeScreen/UnlockText"));

        // The hold released on the race-end screen does not ride the next race.
        Do("click UnlockedPopUp.closePopUp", "wait 1", "click TitleScreenController.ButtonStart", "wait 3");
        Assert.Equal("  0 Mph", Text(Hud + "Speed"));
        NoScriptThrew();
    }

    [Fact]
    public void LandingOnTheHeadCrashesThenNoThanksLeadsToTheCrashScreenWhichPaysTheTricks()
    {
        Launch();
        ToTitle();
        RideAndCrash();
        Assert.True(Shown("ContinueScreen"));
        Assert.False(GameController.Instance.Playing);
        Assert.Equal("SO CLOSE!", Text("Canvas/ContinueScreen/SoClose"));

        Do("click ContinueScreenController.ButtonNoThanks", "wait 0.5");
        Assert.True(Shown("RaceCrashScreen"));
        Assert.Equal("$8", Text("Canvas/RaceCrashScreen/Reward"));
        Assert.Equal("Collect $8", Text("Canvas/RaceCrashScreen/Collect"));
        int before = Save.Currency;
        Do("click RaceCrashScreenController.ButtonClaim", "wait 1");
        Assert.Equal(before + 8, Save.Currency);
        Assert.Equal(1, Save.OverallCrash);
        Assert.False(Shown("RaceCrashScreen"));
        Assert.True(Shown("PrizeScreen") || Shown("TitleScreen"));
        NoScriptThrew();
    }

    [Fact]
    public void ReviveByVideoResumesTheRaceToTheFinish()
    {
        Launch();
        ToTitle();
        RideAndCrash();
        Do("click ContinueScreenController.ButtonContinue", "wait 0.5");
        Assert.Equal("showRewardedVideo:Continue", IronSource.Calls.Last());
        Assert.True(Shown("GameplayScreen"));
        Assert.True(GameController.Instance.Playing);
        Assert.False(GameController.Instance.ReviveAvailable);
        Assert.False(GameScene.Player.GetComponent<PlayerController>().Crash);

        Do("hold", "wait 2");
        Assert.True(Shown("RaceEndScreen"));
        Assert.Equal(0, Save.OverallCrash);
        NoScriptThrew();
    }

    [Fact]
    public void ContinueTimesOutToTheCrashScreenWhoseDoubleNeedsAWatchedVideo()
    {
        Launch();
        ToTitle();
        RideAndCrash();
        var opened = Find("Canvas/RaceCrashScreen").AddComponent<Enables>();
        Do("video off", "click ContinueScreenController.ButtonContinue", "wait 5");
        Assert.True(Shown("RaceCrashScreen"));
        // The expired countdown opens the crash screen once.
        Assert.Equal(1, opened.Count);
        Assert.Equal("DOuBLE $16", Text("Canvas/RaceCrashScreen/Double"));
        int before = Save.Currency;
        Do("video off", "click RaceCrashScreenController.ButtonRewardVideo", "wait 1");
        Assert.Equal(before, Save.Currency);
        Assert.Equal(0, Save.OverallCrash);
        Do("video on", "click RaceCrashScreenController.ButtonRewardVideo", "wait 1");
        Assert.Equal(before + 16, Save.Currency);
        Assert.Equal(1, Save.OverallCrash);
        Assert.False(Shown("RaceCrashScreen"));
        // The unanswered revive request does not revive the crashed race on a later video.
        Assert.False(GameController.Instance.Playing);
        NoScriptThrew();
    }
}
