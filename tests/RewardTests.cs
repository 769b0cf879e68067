using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class RewardTests : SceneTest
{
    static DailyRewardScreenController Daily => Find("Canvas/DailyRewardScreen").GetComponent<DailyRewardScreenController>();
    static OfflineTimer Offline => Find("Canvas/OfflineRewardScreen").GetComponent<OfflineTimer>();

    [Fact]
    public void DailyRewardPaysCoinsAndSchedulesTomorrow()
    {
        Launch();
        Assert.True(Shown("DailyRewardScreen"));
        Assert.Equal("$100", Text("Canvas/DailyRewardScreen/Reward"));
        ToTitle();
        Assert.Equal(100, Save.Currency);
        Assert.Contains("SendEvent:Daily_Reward1", BaseTenjin.Events);
        var tomorrow = NotificationService.Scheduled[Save.DailyRewardLocalNotificationID];
        Assert.Contains("$200", tomorrow.AlertBody);
        Assert.Equal(DateTime.Now.AddDays(1), tomorrow.FireDate, TimeSpan.FromMinutes(1));
        Assert.True(Shown("TitleScreen"));
        Assert.False(Shown("DailyRewardScreen"));
        NoScriptThrew();
    }

    [Fact]
    public void DailyRewardCyclesOnceADayThroughBikeAndRider()
    {
        Launch();
        Do("click DailyRewardScreenController.ButtonClaim", "click DailyRewardScreenController.ButtonClaim", "wait 1");
        Assert.Equal(100, Save.Currency);
        Assert.Equal(1, Save.DailyRewardDay);
        Assert.False(Daily.ShouldEnable());

        Save.DailyRewardDay = 3;
        Save.DailyRewardLastClaim = DateTime.Now.AddDays(-1);
        Save.LastOnGame = DateTime.Now.AddHours(-2);
        Relaunch();
        Assert.Equal("NEW BIKE", Text("Canvas/DailyRewardScreen/Reward"));
        Do("click DailyRewardScreenController.ButtonClaim", "wait 1");
        Assert.False(Save.StoreItems["bike6"].Locked);
        Assert.True(Shown("OfflineRewardScreen"));
        CanvasController.Instance.TransitionToPrizeScreen();
        Assert.True(Shown("PrizeScreen"));
        Assert.Equal("bike6", Find("Canvas/PrizeScreen").GetComponent<UnlockedPopUp>().Item.ID);

        Save.DailyRewardDay = 6;
        Save.DailyRewardLastClaim = DateTime.Now.AddDays(-1);
        Relaunch();
        Assert.Equal("NEW RIDER", Text("Canvas/DailyRewardScreen/Reward"));
        ToTitle();
        Assert.False(Save.StoreItems["rider4"].Locked);
        Assert.Equal("rider4", CanvasController.Instance.Item.ID);
        Assert.True(CanvasController.Instance.newPrize);
        Assert.Equal(0, Save.DailyRewardDay);
        Assert.Contains("SendEvent:Daily_Reward7", BaseTenjin.Events);
        Assert.Equal(100, Save.Currency);
        NoScriptThrew();
    }

    [Fact]
    public void OfflineEarningsPayOnceAndTheVideoPaysDouble()
    {
        Launch();
        ToTitle();
        Save.LastOnGame = DateTime.Now.AddHours(-3.5);
        Relaunch();
        Assert.True(Shown("OfflineRewardScreen"));
        Assert.Equal("$6", Text("Canvas/OfflineRewardScreen/Earnings"));
        Do("click OfflineTimer.ButtonClaim", "wait 1");
        Assert.Equal(106, Save.Currency);
        Assert.True(Shown("TitleScreen"));
        Assert.Equal("$106", Text("Canvas/TitleScreen/Currency"));
        Relaunch();
        Assert.False(Shown("OfflineRewardScreen"));

        Save.LastOnGame = DateTime.Now.AddHours(-3.5);
        Relaunch();
        Do("click OfflineTimer.ButtonRewardVideo", "wait 1");
        Assert.Contains("showRewardedVideo:DailyReward", IronSource.Calls);
        Assert.Equal(118, Save.Currency);
        Assert.True(Shown("TitleScreen"));
        Relaunch();
        Assert.False(Shown("OfflineRewardScreen"));

        // A scene that starts with the offline screen active opens the daily reward alone.
        Save.LastOnGame = DateTime.Now.AddHours(-3.5);
        Save.DailyRewardLastClaim = DateTime.Now.AddDays(-1);
        Host.EndScene();
        GameScene.Build();
        Offline.gameObject.SetActive(true);
        Host.StartScene();
        Host.Run(1);
        Assert.True(Shown("DailyRewardScreen"));
        Assert.False(Shown("OfflineRewardScreen"));
        NoScriptThrew();
    }

    [Fact]
    public void OfflineHoursAreWholeAndUnderAnHourHidesTheScreen()
    {
        Launch();
        Save.LastOnGame = DateTime.Now.AddMinutes(-59);
        Assert.False(Offline.ShouldEnable());
        Save.LastOnGame = DateTime.Now.AddMinutes(-119);
        Assert.True(Offline.ShouldEnable());
        Assert.Equal(1, Offline.amountOfHours);
        Assert.Equal("$" + UpgradeManager.Instance.CurrOfflines, Text("Canvas/OfflineRewardScreen/Earnings"));
        Save.LastOnGame = DateTime.Now.AddHours(5);
        Assert.False(Offline.ShouldEnable());
    }
}
