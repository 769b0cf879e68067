using UnityEngine;

/// <summary>
/// Owns the race state: starts a race, ends it on a crash or at the finish, revives and resets
/// the player. Listeners hear OnStart only after the track, racers and counters are built.
/// </summary>
public class GameController : MonoSingleton<GameController>
{
    public delegate void GameEvent();
    public static event GameEvent OnStart;
    public static event GameEvent OnLose;
    public static event GameEvent OnReset;

    public Transform _playerStartingPosition;
    [SerializeField] private PlayerController _player;

    public bool _playing;
    public bool _raceOver;
    public GameMode Mode = GameMode.Endless;

    private bool _reviveAvailable;

    public PlayerController Player
    {
        get { return _player; }
    }

    public bool Playing
    {
        get { return _playing; }
    }

    public bool ReviveAvailable
    {
        get { return _reviveAvailable; }
    }

    private void OnEnable()
    {
        PlayerController.OnCrash += PlayerCrashed;
    }

    private void OnDisable()
    {
        PlayerController.OnCrash -= PlayerCrashed;
    }

    public void StartGame()
    {
        MonoSingleton<TrackManager>.Instance.New();
        MonoSingleton<RacersManager>.Instance.RaceSetup();
        MonoSingleton<RotationManager>.Instance.RaceStart();
        MonoSingleton<DistanceBar>.Instance.SliderCheck();

        _playing = true;
        _reviveAvailable = true;

        if (OnStart != null)
        {
            OnStart();
        }

        // Upgrading speed or boost sets this back to 0; AIBike makes rivals harder as it grows.
        MonoSingleton<PersistenceEngine>.Instance.RacesWithoutUpgradingBike += 1;
    }

    private void PlayerCrashed()
    {
        // The crash coroutine raises OnCrash again after OnLose; only the first one ends the race.
        if (!_playing)
        {
            return;
        }

        _playing = false;

        if (OnLose != null)
        {
            OnLose();
        }

        MonoSingleton<CanvasController>.Instance.TransitionToGameOverScreen();
    }

    public void RaceEnd()
    {
        _raceOver = true;
        // Level counts finished races.
        MonoSingleton<PersistenceEngine>.Instance.Level += 1;
        MonoSingleton<CanvasController>.Instance.TransitionToRaceEndScreen();
    }

    public void ResetGame()
    {
        _playing = false;
        _player.transform.position = _playerStartingPosition.position;

        if (OnReset != null)
        {
            OnReset();
        }
    }

    public void Revive()
    {
        _reviveAvailable = false;
        _player.GameReset();
        _playing = true;
    }
}
