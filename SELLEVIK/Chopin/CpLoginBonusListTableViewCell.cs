/*
 * Table cell for one login bonus row. Layout shows the entry's description and count, and the
 * press handlers tell a tap from a long press. OnDown schedules OnLongTap to run after 0.5
 * seconds. If OnClick arrives before that, it cancels the pending call and raises OnTapCell. If
 * the long press has already raised OnLongTapCell, OnClick does nothing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
    public class CpLoginBonusListTableViewCell : CpTableViewCell
    {
        public event Action<LoginBonusDetailInfo> OnTapCell;
        public event Action<LoginBonusDetailInfo> OnLongTapCell;

        /// <summary>
        /// 累積数表示用テキスト
        /// </summary>
        [SerializeField]
        private Text login_days_;
        /// <summary>
        /// ログインボーナス数表示用テキスト
        /// </summary>
        [SerializeField]
        private Text crystal_num_;

        /// <summary>
        /// How long a press must last, in seconds, before OnDown's delayed call reports a long
        /// press.
        /// </summary>
        private const float kLongTapJudgeTime = 0.5f;

        /// <summary>
        /// ログインボーナスデータ
        /// </summary>
        public LoginBonusDetailInfo LoginBonusDetailData { get; set; }
        /// <summary>
        /// ログインボーナスリスト内での順番
        /// </summary>
        public int CellIndex { get; set; }

        /// <summary>
        /// 表示切り替えメソッド
        /// </summary>
        public override void Layout()
        {
            // LoginBonusDetailData must be set before Layout runs; the controller assigns it in
            // CellForRowAtIndexPath.
            login_days_.text = LoginBonusDetailData.description;
            crystal_num_.text = LoginBonusDetailData.num.ToString();
        }

        /// <summary>
        /// 長押しのフィルタ
        /// </summary>
        private bool is_long_tap_ = false;

        /// <summary>
        /// ゲームオブジェクト破棄メソッド
        /// </summary>
        private void OnDestroy()
        {
        }

        /// <summary>
        /// UIが押され始めた時のイベント定義メソッド
        /// </summary>
        public void OnDown()
        {
            is_long_tap_ = false;
            // Invoke finds the method by its name string, so renaming OnLongTap would silently
            // stop long presses.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        /// <summary>
        /// UIが押された時のイベント定義メソッド
        /// </summary>
        public void OnClick()
        {
            if (is_long_tap_ == false)
            {
                // CancelInvoke with no argument cancels every pending Invoke on this component,
                // including the scheduled long press.
                CancelInvoke();

                if (OnTapCell != null)
                {
                    OnTapCell(LoginBonusDetailData);
                }
            }
        }

        /// <summary>
        /// UIが長押しされた時のイベント定義メソッド
        /// </summary>
        public void OnLongTap()
        {
            // Setting the flag makes the OnClick that follows this same press do nothing.
            is_long_tap_ = true;
            if (OnLongTapCell != null)
            {
                OnLongTapCell(LoginBonusDetailData);
            }
        }

        /// <summary>
        /// このクラスをコンポーネントに追加
        /// </summary>
        /// <param name="target">追加対象</param>
        /// <returns>対象に追加したこのクラスのコンポーネント</returns>
        public static CpLoginBonusListTableViewCell AddComponentTo(GameObject target)
        {
            // Reuses an existing component, so a prefab that already carries one does not get a
            // second.
            var component = target.GetComponent<CpLoginBonusListTableViewCell>();
            if (component == null)
            {
                component = target.AddComponent<CpLoginBonusListTableViewCell>();
            }
            return component;
        }
    }
}
