/*
 * Raises one parameterless event, OnMaskTap, when a pointer press on this object is released or
 * when OnClick is called from outside. The down and drag handlers have empty bodies, but Unity's
 * EventSystem only sends pointer-up to an object that also handles pointer-down.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin 
{
    public class CpMaskTapHandler : MonoBehaviour,
            UnityEngine.EventSystems.IPointerDownHandler,
            UnityEngine.EventSystems.IPointerUpHandler,
            UnityEngine.EventSystems.IDragHandler
    {
        public event Action OnMaskTap;

        //------------------------------
        // [UnityEngine.EventSystems.IPointerDownHandler実装]ポインタ押したとき
        //------------------------------
        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData event_data)
        { 
        }
        //------------------------------
        // [UnityEngine.EventSystems.IPointerUpHandler実装]ポインタ離したとき
        //------------------------------
        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData event_data)
        {
            // Fires on each release that follows a press here, whether or not the pointer moved,
            // because OnDrag does nothing to cancel the tap.
            if (OnMaskTap != null)
                OnMaskTap();
        }
        //------------------------------
        // [UnityEngine.EventSystems.IDragHandler実装]ポインタドラッグ中
        //------------------------------
        public void OnDrag(UnityEngine.EventSystems.PointerEventData event_data)
        {

        }

        /// <summary>
        /// A second public path to the same event, usable without any pointer data.
        /// </summary>
        public void OnClick()
        {
            if (OnMaskTap != null)
                OnMaskTap();
        }
    }
}
