/*
 * Drives an equipment selection list for ability composition. SetUp fills the owned and maximum
 * counts, picks which gray-out rule the table controller applies, hands it the list, and binds the
 * cell and button handlers. Cell taps and the OK button report outward through ChoicedEvent, and
 * the owner calls Select to record a choice, which also toggles the OK button and redraws the
 * table. The sort, help and view-switch buttons only raise events; ChangeViewType cycles three
 * view modes. Thumbnails load when a cell reports it is shown and are cancelled when it hides or
 * the object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELLEVIK.Chopin.Unity5;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アビリティ合成システムでの、素材・対象選択画面用のベースクラス
    /// </summary> 
    public class CpAbilityCompositionSelectBase : CpApplicationAnimatorUIBase
    {
        /// <summary>
        /// 現在の装備品所持数
        /// </summary>
        [Tooltip("現在の装備品所持数"), SerializeField]
        private Text txt_current_amount_var;
        /// <summary>
        /// 最大所持数
        /// </summary>
        [Tooltip("最大所持数"), SerializeField]
        private Text txt_max_amount_var;
        /// <summary>
        /// ソートボタン
        /// </summary>
        [Tooltip("ソートボタン"), SerializeField]
        private Button btn_sort_var;
        /// <summary>
        /// テーブルビューオブジェクト
        /// </summary>
        [Tooltip("テーブルビューオブジェクト"), SerializeField]
        private GameObject table_view;
        /// <summary>
        /// OKボタン
        /// </summary>
        [Tooltip("OKボタン"), SerializeField]
        private Button ok_button_var;
        /// <summary>
        /// HELPボタン
        /// </summary>
        [SerializeField]
        private Button help_button_var;
        /// <summary>
        /// ビュータイプ選択
        /// </summary>
        [Tooltip("ビュータイプ選択"), SerializeField]
        private Button btn_view_switch_var;
        /// <summary>
        /// ビュータイプラベル
        /// </summary>
        [Tooltip("ビュータイプラベル"), SerializeField]
        private Text btn_view_switch_txt1_var;
        /// <summary>
        /// 装備一覧
        /// </summary>
        List<CpEquipmentStatusInfo> equip_list_ = null;
        /// <summary>
        /// テーブルビューコントローラー
        /// </summary>
        CpSelectEquipTableViewController table_controller = null;
        /// <summary>
        /// 現在の選択情報
        /// </summary>
        CpEquipmentStatusInfo current_selected_ = null;
        /// <summary>
        /// 一覧クリック時のイベントアクション
        /// </summary>
        public event Action<CpEquipmentStatusInfo> ChoicedEvent;
        /// <summary>
        /// 長押しイベント
        /// </summary>
        public event Action<CpEquipmentStatusInfo> OnLongTapEvent;
        /// <summary>
        /// ソートボタンイベント
        /// </summary>
        public event Action SortBtnEvent;
        /// <summary>
        /// ヘルプボタンイベント
        /// </summary>
        public event Action HelpBtnEvent;
        /// <summary>
        /// ビュータイプ切り替えイベント
        /// </summary>
        public event Action OnTapChangeViewModeEvent;
        /// <summary>
        /// 現在のビュータイプのインデックス
        /// </summary>
        int current_view_type_index_ = 0;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="equip_list">装備一覧</param>
        public void SetUp(List<CpEquipmentStatusInfo> equip_list,int current_equip_cnt,int max_equip_cnt, CpAbilityCompositionSceneFsm.SortType _type)
        {

            // OK is disabled only when nothing is selected yet. A selection kept from an earlier
            // SetUp call leaves the button in the state Select last gave it.
            if (current_selected_ == null)
            {
                // 決定ボタンの初期化
                ok_button_var.interactable = false;
            }

            // 現在の装備品アイテムカウント
            txt_current_amount_var.text = current_equip_cnt.ToString();
            // Both counts are written as plain numbers, with no check that the current count is at
            // most the maximum.
            txt_max_amount_var.text = max_equip_cnt.ToString();

            // The caller's list is kept by reference and passed to SetRecord below.
            equip_list_ = equip_list;
            // テーブルビューの生成と初期化
            if (table_controller == null)
            {
                // The controller is looked up once and cached, so later SetUp calls reuse it.
                // table_view must carry a CpSelectEquipTableViewController, or the lines below
                // throw a NullReferenceException.
                table_controller = table_view.GetComponent<CpSelectEquipTableViewController>();
            }

            // 選択タイプでの重複アイテムをグレーにやるやらないを変更する
            if (_type == CpAbilityCompositionSceneFsm.SortType.BASE)
            {
                // BASE grays out entries the controller marks as not composable. MATERIAL grays
                // out duplicate material entries. Any other sort type leaves both flags as an
                // earlier call set them.
                table_controller.CanNotCompositeGrayOut = true;
                table_controller.DisableAcMaterialGrayOut = false;
            }
            else if (_type == CpAbilityCompositionSceneFsm.SortType.MATERIAL)
            {
                table_controller.DisableAcMaterialGrayOut = true;
                table_controller.CanNotCompositeGrayOut = false;
            }

            //初期表示位置変更
            table_controller.TableView.ContentsSizeBias = 80f;

            // データの初期設定、更新
            table_controller.SetRecord(equip_list_, 0);

            // タップイベントの登録、タップ時に呼びされる関数の設定
            table_controller.OnTapCell -= OnTapCell;
            // Removing each handler before adding it lets SetUp run any number of times while
            // keeping one subscription per handler, so one tap raises ChoicedEvent once rather
            // than once per SetUp call.
            table_controller.OnTapCell += OnTapCell;
            // 長押し
            table_controller.OnLongTapCell -= HandleOnLongTapCell;
            table_controller.OnLongTapCell += HandleOnLongTapCell;
            // 画像の変更
            table_controller.OnChangeSprite -= ChangeThumbnail;
            table_controller.OnChangeSprite += ChangeThumbnail;
            // 画像の解放
            table_controller.OnHideSprite -= HideThumbnail;
            table_controller.OnHideSprite += HideThumbnail;


            // OK and help drop every listener, including any set in the Inspector. Sort and
            // view-switch remove only this class's handler, so other listeners on those buttons
            // stay.
            ok_button_var.onClick.RemoveAllListeners();
            ok_button_var.onClick.AddListener(OnClickOk);
            btn_view_switch_var.onClick.RemoveListener(OnClickViewTypeChange);
            btn_view_switch_var.onClick.AddListener(OnClickViewTypeChange);


            // ボタンイベント
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_sort_var.onClick.AddListener(OnClickSort);
            help_button_var.onClick.RemoveAllListeners();
            help_button_var.onClick.AddListener(OnTapHelp);
            // The label follows the kept index, so a repeated SetUp shows the mode last chosen
            // through ChangeViewType.
            ChangeViewTypeLabel(current_view_type_index_);
        }
        /// <summary>
        /// ビュータイプ変更イベント
        /// </summary>
        void OnClickViewTypeChange()
        {
            // Raising the event does not change the mode. The index changes only when someone
            // calls ChangeViewType.
            if (OnTapChangeViewModeEvent != null)
            {
                OnTapChangeViewModeEvent();
            }
        }

        /// <summary>
        /// ビュータイプ変更
        /// </summary>
        public void ChangeViewType()
        {
            // Cycles 0 → 1 → 2 → 0. Any other value also falls to the else branch and resets to 0,
            // so the index stays within 0–2.
            if (current_view_type_index_ == 0)
            {
                current_view_type_index_ = 1;
            }
            else if (current_view_type_index_ == 1)
            {
                current_view_type_index_ = 2;
            }
            else
            {
                current_view_type_index_ = 0;
            }
            // The controller is updated before the label so both show the same index. This throws
            // if SetUp has not yet cached table_controller.
            table_controller.SetViewTypeIndex(current_view_type_index_);
            ChangeViewTypeLabel(current_view_type_index_);
        }
        /// <summary>
        /// ビュータイプのラベル変更
        /// </summary>
        void ChangeViewTypeLabel(int index)
        {
            // Index 0 shows the ability label and 1 the status label. Any other value shows the
            // attribute label, matching the fallback in ChangeViewType.
            if (index == 0)
            {
                btn_view_switch_txt1_var.text = "アビリティ";

            }
            else if (index == 1)
            {
                btn_view_switch_txt1_var.text = "ステータス";
            }
            else
            {
                btn_view_switch_txt1_var.text = "属性";
            }
        }

        // =================================================================================
        #region Callback
        // ================================================================================

        /// <summary>
        /// OKボタンタップ時
        /// </summary>
        void OnClickOk()
        {
            // 決定デリゲートを呼ぶ
            if (ChoicedEvent != null)
            {
                // current_selected_ can be null if Select was never called, although OK is
                // non-interactable in that state.
                ChoicedEvent(current_selected_);
            }
        }

        /// <summary>
        /// ヘルプボタン
        /// </summary>
        void OnTapHelp()
        {
            if (HelpBtnEvent != null)
            {
                HelpBtnEvent();
            }
        }

        /// <summary>
        /// サムネイルが見えなくなった時
        /// </summary>
        /// <param name="obj"></param>
        void HideThumbnail(CpSelectEquipColumn obj)
        {
            // Cells with no pending load info are skipped. Otherwise the load for that cell's url
            // is cancelled.
            if (obj != null && obj.LoadSpriteInfo != null)
            {
                this.CancelLoadSprite(obj.LoadSpriteInfo.url);
            }
        }

        /// <summary>
        /// サムネイルが見えるようになった時
        /// </summary>
        /// <param name="obj"></param>
        void ChangeThumbnail(CpSelectEquipColumn obj)
        {
            string urlpath = obj.EquipStatus.ThumbnailPath;
            // The image is hidden while loading so the cell does not keep showing a previous
            // sprite until the new one arrives.
            obj.ItemICon.ItemImageActive(false);

            LoadSprite(urlpath, (sp) =>
            {
                // The callback may run after a delay, so the cell is checked again before it is
                // used.
                if (obj != null)
                {
                    obj.ItemICon.ItemImageActive(true);
                    // Only the first sprite in the result is used. A null or empty result still
                    // shows the image but with no sprite set.
                    if (sp != null && sp.Length > 0)
                    {
                        obj.ItemICon.SetItemImage(sp[0]);
                    }
                    else
                    {
                        obj.ItemICon.SetItemImage(null);
                    }
                }
            });
        }

        /// <summary>
        /// 長押し時
        /// </summary>
        /// <param name="obj"></param>
        void HandleOnLongTapCell(CpSelectEquipColumn obj)
        {
            if (OnLongTapEvent != null)
            {
                // Subscribers receive the cell's equipment data, not the cell.
                OnLongTapEvent(obj.EquipStatus);
            }
        }

        /// <summary>
        /// ソートボタンクリック
        /// </summary>
        void OnClickSort()
        {
            if (SortBtnEvent != null)
            {
                SortBtnEvent();
            }
        }

        /// <summary>
        /// タップ時
        /// </summary>
        /// <param name="info"></param>
        void OnTapCell(CpSelectEquipColumn info)
        {
            if (ChoicedEvent != null)
            {
                // With DisableAcMaterialGrayOut on (MATERIAL mode in SetUp), a grayed cell ignores
                // taps. With it off, every tap is forwarded, gray or not. A tap never changes the
                // selection here; it only raises ChoicedEvent.
                if (table_controller.DisableAcMaterialGrayOut)
                {
                    // DisableAcMaterialGrayOutが有効の時は重複可能２体目を管理するので、重複していた場合はアイテムをタップできないように

                    // GRAY機能が有効且つGRAY状態のときはタップできない
                    if (!info.IsGray)
                    {
                        // 決定デリゲートを呼ぶ
                        ChoicedEvent(info.EquipStatus);
                    }
                }
                else
                {
                    // 決定デリゲートを呼ぶ
                    ChoicedEvent(info.EquipStatus);
                }
                
            }
        }

        #endregion
        /// <summary>
        /// 再レイアウト
        /// </summary>
        public void ReLayout()
        {
            // Forwards to the controller, so it needs SetUp to have run first; before that,
            // table_controller is null.
            table_controller.ReLayout();
        }
        /// <summary>
        /// 引数が現在の選択品かを返す
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool CurrentSelected(CpEquipmentStatusInfo target)
        {
            // Compares with ==, so a null target returns true while nothing is selected.
            if (target == current_selected_)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 選択を変更する
        /// </summary>
        /// <param name="target"></param>
        public void Select(CpEquipmentStatusInfo target)
        {
            // The field and the controller's SingleSelectedInfo get the same value, then ReLayout
            // redraws the highlight. Passing null clears the selection and disables OK.
            current_selected_ = target;
            table_controller.SingleSelectedInfo = target;
            table_controller.ReLayout();
            if (current_selected_ == null)
            {
                // 決定ボタンを無効化
                ok_button_var.interactable = false;
            }
            else
            {
                // 決定ボタンを有効化
                ok_button_var.interactable = true;
            }
        }
        /// <summary>
        /// Pending thumbnail loads are cancelled first so no load callback reaches a cell after
        /// teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            //すべてセットされたサムネイルを一括で解放する
            this.CancelLoadSpriteAll();

            // A null controller means SetUp never ran, so there are no cell handlers to remove.
            if (table_controller != null)
            {
                // タップイベントの解除
                table_controller.OnTapCell -= OnTapCell;
                // 長押し
                table_controller.OnLongTapCell -= HandleOnLongTapCell;
                // 画像の変更
                table_controller.OnChangeSprite -= ChangeThumbnail;
                // 画像の解放
                table_controller.OnHideSprite -= HideThumbnail;
            }

            // Listener removal mirrors SetUp: every listener for help and OK, only this class's
            // handlers for sort and view-switch.
            help_button_var.onClick.RemoveAllListeners();
            ok_button_var.onClick.RemoveAllListeners();
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_view_switch_var.onClick.RemoveListener(OnClickViewTypeChange);
            // The base cleanup runs last, after this class has detached its own handlers.
            base.OnDestroy();
        }
    }
}
