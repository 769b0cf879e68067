/*
 * Counts trick rotations and the coins they earn. Each rotation adds CurrTricks to NewCoins, which
 * ResetRotation clears, and to NewCoinsTotal, which RaceStart clears. The race-end screen pays out
 * NewCoinsTotal.
 */
using TMPro;
using UnityEngine;

public class RotationManager : MonoSingleton<RotationManager> {

    private ScaleRotateEffect scaleScript;
    [SerializeField]
    private TextMeshProUGUI tricksT;

    private bool scale = false;

    public int rotations;
    public int NewCoins;
    public int NewCoinsTotal = 0;
    private int coins;

    protected override void Awake()
    {
        base.Awake();
        scaleScript = tricksT.GetComponent<ScaleRotateEffect>();
    }

    public void RaceStart() {
        NewCoins = 0;
        NewCoinsTotal = 0;
    }
    public void ResetRotation()
    {
        if(tricksT != null)
        {
            tricksT.gameObject.SetActive(false);
        }

        rotations = 0;
        NewCoins = 0;
    }

    public void RotationCounter() {
        Challenges.Instance.addFlip();
        rotations += 1;
        scaleScript.Animate();
        NewCoins += UpgradeManager.Instance.CurrTricks;
        NewCoinsTotal += UpgradeManager.Instance.CurrTricks;
        // With CurrTricks 5, three rotations since the last reset show "3 tricks" and "$15".
        tricksT.text = "" + rotations + " tricks\n$" + NewCoins + "";
        tricksT.gameObject.SetActive(true);
    }
}
