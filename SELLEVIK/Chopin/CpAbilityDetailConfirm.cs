/*
 * Fills a confirmation popup that compares a job ability at its current level with the same
 * ability one level higher, and shows the merit points the user holds beside the points the step
 * costs. SetUp does all the display work in one pass and ends by rebinding the OK and Cancel
 * listeners. The buttons only forward to the public mCallbackOK and mCallbackCancel delegates. The
 * scene assigns those delegates after SetUp and sets them to null to mute the buttons.
 */
using System;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アビリティ（獲得・レベルアップ）確認ポップ
    /// </summary>
    public class CpAbilityDetailConfirm : CpApplicationPopupUIBase
    {
        /// <summary>
        /// 強化後 名前
        /// </summary>
        [SerializeField]
        Text after_name_var;
        /// <summary>
        /// 強化後 LV
        /// </summary>
        [SerializeField]
        Text after_lv_var;
        /// <summary>
        /// 強化後 消費TP
        /// </summary>
        [SerializeField]
        Text after_tp_var;
        /// <summary>
        /// 強化後 詠唱時間
        /// </summary>
        [SerializeField]
        Text after_time_var;
        /// <summary>
        /// 強化後 説明
        /// </summary>
        [SerializeField]
        Text after_detail_var;
        /// <summary>
        /// 強化後 属性アイコン
        /// </summary>
        [SerializeField]
        Image after_attr_var;
        /// <summary>
        /// 強化後 アイコン
        /// </summary>
        [SerializeField]
        CpItemIcon after_icon_var;

        /// <summary>
        /// 強化前 名前
        /// </summary>
        [SerializeField]
        Text before_name_var;
        /// <summary>
        /// 強化前 LV
        /// </summary>
        [SerializeField]
        Text before_lv_var;
        /// <summary>
        /// 強化前 消費TP
        /// </summary>
        [SerializeField]
        Text before_tp_var;
        /// <summary>
        /// 強化前 詠唱時間
        /// </summary>
        [SerializeField]
        Text before_time_var;
        /// <summary>
        /// 強化前 説明
        /// </summary>
        [SerializeField]
        Text before_detail_var;
        /// <summary>
        /// 強化前 属性アイコン
        /// </summary>
        [SerializeField]
        Image before_attr_var;
        /// <summary>
        /// 強化前 アイコン
        /// </summary>
        [SerializeField]
        CpItemIcon before_icon_var;

        /// <summary>
        /// 必要なメリポ
        /// </summary>
        [SerializeField]
        Text need_meripo_var;
        /// <summary>
        /// メリポ所持数
        /// </summary>
        [SerializeField]
        Text has_meripo_var;

        /// <summary>
        /// OKボタン
        /// </summary>
        [SerializeField]
        Button btn_ok_var;
        /// <summary>
        /// キャンセルボタン
        /// </summary>
        [SerializeField]
        Button btn_cancel_var;

        /// <summary>
        /// OKボタンコールバック
        /// </summary>
        public System.Action mCallbackOK;
        /// <summary>
        /// Cancelボタンコールバック
        /// </summary>
        public System.Action mCallbackCancel;

        /// <summary>
        /// 表示更新
        /// </summary>
        /// <param name="user_info">ユーザー情報</param>
        /// <param name="job_ability_info">職業アビリティ情報</param>
        public void SetUp(CpUserInfo user_info, JobAbilityInfo job_ability_info)
        {
            // ポップ情報
            var _before = job_ability_info;
            // The before column is the passed object itself, while the after column is a new
            // JobAbilityInfo for the same id at Level + 1. For example, an ability at level 3
            // fills the before fields from level 3 and the after fields with the level-4 cast
            // time, TP and description.
            var _after = job_ability_info != null ? new JobAbilityInfo(job_ability_info.JobAbilityId, _before.Level + 1) : null;

            // アビリティ情報
            if (job_ability_info != null && job_ability_info.AbilityData != null)
            {
                // 強化後
                after_name_var.text = job_ability_info.AbilityData.Name;
                after_lv_var.text = _after.Level.ToString();
                if (_after != null)
                {
                    after_time_var.text = _after.Status.CastTime.ToString();
                    after_tp_var.text = _after.Status.UseTp.ToString();
                    after_detail_var.text = _after.Description;
                }
                else
                {
                    after_detail_var.text = after_tp_var.text = after_time_var.text = string.Empty;
                }

                // 強化前
                before_name_var.text = job_ability_info.AbilityData.Name;
                before_lv_var.text = _before.Level.ToString();
                if (_before != null)
                {
                    before_time_var.text = _before.Status.CastTime.ToString();
                    before_tp_var.text = _before.Status.UseTp.ToString();
                    before_detail_var.text = _before.Description;
                }
                else
                {
                    before_detail_var.text = before_tp_var.text = before_time_var.text = string.Empty;
                }

                // Both columns share one thumbnail because only the level differs between them.
                string _icon_path_ = job_ability_info.AbilityData.ThumbPath;
                after_icon_var.SetItemImage(job_ability_info.AbilityData.AssetCategory, _icon_path_);
                before_icon_var.SetItemImage(job_ability_info.AbilityData.AssetCategory, _icon_path_);

                int attribute_id = (int)job_ability_info.AbilityData.Element;
                // Element values outside 0 to 7 fall back to 1, so the sprite name is always one
                // of attribute0 to attribute7. For example, Element 3 gives "attribute3" and
                // Element 9 gives "attribute1".
                int attr = (attribute_id >= 0 && attribute_id <= 7) ?           // 入力された値が0～7の範囲にあるかチェック
                                    attribute_id :                               // 最初の判定で範囲以内だったら
                                    1;                                           // 最初の判定で範囲OUTだったら

                // The thumbnail path variable is reused for the sprite name, since the icons above
                // have already been set from it.
                _icon_path_ = "attribute" + attr;
                after_attr_var.sprite = this.GetSpriteManager().GetSprite(_icon_path_);
                before_attr_var.sprite = this.GetSpriteManager().GetSprite(_icon_path_);
            }
            else
            {
                // With no ability data, only the two name fields get the notice text. The other
                // fields keep whatever an earlier SetUp wrote into them.
                after_name_var.text = "該当のアビリティが有りません";
                before_name_var.text = "該当のアビリティが有りません";
            }

            // The held merit points are shown whether or not ability data was found.
            has_meripo_var.text = user_info.UserMeritPoint.Value.ToString();

            // 消費メリポ取得
            if (job_ability_info != null)
            {
                // The cost row is looked up by the job ability's consume group and its current
                // (before) level, not by the level reached after the step.
                var _table = MeripoConsumeTablePeer.GetMeripoConsumeDataByGroupStage(job_ability_info.JobAbilityData.MeripoConsumeGroup, _before.Level);
                need_meripo_var.text = _table.MeripoNumber.ToString();
            }

            // SetUp runs every time the popup is reused, so the old listeners are removed first.
            // Without the removal, each call would add another listener and one tap would fire the
            // callback several times.
            ClearEvent();
            AddEvent();
        }
        /// <summary>
        /// イベント削除
        /// </summary>
        private void ClearEvent()
        {
            btn_ok_var.onClick.RemoveAllListeners();
            btn_cancel_var.onClick.RemoveAllListeners();
        }
        /// <summary>
        /// イベント追加
        /// </summary>
        private void AddEvent()
        {
            btn_ok_var.onClick.AddListener(OnTapOk);
            btn_cancel_var.onClick.AddListener(OnTapCancel);
        }
        /// <summary>
        /// ok押下
        /// </summary>
        private void OnTapOk()
        {
            // The scene nulls these delegates when OK is tapped and when the popup is cancelled. A
            // tap in that window is therefore ignored.
            if (mCallbackOK != null)
            {
                mCallbackOK();
            }
        }
        /// <summary>
        /// cancel押下
        /// </summary>
        private void OnTapCancel()
        {
            if (mCallbackCancel != null)
            {
                mCallbackCancel();
            }
        }
    }
}
