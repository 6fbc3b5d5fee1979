// Stand-in for Unity's UI (namespace UnityEngine.UI): a label's text and colour, an image's colour.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color32 color;
    }

    public class Image : Component
    {
        public Color32 color;
    }
}
