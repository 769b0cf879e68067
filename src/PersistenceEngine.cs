/*
 * Each getter reads PlayerPrefs afresh, with a default when the key is missing. Writes go through
 * helpers that save immediately. Currency and the two ad counters also raise an event with the new
 * value after saving. Dates are stored as round-trip strings. The store-item dictionary is cached
 * after its first read and rewritten as JSON whenever it is assigned, which the unlock and counter
 * methods do after each change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Every saved value of the game, kept in PlayerPrefs. Each setter saves at once, as
/// SettingsController does, so progress survives the app being killed.
/// </summary>
public class PersistenceEngine : MonoSingleton<PersistenceEngine>
{
    public delegate void PersistenceEvent(int newValue);
    public static event PersistenceEvent OnCurrencyChange;
    public static event PersistenceEvent OnInterstitialView;
    public static event PersistenceEvent OnRewardedVideoView;

    /// <summary>
    /// IncludeFields makes the serializer write and read public fields, which it skips by default,
    /// so StoreItemData's public fields are saved as well as its properties.
    /// </summary>
    private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true };

    /// <summary>
    /// Stays null until StoreItems is first read. After that the getter returns this same
    /// dictionary, so edits to it live only in memory until StoreItems is assigned.
    /// </summary>
    private Dictionary<string, StoreItemData> _storeItems;

    protected override void Awake()
    {
        base.Awake();

        // The first launch starts the offline-earnings clock.
        if (!PlayerPrefs.HasKey("LastOnGame"))
        {
            // Storing now makes the first offline-earnings claim measure from the first launch.
            // Without a key, LastOnGame would read as the current time on every call.
            LastOnGame = DateTime.Now;
        }
    }

    #region Helpers
    private void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        // Save writes to disk at once, so a setter called in a loop writes on every pass.
        PlayerPrefs.Save();
    }

    private void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    private DateTime GetDate(string key, DateTime fallback)
    {
        DateTime date;
        // A missing key reads as an empty string, which fails to parse and gives the fallback.
        // RoundtripKind keeps the stored Kind, so a local time comes back as local.
        if (DateTime.TryParse(PlayerPrefs.GetString(key, string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
        {
            return date;
        }
        return fallback;
    }

    private void SetDate(string key, DateTime value)
    {
        // The "o" format keeps full precision and the offset of a local time. The invariant
        // culture keeps the text the same on any device locale.
        SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
    }
    #endregion

    #region Currency and score
    public int Currency
    {
        get { return PlayerPrefs.GetInt("Currency", 0); }
        set
        {
            SetInt("Currency", value);
            if (OnCurrencyChange != null)
            {
                // Fires after saving with the new total, so a listener reading Currency sees the
                // same value.
                OnCurrencyChange(value);
            }
        }
    }

    public int HighScore
    {
        get { return PlayerPrefs.GetInt("HighScore", 0); }
        set { SetInt("HighScore", value); }
    }

    /// <summary>
    /// Races finished, zero-based as shown: 0 reads "LVL 1".
    /// </summary>
    public int Level
    {
        get { return PlayerPrefs.GetInt("Level", 0); }
        set { SetInt("Level", value); }
    }
    #endregion

    #region Upgrades (purchase counts)
    public int Speed
    {
        get { return PlayerPrefs.GetInt("Speed", 0); }
        set { SetInt("Speed", value); }
    }

    public int Boost
    {
        get { return PlayerPrefs.GetInt("Boost", 0); }
        set { SetInt("Boost", value); }
    }

    public int Tricks
    {
        get { return PlayerPrefs.GetInt("Tricks", 0); }
        set { SetInt("Tricks", value); }
    }

    public int Offline
    {
        get { return PlayerPrefs.GetInt("Offline", 0); }
        set { SetInt("Offline", value); }
    }
    #endregion

    #region Lifetime stats
    public int OverallCrash
    {
        get { return PlayerPrefs.GetInt("OverallCrash", 0); }
        set { SetInt("OverallCrash", value); }
    }

    public int OverallFlips
    {
        get { return PlayerPrefs.GetInt("OverallFlips", 0); }
        set { SetInt("OverallFlips", value); }
    }

    public int OverallScore
    {
        get { return PlayerPrefs.GetInt("OverallScore", 0); }
        set { SetInt("OverallScore", value); }
    }

    public int OverallWins
    {
        get { return PlayerPrefs.GetInt("OverallWins", 0); }
        set { SetInt("OverallWins", value); }
    }

    public int RacesWithoutUpgradingBike
    {
        get { return PlayerPrefs.GetInt("RacesWithoutUpgradingBike", 0); }
        set { SetInt("RacesWithoutUpgradingBike", value); }
    }
    #endregion

    #region Tutorial flags
    public int FirstTime
    {
        get { return PlayerPrefs.GetInt("FirstTime", 0); }
        set { SetInt("FirstTime", value); }
    }

    public int FirstTime2
    {
        get { return PlayerPrefs.GetInt("FirstTime2", 0); }
        set { SetInt("FirstTime2", value); }
    }

    public int FirstTime3
    {
        get { return PlayerPrefs.GetInt("FirstTime3", 0); }
        set { SetInt("FirstTime3", value); }
    }
    #endregion

    #region Ads
    public int InterstitialsViews
    {
        get { return PlayerPrefs.GetInt("InterstitialsViews", 0); }
        set
        {
            SetInt("InterstitialsViews", value);
            if (OnInterstitialView != null)
            {
                OnInterstitialView(value);
            }
        }
    }

    public int RewardedVideosCompleted
    {
        get { return PlayerPrefs.GetInt("RewardedVideosCompleted", 0); }
        set
        {
            SetInt("RewardedVideosCompleted", value);
            if (OnRewardedVideoView != null)
            {
                OnRewardedVideoView(value);
            }
        }
    }
    #endregion

    #region Chosen items
    public string ChosenItem
    {
        get { return PlayerPrefs.GetString("ChosenItem", "Bike1"); }
        set { SetString("ChosenItem", value); }
    }

    public string ChosenRider
    {
        get { return PlayerPrefs.GetString("ChosenRider", "Rider1"); }
        set { SetString("ChosenRider", value); }
    }
    #endregion

    #region Times and notifications
    /// <summary>
    /// When offline earnings were last claimed; nothing stored reads as now.
    /// </summary>
    public DateTime LastOnGame
    {
        get { return GetDate("LastOnGame", DateTime.Now); }
        set { SetDate("LastOnGame", value); }
    }

    /// <summary>
    /// When the daily reward was last claimed; never claimed reads as DateTime.MinValue.
    /// </summary>
    public DateTime DailyRewardLastClaim
    {
        // MinValue's Date never equals DateTime.Today, so on a fresh install the daily reward
        // screen counts as due.
        get { return GetDate("DailyRewardLastClaim", DateTime.MinValue); }
        set { SetDate("DailyRewardLastClaim", value); }
    }

    /// <summary>
    /// Zero-based index of the next daily reward to pay.
    /// </summary>
    public int DailyRewardDay
    {
        // The daily screen keeps this in range by taking it modulo its reward count, both when
        // reading it and when writing the next day.
        get { return PlayerPrefs.GetInt("DailyRewardDay", 0); }
        set { SetInt("DailyRewardDay", value); }
    }

    public string OfflineEarningsLocalNotificationID
    {
        get { return PlayerPrefs.GetString("OfflineEarningsLocalNotificationID", string.Empty); }
        set { SetString("OfflineEarningsLocalNotificationID", value); }
    }

    public string DailyRewardLocalNotificationID
    {
        get { return PlayerPrefs.GetString("DailyRewardLocalNotificationID", string.Empty); }
        set { SetString("DailyRewardLocalNotificationID", value); }
    }

    public int OfflineEarningsNotificationOpenCount
    {
        get { return PlayerPrefs.GetInt("OfflineEarningsNotificationOpenCount", 0); }
        set { SetInt("OfflineEarningsNotificationOpenCount", value); }
    }

    public int DailyRewardNotificationOpenCount
    {
        get { return PlayerPrefs.GetInt("DailyRewardNotificationOpenCount", 0); }
        set { SetInt("DailyRewardNotificationOpenCount", value); }
    }
    #endregion

    #region Store items
    /// <summary>
    /// Loaded from PlayerPrefs on first use; assigning it saves the whole dictionary.
    /// </summary>
    public Dictionary<string, StoreItemData> StoreItems
    {
        get
        {
            if (_storeItems == null)
            {
                string saved = PlayerPrefs.GetString("StoreItems", string.Empty);
                // An empty saved string, including a missing key, gives a new empty dictionary.
                // Otherwise the JSON written by the setter is parsed.
                _storeItems = saved == string.Empty
                    ? new Dictionary<string, StoreItemData>()
                    : JsonSerializer.Deserialize<Dictionary<string, StoreItemData>>(saved, _json);
            }
            return _storeItems;
        }
        set
        {
            _storeItems = value;
            // The whole dictionary is serialized and saved on every assignment, so a single unlock
            // rewrites all entries.
            SetString("StoreItems", JsonSerializer.Serialize(_storeItems, _json));
        }
    }

    public void StoreItemUnlock(string id)
    {
        Dictionary<string, StoreItemData> items = StoreItems;
        // An id missing from the save first gets a new entry, with StoreItemData's own defaults.
        if (!items.ContainsKey(id))
        {
            items.Add(id, new StoreItemData());
        }
        items[id].Locked = false;
        // Assigning the cached dictionary back is what writes the change. The mutation above alone
        // stays in memory.
        StoreItems = items;
    }

    public void StoreItemAddRVCounter(string id)
    {
        Dictionary<string, StoreItemData> items = StoreItems;
        if (!items.ContainsKey(id))
        {
            items.Add(id, new StoreItemData());
        }
        // One call per watched video. With RVNeeded 3, an entry starting at 0 reaches 3 after
        // three calls, and HasUnclaimedItem then reports it while it is still locked.
        items[id].RVCounter += 1;
        StoreItems = items;
    }

    public int CountUnlockedItems()
    {
        int count = 0;
        // Counts every unlocked entry in the saved dictionary, bikes and riders alike, however
        // they were unlocked.
        foreach (StoreItemData data in StoreItems.Values)
        {
            if (!data.Locked)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True when a rewarded-video bike or rider has had all its videos watched but is not claimed.
    /// </summary>
    public bool IsItemUnlockedButNotClaimed()
    {
        StoreController store = MonoSingleton<StoreController>.Instance;
        // With no StoreController in the scene, Instance is null, and the check answers false
        // instead of throwing.
        if (store == null)
        {
            return false;
        }
        // Bikes are checked first. The riders list is read only when no bike qualifies.
        return HasUnclaimedItem(store.Items) || HasUnclaimedItem(store.Items2);
    }

    private bool HasUnclaimedItem(StoreItem[] items)
    {
        foreach (StoreItem item in items)
        {
            StoreItemData data;
            // An item with no saved entry is skipped, because TryGetValue fails before Locked or
            // the counter is read.
            if (item.UnlockBy == StoreItem.Unlock.RewardedAds && StoreItems.TryGetValue(item.ID, out data)
                && data.Locked && data.RVCounter >= item.RVNeeded)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
