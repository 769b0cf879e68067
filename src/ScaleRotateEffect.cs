using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pulses its transform: scales up by _scalePct and back over _scaleDuration. With an interval
/// above 0 it pulses by itself every _scaleInterval seconds.
/// </summary>
public class ScaleRotateEffect : MonoBehaviour
{
    public float _scalePct = 0.1f;
    public float _scaleDuration = 0.5f;
    public float _scaleInterval;

    private Vector3 _baseScale;
    private Sequence _pulse;
    private float _timer;

    private void Update()
    {
        if (_scaleInterval > 0f)
        {
            _timer += Time.deltaTime;
            if (_timer >= _scaleInterval)
            {
                _timer -= _scaleInterval;
                Animate();
            }
        }
    }

    private void OnDisable()
    {
        Kill();
    }

    public void Animate()
    {
        // The rest scale is read when no pulse runs, so a pulse cut short keeps the true size.
        if (_pulse != null && _pulse.IsActive())
        {
            _pulse.Kill();
        }
        else
        {
            _baseScale = transform.localScale;
        }

        _pulse = DOTween.Sequence();
        _pulse.Append(transform.DOScale(_baseScale * (1f + _scalePct), _scaleDuration / 2f).SetEase(Ease.OutSine));
        _pulse.Append(transform.DOScale(_baseScale, _scaleDuration / 2f).SetEase(Ease.OutSine));
    }

    /// <summary>
    /// Stops a running pulse and puts the transform back at its rest scale.
    /// </summary>
    public void Kill()
    {
        if (_pulse != null && _pulse.IsActive())
        {
            _pulse.Kill();
            transform.localScale = _baseScale;
        }
        _timer = 0f;
    }
}
