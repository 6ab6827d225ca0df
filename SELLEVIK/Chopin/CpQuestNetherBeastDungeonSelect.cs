/*
 * Dungeon-selection screen for one area. SetUp takes a CpQuestNetherBeastInfo, lists its dungeons
 * as recycled cells, loads the background, beast, name and crystal images, shows the stamina bar,
 * and decides whether the ranking and reward-ranking buttons appear. Taps on a cell and on the
 * recovery, ranking and reward-ranking buttons are passed on through public events; the reward
 * event carries the first banner of the info. The caller runs SetUp and then Open, and the table
 * is shown only once the open animation has finished, with its scroll reset to the top.
 * CompleteCloseAnimation hides the screen, clears the cells and drops the info and the selections.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Cells index nether_beast_info_.DungeonInfoList by DataIndex, so the info from SetUp must
    /// stay set while cells are shown.
    /// </summary>
    public class CpQuestNetherBeastDungeonSelect : CpApplicationAnimatorUIBase
    {
        /// <summary>
        /// クリスタル背面の画像パス
        /// </summary>
        private readonly string kCrystalBackImagePath =
            "AssetBundleS://2016-ver150_questnetherbeast/Package/2016-ver150/Sprite/QuestNetherBeast/quest_nb_crystal_a.png";

        /// <summary>
        /// クリスタル前面の画像パス
        /// </summary>
        private readonly string kCrystalFrontImagePath =
            "AssetBundleS://2016-ver150_questnetherbeast/Package/2016-ver150/Sprite/QuestNetherBeast/quest_nb_crystal_b.png";

        /// <summary>
        /// リスト表示テーブル
        /// </summary>
        [Tooltip("リスト表示テーブル")]
        [SerializeField]
        private GameObject table_attachpoint_;

        /// <summary>
        /// スタミナ回復ボタン
        /// </summary>
        [Tooltip("スタミナ回復ボタン")]
        [SerializeField]
        private Button recovery_btn_;

        /// <summary>
        /// ランキングボタン
        /// </summary>
        [Tooltip("ランキングボタン")]
        [SerializeField]
        private Button ranking_btn_;

        /// <summary>
        /// 報酬ランキングボタン
        /// </summary>
        [Tooltip("報酬ランキングボタン")]
        [SerializeField]
        private Button reward_ranking_btn_;

        /// <summary>
        /// 神獣戦背景
        /// </summary>
        [Tooltip("神獣戦背景")]
        [SerializeField]
        private Image nether_beast_background_image_;

        /// <summary>
        /// 神獣画像
        /// </summary>
        [Tooltip("神獣画像")]
        [SerializeField]
        private Image nether_beast_image_;

        /// <summary>
        /// 神獣戦名画像
        /// </summary>
        [Tooltip("神獣戦名画像")]
        [SerializeField]
        private Image nether_beast_name_image_;

        /// <summary>
        /// クリスタル背面画像
        /// </summary>
        [Tooltip("クリスタル背面")]
        [SerializeField]
        private Image crystal_back_image_;

        /// <summary>
        /// クリスタル前面画像
        /// </summary>
        [Tooltip("クリスタル前面")]
        [SerializeField]
        private Image crystal_front_image_;

        /// <summary>
        /// スタミナバー配置ポイント
        /// </summary>
        [Tooltip("スタミナバー配置ポイント")]
        [SerializeField]
        private GameObject stamina_bar_attach_point_;

        /// <summary>
        /// 未開催神獣情報
        /// </summary>
        private CpQuestNetherBeastInfo nether_beast_info_;

        /// <summary>
        /// 選択されたダンジョン情報
        /// </summary>
        private CpQuestNetherBeastInfo.CpQuestNbDungeonInfo selected_nb_dungeon_info_;

        /// <summary>
        /// 選択されたバナー情報
        /// </summary>
        private NbBannerData selected_nb_banner_data_;

        /// <summary>
        /// ダンジョンリスト
        /// </summary>
        private CpDynamicScrollRectRecycle dungeon_table_;

        /// <summary>
        /// セルクリック時のイベントハンドラ
        /// </summary>
        public event System.Action<CpQuestNetherBeastInfo.CpQuestNbDungeonInfo> OnSelectedDungeonCellEvent;

        /// <summary>
        /// スタミナ回復ボタンクリック時のイベントハンドラ
        /// </summary>
        public event System.Action OnClickRecoveryButtonEvent;

        /// <summary>
        /// 報酬ランキングボタンクリック時のイベントハンドラ
        /// </summary>
        public event System.Action<NbBannerData> OnClickRewardRankingButtonEvent;

        /// <summary>
        /// ランキングボタンクリック時のイベントハンドラ
        /// </summary>
        public event System.Action OnClickRankingButtonEvent;

        void Awake()
        {
            // Starts hidden; Open is what makes the screen visible.
            this.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            // The base teardown runs first; after it, button listeners are removed and the held
            // references are dropped.
            base.OnDestroy();

            table_attachpoint_ = null;

            if (recovery_btn_ != null)
            {
                recovery_btn_.onClick.RemoveAllListeners();
            }
            recovery_btn_ = null;

            if (ranking_btn_ != null)
            {
                ranking_btn_.onClick.RemoveAllListeners();
            }
            ranking_btn_ = null;

            nether_beast_image_ = null;
            nether_beast_name_image_ = null;

            if (reward_ranking_btn_ != null)
            {
                reward_ranking_btn_.onClick.RemoveAllListeners();
            }

            nether_beast_info_ = null;
            selected_nb_banner_data_ = null;
            selected_nb_dungeon_info_ = null;
            dungeon_table_ = null;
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
            // The table may not exist yet if SetUp's creation callback has not run.
            if (dungeon_table_ != null)
            {
                //一覧の再描画を行う
                dungeon_table_.gameObject.SetActive(true);
                // Searches the table's children for its ScrollRect. The table was activated on the
                // line above, so its active children can be found.
                var scroll_rect = dungeon_table_.gameObject.GetComponentInChildren<ScrollRect>();
                // Stops any leftover scroll motion so that the position reset below is not carried
                // away by inertia.
                scroll_rect.StopMovement();
                // A value of 1 is the top of a vertical ScrollRect, so every open starts at the
                // first dungeon.
                scroll_rect.verticalNormalizedPosition = 1f;
            }

            base.CompleteOpenAnimation();
        }

        /// <summary>
        /// 終了アニメーション再生後に呼び出される
        /// アニメーション再生後の削除処理などはここに記述する
        /// </summary>
        public override void CompleteCloseAnimation()
        {
            // Hides the screen and empties the table; cells are added again on the next SetUp.
            this.gameObject.SetActive(false);

            if (dungeon_table_ != null)
            {
                dungeon_table_.ClearCell();
            }

            //選択された要素の情報を初期化する
            nether_beast_info_ = null;
            selected_nb_banner_data_ = null;
            selected_nb_dungeon_info_ = null;

            base.CompleteCloseAnimation();
        }

        /// <summary>
        /// ダンジョン選択UIの要素を更新する
        /// </summary>
        /// <param name="nether_beast_info">未開催神獣情報</param>
        public void SetUp(CpQuestNetherBeastInfo nether_beast_info)
        {
            // The info is kept by reference, because the cell callbacks read it later.
            this.nether_beast_info_ = nether_beast_info;
            // Takes the first banner, or null when BannerDataList is empty; with null, the
            // reward-ranking button stays hidden.
            this.selected_nb_banner_data_ = nether_beast_info.BannerDataList.FirstOrDefault();
            // No dungeon is selected until a cell is tapped.
            this.selected_nb_dungeon_info_ = null;

            // 報酬ランキングボタンの設定
            SetEnableRewardRankingButton(selected_nb_banner_data_);

            //ランキングボタンの出し分け設定を行う
            SetEnableRankingButton(nether_beast_info.IsAreaRankingOpen);

            //ダンジョンリストを設定する
            CpDynamicScrollRectRecycle.Create(table_attachpoint_, "UI/QuestEvent/QuestNetherBeastDungeonSelectCell", (list) =>
            {
                // The table exists only from this callback onward, so until then
                // CompleteOpenAnimation and CompleteCloseAnimation skip it.
                dungeon_table_ = list;
                // The callbacks are set before AddCell so that each new cell gets its click
                // handler and its data.
                dungeon_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
                dungeon_table_.SetCellShowCallback(OnShow_Cell);

                //セルを追加する
                dungeon_table_.ClearCell();
                // Clearing and then adding one cell per dungeon means a repeat SetUp does not keep
                // the previous cells; each DataIndex indexes DungeonInfoList.
                dungeon_table_.AddCell(nether_beast_info_.DungeonInfoList.Count);

                // If the screen is not open yet, the table stays hidden until
                // CompleteOpenAnimation shows it.
                if (this.IsOpened == false)
                {
                    //ダンジョン一覧を非表示
                    dungeon_table_.gameObject.SetActive(false);
                }
            });

            //神獣戦背景画像を読み込んで表示する
            LoadSprite(nether_beast_info_.PageData.BackImagePath, (sprite) =>
            {
                // The images load through callbacks; an empty array keeps the image's current
                // sprite.
                if (sprite.Length > 0)
                {
                    nether_beast_background_image_.sprite = sprite[0];
                }
            });

            //神獣画像を読み込んで表示する
            LoadSprite(nether_beast_info_.PageData.BeastImagePath, (sprite) =>
            {
                if (sprite.Length > 0)
                {
                    nether_beast_image_.sprite = sprite[0];
                    // Resizes the image to the sprite's pixel size so the art is not stretched to
                    // the old rectangle.
                    nether_beast_image_.SetNativeSize();
                }
            });

            //神獣戦名画像を読み込んで表示する
            LoadSprite(nether_beast_info_.PageData.NameImagePath, (sprite) =>
            {
                if (sprite.Length > 0)
                {
                    nether_beast_name_image_.sprite = sprite[0];
                    //元の大きさに合わせる
                    nether_beast_name_image_.SetNativeSize();
                }
            });

            //クリスタルのデザインがある時は表示する
            if (nether_beast_info_.PageData.PageType == NetherBeastPageTablePeer.TYPE.NEW_YEAR)
            {
                // NEW_YEAR pages hide both crystal layers; every other page type shows both.
                crystal_back_image_.gameObject.SetActive(false);
                crystal_front_image_.gameObject.SetActive(false);
            }
            else
            {
                crystal_back_image_.gameObject.SetActive(true);
                // Both crystal images use fixed paths and do not depend on the page data.
                LoadSprite(kCrystalBackImagePath, (sprite) =>
                {
                    if (sprite.Length > 0)
                    {
                        crystal_back_image_.sprite = sprite[0];
                        //元の大きさに合わせる
                        crystal_back_image_.SetNativeSize();
                    }
                });

                crystal_front_image_.gameObject.SetActive(true);
                LoadSprite(kCrystalFrontImagePath, (sprite) =>
                {
                    if (sprite.Length > 0)
                    {
                        crystal_front_image_.sprite = sprite[0];
                        //元の大きさに合わせる
                        crystal_front_image_.SetNativeSize();
                    }
                });
            }

            //スタミナバーを表示
            CpQuestNbStaminaBar.Create(stamina_bar_attach_point_, nether_beast_info_.UserStaminaInfo);

            //スタミナ回復ボタンの呼出しメソッド設定
            recovery_btn_.onClick.RemoveAllListeners();
            //スタミナ回復ボタンの呼出しメソッド設定
            recovery_btn_.onClick.AddListener(OnClick_RecoveryButton);
        }

        /// <summary>
        /// 報酬ランキングボタンの出し分け設定を行う
        /// </summary>
        /// <param name="banner_data">報酬ランキングのバナー情報</param>
        public void SetEnableRewardRankingButton(NbBannerData banner_data)
        {
            // 出し分け前に報酬ランキングボタンの画像を非表示にする
            reward_ranking_btn_.gameObject.SetActive(false);

            // 出し分け前に報酬ランキングボタンの呼出しメソッドを初期化する
            reward_ranking_btn_.onClick.RemoveAllListeners();

            // With a null banner, the button stays hidden and has no listener.
            if (banner_data != null)
            {
                // バナー情報が設定された場合は対応する画像を表示する
                LoadSprite(banner_data.img_path, (sprites) =>
                {
                    // A null or empty result clears the sprite and skips the resize; the button is
                    // still activated by the lines after this load call.
                    if (sprites == null || sprites.Length < 1)
                    {
                        reward_ranking_btn_.GetComponent<UnityEngine.UI.Image>().sprite = null;
                        return;
                    }

                    var sprite = sprites[0];
                    reward_ranking_btn_.GetComponent<UnityEngine.UI.Image>().sprite = sprite;

                    // 画像に合わせてボタンのサイズを調整する
                    var layout = reward_ranking_btn_.GetComponent<UnityEngine.UI.LayoutElement>();
                    // The layout's minimum size follows the sprite's pixel size, so a 320 by 96
                    // sprite gives minWidth 320 and minHeight 96.
                    layout.minWidth = sprite.rect.size.x;
                    layout.minHeight = sprite.rect.size.y;
                });

                // バナー情報が設定された場合はボタンを表示する
                reward_ranking_btn_.gameObject.SetActive(true);
                // The listener is added right away, possibly before the sprite has arrived; the
                // RemoveAllListeners above keeps repeat calls down to one listener.
                reward_ranking_btn_.onClick.AddListener(OnClick_RewardRankingButton);
            }
        }

        /// <summary>
        /// ランキングボタンの出し分け設定を行う
        /// </summary>
        /// <param name="is_enable_ranking_button">ランキングボタンの表示フラグ</param>
        public void SetEnableRankingButton(bool is_enable_ranking_button)
        {
            //出し分け前にランキングボタンを非表示にする
            ranking_btn_.gameObject.SetActive(false);

            //出し分け前にランキングボタンの呼出しメソッドを初期化する
            ranking_btn_.onClick.RemoveAllListeners();

            // The button was hidden and its listeners cleared first, so a false flag leaves it
            // hidden with no handler.
            if (is_enable_ranking_button == true)
            {
                //表示フラグが立っている場合はランキングボタンを表示
                ranking_btn_.gameObject.SetActive(true);

                //ランキングボタンの呼出しメソッド設定
                ranking_btn_.onClick.AddListener(OnClick_RankingButton);
            }
        }

        /// <summary>
        /// ダンジョンリストの要素初期化完了時のコールバック
        /// </summary>
        /// <param name="cell_gameobject">ダンジョンリスト要素</param>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
            var cell_comp = cell_gameobject.GetComponent<CpQuestNetherBeastDungeonSelectCell>();

            // Runs once per created cell. A tap reads the dungeon at the cell's DataIndex, stores
            // it as the selection and raises the event.
            cell_comp.SetOnClick((cell) =>
            {
                this.selected_nb_dungeon_info_ = this.nether_beast_info_.DungeonInfoList[cell.DataIndex];

                if (OnSelectedDungeonCellEvent != null)
                {
                    OnSelectedDungeonCellEvent(this.selected_nb_dungeon_info_);
                }
            });
        }

        /// <summary>
        /// ダンジョンリストの要素表示時のコールバック
        /// </summary>
        /// <param name="cell">CpScrollRectRecycleCellBase型で渡される要素</param>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            // Every cell here is made from the QuestNetherBeastDungeonSelectCell prefab passed to
            // Create.
            var nb_cell = cell as CpQuestNetherBeastDungeonSelectCell;
            var nb_dungeon_data = this.nether_beast_info_.DungeonInfoList[nb_cell.DataIndex];

            // The table is passed as the owner that loads the cell's sprites.
            nb_cell.Show(nb_dungeon_data, dungeon_table_);
        }

        /// <summary>
        /// スタミナ回復ボタン押下時のイベント
        /// </summary>
        private void OnClick_RecoveryButton()
        {
            if (OnClickRecoveryButtonEvent != null)
            {
                // Raised only when there is a subscriber; otherwise the tap does nothing.
                OnClickRecoveryButtonEvent();
            }
        }

        /// <summary>
        /// 報酬ランキングボタン押下時のイベント
        /// </summary>
        private void OnClick_RewardRankingButton()
        {
            if (this.OnClickRewardRankingButtonEvent != null)
            {
                // Passes the first banner chosen in SetUp, the one whose image the button shows.
                this.OnClickRewardRankingButtonEvent(this.selected_nb_banner_data_);
            }
        }

        /// <summary>
        /// ランキングボタン押下時のイベント
        /// </summary>
        private void OnClick_RankingButton()
        {
            if (OnClickRankingButtonEvent != null)
            {
                // Raised only when there is a subscriber; otherwise the tap does nothing.
                OnClickRankingButtonEvent();
            }
        }
    }
}
