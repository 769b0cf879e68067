/*
 * Holds the two text labels for one leaderboard row, the name and the score.
 */
using UnityEngine;
using TMPro;

public class LeaderboardPosInfo : MonoBehaviour
{
    public TextMeshProUGUI name;
    public TextMeshProUGUI score;
}
