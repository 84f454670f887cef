// Stand-in for Unity's UI (UnityEngine.UI): components that hold what is set on them. Nothing is
// drawn and no text is measured, so a label's size is whatever was set on its RectTransform.
namespace UnityEngine.UI {

    public class Graphic : MonoBehaviour {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Image : Graphic {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic {
        public string text { get; set; }
        public int fontSize { get; set; }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; }
        public bool resizeTextForBestFit { get; set; }
    }

    public class ContentSizeFitter : MonoBehaviour {
        public enum FitMode {
            Unconstrained,
            PreferredSize
        }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }
}
