/*
 * Turns a button into a touch area that raises OnClickEvent on each click, and shows or hides its
 * object through Open and Close. SetUp must be called before clicks are forwarded, and OnDestroy
 * unhooks the listener again.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// スキップ（進行可能）タッチエリアクラス
    /// </summary>
    public class CpEvolutionEffectSkip : ICpUIBase
    {
        #region EditorValues
        [SerializeField, Tooltip("TIPS_STRING")]
        private Button touch_area_var;
        #endregion

        #region DelegateMethods
        //------------------------------------------------------
        public event Action OnClickEvent;
        #endregion DelegateMethods

        #region PublicMethod
        public void SetUp()
        {
            // Removing before adding lets SetUp run more than once without the handler firing
            // twice per click.
            touch_area_var.onClick.RemoveListener(OnDownEvent);
            touch_area_var.onClick.AddListener(OnDownEvent);
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// Bound to onClick in SetUp, so it runs on a completed click and raises nothing when no
        /// handler is subscribed.
        /// </summary>
        private void OnDownEvent()
        {
            if (OnClickEvent != null)
            {
                OnClickEvent();
            }
        }
        #endregion

        //------------------------------------------------------
        public override void Open()
        {
            this.gameObject.SetActive(true);
        }

        //------------------------------------------------------
        public override void Close()
        {
            this.gameObject.SetActive(false);
        }

        //------------------------------------------------------
        private void OnDestroy()
        {
            touch_area_var.onClick.RemoveListener(OnDownEvent);
        }
    }
}
