using UnityEngine;

/// <summary>
/// The splash shown until remote settings arrive. Closing it is what opens the daily or offline
/// reward screen.
/// </summary>
public class FakeSplashScreenController : MonoBehaviour
{
    public delegate void SplashEvent();
    public static event SplashEvent OnOpen;
    public static event SplashEvent OnClose;

    private void OnEnable()
    {
        if (OnOpen != null)
        {
            OnOpen();
        }
    }

    private void OnDisable()
    {
        if (OnClose != null)
        {
            OnClose();
        }
    }

    public void ButtonClose()
    {
        gameObject.SetActive(false);
    }
}
