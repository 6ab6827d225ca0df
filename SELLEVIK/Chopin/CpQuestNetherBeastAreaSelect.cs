/*
 * Area-selection screen that lists areas as recycled cells and forwards cell taps and the help and
 * code-input buttons to public events. The caller runs SetUp with a list and then Open. SetUp
 * creates the table through a callback, so the table and the empty-list message appear only once
 * that callback has run. Awake hides the screen, Open shows it before the base open animation, and
 * CompleteOpenAnimation reveals the table. CompleteCloseAnimation hides the screen and clears the
 * cells, the list and the selection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Both cell callbacks index nether_beast_list_ by DataIndex, so the list must stay set while
    /// the table shows cells.
    /// </summary>
    public class CpQuestNetherBeastAreaSelect : CpApplicationAnimatorUIBase
    {
        /// <summary>
        /// 登場神獣が無い場合のエラーメッセージ
        /// </summary>
        private readonly string kNotFoundNetherBeastErrMsg = "現在召喚できる神獣がいません";

        /// <summary>
        /// リストタイトルテキスト
        /// </summary>
        [Tooltip("リストタイトル")]
        [SerializeField]
        private Text list_title_txt_;

        /// <summary>
        /// リスト表示テーブル
        /// </summary>
        [Tooltip("リスト表示テーブル")]
        [SerializeField]
        private GameObject table_attachpoint_;

        /// <summary>
        /// 召喚できる神獣がいないテキスト
        /// </summary>
        [Tooltip("召喚できる神獣がいないテキスト")]
        [SerializeField]
        private Text not_found_txt_;

        /// <summary>
        /// ヘルプボタン
        /// </summary>
        [Tooltip("ヘルプボタン")]
        [SerializeField]
        private Button help_btn_;

        /// <summary>
        /// 招待コード入力ボタン
        /// </summary>
        [Tooltip("招待コード入力ボタン")]
        [SerializeField]
        private Button code_input_btn_;

        /// <summary>
        /// 未開催神獣情報リスト
        /// </summary>
        private System.Collections.Generic.List<CpQuestNetherBeastInfo> nether_beast_list_;

        /// <summary>
        /// 未開催神獣情報
        /// </summary>
        private CpQuestNetherBeastInfo selected_nether_beast_;

        /// <summary>
        /// 未開催神獣エリアリスト
        /// </summary>
        private CpDynamicScrollRectRecycle nether_beast_table_;

        /// <summary>
        /// 未開催神獣選択ダイアログ選択時呼び出しイベントハンドラ
        /// </summary>
        public event System.Action<CpQuestNetherBeastInfo> OnSelectedNetherBeastCellEvent;

        /// <summary>
        /// ヘルプボタンタップイベントハンドラ
        /// </summary>
        public event System.Action OnClickHelpButtonEvent;

        /// <summary>
        /// 招待コード入力ボタンタップイベントハンドラ
        /// </summary>
        public event System.Action OnClickCodeInputButtonEvent;

        void Awake()
        {
            // Starts hidden, with the empty-list message off; Open is what makes the screen
            // visible.
            this.gameObject.SetActive(false);
            not_found_txt_.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            // The base teardown runs first; after it, button listeners are removed and every held
            // reference is dropped.
            base.OnDestroy();

            list_title_txt_ = null;
            table_attachpoint_ = null;
            not_found_txt_ = null;

            // Removes the listeners that SetUp added to this button.
            if (help_btn_ != null)
            {
                help_btn_.onClick.RemoveAllListeners();
            }
            help_btn_ = null;

            if (code_input_btn_ != null)
            {
                code_input_btn_.onClick.RemoveAllListeners();
            }
            code_input_btn_ = null;

            nether_beast_list_ = null;
            selected_nether_beast_ = null;

            nether_beast_table_ = null;
        }

        /// <summary>
        /// UIを画面に表示する
        /// </summary>
        /// <param name="callback">UI表示が完了した際に呼ばれるメソッド</param>
        public void Open(System.Action callback)
        {
            // Activated before the base open, since Awake leaves the object inactive.
            this.gameObject.SetActive(true);
            base.Open(callback);
        }

        /// <summary>
        /// オープンアニメーション終了時のコールバック
        /// </summary>
        public override void CompleteOpenAnimation()
        {
            //一覧の再描画を行う
            if (nether_beast_table_ != null)
            {
                // Shows the table that the creation callback hid because the screen was not yet
                // open. If the callback has not run yet, the callback reveals the table itself
                // later.
                nether_beast_table_.gameObject.SetActive(true);
            }

            base.CompleteOpenAnimation();
        }

        /// <summary>
        /// 終了アニメーション再生後に呼び出される
        /// アニメーション再生後の削除処理などはここに記述する
        /// </summary>
        public override void CompleteCloseAnimation()
        {
            // Hides the screen, then empties the table and drops the list, so no cell keeps data
            // from this run.
            this.gameObject.SetActive(false);

            if (nether_beast_table_ != null)
            {
                //セルを初期化
                nether_beast_table_.ClearCell();
            }

            //未開催神獣情報リストを初期化
            nether_beast_list_ = null;

            //選択された要素の情報を初期化
            selected_nether_beast_ = null;

            base.CompleteCloseAnimation();
        }

        /// <summary>
        /// エリア選択UIの要素を更新する
        /// </summary>
        /// <param name="info_list">未開催神獣情報リスト</param>
        public void SetUp(System.Collections.Generic.List<CpQuestNetherBeastInfo> info_list)
        {
            // The list is kept by reference and the table callbacks read it later, so changes to
            // the caller's list show up in the cells.
            nether_beast_list_ = info_list;

            //選択された要素の情報を初期化
            selected_nether_beast_ = null;

            //リストタイトルを更新
            list_title_txt_.text = TextTablePeer.GetText(23019);

            // The table is created through a callback, so nether_beast_table_ is null until it
            // runs; the callback shows it itself when the screen is already open.
            CpDynamicScrollRectRecycle.Create(table_attachpoint_, "UI/QuestEvent/QuestNetherBeastAreaCell", (list) =>
            {
                // From here on, CompleteOpenAnimation and CompleteCloseAnimation can reach the
                // table.
                nether_beast_table_ = list;
                // The callbacks are set before AddCell so that each new cell gets its click
                // handler and its data.
                nether_beast_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
                nether_beast_table_.SetCellShowCallback(OnShow_Cell);

                //セルを更新
                if (nether_beast_list_ == null || nether_beast_list_.Count <= 0)
                {
                    // A null or empty list shows the message, and no cells are added.
                    not_found_txt_.gameObject.SetActive(true);
                    not_found_txt_.text = kNotFoundNetherBeastErrMsg;
                }
                else
                {
                    not_found_txt_.gameObject.SetActive(false);
                    // Clearing first stops cells from an earlier SetUp from piling up with the new
                    // ones.
                    nether_beast_table_.ClearCell();
                    // Adds one cell per list entry; each cell's DataIndex indexes
                    // nether_beast_list_.
                    nether_beast_table_.AddCell(nether_beast_list_.Count);
                }

                // If the screen is not open yet, the table stays hidden until
                // CompleteOpenAnimation shows it.
                if (this.IsOpened == false)
                {
                    //エリア一覧を非表示
                    nether_beast_table_.gameObject.SetActive(false);
                }
            });

            //ヘルプボタンの呼出しメソッド設定
            help_btn_.onClick.RemoveAllListeners();
            //招待コード入力ボタンの呼出しメソッド設定
            code_input_btn_.onClick.RemoveAllListeners();

            //ヘルプボタンの呼出しメソッド設定
            help_btn_.onClick.AddListener(OnClick_HelpButton);
            //招待コード入力ボタンの呼出しメソッド設定
            code_input_btn_.onClick.AddListener(OnClick_CodeInputButton);
        }

        /// <summary>
        /// エリアリストの要素初期化完了時のコールバック
        /// </summary>
        /// <param name="cell_gameobject">エリアリスト要素</param>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
            var cell_comp = cell_gameobject.GetComponent<CpQuestNetherBeastAreaCell>();

            // Runs once per created cell, because SetOnClick adds a listener every time it is
            // called.
            cell_comp.SetOnClick((cell) =>
            {
                // The tapped cell's DataIndex picks the entry, which is stored as the selection
                // and passed to the event.
                selected_nether_beast_ = nether_beast_list_[cell.DataIndex];

                if (OnSelectedNetherBeastCellEvent != null)
                {
                    OnSelectedNetherBeastCellEvent(selected_nether_beast_);
                }
            });
        }

        /// <summary>
        /// エリアリストの要素表示時のコールバック
        /// </summary>
        /// <param name="cell">CpScrollRectRecycleCellBase型で渡される要素</param>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            // Every cell in this table is made from the QuestNetherBeastAreaCell prefab passed to
            // Create.
            var ws_cell = cell as CpQuestNetherBeastAreaCell;
            var nb_info = nether_beast_list_[ws_cell.DataIndex];

            // The table is passed as the owner that loads the cell's sprites.
            ws_cell.Show(nb_info, nether_beast_table_);
        }

        /// <summary>
        /// ヘルプボタン押下時のイベント
        /// </summary>
        private void OnClick_HelpButton()
        {
            if (OnClickHelpButtonEvent != null)
            {
                // Raised only when there is a subscriber; otherwise the tap does nothing.
                OnClickHelpButtonEvent();
            }
        }

        /// <summary>
        /// 招待コード入力ボタン押下時のイベント
        /// </summary>
        private void OnClick_CodeInputButton()
        {
            if (OnClickCodeInputButtonEvent != null)
            {
                // Raised only when there is a subscriber; otherwise the tap does nothing.
                OnClickCodeInputButtonEvent();
            }
        }
    }
}
