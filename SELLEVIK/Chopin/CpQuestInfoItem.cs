/*
 * Fills and lays out a quest information panel: clear-condition rows, a reward heading with up to
 * sixteen reward thumbnails, a time limit, and the scenario text. Initialize must run first,
 * because it caches the master data and builds the thumbnail pool that SetUp and ReLayout rely on.
 * SetUp writes the texts from the dungeon record and the winning table, and stores the condition
 * and reward counts. It then starts thumbnail loads through UpdateThumbnail and calls ReLayout,
 * which stacks the sections vertically from those counts and returns the content height. Sprites
 * arrive later through the sprite manager callbacks, keyed by the thumbnail GameObject passed as
 * user data.
 */
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Acts as the sprite manager listener, so loaded thumbnail sprites come back through
    /// OnSpriteLoadSuccess and OnSpriteLoadFailed on this object.
    /// </summary>
    public class CpQuestInfoItem : ICpUIBase, ICpSpriteManagerListener
    {
        #region 変数
        #region inspector
        //クリア条件
        [Tooltip("クリア条件ルート")]
        [SerializeField]
        GameObject q3003_list_conditions;
        [Tooltip("クリア条件")]
        [SerializeField]
        Text q3003_Text_Conditions;
        /// <summary>
        /// SetUp shows or hides each condition Text through its parent object, so every one of the
        /// five Texts needs its own row object as parent.
        /// </summary>
        [SerializeField]
        [Tooltip("クリア条件1")]
        Text q3003_Text_Conditions1_var;
        [Tooltip("クリア条件2")]
        [SerializeField]
        Text q3003_Text_Conditions2_var;
        [Tooltip("クリア条件3")]
        [SerializeField]
        Text q3003_Text_Conditions3_var;
        [Tooltip("クリア条件4")]
        [SerializeField]
        Text q3003_Text_Conditions4_var;
        [Tooltip("クリア条件5")]
        [SerializeField]
        Text q3003_Text_Conditions5_var;
        /// <summary>
        /// Gap above the reward heading in ReLayout; when there are no rewards it becomes the gap
        /// above the time limit instead.
        /// </summary>
        [SerializeField]
        float interval_firsclearreward_;
      
        //初回クリア
        [Tooltip("初回クリアルート")]
        [SerializeField]
        GameObject q3003_list_FirsClearReward;
        [Tooltip("初回クリア報酬")]
        [SerializeField]
        Text q3003_Text_FirsClearReward;
        /// <summary>
        /// Extra vertical gap per thumbnail row: row n (counting from 0) is lowered by this value
        /// times n+1.
        /// </summary>
        [SerializeField]
        float interval_thumbnail_;
        /// <summary>
        /// Gap between the last thumbnail row and the time limit block.
        /// </summary>
        [SerializeField]
        float interval_timelimit_;

        [Tooltip("制限時間ルート")]
        [SerializeField]
        GameObject q3003_list_TimeLimit;
        [Tooltip("制限時間")]
        [SerializeField]
        Text q3003_Text_TimeLimit;
        [Tooltip("制限時間")]
        [SerializeField]
        Text q3003_Text_TimeLimit_var;

        
        /// <summary>
        /// Template cloned THUMBNAIL_MAX times in Initialize; ReLayout reads the height of the
        /// first clone as the thumbnail size.
        /// </summary>
        [Tooltip("サムネイルベース")]
        [SerializeField]
        GameObject q3003_line_thumbnail;

        //シナリオ
        [SerializeField]
        float interval_story_;

        [Tooltip("シナリオルート")]
        [SerializeField]
        GameObject q3003_list_story;
        [Tooltip("シナリオ")]
        [SerializeField]
        Text q3003_text_story;
        [Tooltip("シナリオ本文")]
        [SerializeField]
        Text q3003_text_body;

        #endregion

        #region メンバ

        //クリア報酬のサムネイルリスト
        List<GameObject> thumbnail_list_ = new List<GameObject>(THUMBNAIL_MAX);

        /// <summary>
        /// Set by SetUp and read by ReLayout, so layout is only correct after SetUp has stored
        /// them.
        /// </summary>
        int reward_count_;
        int condition_count_;

        /// <summary>
        /// True for the ADV dungeon type; ReLayout then hides the time limit, and the story takes
        /// its place.
        /// </summary>
        bool is_adv_;

        CpMasterData master_data_;
        CpSpriteManager sprite_manager_;
        /// <summary>
        /// Reward heading texts: the first is shown while the quest is not cleared, the second once
        /// it is.
        /// </summary>
        private const string first_reward_ = "初クリア報酬";
        private const string clear_reward_ = "クリア報酬";

        //報酬画像最大表示数
        const int THUMBNAIL_MAX = 16;
        #endregion

        #endregion

        #region メソッド
        /// <summary>
        /// 初期化系処理
        /// </summary>
        public void Initialize()
        {
            //マスターデータ
            master_data_ = GameObject.FindObjectOfType<CpGameMain>().MasterData;

            //テンプレ枠のサムネイルの親
            Transform thumbnail_parent = q3003_list_FirsClearReward.GetComponent<Transform>();

            //行列数分のオブジェクトを準備
            for (int counter = 0; counter < THUMBNAIL_MAX; counter++)
            {
                // Pool slot index equals reward index; every slot is parented under the reward
                // root, so hiding that root hides all thumbnails.
                GameObject thumbnail = UnityEngine.Object.Instantiate(q3003_line_thumbnail);

                RectTransform thumbnail_rect = thumbnail.GetComponent<RectTransform>();
               

                //親子関係設定
                thumbnail.GetComponent<Transform>().SetParent(thumbnail_parent);

                //位置設定
                thumbnail_rect.localPosition = new Vector3(0, -50, 0);
                // SetParent keeps the world transform by default, which can alter local scale, so
                // scale is reset here. The position set above is only a placeholder until ReLayout
                // runs.
                thumbnail_rect.localScale = Vector3.one;

                thumbnail_list_.Add(thumbnail);
            }
        }

        /// <summary>
        /// QuestListItemデータセット
        /// </summary>
        /// <param name="data"></param>
        public float SetUp(WorldDungeonTable.WorldDungeonData data, List<CpRewardData> reward, bool clear)
        {
            // Deferred query that skips rows with a non-zero DeleteFlg; Count and each ElementAt
            // call re-run the filter, and rows keep the table's order.
            var data_list = master_data_.WorldDungeonWinningTable.GetAllData.Where(n => n.WorldDungeonId == data.WorldDungeonId && n.DeleteFlg == 0);

            condition_count_ = data_list.Count();

            // With zero matching conditions, the five rows keep whatever active state and text
            // they already had.
            if (condition_count_ > 0)
            {
                // Only five rows exist; a sixth or later condition is counted in condition_count_,
                // which ReLayout uses for spacing, but is not shown.
                Text[] text_list = { q3003_Text_Conditions1_var, q3003_Text_Conditions2_var, q3003_Text_Conditions3_var, q3003_Text_Conditions4_var, q3003_Text_Conditions5_var };
                for (int i = 0; i < text_list.Length; i++)
                {
                    if (i < condition_count_)
                    {
                        text_list[i].transform.parent.gameObject.SetActive(true);
                        text_list[i].text = data_list.ElementAt(i).WorldDungeonWinningDescription;
                    }
                    else
                    {
                        text_list[i].transform.parent.gameObject.SetActive(false);
                    }
                }

                   
            }
            is_adv_ = data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV;
            if (!clear)
            {
                q3003_Text_FirsClearReward.text = first_reward_;
            }
            else
            {
                q3003_Text_FirsClearReward.text = clear_reward_;
            }
            // Shows the limit number followed by a minutes unit.
            q3003_Text_TimeLimit_var.text = string.Format("{0}分", data.TimeLimit);
            q3003_text_body.text = data.Description;

            // The count may exceed the pool size; UpdateThumbnail and ReLayout fill only the
            // pool's slots.
            reward_count_ = reward.Count;

            UpdateThumbnail(reward);
            return ReLayout();
        }

        //見た目のサイズを弄ると描画順がバグるらしく、スペースで調整する
        //そのため必要レイアウトを都度設定する
        float ReLayout()
        {
            // All positions are local y values that decrease downward. Each section's y is derived
            // from the section placed before it, so the order of the steps below matters.
            float offset_x = 0;
            //位置調整
            float offset_y = 0.01f;
            //コンテンツ高さ
            float contents_hight = 0f;

            //現在行数
            int counter_row = 0;
            //予定行数
            int amount_row = 0;
            //オブジェクトサイズ
            float content_size = 75f;

            //列最大数
            int column_max = 5;
            //現在行での列数
            int counter_col = 0;
            //子の最小値差分
            float[] first_child = { 0, -75, -95, -135, -150 };
            // child is the x of the first column in the current row; space_col is the step between
            // columns.
            float child = 0;
            float child_y = 0;
            //列の差分　行が増えると内容が変わる
            float[] spaceing_col = { 0, 150, 95, 90, 75 };
            float space_col = 0;

            // Example: 7 rewards give amount_row 1 and over_reward 2, meaning one full row of five
            // and a last row of two.
            int reward = reward_count_;
            amount_row = reward / column_max;
            int over_reward = reward % column_max;


            if (reward > 0)
            {
                //ステージ情報ウィンドウ(クリアでないやつの右側)のテキストの親を取得
                RectTransform clear_condition_rect = q3003_list_conditions.GetComponent<RectTransform>();

                //クリア条件テキストの縦幅の取得(初クリア報酬のY軸を決定させるために必要
                float clear_text_size = clear_condition_rect.sizeDelta.y;

                //初回クリア報酬の文字のy軸
                float firs_first_reward = clear_condition_rect.localPosition.y - (interval_firsclearreward_ +
                    clear_text_size + (condition_count_ * q3003_Text_Conditions1_var.preferredHeight));

                RectTransform First_clear_rect = q3003_list_FirsClearReward.GetComponent<RectTransform>();

                q3003_list_FirsClearReward.gameObject.SetActive(true);

                // Places the reward heading below the conditions, at the conditions root y minus
                // the gap, the root height, and one row height per condition.
                First_clear_rect.localPosition = new Vector3(First_clear_rect.localPosition.x,
                    firs_first_reward, First_clear_rect.localPosition.z);

                //ここから画像たちの整列スタート
                float thumbnail_size = thumbnail_list_[0].GetComponent<RectTransform>().sizeDelta.y;

                for (int counter = 0; counter < thumbnail_list_.Count; counter++)
                {
                    if (reward > counter)
                    {
                        counter_row = counter / column_max;

              

                        // Trace with 7 rewards. Counters 0–4 are in row 0, not the partial row, so
                        // they use index 4 (child −150, step 75), giving x −150, −75, 0, 75, 150.
                        // Counters 5–6 are in row 1, so they use index 1 (child −75, step 150),
                        // giving x −75 and 75. With a multiple of five, no counter reaches
                        // amount_row.
                        if (amount_row == counter_row)
                        {
                            //余りがあるならm[over_reward - 1] 0だと何もない　なきゃ全然
                            child = first_child[over_reward > 0 ? (over_reward - 1) : 0];
                            space_col = spaceing_col[over_reward > 0 ? (over_reward - 1) : 0];
                        }
                        else
                        {
                            child = first_child[4];
                            space_col = spaceing_col[4];
                        }

                        counter_col = counter % column_max;

                        offset_x = counter_col * space_col;

                        offset_y = -(counter_row * content_size);

                        // Example: with thumbnail height T, row 1 sits at −(T +
                        // 2·interval_thumbnail_) − 75.
                        child_y = -(thumbnail_size + (interval_thumbnail_ * (counter_row + 1))) + offset_y;

                        thumbnail_list_[counter].SetActive(true);

                        thumbnail_list_[counter].GetComponent<RectTransform>().localPosition =
                            new Vector3(child + offset_x, child_y, 0);
                    }
                    else
                    {
                        thumbnail_list_[counter].SetActive(false);
                    }
                }

                // child_y still holds the y of the last active thumbnail, because hidden slots do
                // not assign it. That y is relative to the reward root, so the root's y is added.
                float time_limit_y = First_clear_rect.localPosition.y + child_y
                    - (interval_timelimit_ + thumbnail_size);

                RectTransform reward_time_limit = q3003_list_TimeLimit.GetComponent<RectTransform>();

                if (!is_adv_)
                {
                    reward_time_limit.gameObject.SetActive(true);
                    reward_time_limit.localPosition = new Vector3(reward_time_limit.localPosition.x,
                        time_limit_y, reward_time_limit.localPosition.z);

                    // Next y for the story: below the time limit by its height, interval_story_
                    // and a fixed 22.
                    time_limit_y = reward_time_limit.localPosition.y - (reward_time_limit.sizeDelta.y +
                        interval_story_ + 22);
                }
                else
                {
                    // For ADV, the story takes the y computed for the time limit directly.
                    reward_time_limit.gameObject.SetActive(false);
                }

                RectTransform reward_story = q3003_list_story.GetComponent<RectTransform>();

                reward_story.localPosition = new Vector3(reward_story.localPosition.x,
                    time_limit_y, reward_story.localPosition.z);

                // Height measured from the conditions root down to the bottom of the body text,
                // using the body text's preferred height.
                contents_hight =(clear_condition_rect.localPosition.y - 
                    (reward_story.localPosition.y - (q3003_text_body.preferredHeight)));
            }
            //ドロップ報酬が0というオカシイ状態を加味
            else
            {
                // No rewards: the heading and all thumbnails are hidden, and the time limit moves
                // up to where the heading would be.
                q3003_list_FirsClearReward.gameObject.SetActive(false);

                RectTransform clear_condition_rect = q3003_list_conditions.GetComponent<RectTransform>();

                //クリア条件テキストの縦幅の取得(ステージ情報のY軸を決定させるために必要
                float clear_text_size = clear_condition_rect.sizeDelta.y;

                //初回クリア報酬の文字のy軸
                float reward_time_limit_y = clear_condition_rect.localPosition.y - (interval_firsclearreward_ +
                    clear_text_size + (condition_count_ * q3003_Text_Conditions1_var.preferredHeight));

                RectTransform reward_time_limit = q3003_list_TimeLimit.GetComponent<RectTransform>();

                if (!is_adv_)
                {
                    reward_time_limit.gameObject.SetActive(true);
                    reward_time_limit.localPosition = new Vector3(reward_time_limit.localPosition.x,
                        reward_time_limit_y, reward_time_limit.localPosition.z);

                        reward_time_limit_y = reward_time_limit.localPosition.y - (reward_time_limit.sizeDelta.y +
                        interval_story_ + 22);
                }
                else
                {
                    reward_time_limit.gameObject.SetActive(false);
                }

                RectTransform reward_story = q3003_list_story.GetComponent<RectTransform>();

                reward_story.localPosition = new Vector3(reward_story.localPosition.x, 
                    reward_time_limit_y, reward_story.localPosition.z);


                contents_hight = (clear_condition_rect.localPosition.y - (reward_story.localPosition.y - (q3003_text_body.preferredHeight)));
            }
           
            // A fixed margin of 100 is added to the measured height.
            return contents_hight + 100;
        }


        private void UpdateThumbnail(List<CpRewardData> reward)
        {
            //ファインド？
            CpMakeItemThumbnailURI item_thumbnail = GameObject.FindObjectOfType<CpMakeItemThumbnailURI>();

            string url = string.Empty;
            EquipmentTable.EquipmentData equipment_data = null;
            MaterialTable.MaterialData matetial_data = null;

            // Limited by the pool size, so rewards past sixteen get no thumbnail.
            for (int reward_count = 0; reward_count < reward_count_ && reward_count < thumbnail_list_.Count; reward_count++)
            {
                url = item_thumbnail.FindURI((int)reward[reward_count].AssetCategory, reward[reward_count].AssetId, thumbnail_list_[reward_count], out equipment_data, out matetial_data);
                // An empty URI starts no load, so that slot keeps whatever sprite it already
                // shows.
                if (url != string.Empty)
                {
                    SpriteLoadRequest(url, thumbnail_list_[reward_count]);
                }
            }
        }

        /// <summary>
        /// スプライトの読み込み要求
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="obj"></param>
        public void SpriteLoadRequest(string uri, GameObject obj)
        {
            // Looks the manager up on the first request and reuses the cached reference
            // afterwards.
            if (sprite_manager_ == null)
            {
                sprite_manager_ = GameObject.FindObjectOfType<CpSpriteManager>();
            }
            // Passes this object as the listener and the thumbnail as user data, which
            // OnSpriteLoadSuccess casts back.
            sprite_manager_.Load(uri, this, obj);
        }

        /// <summary>
        /// リソースの読み込みが失敗したときの通知
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="user_data"></param>
        public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
        {
        }

        /// <summary>
        /// リソースが読み込まれた時の通知
        /// </summary>
        /// <param name="sprite_list"></param>
        /// <param name="user_data"></param>
        public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
        {
            // user_data is the thumbnail GameObject given to SpriteLoadRequest; only the first
            // sprite in the list is applied.
            GameObject image_object = user_data as GameObject;
            Image image = image_object.GetComponent<Image>();
            image.sprite = sprite_list[0];
        }

        #endregion
    }

}
