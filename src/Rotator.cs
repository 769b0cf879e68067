using UnityEngine;

/// <summary>
/// Spins its transform about one local axis while Rotate is on (store and prize previews).
/// </summary>
public class Rotator : MonoBehaviour
{
    public enum Axis
    {
        x,
        y,
        z
    }

    public Axis SelectedAxis = Axis.y;
    public bool Rotate;
    public float Speed = 60f;

    private void Update()
    {
        if (!Rotate)
        {
            return;
        }

        Vector3 axis = Vector3.forward;
        if (SelectedAxis == Axis.x)
        {
            axis = Vector3.right;
        }
        else if (SelectedAxis == Axis.y)
        {
            axis = Vector3.up;
        }

        transform.Rotate(axis * (Speed * Time.deltaTime));
    }
}
