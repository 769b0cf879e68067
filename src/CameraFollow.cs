using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject player; //Public variable to store a reference to the player game object


    private Vector3 offset; //Private variable to store the offset distance between the player and camera

    private void OnEnable()
    {
        GameController.OnReset += CamReset;
    }

    private void OnDisable()
    {
        GameController.OnReset -= CamReset;
    }

    // Use this for initialization
    void Start()
    {
        //Calculate and store the offset value by getting the distance between the player's position and camera's position.
        offset = Camera.main.transform.position - player.transform.position;
    }

    // LateUpdate is called after Update each frame
    void LateUpdate()
    {
        // Set the position of the camera's transform to be the same as the player's, but offset by the calculated offset distance.
        if (MonoSingleton<GameController>.Instance._playing)
        {
            // The camera follows only during play, keeping the player-to-camera offset measured at
            // Start.
            Camera.main.transform.position = player.transform.position + offset;
        }
        
    }

    /// <summary>
    /// Reset puts the camera back at player plus offset, because LateUpdate does not move it
    /// outside play.
    /// </summary>
    void CamReset()
    {
        Camera.main.transform.position =
            new Vector3(0, 0, -100);
        
        Camera.main.transform.position = player.transform.position + offset;
    }
}
