using UnityEngine;

/// <summary>
/// Tracks how long the player has done nothing in the menus. Menus report each action; gameplay
/// and the processing screen switch the check off.
/// </summary>
public static class IdleCheck
{
    public static float Timeout = 60f;

    private static bool _enabled;
    private static float _lastAction;

    /// <summary>
    /// Switching the check on restarts the idle time.
    /// </summary>
    public static bool Enabled
    {
        get { return _enabled; }
        set
        {
            if (value)
            {
                ReportAction();
            }
            _enabled = value;
        }
    }

    public static void ReportAction()
    {
        _lastAction = Time.time;
    }
}
