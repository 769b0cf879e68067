using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Echo of a label: shows the text, then grows outward while fading out.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class OutwardTextEffect : MonoBehaviour
{
    [SerializeField] private float _endScale = 1.6f;
    [SerializeField] private float _duration = 0.6f;

    private Sequence _sequence;

    public void Animate(string text)
    {
        TextMeshProUGUI label = GetComponent<TextMeshProUGUI>();

        if (_sequence != null)
        {
            _sequence.Kill();
        }

        label.text = text;
        Color c = label.color;
        c.a = 1f;
        label.color = c;
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);

        _sequence = DOTween.Sequence();
        _sequence.Append(transform.DOScale(Vector3.one * _endScale, _duration).SetEase(Ease.OutSine));
        _sequence.Join(label.DOFade(0f, _duration));
        // Back to rest size, still transparent, ready for the next call.
        _sequence.OnComplete(() => transform.localScale = Vector3.one);
    }
}
