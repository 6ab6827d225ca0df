/*
 * Shows one gacha history record as a table row and turns touch input into tap or long-tap events.
 * The controller assigns Info and CellIndex, and Layout then writes the record into the four
 * labels. OnDown starts a 0.5 second timer. If OnClick arrives first, the timer is cancelled and
 * OnTapCell fires. Otherwise OnLongTap fires OnLongTapCell and the later click is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// テープル個別設定.
    /// </summary>
    public class CpGachaHistoryListTableViewCell : CpTableViewCell
    {
        [SerializeField]
        private Text time_text = null;      // ガチャ抽選時間

        [SerializeField]
        private Text gacha_name = null;     // ガチャ名

        [SerializeField]
        private Text rarity = null;         // レアリティ

        [SerializeField]
        private Text equipment_name = null; // 装備名

        private CpGachaHistoryListInfo info = null;
        public CpGachaHistoryListInfo Info
        {
            set { info = value; }
            get { return info; }
        }

        public event Action<CpGachaHistoryListInfo> OnTapCell;
        public event Action<CpGachaHistoryListInfo> OnLongTapCell;

        private int cell_index_;
        public int CellIndex
        {
            set { cell_index_ = value; }
            get { return cell_index_; }
        }


        /// <summary>
        /// Returns the cell component already on the object and adds one only when it is missing,
        /// so a prefab that already carries it does not get a second copy.
        /// </summary>
        public static CpGachaHistoryListTableViewCell AddComponentTo(GameObject target)
        {
            CpGachaHistoryListTableViewCell instance = target.GetComponent<CpGachaHistoryListTableViewCell>();
            if (instance == null)
            {
                instance = target.AddComponent<CpGachaHistoryListTableViewCell>();
            }

            return instance;
        }

        /// <summary>
        /// Layout.
        /// </summary>
        public override void Layout()
        {
            // info.time is read as seconds since the Unix epoch in UTC and shown in the device's
            // local time zone. For example, 90061 gives 1970-01-02 01:01:01 UTC before conversion.
            System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            System.DateTime dt_local = dt.AddSeconds(info.time).ToLocalTime();
            time_text.text = dt_local.ToString("yyyy年M月d日 HH:mm:ss");

            gacha_name  .text = info.GachaName;
            rarity      .text = info.assetRarity;
            equipment_name.text = info.assetName;
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        void OnDestroy()
        {
        }

        /// <summary>
        /// 長押し時間.
        /// </summary>
        const float kLongTapJudgeTime = 0.5f;

        private bool is_long_tap_ = false;

        /// <summary>
        /// ボタン押下.
        /// </summary>
        public void OnDown()
        {
            is_long_tap_ = false;
            // OnLongTap is scheduled by its method name as a string, so renaming that method stops
            // long taps without a compile error.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        /// <summary>
        /// Raises the click event.
        /// </summary>
        public void OnClick()
        {
            // is_long_tap_ stays true until the next OnDown, so a release after the 0.5 second
            // mark raises no tap.
            if (!is_long_tap_)
            {
                // CancelInvoke with no arguments drops every pending Invoke on this component,
                // including the scheduled OnLongTap.
                CancelInvoke();

                if (OnTapCell != null)
                    OnTapCell(info);
            }
        }

        /// <summary>
        /// Raises the long tap event.
        /// </summary>
        public void OnLongTap()
        {
            is_long_tap_ = true;

            if (OnLongTapCell != null)
                OnLongTapCell(info);
        }
    }
}
