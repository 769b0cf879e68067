/*
 * Shows, hides and spins a crown object. All three methods do nothing while Time.timeScale is 0,
 * so a toggle made while paused is dropped, not carried out later.
 */
using UnityEngine;

public class CrownManager : MonoBehaviour
{
    [SerializeField]
    private GameObject crown;
    private bool crownOn;

    public void TurnCrownOn()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        else
        {
            crown.SetActive(true);
            crownOn = true;
        }

    }
    
    public void TurnCrownOff()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        else
        {
            crown.SetActive(false);
            crownOn = false;
        }
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        else
        {
            if (crownOn)
                crown.transform.Rotate(Vector3.forward, 100 * Time.deltaTime);
        }
    }
}
