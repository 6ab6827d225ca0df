/*
 * Sets up the frame of a recruitment list popup: an area-name title, the empty-list text, and
 * close, update and OK buttons. It also hands callers the transforms where row content is placed.
 * SetUp looks up children by path under WINDOW, caches them, and replaces every button listener on
 * each call, so the latest callbacks win. After a press, the update button turns non-interactable,
 * and Update turns it back on once wait_count_ seconds have passed. Contents, HideContents and
 * BarLocatorContents resolve their transforms on first use and then return the cached ones.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 募集リストポップアップ
    /// </summary>
    public class RecruitmentListPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Prefix for every child path inside the window, except hide_content.
        /// </summary>
        const string WINDOW = "cfrl2p_content/";          // ウィンドウの位置
        private Transform contents_;
        private Button button_close_;
        private Button button_update_;
        private Button button_ok_;
        private Image image_enemy_icon_;
        private Text   text_quest_title_;
        private Text text_none_list_item_;
        private Transform hide_content_;
        private Transform bar_locator_;
        ContentFinderSceneFsm fsm_;

        /// <summary>
        /// Seconds counted while the update button is non-interactable; reset to 0 when it is
        /// turned back on.
        /// </summary>
        float wait_time_;
        /// <summary>
        /// Cooldown in seconds for the update button, read from the constant table in SetUp.
        /// </summary>
        int wait_count_;
        /// <summary>
        /// Collects each enemy thumbnail that SetWinConditionInfo's load callback receives.
        /// </summary>
        List<Sprite> sprite_enemy_icon_list_ = new List<Sprite>();

        /// <summary>
        /// 破棄処理
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OpenAnimation(System.Action complete_open)
        {
            // Moving to the last sibling draws the popup above its siblings under the same parent
            // before the open animation starts.
            this.gameObject.GetComponent<Transform>().SetAsLastSibling();
            base.OpenAnimation(complete_open);
        }


        void Update()
        {
            if (button_update_ != null)
            {
                if (button_update_.interactable==false)
                {
                    // For example, with wait_count_ 2 the button turns interactable on the first
                    // frame where the summed deltaTime exceeds 2 seconds.
                    wait_time_ += Time.deltaTime;
                    if (wait_time_ > wait_count_)
                    {
                        button_update_.interactable = true;
                        wait_time_ = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="fsm">自身のFsmを渡す</param>
        /// <param name="area_data">エリア情報</param>
        /// <param name="dungeon_data">ダンジョン情報</param>
        /// <param name="do_member_list">リスト表示・非表示判定</param>
        /// <param name="do_recruitment">OKボタン表示・非表示判定</param>
        public void SetUp(ContentFinderSceneFsm fsm, WorldAreaTable.WorldAreaData area_data,WorldDungeonTable.WorldDungeonData dungeon_data, bool do_member_list,bool do_recruitment, Action recruitment_callback, Action close_callback,Action update_callback)
        {
            fsm_ = fsm;
            // The cast drops any fraction, so a table value of 2.7 gives 2.
            wait_count_ = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CONTENT_FINDER_114);
            // A zero or negative value falls back to a 2-second cooldown.
            if (wait_count_ <= 0)
            {
                wait_count_ = 2;
            }
            if (image_enemy_icon_ == null)
            {
                // The title enemy icon found here is hidden. The lookup does not store it in
                // image_enemy_icon_, so it runs again on each SetUp.
                transform.TryFind(WINDOW+"cfrl2p_win/cfrl2p_title/cfrl2p_title_icon_var", transform =>
                {
                    transform.TryGetComponent<Image>(c =>
                    {
                        c.gameObject.SetActive(false);
                    });
                });
            }
            if (text_none_list_item_ == null)
            {
                transform.TryFind(WINDOW + "cfrl2p_win/nolist_tx_var", transform =>
                {
                    transform.TryGetComponent<Text>(component =>
                    {
                        text_none_list_item_ = component;
                    });
                });
            }
            if (text_none_list_item_ != null)
            {
                text_none_list_item_.text = TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23012);
                // The empty-list text shows when do_member_list is false.
                text_none_list_item_.gameObject.SetActive(!do_member_list);
            }
            if (text_quest_title_ == null)
            {
                transform.TryFind(WINDOW + "cfrl2p_win/cfrl2p_title/cfrl2p_title_tx_2_var", transform =>
                {
                    transform.TryGetComponent<Text>(component =>
                    {
                        text_quest_title_ = component;
                    });
                });
            }
            // A null area_data leaves the previous title text.
            if (text_quest_title_ != null && area_data!=null)
            {
                text_quest_title_.text = area_data.AreaName;
            }
            if (contents_ == null)
            {
                transform.TryFind(WINDOW + "cfrl2p_win/scroll_view/content", transform => { transform.TryGetComponent<Transform>(c => { contents_ = c; }); });
            }
            if (button_close_ == null)
            {
                transform.TryFind(WINDOW + "close_btn_var", transform => { transform.TryGetComponent<Button>(c => { button_close_ = c; }); });
            }
            if (button_close_ != null)
            {
                // Clearing listeners first keeps one handler per button, bound to this call's
                // callbacks.
                button_close_.onClick.RemoveAllListeners();
                button_close_.onClick.AddListener(() =>
                {
                    fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                    // close_callback is passed to the base Close together with the cancel sound.
                    Close(close_callback); });
            }

            if (button_update_ == null)
            {
                transform.TryFind(WINDOW + "update_btn_var", transform => { transform.TryGetComponent<Button>(c => { button_update_ = c; }); });
            }
            // A Unity object used as a bool is false when it is null or destroyed.
            if (button_update_)
            {
                button_update_.onClick.RemoveAllListeners();
                button_update_.onClick.AddListener(() => {
                    if (update_callback != null)
                    {
                        update_callback();
                    }
                    // Set after the callback runs; Update then counts the cooldown.
                    button_update_.interactable = false;
                });
            }

            if (button_ok_ == null)
            {
                transform.TryFind(WINDOW + "ok_btn_var", transform => { transform.TryGetComponent<Button>(c => { button_ok_ = c; }); });
            }
            if (button_ok_ != null)
            {
                button_ok_.onClick.RemoveAllListeners();
                button_ok_.onClick.AddListener(() => {
                    fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                    Close(recruitment_callback); });
                // The listener is attached even when the button is hidden because do_recruitment
                // is false.
                button_ok_.gameObject.SetActive(do_recruitment);
            }
        }

        /// <summary>
        /// クリア条件の表示を設定
        /// </summary>
        /// <param name="dungeon_data">ダンジョン情報</param>
        private void SetWinConditionInfo(WorldDungeonTable.WorldDungeonData dungeon_data)
        {
            if (dungeon_data == null)
            {
                return;
            }
            // Uses the winning conditions for this dungeon, taking only type 1 targets that have
            // model info.
            var condition_data_list = fsm_.GetGameMain().MasterData.GetDungeonWinningData(dungeon_data.WorldDungeonId);
            var condition_data_list_count = condition_data_list.Count;
            for (var i = 0; i < condition_data_list_count; ++i)
            {
                var condition_data = condition_data_list[i];
                // 撃破判定のみ有効とする
                if (condition_data.WorldDungeonWinningType != 1)
                {
                    continue;
                }
                ModelEnemyTable.ModelEnemyData enemy_data;
                // An enemy id without model info is skipped.
                if (!CpEnemyDataAccessor.GetModelInfoByEnemyID(condition_data.WorldDungeonWinningTypeTarget, out enemy_data))
                {
                    continue;
                }
                string name = enemy_data.ModelEnemyThumbPath;
                // Each load callback overwrites overrideSprite, so the last load to finish decides
                // the shown icon.
                LoadSprite(name, delegate (Sprite[] sprites)
                {
                    // A null or empty sprite array is ignored.
                    if (sprites == null || sprites.Length <= 0)
                    {
                        return;
                    }
                    image_enemy_icon_.overrideSprite = sprites[0];
                    sprite_enemy_icon_list_.Add(sprites[0]);
                });
            }
        }

        /// <summary>
        /// コンテンツを取得
        /// </summary>
        public Transform Contents()
        {
            if (contents_ == null)
            {
                // Same path as in SetUp, so the content transform can be resolved even if SetUp
                // has not run.
                transform.TryFind(WINDOW + "cfrl2p_win/scroll_view/content", transform => { transform.TryGetComponent<Transform>(c => { contents_ = c; }); });
            }
            return contents_;
        }

        /// <summary>
        /// 隠した状態のコンテンツを取得
        /// </summary>
        public Transform HideContents()
        {
            if (hide_content_ == null)
            {
                // Looked up directly under the popup root, not under WINDOW.
                transform.TryFind("hide_content", transform => { transform.TryGetComponent<Transform>(c => { hide_content_ = c; }); });
            }
            return hide_content_;
        }
        public Transform BarLocatorContents()
        {
            if (bar_locator_ == null)
            {
                // Looked up under WINDOW and cached once found.
                transform.TryFind(WINDOW + "Bar_locator", transform => { transform.TryGetComponent<Transform>(c => { bar_locator_ = c; }); });
            }
            return bar_locator_;
        }
    }
}
