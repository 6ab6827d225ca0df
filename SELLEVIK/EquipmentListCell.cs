/**
@file EquipmentListCell.cs
@brief 装備のリストに表示されるセル。
*/

using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
	namespace Chopin
	{
        /// <summary>
        /// Recycled list cell that forwards setup, selection and taps to a CpSelectEquipColumn on
        /// its first child.
        /// </summary>
        public class EquipmentListCell : CpScrollRectRecycleCellBase
        {
            private CpSelectEquipColumn colum_;
            private Button button_;
            private Action<int> OnTapCallback;

            /// <summary>
            /// 初期化処理。
            /// </summary>
            public void Initialize()
            {
                // The first child must carry both the CpSelectEquipColumn and the Button.
                var child = this.transform.GetChild (0);
                this.colum_ = child.GetComponent<CpSelectEquipColumn>();
                // Each Initialize assigns a fresh icon from CpItemIcon.Duplicate.
                this.colum_.ItemIcon = CpItemIcon.Duplicate();
                this.button_ = child.GetComponent<Button>();
                // Listeners are cleared first, so repeated Initialize calls do not stack tap
                // handlers.
                this.button_.onClick.RemoveAllListeners();
                this.button_.onClick.AddListener(() =>
                {
                    // DataIndex is read at click time, so a recycled cell reports the entry it
                    // shows now; SetupCallback must have set OnTapCallback before any click.
                    this.OnTapCallback(this.DataIndex);
                });
            }

            /// <summary>
            /// 設定処理。
            /// </summary>
            /// <param name="status"></param>
            /// <param name="is_selectable"></param>
            /// <param name="favorite_grayout"></param>
            /// <param name="cannot_limitbreak_grayout"></param>
            public void SetUp(CpEquipmentStatusInfo status, bool is_selectable, bool favorite_grayout, bool cannot_limitbreak_grayout)
            {
                // Lazy initialization on the first SetUp.
                if (this.colum_ == null)
                {
                    this.Initialize();
                }
                this.colum_.SetUp(status, is_selectable, favorite_grayout, cannot_limitbreak_grayout);
            }

            /// <summary>
            /// コールバック設定処理。
            /// </summary>
            /// <param name="TapCallback"></param>
            /// <param name="LongTapCallback"></param>
            /// <param name="SelectCallback"></param>
            public void SetupCallback(Action<int> TapCallback, Action<int> LongTapCallback, Action<int> SelectCallback)
            {
                OnTapCallback = TapCallback;
                // The long-tap wrapper ignores the column argument and reports DataIndex read at
                // long-tap time; colum_ must be initialized, so SetUp must run first.
                colum_.LongTapCallback = (CpSelectEquipColumn cell) => { LongTapCallback(DataIndex); };
            }

            /// <summary>
            /// 選択状態設定処理。
            /// </summary>
            /// <param name="select"></param>
            public void SetSelect(bool select)
            {
                // Only forwards the flag to the column's visual state.
                colum_.Selected(select);
            }
        }
    }
}
