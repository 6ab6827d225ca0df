/*
 * Extends ScrollRect so an owner can react to drags: each drag override calls its optional
 * delegate before the base ScrollRect handling, and Update raises OnScrollEvent with the
 * horizontal velocity in any frame where its magnitude exceeds 0.1.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpFlickSelectorScroll : ScrollRect
    {

        /// <summary>
        /// Plain delegate fields, so assigning one replaces any earlier handler; CpFlickSelector
        /// assigns all three in Setup.
        /// </summary>
        public Action<PointerEventData> OnBeginDragEvent;

        public Action<PointerEventData> OnEndDragEvent;

        public Action<PointerEventData> OnDragEvent;

        public event Action<float> OnScrollEvent;

        private void Update()
        {
            if (null != OnScrollEvent)
            {
                if (Mathf.Abs(velocity.x) > 0.1f)
                {
                    OnScrollEvent(velocity.x);
                }
            }
        }

        public override void OnBeginDrag(PointerEventData data)
        {
            if(null != OnBeginDragEvent)
            {
                OnBeginDragEvent(data);
            }
            base.OnBeginDrag(data);
        }

        public override void OnDrag(PointerEventData data)
        {
            if (null != OnDragEvent)
            {
                OnDragEvent(data);
            }
            base.OnDrag(data);
        }

        public override void OnEndDrag(PointerEventData data)
        {
            if (null != OnEndDragEvent)
            {
                OnEndDragEvent(data);
            }
            base.OnEndDrag(data);
        }
    }
}
