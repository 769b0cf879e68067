/*
 * Death sensor for the player. Entering a "Death"-tagged trigger sets death and raises the static
 * OnCrash. PlayerController's own OnCrash clears death again.
 */
using UnityEngine;

public class DeathCheck : MonoBehaviour
{
    public bool death;
    public delegate void DeathEvent();
    /// <summary>
    /// Static, so any handler receives crashes from every DeathCheck instance.
    /// </summary>
    public static event DeathEvent OnCrash;

    private void OnEnable()
    {
        PlayerController.OnCrash += deathReset;
    }

    private void OnDisable()
    {
        PlayerController.OnCrash -= deathReset;
    }

    private void OnTriggerEnter(Collider col)
    {
        switch (col.tag)
        {
            case "Death":
                death = true;
                OnCrash();
                break;
        }
    }

    private void deathReset()
    {
        death = false;
    }

}
