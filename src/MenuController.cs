/*
 * Pops a set of UI transforms in and out with DOTween scale sequences for menu screens that derive
 * from this class. Awake records each transform's authored scale in _uiMaxScales and shrinks it to
 * zero, OnEnable grows them back to those scales, and Disable shrinks them before running a
 * callback and deactivating the object. PopInUI reads _uiMaxScales, so Awake must have run first,
 * which Unity ensures for an active object before OnEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public abstract class MenuController : MonoBehaviour
{
    [SerializeField]
    protected Transform[] _buttonsAndLabels;
    /// <summary>
    /// Keyed by transform, so a transform listed twice in _buttonsAndLabels makes Dictionary.Add
    /// throw in Awake.
    /// </summary>
    protected Dictionary<Transform, Vector3> _uiMaxScales;

    protected virtual void Awake()
    {
        _uiMaxScales = new Dictionary<Transform, Vector3>();

        foreach (Transform t in _buttonsAndLabels)
        {
            _uiMaxScales.Add(t, t.localScale);
            // Zeroed here so the first pop-in grows each element from nothing to its recorded
            // scale.
            t.localScale = Vector3.zero;
        }
    }

    protected virtual void OnEnable()
    {
        PopInUI();
    }

    /// <summary>
    /// Returns the sequence so callers can chain onto it; OutBack gives each element a slight
    /// overshoot before it settles.
    /// </summary>
    protected Sequence PopInUI(float delay = 0.0f)
    {
        Sequence popSequence = DOTween.Sequence();
        bool appendWithInterval = false;

        if (delay > 0.0f)
        {
            popSequence.AppendInterval(delay);
            appendWithInterval = true;
        }

        foreach (Transform t in _buttonsAndLabels)
        {
            // With a delay, the first tween is appended after the interval and every later one is
            // joined to it, so all run together; for delay 0.5 and three transforms, all three
            // scale over 0.5 to 0.7 seconds. Without a delay, every tween is joined at time zero.
            if (appendWithInterval)
            {
                popSequence.Append(t.DOScale(_uiMaxScales[t], .2f).SetEase(Ease.OutBack));
                appendWithInterval = false;
            }
            else
            {
                popSequence.Join(t.DOScale(_uiMaxScales[t], .2f).SetEase(Ease.OutBack));
            }
        }

        return popSequence;
    }

    /// <summary>
    /// Mirrors PopInUI but targets zero scale with the default ease.
    /// </summary>
    protected Sequence PopOutUI(float delay = 0.0f)
    {
        Sequence popSequence = DOTween.Sequence();
        bool appendWithInterval = false;

        if (delay > 0.0f)
        {
            popSequence.AppendInterval(delay);
            appendWithInterval = true;
        }

        foreach (Transform t in _buttonsAndLabels)
        {
            if (appendWithInterval)
            {
                popSequence.Append(t.DOScale(Vector3.zero, .2f));
                appendWithInterval = false;
            }
            else
            {
                popSequence.Join(t.DOScale(Vector3.zero, .2f));
            }
        }

        return popSequence;
    }

    /// <summary>
    /// The callback runs before SetActive(false), so it still sees an active object; deactivation
    /// then triggers any subclass OnDisable.
    /// </summary>
    public void Disable(Action callback = null)
    {
        Sequence s = PopOutUI();
        s.OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }

            gameObject.SetActive(false);
        });
    }
}
