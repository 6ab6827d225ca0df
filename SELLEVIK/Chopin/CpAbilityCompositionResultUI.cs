/*
 * Shows the item after inheritance in a popup with OK and cancel buttons. SetUp first clears any
 * earlier callbacks and listeners, then wires both buttons and fills the cell. AddEvent must be
 * called afterwards, because that clearing sets the stored callbacks to null. A button tap runs
 * its callback once, then clears both callbacks and all button listeners.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpAbilityCompositionResultUI : CpApplicationPopupUIBase {
        #region メンバ変数
        [SerializeField] private CpAbilityCompositionEquipmentCell mEquipCell;

        [SerializeField] private Button mOkBtn;
        [SerializeField] private Button mCancelBtn;

        private CpEquipmentStatusInfo pEquip;

        private Action pOnTapOk;
        private Action pOnTapCancel;

        /// <summary>
        /// 素材が長押しされたかどうか.
        /// </summary>
        public Action<GameObject> OnLongTapIcon;
        #endregion
        #region メンバ関数
        public void SetUp(CpEquipmentStatusInfo _equip, CpMasterData _master) {
            this.ClearEvent();
            this.pEquip = _equip;

            mOkBtn.onClick.AddListener(OnTapOkBtn);
            mCancelBtn.onClick.AddListener(OnTapCancelBtn);
            this.mEquipCell.SetUp(this.pEquip, _master);
        }

        public void AddEvent(Action _ok, Action _cancel, Action<GameObject> _longTap) {
            this.pOnTapOk = _ok;
            this.pOnTapCancel = _cancel;
            //長押し
            LongTapHandler component = this.mEquipCell.ThumbBgBtn.GetComponent<LongTapHandler>() as LongTapHandler;
            if (component == null) {
                component = this.mEquipCell.ThumbBgBtn.gameObject.AddComponent<LongTapHandler>() as LongTapHandler;
                component.SetUp(_longTap, 0.5f, false);
            }
        }

        /// <summary>
        /// OKボタンタップ.
        /// </summary>
        private void OnTapOkBtn() {
            // Without a stored callback a tap does nothing and the listeners stay attached.
            if (this.pOnTapOk != null) {
                this.pOnTapOk();
                this.ClearEvent();
            }
        }

        /// <summary>
        /// キャンセルボタンタップ.
        /// </summary>
        private void OnTapCancelBtn() {
            if (this.pOnTapCancel != null) {
                this.pOnTapCancel();
                this.ClearEvent();
            }
        }

        /// <summary>
        /// コールバックイベント解除.
        /// </summary>
        private void ClearEvent() {
            pOnTapCancel = null;
            pOnTapOk = null;
            //ボタン側のイベント命令解除
            mOkBtn.onClick.RemoveAllListeners();
            //ボタン側のイベント命令解除
            mCancelBtn.onClick.RemoveAllListeners();
        }
        #endregion
    }
}
