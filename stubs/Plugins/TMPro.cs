// Replacement for TextMesh Pro's text components (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro).
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A text graphic; colour and enabled come from Graphic.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text;
    }

    /// <summary>Text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>Text in the game world (the board's block labels).</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
