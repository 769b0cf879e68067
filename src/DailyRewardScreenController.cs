using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Once a day after the splash: pays the day's entry of _rewards (cycling through the list) and
/// goes on to the offline reward. A positive entry is coins, 0 a daily-reward bike and a negative
/// entry a daily-reward rider, as NotificationsController words them.
/// </summary>
public class DailyRewardScreenController : MenuController
{
    public delegate void RewardEvent(int day);
    public static event RewardEvent OnRewardClaimed;

    [SerializeField] private int[] _rewards;
    [SerializeField] private TextMeshProUGUI _rewardLabel;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (_rewardLabel != null)
        {
            _rewardLabel.text = RewardText(_rewards[CurrentDay()]);
        }
    }

    private int CurrentDay()
    {
        return MonoSingleton<PersistenceEngine>.Instance.DailyRewardDay % _rewards.Length;
    }

    private string RewardText(int reward)
    {
        if (reward > 0)
        {
            return "$" + reward;
        }
        return reward == 0 ? "NEW BIKE" : "NEW RIDER";
    }

    /// <summary>
    /// True when no reward was claimed yet today (local date).
    /// </summary>
    public bool ShouldEnable()
    {
        return MonoSingleton<PersistenceEngine>.Instance.DailyRewardLastClaim.Date != DateTime.Today;
    }

    public void ButtonClaim()
    {
        // A second tap while the panel pops out must not pay twice.
        if (!ShouldEnable())
        {
            return;
        }

        PersistenceEngine persistence = MonoSingleton<PersistenceEngine>.Instance;
        int day = CurrentDay();
        int reward = _rewards[day];

        if (reward > 0)
        {
            persistence.Currency += reward;
            MonoSingleton<CanvasController>.Instance.CurrencyAnimation.Animate(0f);
        }
        else
        {
            StoreItem[] items = reward == 0 ? MonoSingleton<StoreController>.Instance.Items : MonoSingleton<StoreController>.Instance.Items2;
            UnlockPrize(items);
        }

        int nextDay = (day + 1) % _rewards.Length;
        persistence.DailyRewardLastClaim = DateTime.Now;
        persistence.DailyRewardDay = nextDay;

        if (OnRewardClaimed != null)
        {
            OnRewardClaimed(day + 1);
        }

        MonoSingleton<NotificationsController>.Instance.UnscheduleDailyRewardNotification();
        MonoSingleton<NotificationsController>.Instance.ScheduleDailyRewardNotification(_rewards[nextDay]);

        Disable(() =>
        {
            MonoSingleton<CanvasController>.Instance.OpenOfflineRewardScreen();
        });
    }

    /// <summary>
    /// Unlocks the first still-locked daily-reward item of the list and hands it to the prize
    /// popup. When every such item is already unlocked there is nothing to give.
    /// </summary>
    private void UnlockPrize(StoreItem[] items)
    {
        PersistenceEngine persistence = MonoSingleton<PersistenceEngine>.Instance;

        foreach (StoreItem item in items)
        {
            // StoreController saved an entry for every item when it woke.
            if (item.UnlockBy == StoreItem.Unlock.DailyReward && persistence.StoreItems[item.ID].Locked)
            {
                persistence.StoreItemUnlock(item.ID);
                MonoSingleton<AnalyticsEvents>.Instance.UnlockEvent(item.Name);
                MonoSingleton<CanvasController>.Instance.Item = item;
                MonoSingleton<CanvasController>.Instance.newPrize = true;
                return;
            }
        }
    }
}
