/*
 * Fades a button's image in or out with a DOTween colour tween, either when Fade is called or
 * automatically after a delay on enable. A fading-in button stays unclickable until the tween
 * finishes, and a fading-out button is disabled when its tween ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class ButtonFader : MonoBehaviour 
{
	private enum FadeType
	{
		FadeIn,
		FadeOut
	}
	[SerializeField] private FadeType _fadeType = FadeType.FadeIn;

	[Header("Auto Fading")]
	[SerializeField] private bool _autoFade = false;
	[SerializeField] private float _autoFadeStartTime = 0.0f;

	private Image _image;
	private Color _imageOriginalColor;
	private Button _button;
	[SerializeField] private float _fadeDuration = 0.3f;


    //------------------------------------------
    void Awake()
    {
        _image = GetComponent<Image>();
        // Captured once in Awake, so the fade-in target is the colour set on the image at startup,
        // not any later tint.
        _imageOriginalColor = _image.color;
        _button = GetComponent<Button>();
    }

    //------------------------------------------
    void OnEnable()
	{
		// Fade-in objects start transparent and unclickable on every enable.
		if (_fadeType == FadeType.FadeIn)
		{
			_button.enabled = false;
			var invisible = _imageOriginalColor;
			invisible.a = 0.0f;
			_image.color = invisible;
		}

		if (_autoFade)
		{
			Invoke("Fade", _autoFadeStartTime);
		}
	}

	//------------------------------------------
	public void Fade()
	{
		if (_fadeType == FadeType.FadeIn)
		{
			_image.DOColor(_imageOriginalColor, _fadeDuration)
				.OnComplete(() => { _button.enabled = true; });
		}
		else
		{
			var invisible = _imageOriginalColor;
			invisible.a = 0.0f;
			_image.DOColor(invisible, _fadeDuration)
				.OnComplete(() => { _button.enabled = false; });
		}
	}
}
