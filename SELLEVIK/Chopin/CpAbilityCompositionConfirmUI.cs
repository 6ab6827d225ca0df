/*
 * Shows a yes/no popup that previews one ability passing from a material item to a base item.
 * SetUp fills the embedded cell with the base item and marks the material's first ability as the
 * added one in yellow. It then stores the two callbacks and opens the popup, and the button and
 * long-press listeners are attached only when Open runs its callback. Tapping yes or no runs the
 * matching callback, then removes the button listeners and the long-press handler, so each SetUp
 * accepts one choice.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// ギルかえる確認画面.
    /// </summary>
    public class CpAbilityCompositionConfirmUI : CpApplicationPopupUIBase
	{
        #region メンバ変数
        /// <summary>
        /// 基礎装備表示任せる.
        /// </summary>
        [SerializeField] private CpAbilityCompositionEquipmentCell mBaseCell ;

        /// <summary>
        /// はいボタン.
        /// </summary>
        [SerializeField] private Button btn_ok_var = null;

        /// <summary>
        /// いいえボタン.
        /// </summary>
        [SerializeField] private Button btn_cancel_var = null;

        #region コールバック
        /// <summary>
        /// はいタップ.
        /// </summary>
        public Action OnTapOk = null;

        /// <summary>
        /// いいえタップ.
        /// </summary>
        public Action OnTapCancel = null ;
        
        /// <summary>
        /// 長押し.
        /// </summary>
        public Action<GameObject> OnLongTapIcon = null ;
        #endregion
        #endregion

        #region メンバ関数
        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="_base">装備.</param>
        public void SetUp(CpEquipmentStatusInfo _base, CpEquipmentStatusInfo _material, CpMasterData _master, Action _ok, Action _cancel) 
        {
            // The material must be non-null and have at least one entry in AbilityStatusIdList,
            // because only its first ability is shown as the new one.
            mBaseCell.SetUp(_base, _master);
            mBaseCell.AddAbility(_material.AbilityStatusIdList[0], Color.yellow);
            OnTapOk = _ok;
            OnTapCancel = _cancel;
            // Listeners are attached inside the Open callback rather than straight away, so the
            // buttons do nothing until Open invokes it.
            this.Open(() => {AddEvent();});
        }

        /// <summary>
        /// OKボタンタップ.
        /// </summary>
        private void OnTapOkBtn() {
            // When no OK callback is set, the tap does nothing and the listeners stay attached, so
            // the popup stays usable.
            if(this.OnTapOk != null) {
                OnTapOk();
                ClearEvent();
            }
        }

        /// <summary>
        /// キャンセルボタンタップ.
        /// </summary>
        private void OnTapCancelBtn() {
            if(this.OnTapCancel != null) {
                OnTapCancel();
                this.ClearEvent();
            }
        }

        /// <summary>
        /// 基礎装備画像を長押し.
        /// </summary>
        private void OnLongTapIcon_(GameObject _obj)
        {
            // Long presses are forwarded only while a target is set. The handler itself is added
            // in AddEvent.
            if (this.OnLongTapIcon != null)
            {
                OnLongTapIcon(_obj);
            }
        }

        /// <summary>
        /// コールバックセットアップ.
        /// </summary>
        public void AddEvent() {
            //ボタン側のイベント命令登録
            btn_ok_var.onClick.AddListener(OnTapOkBtn);
            //ボタン側のイベント命令登録
            btn_cancel_var.onClick.AddListener(OnTapCancelBtn);

            //長押し
            LongTapHandler component = mBaseCell.ThumbBgBtn.GetComponent<LongTapHandler>();
            // An existing handler is reused as it is. SetUp, with OnLongTapIcon_ and 0.5f, runs
            // only on a newly added component.
            if (component == null) {
                component = mBaseCell.ThumbBgBtn.gameObject.AddComponent<LongTapHandler>();
                component.SetUp(OnLongTapIcon_,0.5f,false);
            }
        }

        /// <summary>
        /// コールバックイベント解除.
        /// </summary>
        private void ClearEvent() {
            //ボタン側のイベント命令解除
            btn_ok_var.onClick.RemoveAllListeners();
            //ボタン側のイベント命令解除
            btn_cancel_var.onClick.RemoveAllListeners();

            //長押し
            LongTapHandler component = mBaseCell.ThumbBgBtn.GetComponent<LongTapHandler>();
            if (component != null) {
                // Removing the handler lets a later AddEvent add and configure a fresh one.
                Destroy(component);
            }
        }
        #endregion
    }
}
