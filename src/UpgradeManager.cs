/*
 * Prices and applies four purchasable upgrades (speed, boost, tricks and offline) whose purchase
 * counts are stored in PersistenceEngine. CheckUpgradesInfo reads the counts and caches each cost
 * and current value. Upgrade spends currency against those cached costs, increments a count and
 * recomputes. UpdateStats writes the cached numbers into the store labels and raises
 * currencyChange. CheckUpgradesInfo therefore has to run before Upgrade or UpdateStats for their
 * values to match the saved counts.
 */
using TMPro;
using UnityEngine;

public class UpgradeManager: MonoSingleton<UpgradeManager>
{
    public int SpeedPurchasedAmount;
    public int BoostPurchasedAmount;
    public int TricksPurchasedAmount;
    public int OffilinePurchasedAmount;

    /// <summary>
    /// Cached by CheckUpgradesInfo and only current after it runs.
    /// </summary>
    public int CurrSpeedCost;
    public int CurrBoostCost;
    public int CurrTricksCost;
    public int CurrOfflinesCost;
    public float CurrSpeed;
    public float CurrBoost;
    public int CurrTricks;
    public int CurrOfflines;

    /// <summary>
    /// Set by UpdateStats; nothing in this class clears it.
    /// </summary>
    public bool currencyChange;
    bool cost;
    int returnValue;

    [SerializeField] TextMeshProUGUI _SpeedPrice;
    [SerializeField] TextMeshProUGUI _SpeedCurrentValue;
    [SerializeField] TextMeshProUGUI _SpeedCurrentLevel;

    [SerializeField] TextMeshProUGUI _BoostPrice;
    [SerializeField] TextMeshProUGUI _BoostCurrentValue;
    [SerializeField] TextMeshProUGUI _BoostCurrentLevel;

    [SerializeField] TextMeshProUGUI _FlipPrice;
    [SerializeField] TextMeshProUGUI _FlipCurrentValue;
    [SerializeField] TextMeshProUGUI _FlipCurrentLevel;

    [SerializeField] TextMeshProUGUI _OfflinePrice;
    [SerializeField] TextMeshProUGUI _OfflineCurrentValue;
    [SerializeField] TextMeshProUGUI _OffliceCurrentLevel;

    public void CheckUpgradesInfo()
    {
        SpeedPurchasedAmount = MonoSingleton<PersistenceEngine>.Instance.Speed;
        BoostPurchasedAmount = MonoSingleton<PersistenceEngine>.Instance.Boost;
        TricksPurchasedAmount = MonoSingleton<PersistenceEngine>.Instance.Tricks;
        OffilinePurchasedAmount = MonoSingleton<PersistenceEngine>.Instance.Offline;

        CurrSpeedCost = CheckPrice(SpeedPurchasedAmount);
        CurrBoostCost = CheckPrice(BoostPurchasedAmount);
        CurrTricksCost = CheckPrice(TricksPurchasedAmount);
        CurrOfflinesCost = CheckPrice(OffilinePurchasedAmount);

        CurrSpeed = CheckCurrentUpgrade(SpeedPurchasedAmount, 0);
        CurrBoost = CheckCurrentUpgrade(BoostPurchasedAmount, 1);
        // Tricks and offline use the integer formula, while speed and boost use the float one.
        CurrTricks = CheckCurrentUpgradeCurrency(TricksPurchasedAmount, 0);
        CurrOfflines = CheckCurrentUpgradeCurrency(OffilinePurchasedAmount, 1);
    }


    /// <summary>
    /// Cost is level times 50 plus 30 percent, computed in integer steps: level 2 gives a = 100,
    /// then 100 / 10 * 3 = 30, so the cost is 130. The formula would give 0 at level 0, so zero and
    /// negative levels cost a flat 50.
    /// </summary>
    public int CheckPrice(int currentLevel)
    {
            if (currentLevel > 0)
                {
                    int a = currentLevel * 50;           // 50 100 150
                    return a + (a/10 * 3);                 // 65 130 195
                }
            return 50;
    }

