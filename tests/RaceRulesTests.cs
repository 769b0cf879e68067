using System.Linq;
using Xunit;

public class RaceRulesTests : SceneTest
{
    [Fact]
    public void AddOrdinalGivesEnglishOrdinalsAndFirstForNoPlace()
    {
        string[] expected = { "1st", "1st", "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "23rd", "101st", "111th", "112th" };
        int[] numbers = { -3, 0, 1, 2, 3, 4, 11, 12, 13, 21, 22, 23, 101, 111, 112 };
        Assert.Equal(expected, numbers.Select(GameplayScreenManager.AddOrdinal));
    }

    [Fact]
    public void TrackRotationWidensWithOverallWinsAndCarriesOnWhereItWas()
    {
        Launch();
        ToTitle();
        var track = TrackManager.Instance;
        int[] Levels(int wins, int races)
        {
            Save.OverallWins = wins;
            return Enumerable.Range(0, races).Select(_ =>
            {
                track.New();
                return Enumerable.Range(1, 6).First(l => Field(track, "Level" + l + "_Segs") == Field(track, "Curr_segs"));
            }).ToArray();
        }
        Assert.Equal(new[] { 1, 2, 3, 1 }, Levels(99, 4));
        Assert.Equal(new[] { 2, 3, 4, 1 }, Levels(100, 4));
        Assert.Equal(new[] { 2, 3, 4, 5, 1 }, Levels(250, 5));
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 1 }, Levels(500, 6));
        Assert.Equal("L1Start(Clone)", track.transform.GetChild(0).name);
        NoScriptThrew();
    }

    [Fact]
    public void RivalsGetFasterPerRaceWithoutAnUpgradeUpToACap()
    {
        Launch();
        ToTitle();
        float speed = UpgradeManager.Instance.CurrSpeed;
        foreach (var (races, modifier) in new[] { (0, 1f), (1, 1.05f), (4, 1.2f), (7, 1.35f), (8, 1.38f), (30, 1.38f) })
        {
            Save.RacesWithoutUpgradingBike = races;
            CanvasController.Instance.TransitionToGame();
            Assert.Equal(races + 1, Save.RacesWithoutUpgradingBike);
            foreach (var ai in RacersManager.Instance.SpawnedRacer.Select(r => r.GetComponent<AIBike>()))
            {
                Assert.Equal(modifier, (float)Field(ai, "aiDifficultyModifier"), 4);
                Assert.InRange((float)Field(ai, "speed"), speed * 0.8f * modifier - 1e-4f, speed * 1.05f * modifier + 1e-4f);
                Assert.InRange((float)Field(ai, "maxSpeedModifier"), 0.8f * modifier - 1e-4f, 1.05f * modifier + 1e-4f);
            }
        }
        NoScriptThrew();
    }

    [Fact]
    public void RaceEndPrizeIsTheTrickCoinsTimesTenFiveTwoOrOneByPlace()
    {
        Launch();
        ToTitle();
        foreach (var (place, times) in new[] { (1, 10), (2, 5), (3, 2), (4, 1), (9, 1) })
        {
            PositionManager.Instance.PlayerPos = place;
            RotationManager.Instance.NewCoinsTotal = 7;
            CanvasController.Instance.TransitionToRaceEndScreen();
            Assert.Equal("You", Text("Canvas/RaceEndScreen/Row" + place + "/Name"));
            Assert.Equal("Collect $ " + 7 * times + " ", Text("Canvas/RaceEndScreen/Collect"));
            int before = Save.Currency;
            Do("click RaceEndScreenController.ButtonClaim", "wait 1");
            Assert.Equal(before + 7 * times, Save.Currency);
            Assert.False(Shown("RaceEndScreen"));
        }
        Assert.Equal(1, Save.OverallWins);
        NoScriptThrew();
    }
}
