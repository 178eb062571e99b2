// Stand-in for TextMesh Pro (TMPro): a text component that holds its text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public void SetText(string value) => text = value;
    }

    public class TextMeshPro : TMP_Text { }
}
