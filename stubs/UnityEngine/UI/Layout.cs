// Stands in for the Unity engine: UnityEngine.UI layout, masks, effects, CanvasScaler and GraphicRaycaster.
// They keep their settings; a vertical layout group sums its children's preferred heights.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1f;
        public float minHeight = -1f;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
        public bool ignoreLayout;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public float preferredHeight { get; protected set; }

        // A child's preferred height: its LayoutElement's, else its Text's, else its rect's.
        protected static float ChildPreferredHeight(Transform child)
        {
            var le = child.GetComponent<LayoutElement>();
            if (le != null && le.isActiveAndEnabled)
            {
                if (le.preferredHeight >= 0f) return Mathf.Max(le.preferredHeight, le.minHeight);
                if (le.minHeight >= 0f) return le.minHeight;
            }
            var text = child.GetComponent<Text>();
            if (text != null && text.isActiveAndEnabled) return text.preferredHeight;
            var r = child as RectTransform;
            // A child with neither counts its rect's height here, where in Unity a child with no
            // layout component counts as zero.
            return r != null ? r.rect.height : 0f;
        }

        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical()
        {
            float total = 0f;
            int n = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (!child.gameObject.activeSelf) continue;
                var le = child.GetComponent<LayoutElement>();
                if (le != null && le.isActiveAndEnabled && le.ignoreLayout) continue;
                total += ChildPreferredHeight(child);
                n++;
            }
            // Only spacing is added between children and the force-expand flags play no part,
            // while Unity also adds the group's padding.
            preferredHeight = total + (n > 1 ? spacing * (n - 1) : 0f);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup { }

    public class Mask : UIBehaviour { }

    public class RectMask2D : UIBehaviour { }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class PositionAsUV1 : BaseMeshEffect { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        public BlockingObjects blockingObjects = BlockingObjects.None;
        public bool ignoreReversedGraphics = true;
    }
}
