/// <summary>
/// Texts of the levels mode; the stored level is zero-based and shown one-based.
/// </summary>
public class LevelsModeController : MonoSingleton<LevelsModeController>
{
    public string CurrentLevelDescription
    {
        get { return "LEVEL " + (MonoSingleton<PersistenceEngine>.Instance.Level + 1); }
    }
}
