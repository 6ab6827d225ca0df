// Stands in for the Unity engine: UnityEngine.UI.ScrollRect. It keeps its settings and velocity; the normalized
// positions are read from and written to the content's place inside the viewport as in Unity, and dragging moves
// the content along the enabled axes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity { get; set; }

        protected RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } }
        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        public void StopMovement() { velocity = Vector2.zero; }

        // 0 when the content's low edge meets the viewport's, 1 when its high edge does.
        private float GetNormalized(int axis)
        {
            if (content == null || viewRect == null) return 0f;
            float contentMin = ContentMin(axis), viewMin = viewRect.rect.min[axis];
            float hidden = content.rect.size[axis] - viewRect.rect.size[axis];
            if (hidden <= 0f) return viewMin > contentMin + 0.001f ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null || viewRect == null) return;
            float hidden = content.rect.size[axis] - viewRect.rect.size[axis];
            float delta = viewRect.rect.min[axis] - value * hidden - ContentMin(axis);
            if (Mathf.Abs(delta) < 0.01f) return;
            Move(axis == 0 ? new Vector2(delta, 0f) : new Vector2(0f, delta));
        }

        private float ContentMin(int axis) { Vector2 p = content.localPosition; return p[axis] + content.rect.min[axis]; }

        private void Move(Vector2 delta)
        {
            content.localPosition = content.localPosition + (Vector3)delta;
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { StopMovement(); }

        /// <summary>
        /// The raw pointer delta moves the content with no bounds, so movementType, elasticity and
        /// inertia change nothing, and velocity is just the last delta; Unity limits the content by
        /// its movement type and computes velocity from the content's motion over time.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || eventData == null) return;
            Vector2 d = eventData.delta;
            if (!horizontal) d.x = 0f;
            if (!vertical) d.y = 0f;
            velocity = d;
            if (d.x != 0f || d.y != 0f) Move(d);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
