using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shine image sweeps across a button while this is enabled: once, or again every _loopDelay
/// seconds while CanLoop is set. The flash image blinks at the end of each sweep.
/// </summary>
public class ShineAcross : MonoBehaviour
{
    public enum Direction
    {
        LeftToRight,
        RightToLeft
    }

    public Direction _direction = Direction.LeftToRight;
    public bool CanLoop = true;
    public GameObject ShineImage;
    public GameObject FlashImage;

    [SerializeField] private float _distance = 200f;
    [SerializeField] private float _duration = 0.5f;
    [SerializeField] private float _loopDelay = 1.5f;

    private Tween _sweep;
    private bool _shone;
    private float _wait;

    private void OnEnable()
    {
        _shone = false;
        _wait = 0f;
    }

    private void OnDisable()
    {
        if (_sweep != null)
        {
            _sweep.Kill();
            _sweep = null;
        }
    }

    private void Update()
    {
        // CanLoop is read between sweeps, so switching it on later starts the sweeps again.
        if (_sweep != null || (_shone && !CanLoop))
        {
            return;
        }

        _wait -= Time.deltaTime;
        if (_wait <= 0f)
        {
            Sweep();
        }
    }

    private void Sweep()
    {
        _shone = true;
        RectTransform shine = ShineImage.GetComponent<RectTransform>();
        float from = _direction == Direction.LeftToRight ? -_distance : _distance;
        shine.anchoredPosition = new Vector2(from, shine.anchoredPosition.y);

        _sweep = shine.DOAnchorPosX(-from, _duration).SetEase(Ease.Linear).OnComplete(() =>
        {
            _sweep = null;
            _wait = _loopDelay;
            Flash();
        });
    }

    private void Flash()
    {
        Image flash = FlashImage != null ? FlashImage.GetComponent<Image>() : null;
        if (flash == null || !FlashImage.activeInHierarchy)
        {
            return;
        }

        Color rest = flash.color;
        rest.a = 0f;
        Color lit = rest;
        lit.a = 0.6f;
        flash.DOColor(lit, 0.1f).OnComplete(() => flash.DOColor(rest, 0.15f));
    }
}
