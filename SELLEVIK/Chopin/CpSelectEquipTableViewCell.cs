/*
 * Hosts a row of equipment columns in the table. The controller fills EquipmentStatusInfoList and
 * the flag fields, then Layout gives the Nth status to the Nth column and hides columns that have
 * none. Taps arrive through the OnClickIndex methods and are filtered by a 0.5-second timer that
 * OnDown starts; long presses come from each column's own handler through OnLongTapCell.
 * SetSelectedIndex refreshes the frames, numbers and grayout of every column, and Hide and Layout
 * raise the sprite events for the owner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    // 武器テーブル
    public class CpSelectEquipTableViewCell : CpTableViewCell
    {
        /// <summary>
        /// Must be assigned in the inspector; SetUp, Layout and the click handlers index into it
        /// without checks.
        /// </summary>
        [SerializeField]
        private CpSelectEquipColumn[] cells;

        public bool isSelectable = false;    // 素材かどうかフラグ

        public List<CpEquipmentStatusInfo> EquipmentStatusInfoList { get; set; }

        public bool FavoriteGrayOut = false;                // お気に入りグレーフラグ
        public bool CanNotLimitbreakGrayOut = false;        // 限界突破不可能フラグ

        /// <summary>アイコン</summary>
        public CpItemIcon ItemIcon { get { return cells[CellIndex].ItemICon; } }
        /// <summary>セル位置</summary>
        public int CellIndex { get; set; }


        /// <summary>長押し判定時間</summary>
        private const float kLongTapJudgeTime = 0.5f;

        /// <summary>長いボタン処理のフラグ</summary>
        private bool is_long_tap_ = false;

        /// <summary>初期化が終了しているか</summary>
        public bool IsInitialized = false;

        public System.Action<CpSelectEquipColumn> OnTapCell;
        public System.Action<CpSelectEquipColumn> OnLongTapCell;
        public System.Action<CpSelectEquipColumn> OnChangeSprite;
        public System.Action<CpSelectEquipColumn> OnHideSprite;

        /// <summary>
        /// 武器テーブルセルを指定GameObjectに追加する
        /// </summary>
        /// <param name="target">武器テーブルセルを追加するゲームオブジェクト</param>
        public static CpSelectEquipTableViewCell AddComponentTo(GameObject target)
        {
            // Reuses an existing component, so a cached object rented again does not get a second
            // copy. SetUp still runs every time.
            CpSelectEquipTableViewCell ret = target.GetComponent<CpSelectEquipTableViewCell>();
            if (ret == null)
            {
                ret = target.AddComponent<CpSelectEquipTableViewCell>();
            }
            ret.SetUp();
            return ret;
        }

        public void SetUp()
        {
            for (int i = 0; i < cells.Length; ++i)
            {
                // Assignment rather than += means repeated SetUp calls leave one long-tap callback
                // per column.
                cells[i].LongTapCallback = OnLongTapCellCallback;
                // Icons are created only when missing, because the ItemIcon setter destroys any
                // icon it replaces.
                if (cells[i].ItemIcon == null)
                {
                    cells[i].ItemIcon = CpItemIcon.Duplicate();
                }
            }
        }

        public override void Layout()
        {
            for (int i = 0; i < cells.Length; ++i)
            {
                // Example: with three columns and a one-item list, column 0 is set up and shown,
                // and columns 1 and 2 are hidden.
                if (EquipmentStatusInfoList.Count > i)
                {
                    cells[i].SetUp(EquipmentStatusInfoList[i], isSelectable, FavoriteGrayOut, CanNotLimitbreakGrayOut);
                    // Hide is raised before change, so listeners see the old sprite released
                    // before the new one is requested for the same column.
                    OnHideSprite?.Invoke(cells[i]);
                    OnChangeSprite?.Invoke(cells[i]);
                    cells[i].gameObject.SetActive(true);
                }
                else
                {
                    cells[i].gameObject.SetActive(false);
                }

            }
        }

        public void Hide()
        {
            for (int i = 0; i < cells.Length; ++i)
            {
                // Raises OnHideSprite for every column, including columns that are currently
                // hidden.
                OnHideSprite?.Invoke(cells[i]);
            }
        }

        /// <summary>
        /// 選択順番を表示 UI_manage使用
        /// </summary>
        public void SetSelectedIndex(CpEquipmentStatusInfo single_selected, bool is_max = false)
        {

            for (int i = 0; i < cells.Length; ++i)
            {
                // Grayout is cleared first, and CheckAndGrayOut at the end re-applies the favorite
                // and limit-break rules.
                cells[i].GrayoutColumn(false);

                if (cells[i].EquipStatus != null)
                {
                    if (single_selected != null)
                    {
                        // In single-select mode only the column holding that exact status object
                        // (a reference comparison) gets the frame, and its number is left
                        // untouched.
                        cells[i].Selected(cells[i].EquipStatus == single_selected);
                    }
                    else
                    {
                        // Without a single selection the frame is reset, then SetSelectedIndex
                        // restores it and the number from the status's own SelectedIndex.
                        cells[i].Selected(false);
                        cells[i].SetSelectedIndex(cells[i].EquipStatus.SelectedIndex);
                    }
                }
                else
                {
                    // ここの処理は変えちゃいけない・・・
                    cells[i].SetSelectedIndex(-1);
                    cells[i].Selected(false);
                }

                if (is_max)
                {
                    if (cells[i].EquipStatus == null || cells[i].EquipStatus.SelectedIndex < 0)
                    {
                        cells[i].GrayoutColumn(true);
                    }
                }

                // Runs last for every column, so the favorite and limit-break rules are applied on
                // each refresh.
                cells[i].CheckAndGrayOut();
            }
        }

        /// <summary> 0番目のボタンクリック</summary>
        public void OnClickIndex1()
        {
            // Each OnClickIndex checks the list length, so a tap on a column with no status is
            // ignored. The controller passes one status per row, so only OnClickIndex1 can pass.
            int i = 0;
            if (EquipmentStatusInfoList.Count > i)
            {
                OnClick(cells[i]);
            }
        }

        /// <summary> 1番目のボタンクリック</summary>
        public void OnClickIndex2()
        {
            int i = 1;
            if (EquipmentStatusInfoList.Count > i)
            {
                OnClick(cells[i]);
            }
        }

        /// <summary> 2番目のボタンクリック</summary>
        public void OnClickIndex3()
        {
            int i = 2;
            if (EquipmentStatusInfoList.Count > i)
            {
                OnClick(cells[i]);
            }
        }

        /// <summary> 3番目のボタンクリック</summary>
        public void OnClickIndex4()
        {
            int i = 3;
            if (EquipmentStatusInfoList.Count > i)
            {
                OnClick(cells[i]);
            }
        }
        /// <summary> 4番目のボタンクリック</summary>
        public void OnClickIndex5()
        {
            int i = 4;
            if (EquipmentStatusInfoList.Count > i)
            {
                OnClick(cells[i]);
            }
        }


        void OnLongTapCellCallback(CpSelectEquipColumn column)
        {
            // Forwards a column's long press outward without going through the tap timer.
            OnLongTapCell?.Invoke(column);
        }

        /// <summary>ボタンが押されたとき</summary>
        public void OnDown()
        {
            is_long_tap_ = false;
            // Invoke calls OnLongTap by name after kLongTapJudgeTime, so renaming that method
            // breaks the timer without a compile error.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        /// <summary>ボタンがクリックされた時</summary>
        public void OnClick(CpSelectEquipColumn inf)
        {
            // Example: a release at 0.3 s arrives before OnLongTap, cancels the pending call and
            // raises OnTapCell. A release at 0.7 s finds is_long_tap_ true and is dropped.
            if (!is_long_tap_)
            {
                CancelInvoke();
                OnTapCell?.Invoke(inf);
            }
        }

        /// <summary>クリック判定時間終了</summary>
        public void OnLongTap()
        {
            is_long_tap_ = true;
        }
    }
}
