using UnityEngine;

/// <summary>
/// Opens the platform's game services (Game Center / Play Games) leaderboard.
/// </summary>
public class GameServicesController : MonoSingleton<GameServicesController>
{
    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
