// Stand-in for TextMesh Pro (TMPro; the plug-in is not here): the text is laid out plainly into textInfo (a quad of 4 vertices per visible character, half the font size wide), nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
    [Flags] public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public struct TMP_CharacterInfo {
        public char character;
        public bool isVisible;
        public int materialReferenceIndex, vertexIndex;
    }

    public struct TMP_MeshInfo {
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    public class TMP_TextInfo {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0], colors32 = new Color32[0] } };
    }

    public class FastAction<A> {
        readonly List<Action<A>> list = new List<Action<A>>();
        public void Add(Action<A> rhs) { if (!list.Contains(rhs)) list.Add(rhs); }
        public void Remove(Action<A> rhs) => list.Remove(rhs);
        public void Call(A a) { foreach (var f in list.ToArray()) f(a); }
        internal void Clear() => list.Clear();
    }

    public static class TMPro_EventManager {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();
        static TMPro_EventManager() { EngineHost.resetting += TEXT_CHANGED_EVENT.Clear; }
    }

    public abstract class TMP_Text : MaskableGraphic, ILayoutElement {
        const string SpriteChar = "\u25A0";
        [SerializeField] string m_text = "";
        [field: SerializeField] public float fontSize { get; set; } = 36;
        readonly TMP_TextInfo m_textInfo = new TMP_TextInfo();
        public TMP_TextInfo textInfo => m_textInfo;

        // As the plug-in does, a changed text rebuilds the mesh and raises TEXT_CHANGED_EVENT.
        public virtual string text { get => m_text; set { if (m_text == value) return; m_text = value ?? ""; ForceMeshUpdate(); } }
        public float preferredWidth => UnityEngine.UI.Text.Measure(UnityEngine.UI.Text.Plain(m_text, SpriteChar), fontSize).x;
        public float preferredHeight => UnityEngine.UI.Text.Measure(UnityEngine.UI.Text.Plain(m_text, SpriteChar), fontSize).y;

        protected override void Awake() => Build();

        public void ForceMeshUpdate() {
            Build();
            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        // Nothing is drawn, so there is no mesh to push the vertex data to.
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }

        // Lines go down from the rectangle's top-left; quads are bottom-left, top-left, top-right, bottom-right.
        void Build() {
            string s = UnityEngine.UI.Text.Plain(m_text, SpriteChar);
            var ti = m_textInfo;
            if (ti.characterInfo.Length < s.Length) ti.characterInfo = new TMP_CharacterInfo[s.Length];
            ti.characterCount = s.Length;
            int visible = 0;
            foreach (char ch in s) if (!char.IsWhiteSpace(ch)) visible++;
            // The arrays are sized to exactly four vertices per visible character; TextMesh Pro
            // allocates them in larger chunks, so there they can be longer than the text needs.
            var v = new Vector3[visible * 4];
            var c = new Color32[visible * 4];
            Color32 col = color;
            Rect r = transform is RectTransform rt ? rt.rect : default;
            float adv = fontSize * 0.5f, x = r.xMin, y = r.yMax - fontSize;
            int k = 0;
            // Lines break only at '\n'. Unlike TextMesh Pro with word wrapping on, text never
            // wraps at the rectangle's width, and there is no alignment setting.
            for (int i = 0; i < s.Length; i++) {
                char ch = s[i];
                bool vis = !char.IsWhiteSpace(ch);
                // materialReferenceIndex stays 0, so every character refers to meshInfo[0].
                // TextMesh Pro gives sprites and fallback-font characters their own mesh entries.
                ti.characterInfo[i] = new TMP_CharacterInfo { character = ch, isVisible = vis, vertexIndex = k };
                if (ch == '\n') { x = r.xMin; y -= fontSize; continue; }
                if (vis) {
                    v[k] = new Vector3(x, y, 0);
                    v[k + 1] = new Vector3(x, y + fontSize, 0);
                    v[k + 2] = new Vector3(x + adv, y + fontSize, 0);
                    v[k + 3] = new Vector3(x + adv, y, 0);
                    for (int j = 0; j < 4; j++) c[k + j] = col;
                    k += 4;
                }
                x += adv;
            }
            ti.meshInfo[0].vertices = v;
            ti.meshInfo[0].colors32 = c;
        }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
