/*
 * In-race HUD. OnEnable writes level labels from HighScore and the currency, and starts the first
 * tutorial when the A/B flag is on and FirstTime is 0. Update skips frames while timeScale is 0.
 * Otherwise it hides both tutorial prompts, refreshes money texts and rewrites the position label
 * when PositionManager reports a new place. The tutorial methods save completion flags and fire
 * "in" or "out" triggers on the mask animator.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GameplayScreenManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI currentPosT, currencyT, currentLevelT, nextLevelT, rotationCoins;
    [SerializeField] private GameObject PlayText, PlayText2;
    [SerializeField] private GameObject Finger;
    public Animator MaskAnim;

    /// <summary>
    /// Starting at 100 means the first unpaused Update sees a change and writes the label.
    /// </summary>
    private int currentPos = 100;


    private void OnEnable()
    {
        currentLevelT.text = (PersistenceEngine.Instance.HighScore + 1) + string.Empty;
        nextLevelT.text = (PersistenceEngine.Instance.HighScore + 2) + string.Empty;
        currencyT.text = PersistenceEngine.Instance.Currency.ToString();
        if (MonoSingleton<AnalyticsEvents>.Instance.ABTestTutorialEnabled && PersistenceEngine.Instance.FirstTime == 0)
        {
            MaskAnim.SetTrigger("in");
            PlayText.SetActive(true);
            Finger.SetActive(true);
        }
    }

    private void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        // Prompts turned on elsewhere stay visible only while time is stopped.
        PlayText.SetActive(false);
        PlayText2.SetActive(false);
        // Adding a char to a string gives the "$" prefix, for example "$250".
        currencyT.text = '$' + PersistenceEngine.Instance.Currency.ToString();
        rotationCoins.text = '$' + MonoSingleton<RotationManager>.Instance.NewCoinsTotal.ToString();

        // Positions 0 and 1 both show as "1st".
        if (currentPos == 0 || currentPos == 1)
        {
            currentPosT.text = "1st";
        }
        if (MonoSingleton<PositionManager>.Instance.PlayerPos != currentPos)
        {
            currentPos = MonoSingleton<PositionManager>.Instance.PlayerPos;
            currentPosT.text = AddOrdinal(currentPos);
            if (currentPos == 0)
            {
                currentPosT.text = "1st";
            }
        }

        if (currentPos == 0)
        {
            currentPosT.text = "1st";
        }

    }

    /// <summary>
    /// Examples: 0 or less gives "1st", 11 and 112 get "th", 22 gives "22nd", and 101 gives
    /// "101st".
    /// </summary>
    public static string AddOrdinal(int num)
    {
        if (num <= 0) return "1st";

        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        switch (num % 10)
        {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }

    public void turnTUT2On()
    {
        MaskAnim.SetTrigger("in");
        Finger.SetActive(true);
        PlayText2.SetActive(true);
    }

    public void turnTUT2Off()
    {
        PlayText2.SetActive(false);
        Finger.SetActive(false);
        PersistenceEngine.Instance.FirstTime2 = 1;
        MaskAnim.SetTrigger("out");
    }

    public void turnTUTOff()
    {
        Finger.SetActive(false);
        PlayText.SetActive(false);
        PersistenceEngine.Instance.FirstTime = 1;
        MaskAnim.SetTrigger("out");
    }
}
