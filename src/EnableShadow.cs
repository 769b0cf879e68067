/*
 * Turns the ShadowProjector on the same object on and off depending on where it sits relative to
 * the main camera. It starts off in Awake. Each frame it stays off when the object is more than 5
 * units above the camera or more than 20 units away along z, and is on otherwise.
 */
using UnityEngine;
 
public class EnableShadow : MonoBehaviour {
 
    private ShadowProjector _shadowProjector;
    private Transform _cameraTransform;

    [SerializeField]
    private float _enableAtCameraUnits = 5f;
 
    private void Awake()
    {
        _shadowProjector = GetComponent<ShadowProjector>();
        _cameraTransform = Camera.main.transform;
        _shadowProjector.enabled = false;
    }
 
    private void Update()
    {
        if (transform.position.y > Camera.main.transform.position.y + 5f)
        {
            _shadowProjector.enabled = false;
        }
        else if (transform.position.z < Camera.main.transform.position.z - 20 || transform.position.z > Camera.main.transform.position.z + 20)
        {
            _shadowProjector.enabled = false;
        }
        else
        {
            _shadowProjector.enabled = true;
        }
    }
}
