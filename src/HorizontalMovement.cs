using UnityEngine;

/// <summary>
/// Sways its transform side to side around where it stood when enabled; disabling puts it back.
/// </summary>
public class HorizontalMovement : MonoBehaviour
{
    [SerializeField] private float _distance = 20f;
    [SerializeField] private float _period = 1.5f;

    private Vector3 _origin;
    private float _time;

    private void OnEnable()
    {
        _origin = transform.localPosition;
        _time = 0f;
    }

    private void OnDisable()
    {
        transform.localPosition = _origin;
    }

    private void Update()
    {
        _time += Time.deltaTime;
        float offset = Mathf.Sin(_time * 2f * Mathf.PI / _period) * _distance;
        transform.localPosition = _origin + Vector3.right * offset;
    }
}
