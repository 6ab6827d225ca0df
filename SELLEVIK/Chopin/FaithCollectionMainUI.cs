/*
 * Builds the collection screen's page buttons and a fixed row of slot cells, and passes page and
 * slot clicks on to callbacks supplied by the caller. The first Setup, with is_first_Set true,
 * creates one page cell per kPageFaithCount entries and kPageFaithCount slot cells placed at the
 * given model positions. Later Setup calls only reselect a page. Selecting a page, from Setup or
 * from a page-button click, highlights one page cell and calls the page callback with the page
 * index and an animate flag. SetNowPageFaithInfo then fills the slot cells for that page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace SELLEVIK.Chopin {
    
    public class FaithCollectionMainUI : MonoBehaviour {
        
        // 1ページの信仰者数
        public readonly static int kPageFaithCount = 5;

        #region UI操作用

        /// <summary>
        /// 各UIコンポーネント
        /// </summary>
        class Components :
        ITransformToClassBinder {
            public Transform page_btn_cell;
            public Transform faith_info_ui_cell;
            public Transform page_content;
            public Transform faith_info_ui;

            public Text faith_col_max_count_text;
            public Text faith_col_now_count_text;
            public Text faith_col_percent_text;
        }
        Components components_ = new Components();

        #endregion
        
        /// <summary>
        /// 信仰者の情報
        /// </summary>
        List<FaithTable.FaithData> faith_list_;
        
        /// <summary>
        /// ページキャッシュ
        /// </summary>
        List<FaithCollectionPageCell> page_cell_list_;

        /// <summary>
        /// 情報キャッシュ
        /// </summary>
        List<FaithCollectionInfoCell> faith_info_cell_list_;

        /// <summary>
        /// モデルの配置位置
        /// </summary>
        List<Vector2> faith_model_slot_position_list_;
        
        // Pageセレクト時の処理
        System.Action<int,bool> OnPageSelectCallback;
        // 信仰者クリック時の処理
        System.Action<FaithInfo> OnFaithInfoClickCallback;
        // モデルクリック時の処理
        System.Action<int> OnFaithModelClickCallback;

        /// <summary>
        /// 起動時の処理
        /// </summary>
        public void Awake() {
            components_ = new Components();
            components_.Bind(transform);

            page_cell_list_ = new List<FaithCollectionPageCell>();
            faith_info_cell_list_ = new List<FaithCollectionInfoCell>();
            faith_model_slot_position_list_ = new List<Vector2>();

        }

        /// <summary>
        /// init_page must index an existing page cell, and those exist only after a call with
        /// is_first_Set true. The page callback is invoked below without a null check, so it must
        /// be supplied.
        /// </summary>
        public void Setup(List<FaithTable.FaithData> faith_list, List<Vector2> model_pos_list, int init_page, System.Action<int, bool> page_select_callback, System.Action<FaithInfo> faith_info_click_callback, System.Action<int> faith_model_click_callback, bool is_first_Set) {

            faith_list_ = faith_list;
            OnPageSelectCallback = page_select_callback;
            OnFaithInfoClickCallback = faith_info_click_callback;
            OnFaithModelClickCallback = faith_model_click_callback;

            // 位置はキャラクターの配置情報を直接貰うように。
            faith_model_slot_position_list_ = model_pos_list;


            // Cellの作成(1回のみ作成)
            if (is_first_Set) {
                // ページ数を初期化時に作成
                int page_count = faith_list_.Count / kPageFaithCount;
                // Rounds the page count up: 12 entries give 12 / 5 = 2 full pages plus a remainder
                // of 2, so 3 pages.
                if (faith_list.Count % kPageFaithCount > 0) {
                    page_count++;
                }

                // とりあえず信仰者数分は作っとくか
                MakePageCell(page_count);
                // Slot cells are positioned from faith_model_slot_position_list_, so
                // model_pos_list has to be assigned above before this runs.
                MakeInfoCell();
            }

            // ページを表示して、初期ページを選択する
            foreach (var item in page_cell_list_) {
                item.SetSelect(false);
            }
            page_cell_list_[init_page].SetSelect(true);
            // false tells the callback not to animate the initial page; page-button clicks pass
            // true.
            OnPageSelectCallback(init_page, false);// UI表示はアニメーションを行わない
        }

        /// <summary>
        /// 現在のスロット情報を設定します。
        /// </summary>
        /// <param name="info_list"></param>
        public void SetNowPageFaithInfo(List<FaithInfo> info_list) {
            // Cellに情報を設定する
            for (int i = 0; i < faith_info_cell_list_.Count; i++) {
                // Every cell is hidden first, so on a short last page the slots beyond
                // info_list.Count stay hidden.
                faith_info_cell_list_[i].SetActive(false);
            }

            for (int i = 0; i < info_list.Count; i++) {
                // The slot id given to the cell is its index within the page (0 to 4), the same
                // index used for its model position, not the entry's global number.
                faith_info_cell_list_[i].Setup(i, info_list[i], OnFaithInfoClickCallback, OnFaithModelClickCallback);
                faith_info_cell_list_[i].SetActive(true);
            }
        }

        /// <summary>
        /// 取得信仰者数UIを設定します。
        /// </summary>
        public void SetFaithCountUI(int have_count, int total_count) {
            components_.faith_col_now_count_text.text = have_count.ToString();
            components_.faith_col_max_count_text.text = total_count.ToString();
            // The percentage is truncated by the int cast: 7 of 12 gives 58.33, shown as 58.
            components_.faith_col_percent_text.text = ((int)((float)have_count / (float)total_count * 100f)).ToString();
        }



        /// <summary>
        /// ページ選択用のボタンを作成します。
        /// </summary>
        /// <param name="page_count"></param>
        void MakePageCell(int page_count) {

            if (components_.page_btn_cell == null) return;
            // The template stays inactive and only serves as the source for clones.
            components_.page_btn_cell.gameObject.SetActive(false);

            for (int i = 0; i < page_count; i++) {
                var new_cell = GameObject.Instantiate(components_.page_btn_cell.gameObject);
                new_cell.transform.SetParent(components_.page_content, false);
                new_cell.transform.localPosition = Vector3.zero;
                new_cell.transform.localScale = Vector3.one;
                new_cell.SetActive(true);

                // 各ページで表示する数を取得
                int faithe_count = faith_list_.Count - (i * kPageFaithCount);
                if (faithe_count > kPageFaithCount) {
                    faithe_count = kPageFaithCount;
                }

                var cell = new_cell.GetComponent<FaithCollectionPageCell>();
                // The start number is 1-based for display: page index 2 starts at 11.
                cell.Setup(i, (i * kPageFaithCount) + 1, faithe_count, OnPageCellClick);
                page_cell_list_.Add(cell);
            }
        }

        /// <summary>
        /// 情報表示用のボタンなどの作成
        /// </summary>
        void MakeInfoCell() {
            if (components_.faith_info_ui_cell == null) return;
            components_.faith_info_ui_cell.gameObject.SetActive(false);

            // ぽちぽちと作ります
            for (int i = 0; i < kPageFaithCount; i++) {
                var new_cell = GameObject.Instantiate(components_.faith_info_ui_cell.gameObject);
                new_cell.transform.SetParent(components_.faith_info_ui, false);
                new_cell.transform.localScale = Vector3.one;
                // Clone i is anchored at the i-th entry of model_pos_list, so slot i lines up with
                // model slot i.
                new_cell.GetComponent<RectTransform>().anchoredPosition = faith_model_slot_position_list_[i];
                new_cell.SetActive(true);

                // セルを保存
                var cell = new_cell.GetComponent<FaithCollectionInfoCell>();
                faith_info_cell_list_.Add(cell);

            }

        }

        /// <summary>
        /// ページセル選択時の処理
        /// </summary>
        /// <param name="page"></param>
        void OnPageCellClick(int page) {

            // With no page callback set, a click does nothing, not even changing the highlight.
            if (OnPageSelectCallback != null) {

                // どれか一つだけ選択するために、一度全部のセレクトを外します
                foreach (var item in page_cell_list_) {
                    item.SetSelect(false);
                }
                page_cell_list_[page].SetSelect(true);

                OnPageSelectCallback(page, true);
            }
        }



    }

}
