using UnityEngine;

/// <summary>
/// Race length in track segments; TrackManager places the finish at this count and DistanceBar
/// spans LevelLength × 42 units.
/// </summary>
public class LevelController : MonoSingleton<LevelController>
{
    public int LevelLength = 10;
}
