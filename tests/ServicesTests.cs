/*
 * Tests cover launch-time services: local notifications, analytics design events and Tenjin. The
 * first test re-adds scheduled notifications after a scene ends and checks what the next launch
 * leaves scheduled and how opens are counted per kind. The second checks the order of Tenjin
 * connects and ad milestone events.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ServicesTests : SceneTest
{
    [Fact]
    public void LaunchReplacesTheOfflineNotificationAndOpensAreCountedByKind()
    {
        Launch();
        ToTitle();
        string previous = Save.OfflineEarningsLocalNotificationID, daily = Save.DailyRewardLocalNotificationID;
        // A copy is needed because the loop below restores these entries after the scene ends.
        var pending = new Dictionary<string, CrossPlatformNotification>(NotificationService.Scheduled);
        Host.EndScene();
        // The device keeps what was scheduled while the app was closed.
        foreach (var p in pending)
        {
            NotificationService.Scheduled[p.Key] = p.Value;
        }
        Launch();
        // After relaunch, exactly the earlier daily ID and a new offline ID are scheduled. The
        // previous offline ID has been replaced.
        Assert.Equivalent(new[] { daily, Save.OfflineEarningsLocalNotificationID }, NotificationService.Scheduled.Keys, strict: true);

        Do("notification " + previous, "wait 4");
        // The open of the old offline notification is not counted within 4 s. By the later check
        // it has been counted once.
        Assert.Equal(0, Save.OfflineEarningsNotificationOpenCount);
        Do("wait 2", "notification " + daily, "wait 6");
        Assert.Equal(1, Save.OfflineEarningsNotificationOpenCount);
        Assert.Equal(1, Save.DailyRewardNotificationOpenCount);
        Assert.Equal(new[] { "Notification:OfflineEarning:1", "Notification:DailyReward:1" }, GameAnalytics.DesignEvents);
        NoScriptThrew();
    }

    [Fact]
    public void TenjinConnectsOnStartAndResumeAndHearsAdMilestones()
    {
        Launch();
        ToTitle();
        Do("pause", "resume", "pause", "resume", "click TitleScreenController.ButtonPlus100RV", "wait 1");
        Assert.Equal(2, Save.InterstitialsViews);
        // A Connect happens at start and on each resume, and each is followed by that step's
        // milestone event.
        Assert.Equal(new[] { "Connect", "SendEvent:Daily_Reward1", "Connect", "SendEvent:interstitial_view1", "Connect",
            "SendEvent:rewarded_video_completed1" }, BaseTenjin.Events);
        NoScriptThrew();
    }
}
