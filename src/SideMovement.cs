/*
 * Slides the object back and forth along local x between the floor's edges, each leg lasting
 * _duration seconds. Awake computes the bounds and the first direction; Update interpolates until
 * time exceeds _duration, then reverses and restarts from the current x.
 */
using UnityEngine;

public class SideMovement : MonoBehaviour
{
    private enum Direction { Left, Right }
    [SerializeField] private Transform _floor;
    [SerializeField] private float _duration;
    private float _minX;
    private float _maxX;
    private float _currentTime;
    private float _startingPos;
    private Direction _direction;

    private void Awake()
    {
        // Treats x scales as widths, so a floor of 10 and an object of 2 give bounds of -4 to 4.
        float scale = _floor.localScale.x / 2;
        _minX = -scale + transform.localScale.x / 2;
        _maxX = scale - transform.localScale.x / 2;
        _startingPos = transform.localPosition.x;
        _direction = _startingPos < 0 ? Direction.Right : Direction.Left;
    }

    private void Update()
    {
        float destinationX = _direction == Direction.Right ? _maxX : _minX;

        if (_currentTime <= _duration)
        {
            _currentTime += Time.deltaTime;
            Vector3 newPos = transform.localPosition;
            // Lerp clamps t at 1, so the frame that overshoots _duration lands exactly on the
            // bound.
            newPos.x = Mathf.Lerp(_startingPos, destinationX, _currentTime / _duration);
            transform.localPosition = newPos;
        }
        else
        {
            _currentTime = 0;
            _direction = _direction == Direction.Right ? Direction.Left : Direction.Right;
            _startingPos = transform.localPosition.x;
        }

    }
}
