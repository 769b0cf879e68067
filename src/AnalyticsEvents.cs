using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Design events sent to GameAnalytics, and the tutorial A/B test switch set in the scene.
/// </summary>
public class AnalyticsEvents : MonoSingleton<AnalyticsEvents>
{
    public bool ABTestTutorialEnabled;

    public void TutorialFinished()
    {
        GameAnalytics.NewDesignEvent("Tutorial:Finished");
    }

    public void UnlockEvent(string name)
    {
        GameAnalytics.NewDesignEvent("Unlock:" + name);
    }
}
