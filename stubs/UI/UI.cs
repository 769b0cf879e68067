// Stand-in for the engine's UI components (UnityEngine.UI Graphic, Image, Button, Slider); not the engine's code.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Button : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private float _value;

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; this.value = _value; }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; this.value = _value; }
        }

        // Clamped to [minValue, maxValue] as the engine's slider does.
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, _minValue, _maxValue); }
        }
    }
}