    /// <summary>
    /// Both booster codes use the same formula, (n + 1) * 2, so 0 purchases give 2 and 3 purchases
    /// give 8; the zero-purchase branch returns the same 2 the formula would. Any other code
    /// returns 0.
    /// </summary>
    int CheckCurrentUpgradeCurrency(int purchasedAmount, int booster)
    {
        if (booster == 0)             // strength
        {
            if (purchasedAmount > 0)
            {
                return ((purchasedAmount + 1) * 2);      // 2     4     6
            }
            return 2;
        }
        if (booster == 1)         // bounty
        {
            if (purchasedAmount > 0)
            {
                return ((purchasedAmount + 1) * 2);       //  4     6    8 
            }
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Speed (code 0) adds 0.02 per purchase to a base of 2, so 3 purchases give 2.06. Boost (code
    /// 1) adds 0.01 per purchase to a base of 0.1, so 5 purchases give 0.15. Other codes return 0.
    /// </summary>
    public float CheckCurrentUpgrade(int purchasedAmount, int booster)
        {
            if (booster == 0)             // strength
            {
                if (purchasedAmount > 0)
                {
                    return (purchasedAmount * 0.01f ) * 2 + 2f;
                }
                return 2f;
            }
            if (booster == 1)         // bounty
            {
                if (purchasedAmount > 0)
                {
                    return (purchasedAmount * 0.01f ) + 0.1f;
                }
                return 0.1f;
            }
            return 0;
        }

    /// <summary>
    /// Button codes are 1 speed, 2 boost, 3 tricks and 4 offline; any other value does nothing. A
    /// purchase happens only when currency covers the cached cost; otherwise nothing changes and no
    /// feedback is given.
    /// </summary>
    public void Upgrade(int button)
    {
        switch (button)
        {
            case 4:
                if (MonoSingleton<PersistenceEngine>.Instance.Currency >= CurrOfflinesCost)    // OFFLINE
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency = MonoSingleton<PersistenceEngine>.Instance.Currency - CurrOfflinesCost;
                    MonoSingleton<PersistenceEngine>.Instance.Offline++;
                    // Recomputing before refreshing puts the labels on the new level and price.
                    CheckUpgradesInfo();
                    UpdateStats();
                }

                break;

            case 3:
                if (MonoSingleton<PersistenceEngine>.Instance.Currency >= CurrTricksCost)    // TRICKS
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency = MonoSingleton<PersistenceEngine>.Instance.Currency - CurrTricksCost;
                    MonoSingleton<PersistenceEngine>.Instance.Tricks++;
                    CheckUpgradesInfo();
                    UpdateStats();
                }

                break;

            case 2:
                if (MonoSingleton<PersistenceEngine>.Instance.Currency >= CurrBoostCost)    // BOUNTY
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency = MonoSingleton<PersistenceEngine>.Instance.Currency - CurrBoostCost;
                    MonoSingleton<PersistenceEngine>.Instance.Boost++;
                    // Only speed and boost purchases reset RacesWithoutUpgradingBike; tricks and
                    // offline purchases leave it alone.
                    MonoSingleton<PersistenceEngine>.Instance.RacesWithoutUpgradingBike = 0;
                    CheckUpgradesInfo();
                    UpdateStats();
                }

                break;

            case 1:
                if (MonoSingleton<PersistenceEngine>.Instance.Currency >= CurrSpeedCost)    // STRENGHT
                {
                    MonoSingleton<PersistenceEngine>.Instance.Currency = MonoSingleton<PersistenceEngine>.Instance.Currency - CurrSpeedCost;
                    MonoSingleton<PersistenceEngine>.Instance.Speed++;
                    MonoSingleton<PersistenceEngine>.Instance.RacesWithoutUpgradingBike = 0;
                    CheckUpgradesInfo();
                    UpdateStats();
                }

                break;

            default:
                break;
        }
    }

    public void UpdateStats()
    {
        // The displayed level is purchases plus one, so a player with no purchases sees LVL 1.
        int speedLVL = MonoSingleton<UpgradeManager>.Instance.SpeedPurchasedAmount + 1;
        int boostLVL = MonoSingleton<UpgradeManager>.Instance.BoostPurchasedAmount + 1;
        int tricksLVL = MonoSingleton<UpgradeManager>.Instance.TricksPurchasedAmount + 1;
        int offlineLVL = MonoSingleton<UpgradeManager>.Instance.OffilinePurchasedAmount + 1;

        _SpeedPrice.text = "$" + MonoSingleton<UpgradeManager>.Instance.CurrSpeedCost + string.Empty;
        _SpeedCurrentValue.text = "+ " + MonoSingleton<UpgradeManager>.Instance.CurrSpeed + " mph";
        _SpeedCurrentLevel.text = "LVL " + speedLVL;

        _BoostPrice.text = "$" + MonoSingleton<UpgradeManager>.Instance.CurrBoostCost + string.Empty;
        // Boost is shown multiplied by ten as a percent; for example, 0.15 becomes 1.5%.
        _BoostCurrentValue.text = (MonoSingleton<UpgradeManager>.Instance.CurrBoost * 10) + "%";
        _BoostCurrentLevel.text = "LVL " + boostLVL;

        _FlipPrice.text = "$" + MonoSingleton<UpgradeManager>.Instance.CurrTricksCost + string.Empty;
        _FlipCurrentValue.text = "$" + MonoSingleton<UpgradeManager>.Instance.CurrTricks + string.Empty;
        _FlipCurrentLevel.text = "LVL " + tricksLVL;

        _OfflinePrice.text = "$" + MonoSingleton<UpgradeManager>.Instance.CurrOfflinesCost + string.Empty;
        _OfflineCurrentValue.text = "$" + MonoSingleton<UpgradeManager>.Instance.CurrOfflines + " P/H";
        _OffliceCurrentLevel.text = "LVL " + offlineLVL;

        currencyChange = true;
    }
}
