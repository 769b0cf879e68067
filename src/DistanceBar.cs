/*
 * Race progress slider. SliderCheck must run before each race: it resets the range to 0 through
 * LevelLength * 42 and writes the current and next level numbers. After that, Update sets the
 * value to the player's z every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DistanceBar : MonoSingleton<DistanceBar>
{
    [SerializeField] private Slider slider;
    
    [SerializeField] private TextMeshProUGUI currentT, nextT;

    [SerializeField]
    private int total;

    private void OnEnable()
    {
        
    }

    public void SliderCheck()
    {
        slider.value = 0;
        slider.minValue = 0;
        // Example: LevelLength 10 gives a maximum of 420. Level 0 shows "1" and "2".
        total = LevelController.Instance.LevelLength * 42;
        slider.maxValue = total;
        currentT.text = (PersistenceEngine.Instance.Level + 1) + string.Empty;
        nextT.text = (PersistenceEngine.Instance.Level + 2) + string.Empty;
    }

    void Update()
    {
        if (slider != null)
        {
            // Slider clamps the value to its range, so z beyond total shows as full.
            slider.value = GameController.Instance.Player.transform.position.z;
        }
    }
}
