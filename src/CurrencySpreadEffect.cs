using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin burst played when currency is paid: the coin images under this object pop in at their
/// authored places, fly to the currency label and hide again.
/// </summary>
public class CurrencySpreadEffect : MonoBehaviour
{
    [SerializeField] private Transform _target;
    [SerializeField] private float _flyDuration = 0.5f;
    [SerializeField] private float _stagger = 0.05f;

    private readonly List<Transform> _coins = new List<Transform>();
    private readonly List<Vector3> _startPositions = new List<Vector3>();
    private readonly List<Vector3> _startScales = new List<Vector3>();
    private Sequence _sequence;

    /// <summary>
    /// Collects the Image children as coins and hides them; CanvasController calls it once.
    /// </summary>
    public void Initialize()
    {
        _coins.Clear();
        _startPositions.Clear();
        _startScales.Clear();

        foreach (Transform child in transform)
        {
            if (child.GetComponent<Image>() != null)
            {
                _coins.Add(child);
                _startPositions.Add(child.localPosition);
                _startScales.Add(child.localScale);
                child.gameObject.SetActive(false);
            }
        }
    }

    public void Animate(float delay)
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        for (int i = 0; i < _coins.Count; i++)
        {
            _coins[i].localPosition = _startPositions[i];
            _coins[i].localScale = Vector3.zero;
            _coins[i].gameObject.SetActive(true);
        }

        _sequence = DOTween.Sequence();
        _sequence.AppendInterval(delay);

        // As in MenuController: the first tween of each step is appended, the rest join it.
        for (int i = 0; i < _coins.Count; i++)
        {
            Tween pop = _coins[i].DOScale(_startScales[i], 0.2f).SetEase(Ease.OutBack);
            if (i == 0)
            {
                _sequence.Append(pop);
            }
            else
            {
                _sequence.Join(pop);
            }
        }

        for (int i = 0; i < _coins.Count; i++)
        {
            // Later coins take a little longer, so they arrive one after another.
            Tween fly = _coins[i].DOMove(_target.position, _flyDuration + i * _stagger).SetEase(Ease.OutSine);
            if (i == 0)
            {
                _sequence.Append(fly);
            }
            else
            {
                _sequence.Join(fly);
            }
        }

        _sequence.OnComplete(() =>
        {
            foreach (Transform coin in _coins)
            {
                coin.gameObject.SetActive(false);
            }
        });
    }
}
