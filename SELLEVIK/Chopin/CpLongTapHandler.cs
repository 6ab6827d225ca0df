/*
 * Passes Unity EventSystem pointer-down and pointer-up events on this object to subscribers
 * through two C# events, handing over the PointerEventData unchanged. It keeps no timer or press
 * state of its own, so any long-press timing has to happen in the handlers that subscribe to both
 * events.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
    //長押し判定
    public class CpLongTapHandler : MonoBehaviour,
            UnityEngine.EventSystems.IPointerDownHandler,
            UnityEngine.EventSystems.IPointerUpHandler
    {
        //=============================================
        // プロパティ（パブリック）
        //=============================================

        //----------------
        // ポインタ押した時
        //----------------
        public event Action<UnityEngine.EventSystems.PointerEventData> OnPointerDownDelegater;

        //----------------
        // ポインタ離した時
        //----------------
        public event Action<UnityEngine.EventSystems.PointerEventData> OnPointerUpDelegater;

        //=============================================
        // メソッド（パブリック）
        //=============================================

        //------------------------------
        // [UnityEngine.EventSystems.IPointerDownHandler実装]ポインタ押したとき
        //------------------------------
        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData event_data)
        {
            // The null check skips the call when nothing has subscribed, since invoking an empty
            // event field would throw a NullReferenceException.
            if (OnPointerDownDelegater != null)
                OnPointerDownDelegater(event_data);
        }
        //------------------------------
        // [UnityEngine.EventSystems.IPointerUpHandler実装]ポインタ離したとき
        //------------------------------
        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData event_data)
        {
            // Same guard for release, and the two events are independent, so a handler attached
            // between press and release receives only the release.
            if (OnPointerUpDelegater != null)
                OnPointerUpDelegater(event_data);
        }
    }
}
