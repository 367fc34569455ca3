// Stand-in for TextMeshPro (TMPro): a text component with the styling fields src sets; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, Left, Center, Right, BottomLeft, Bottom }

    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public bool autoSizeTextContainer;
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping = true;
        public Color faceColor = Color.white;
        public Color outlineColor = Color.black;
        public float outlineWidth;

        public void SetText(string value) => text = value;
    }
}
