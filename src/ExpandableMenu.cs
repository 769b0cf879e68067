/*
 * Records each item's authored scale in Awake and hides the items, so the first press opens the
 * menu. Every press flips the open flag and starts one scale tween per item: items pop from zero
 * up to their recorded scale, or shrink to zero and are then deactivated.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A button that folds out a row of extra buttons; pressing it again folds them back.
/// </summary>
public class ExpandableMenu : MonoBehaviour
{
    [SerializeField] private Transform[] _items;

    private Vector3[] _scales;
    private Tween[] _tweens;
    private bool _opened;

    public bool Opened
    {
        get { return _opened; }
    }

    private void Awake()
    {
        _scales = new Vector3[_items.Length];
        _tweens = new Tween[_items.Length];

        for (int i = 0; i < _items.Length; i++)
        {
            _scales[i] = _items[i].localScale;
            _items[i].gameObject.SetActive(false);
        }
    }

    public void OnButtonPress()
    {
        _opened = !_opened;

        for (int i = 0; i < _items.Length; i++)
        {
            Transform item = _items[i];
            if (_tweens[i] != null)
            {
                // A press during an animation kills the running tween, so only one tween ever
                // drives an item's scale and a quick second press reverses the motion from where
                // the item stands.
                _tweens[i].Kill();
            }

            if (_opened)
            {
                item.gameObject.SetActive(true);
                item.localScale = Vector3.zero;
                _tweens[i] = item.DOScale(_scales[i], 0.2f).SetEase(Ease.OutBack);
            }
            else
            {
                _tweens[i] = item.DOScale(Vector3.zero, 0.2f).OnComplete(() => item.gameObject.SetActive(false));
            }
        }
    }
}
