/*
 * Shows the limit-break confirmation as the only page of a flick selector and passes that page's
 * button and long-press events outward. SetUp must run before any event can fire. It prepares the
 * page, hands its RectTransform to the selector at index 0, and wires the page's events to private
 * relays that re-raise this screen's own events. Open and CompleteCloseAnimation keep the
 * selector's open state in step with this screen's animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 限界突破画面
    /// </summary>
    public class CpEvolutionConfirm : CpApplicationAnimatorUIBase
    {
        #region EditorValues
        [SerializeField, Tooltip("TIPS_STRING")]
        private CpEvolutionConfirmFlickView flick_selector_;
        [SerializeField, Tooltip("TIPS_STRING")]
        private CpEvolutionConfirmFlickViewCellLimitbreak limitbreake_;
        #endregion
        #region DelegateMethods
        public event Action OnClickOkLimitbreakEvent;
        public event Action<EnumDefine.ASSET_CATEGORY, int> OnLongTapMateriaEvent;
        public event Action<EnumDefine.ASSET_CATEGORY> OnClickMateriaListEvent;
        #endregion

        #region PublicMethod
        public void SetUp(CpEquipmentStatusInfo base_target,
                          CpUserInfo user_info,
                          EquipmentLimitbreakTable.EquipmentLimitbreakData limit_break_data)
        {
            // The selector receives a list holding just the limit-break page, so index 0 is the
            // only valid page.
            var view_list = new List<RectTransform>();

            limitbreake_.SetUp(base_target, limit_break_data, user_info);
            limitbreake_.Open();
            view_list.Add(limitbreake_.GetComponent<RectTransform>());

            flick_selector_.Setup(view_list);
            flick_selector_.SetIndex(0, 0);

            // Unsubscribing first keeps repeated SetUp calls from attaching each relay twice,
            // which would raise every outward event once per call.
            limitbreake_.OnClickMateriaListEvent -= OnClickMaterialListLimitbreak;
            limitbreake_.OnClickOkEvent -= OnClickOkLimitbreak;
            limitbreake_.OnLongTapMateriaEvent -= OnLongTapMaterial;

            limitbreake_.OnClickMateriaListEvent += OnClickMaterialListLimitbreak;
            limitbreake_.OnClickOkEvent += OnClickOkLimitbreak;
            limitbreake_.OnLongTapMateriaEvent += OnLongTapMaterial;
        }
        #endregion

        #region PrivateMethod
        private void OnLongTapMaterial(EnumDefine.ASSET_CATEGORY type, int id)
        {
            if (OnLongTapMateriaEvent != null)
            {
                OnLongTapMateriaEvent(type, id);
            }
        }

        //素材強化の素材一覧を出す
        private void OnClickMaterialListLimitbreak()
        {
            if (OnClickMateriaListEvent != null)
            {
                // The material list request always names the MATERIA category, whatever asset
                // categories the limit-break row lists.
                OnClickMateriaListEvent(EnumDefine.ASSET_CATEGORY.MATERIA);
            }
        }

        private void OnClickOkLimitbreak()
        {
            if (OnClickOkLimitbreakEvent != null)
            {
                OnClickOkLimitbreakEvent();
            }
        }
        #endregion

        public override void Open()
        {
            flick_selector_.Open();
            base.Open();
        }

        public override void CompleteCloseAnimation()
        {
            // The selector is closed only once the close animation has completed, not when closing
            // begins.
            flick_selector_.Close();
            base.CompleteCloseAnimation();
        }
    }
}
