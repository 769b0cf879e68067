using UnityEngine;

/// <summary>
/// The privacy screen opened from settings in regions where GDPR applies.
/// </summary>
public class GDPRScreenController : MonoBehaviour
{
    public void EngageGDPRQuiz()
    {
        gameObject.SetActive(true);
    }
}
