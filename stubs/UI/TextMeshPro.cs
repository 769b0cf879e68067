// Stand-in for the TextMesh Pro UI label (TMPro.TextMeshProUGUI); not the library's code.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [UnityEngine.SerializeField] private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
