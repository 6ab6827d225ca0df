// Stands in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image).
// Nothing is drawn; each keeps what is set on it. Text lays its characters out on a plain grid so
// that the preferred sizes and character positions the code reads follow the text.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public class TextGenerator
    {
        public IList<UICharInfo> characters { get; internal set; } = new List<UICharInfo>();
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        /// <summary>
        /// With no material this gives null, where Unity's Graphic falls back to a white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return m_Material != null ? m_Material.mainTexture : null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
        [System.NonSerialized] private readonly TextGenerator layout_ = new TextGenerator();
        private float preferredWidth_, preferredHeight_;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        public float preferredWidth { get { Layout(); return preferredWidth_; } }
        public float preferredHeight { get { Layout(); return preferredHeight_; } }
        public TextGenerator cachedTextGeneratorForLayout { get { Layout(); return layout_; } }
        public float pixelsPerUnit { get { var c = canvas; return c != null ? c.scaleFactor : 1f; } }

        // Half a font size for a narrow (ASCII) character, a full one for others; lines break at
        // '\n' and, when wrapping, at the width of the rect.
        private void Layout()
        {
            var chars = new List<UICharInfo>();
            var r = rectTransform;
            float wrap = horizontalOverflow == HorizontalWrapMode.Wrap && r != null ? r.rect.width : 0f;
            float lineHeight = fontSize * lineSpacing, x = 0f, y = 0f, width = 0f;
            int lines = m_Text.Length > 0 ? 1 : 0;
            // Everything between angle brackets is dropped, where Unity removes only the tags it
            // knows and shows others as text.
            foreach (char ch in supportRichText ? System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]*>", "") : m_Text)
            {
                if (ch == '\n') { x = 0f; y -= lineHeight; lines++; continue; }
                float w = ch < 0x80 ? fontSize * 0.5f : fontSize;
                if (wrap > 0f && x > 0f && x + w > wrap) { x = 0f; y -= lineHeight; lines++; }
                chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = w });
                x += w;
                if (x > width) width = x;
            }
            layout_.characters = chars;
            preferredWidth_ = width;
            preferredHeight_ = lines * lineHeight;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite m_OverrideSprite;
        public Type type = Type.Simple;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { var s = overrideSprite; return s != null ? s.texture : base.mainTexture; } }

        // The sprite's size in canvas units (100 units to the sprite's pixelsPerUnit).
        public virtual void SetNativeSize()
        {
            var s = overrideSprite;
            var r = rectTransform;
            if (s == null || r == null) return;
            // The 100 is fixed, where Unity divides by the canvas's referencePixelsPerUnit, which
            // defaults to 100.
            float scale = 100f / s.pixelsPerUnit;
            r.sizeDelta = new Vector2(s.rect.width * scale, s.rect.height * scale);
        }
    }
}
