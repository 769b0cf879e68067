using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Store Item", menuName = "Store Item", order = 2)]
public class StoreItem : ScriptableObject, IComparable
{
	public string Name;

	public enum Type
	{
		Bike,
		Rider,
		Level
	}
	public Type ItemType;

    public enum Unlock
    {
        /// <summary>
        /// The values are explicit because Unity saves enum fields in assets as integers.
        /// Renumbering them would change which unlock saved items use.
        /// </summary>
        IAP = 1,
        None = 2,
        Currency = 3,
        Instagram = 4,
        RewardedAds = 5,
        DailyReward = 6,
        Score = 7,
        OverallScore = 8,
        Flips = 9,
        OverallFlips = 10,
        Crashes = 11,
        Unlocks = 12,
        Level = 13,
        Wins = 14
    }
    public Unlock UnlockBy = Unlock.None;
    public bool Locked = true;
    public string ID;
    public int RVCounter;
    public int RVNeeded = 4;
    public int CurrencyAmount;
    public int Flips;
    public int OverallFlips;
    public int Score;
    public int OverallScore;
    public int Crashes;
    public int Unlocks;
    public int Level;
    public int Wins;
    public Sprite Sprite;
	public GameObject Prefab;

	//------------------------------------------
	public int CompareTo(object obj)
	{
		StoreItem otherItem = (StoreItem)obj;

		// Items that both unlock by Wins sort by win count, and Currency items sort by price.
		// Items that unlock by None sort before all others, then Currency items, then the other
		// kinds, which compare as equal to each other, and Wins items last, so the order holds
		// across kinds.
		if (UnlockBy == Unlock.Wins && otherItem.UnlockBy == Unlock.Wins)
		{
			if (Wins < otherItem.Wins)
			{
				return -1;
			}
			else if (Wins == otherItem.Wins)
			{
				return 0;
			}

			return 1;
		}
		else if (UnlockBy == otherItem.UnlockBy)
		{
			if (UnlockBy == Unlock.Currency)
			{
				if (CurrencyAmount < otherItem.CurrencyAmount)
				{
					return -1;
				}
				else if (CurrencyAmount == otherItem.CurrencyAmount)
				{
					return 0;
				}

				return 1;
			}

			return 0;
		}
		else if (UnlockBy == Unlock.None)
		{
			return -1;
		}
		else if (otherItem.UnlockBy == Unlock.None)
		{
			return 1;
		}
		else if (UnlockBy == Unlock.Currency || otherItem.UnlockBy == Unlock.Wins)
		{
			return -1;
		}
		else if (otherItem.UnlockBy == Unlock.Currency || UnlockBy == Unlock.Wins)
		{
			return 1;
		}

		return 0;
	}
}
