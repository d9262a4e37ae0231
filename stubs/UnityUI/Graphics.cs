// Stand-in for Unity UI's graphics (UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, Text, ILayoutElement; the engine is not here): state only, nothing is drawn; text sizes are plain estimates.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public interface ILayoutElement {
        float preferredWidth { get; }
        float preferredHeight { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        [field: SerializeField] public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => Canvas.Nearest(transform);
    }

    public abstract class MaskableGraphic : Graphic { }

    public class RawImage : MaskableGraphic { }

    public class Image : MaskableGraphic {
        [field: SerializeField] public Sprite sprite { get; set; }
        Sprite m_OverrideSprite;
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set => m_OverrideSprite = value; }

        // One sprite pixel per canvas unit.
        public void SetNativeSize() {
            var s = overrideSprite;
            var rt = rectTransform;
            if (s == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class Text : MaskableGraphic, ILayoutElement {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        [field: SerializeField] public int fontSize { get; set; } = 14;
        public virtual float preferredWidth => Measure(Plain(text, ""), fontSize).x;
        public virtual float preferredHeight => Measure(Plain(text, ""), fontSize).y;

        // Rich-text tags removed; a sprite tag becomes the given stand-in character.
        internal static string Plain(string s, string sprite) => Regex.Replace(Regex.Replace(s ?? "", "<sprite[^>]*>", sprite), "<[^>]*>", "");

        // Each character half the font size wide, each line the font size high.
        internal static Vector2 Measure(string plain, float size) {
            var lines = plain.Split('\n');
            int w = 0;
            foreach (var l in lines) w = Mathf.Max(w, l.Length);
            return new Vector2(w * size * 0.5f, plain.Length == 0 ? 0 : lines.Length * size);
        }
    }
}
