/*
 * A Toggle that passes itself to a registered callback on each pointer click, before the base
 * Toggle handles the click, and carries a Data object for the callback to read.
 */
namespace SELLEVIK.Chopin
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using System;

    /// <summary>
    /// 拡張Toggle.
    /// </summary>
    public class ExtendToggle : Toggle
    {
        private Action<ExtendToggle> OnClick;

        public object Data
        {
            get;
            set;
        }
        /// <summary>
        /// クリック時に呼ばれるコールバックの設定.
        /// </summary>
        /// <param name="callback">このToggleから呼ばれるコールバック</param>
        public void SetClickCallback(Action<ExtendToggle> callback)
        {
            // Only one callback is kept: each call replaces the last one, and null turns it off.
            OnClick = callback;
        }


        public override void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
                OnClick(this);

            base.OnPointerClick(eventData);
        }
    }
}
