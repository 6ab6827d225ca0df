/*
 * A ScrollRect that calls OnScrolled each frame on a CpTableViewBar found on its vertical
 * scrollbar, both while a drag is in progress and afterwards while inertia keeps the vertical
 * speed high enough. Drag callbacks set two flags, and Update reads them to decide whether to
 * refresh the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バーのリアルタイム修正
    /// </summary>
    public class CpScrollRect : ScrollRect
    {
        private CpTableViewBar cp_table_view_bar_vertical;

        private bool isScroll;
        private bool isDrag;

        /// <summary>
        /// Compared against the absolute value of ScrollRect.velocity.y; for example, -12 keeps
        /// refreshing (12 ≥ 10), while 9.5 stops refreshing until the next drag.
        /// </summary>
        private float velocity_min = 10.0f;

        protected override void Awake()
        {
            base.Awake();

            // The bar is looked up once, here; a scrollbar assigned after Awake is not picked up.
            if (cp_table_view_bar_vertical == null && verticalScrollbar != null)
            {
                cp_table_view_bar_vertical = verticalScrollbar.gameObject.GetComponent<CpTableViewBar>();
            }
        }

        void Update()
        {
            if (isDrag)
            {
                ViewScrollBar();
            }
            else if (isScroll)
            {
                if (Mathf.Abs(velocity.y) >= velocity_min)
                {
                    ViewScrollBar();
                }
                else
                {
                    // Once cleared, only OnBeginDrag sets the flag again, so a slow drift after
                    // this point no longer refreshes the bar.
                    isScroll = false;
                }
            }
        }

        private void ViewScrollBar()
        {
            if (cp_table_view_bar_vertical != null)
            {
                cp_table_view_bar_vertical.OnScrolled();
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            isDrag = true;
            // Set at drag start so that after OnEndDrag, Update falls through to the velocity
            // check and keeps refreshing during inertia.
            isScroll = true;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            isDrag = false;
        }
    }
}
