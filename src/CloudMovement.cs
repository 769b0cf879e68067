/*
 * Each time the cloud is enabled, it picks a random size, local position and roll, then drifts
 * along its own forward axis at 5 units per second.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
    private float x, z;

    private void OnEnable()
    {
        // With integer Range the maximum is excluded: roll 0–359, size 100–399, x and z -50–49, y
        // 50–99.
        int randRot = Random.Range(0, 360);
        int randSize = Random.Range(100, 400);
        transform.localScale = new Vector3(randSize, randSize, randSize);
        transform.localPosition = new Vector3(Random.Range(-50, 50), Random.Range(50, 100), Random.Range(-50, 50));
        transform.localRotation = Quaternion.AngleAxis(randRot, Vector3.forward);
    }

    void Update()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * 5);
    }
}
