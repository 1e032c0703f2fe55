// A plain stand-in for the TextMesh Pro package (TMPro): a text with a colour. Not Unity's code;
// see README.md.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;

        public void SetText(string sourceText) => text = sourceText;
    }
}
