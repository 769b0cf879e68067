/*
 * Singleton that holds per-race counters (flips, score) and lifetime totals mirrored from
 * PersistenceEngine. OnEnable copies four saved totals. Each add method first updates the saved
 * value, then reads it back into its field and asks StoreController to refresh its views.
 * RaceReset clears only the per-race counters.
 */
using UnityEngine;

public class Challenges : MonoSingleton<Challenges>
{
    public int flips;
    public int score;
    public int overallBikes;
    public int overallCrashes;
    public int overallScore;
    public int overallFlips;
    public int overallWins;
    public int overallUnlocks;

    private void OnEnable()
    {
        //Gathers stats
         overallCrashes = PersistenceEngine.Instance.OverallCrash;
         overallFlips = PersistenceEngine.Instance.OverallFlips;
         overallScore = PersistenceEngine.Instance.OverallScore;
         overallWins = PersistenceEngine.Instance.OverallWins;
    }

    public void RaceReset()
    {
        flips = 0;
        score = 0;
    }

    public void addWin()
    {
        PersistenceEngine.Instance.OverallWins = PersistenceEngine.Instance.OverallWins + 1;
        overallWins = PersistenceEngine.Instance.OverallWins;
        MonoSingleton<StoreController>.Instance.UpdateStore();
        MonoSingleton<StoreController>.Instance.UpdateStore2();
        // Wins refresh three store views, while the other counters refresh two.
        MonoSingleton<StoreController>.Instance.UpdateStore3();
    }

    public void addFlip()
    {
        // The per-race count and the saved lifetime count rise together.
        flips++;
        PersistenceEngine.Instance.OverallFlips = PersistenceEngine.Instance.OverallFlips + 1;
        overallFlips = PersistenceEngine.Instance.OverallFlips;
        MonoSingleton<StoreController>.Instance.UpdateStore();
        MonoSingleton<StoreController>.Instance.UpdateStore2();
    }

    public void addCrash()
    {
        PersistenceEngine.Instance.OverallCrash = PersistenceEngine.Instance.OverallCrash + 1;
        overallCrashes = PersistenceEngine.Instance.OverallCrash;
        MonoSingleton<StoreController>.Instance.UpdateStore();
        MonoSingleton<StoreController>.Instance.UpdateStore2();
    }

    public void addScore()
    {
        score = score + MonoSingleton<RotationManager>.Instance.NewCoinsTotal;
        // score keeps growing within a race, and its whole running value is added each call.
        // Example: two calls with NewCoinsTotal 10 make score 10 and then 20, adding 30 to the
        // saved total.
        PersistenceEngine.Instance.OverallScore = PersistenceEngine.Instance.OverallScore + score;
        overallScore = PersistenceEngine.Instance.OverallScore;
        MonoSingleton<StoreController>.Instance.UpdateStore();
        MonoSingleton<StoreController>.Instance.UpdateStore2();
    }

    public void unlockedPrizesCheck()
    {

        PersistenceEngine.Instance.CountUnlockedItems();
        // overallUnlocks takes the count returned from this call.
        overallUnlocks = PersistenceEngine.Instance.CountUnlockedItems();

    }
}
