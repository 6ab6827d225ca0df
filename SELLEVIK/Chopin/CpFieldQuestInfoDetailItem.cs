/*
 * Fills the quest detail panel with three stacked sections: win conditions, lose conditions and
 * reward icons. The first SetUpData shows one row per winning condition from master data and
 * requests each row's enemy thumbnail. It then calls the second SetUpData, which places the lose
 * section under the win section using the accumulated height, builds the time-limit and
 * defeat-count rows, places the reward section below them and fills the reward icons. Initialize
 * must run before any SetUpData, because reward thumbnails need maker_. Sprite loads are
 * asynchronous, and OnSpriteLoadSuccess puts each result on the GameObject that was passed with
 * its request.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// クエスト情報詳細表示クラス
    /// </summary>
    public class CpFieldQuestInfoDetailItem : ICpUIBase
                                             ,ICpSpriteManagerListener
    {
        // サムネイル数
        private const int thumbnail_max_ = 16;

        // 勝利条件
        [SerializeField]
        private List<CpFieldQuestInfoTermsItem> win_terms_ = null;

        // 敗北条件
        [SerializeField]
        private List<CpFieldQuestInfoTermsItem> lose_terms_ = null;

        // クリア条件 ルート
        [SerializeField]
        [Tooltip("クリア条件 ルート")]
        private GameObject qd3901_01 = null;

        // クリア条件
        [SerializeField]
        [Tooltip("クリア条件")]
        private Text qd3901_01_txt_01 = null;

        // 失敗条件 ルート
        [SerializeField]
        [Tooltip("失敗条件 ルート")]
        private GameObject qd3901_02 = null;

        // 失敗条件
        [SerializeField]
        [Tooltip("失敗条件")]
        private Text qd3901_02_txt_01 = null;

        // クエスト報酬 ルート
        [SerializeField]
        [Tooltip("クエスト報酬 ルート")]
        private GameObject qd3901_03 = null;

        // クエスト報酬
        [SerializeField]
        [Tooltip("クエスト報酬")]
        private Text qd3901_03_title_txt = null;

        // クエスト報酬 サムネイルベース
        [SerializeField]
        [Tooltip("クエスト報酬 サムネイルベース")]
        private List<GameObject> qd3901_eq_icon_list_ = null;

        /// <summary>
        /// Both are looked up lazily from the scene on first use, so SetUpData works without prior
        /// wiring of them.
        /// </summary>
        private CpSpriteManager sprite_manager_ = null;
        private CpMasterData master_data_ = null;

        private int condition_count_ = 0;
        /// <summary>
        /// Set from the reward list's Count in SetUpData and used by UpdateThumbnail as its loop
        /// bound.
        /// </summary>
        private int reward_count_ = 0;

        /// <summary>
        /// Only Initialize sets this; UpdateThumbnail calls FindURI on it without a null check.
        /// </summary>
        CpMakeItemThumbnailURI maker_ = null;

        // ------------------------------------------------ methods ----------

        /// <summary>
        /// 初期化。
        /// </summary>
        public void Initialize()
        {
            this.maker_ = GameObject.FindObjectOfType<CpMakeItemThumbnailURI>();
        }

        /// <summary>
        /// データの登録をする。
        /// </summary>
        /// <param name="data">WorldDungeon情報</param>
        /// <param name="reward">報酬</param>
        public float SetUpData(WorldDungeonTable.WorldDungeonData data, List<CpRewardData> reward, List<CpTempAcquisition.ItemData> item_list)
        {
            if (null == this.sprite_manager_) this.sprite_manager_ = GameObject.FindObjectOfType<CpSpriteManager>();

            if (null == master_data_)
            {
                master_data_ = GameObject.FindObjectOfType<CpGameMain>().MasterData;
            }

            // Holds all winning conditions for this dungeon; their count decides how many win rows
            // are shown.
            WorldDungeonWinningTable.WorldDungeonWinningData[] winning_data = master_data_.DungeonWinningData(data.WorldDungeonId);

            condition_count_ = winning_data.Length;

            // 更新する高さ
            float base_height = 50.0f;
            // Starts at one base row of 50 and grows by 50 per shown condition, so two conditions
            // give 150, which is the offset used to place the lose section.
            float height = base_height;
            if (0 < condition_count_)
            {
                // With zero conditions this loop is skipped, so the win rows keep whatever
                // visibility they had before. If master data has more conditions than win_terms_,
                // the extras are not shown.
                for (int i = 0; i < this.win_terms_.Count; i++)
                {
                    if (i < condition_count_)
                    {
                        this.win_terms_[i].Text.transform.parent.gameObject.SetActive(true);
                        win_terms_[i].Text.gameObject.SetActive(true);
                        this.win_terms_[i].Text.text = winning_data[i].WorldDungeonWinningDescription;

                        // 表示行の分だけ高さを加算
                        height += base_height;

                        // Selects enemy models whose ModelId matches the condition's target and
                        // whose DeleteFlg is 0; only the first match's thumbnail is requested, and
                        // only when its path is non-empty.
                        var models = this.master_data_.ModelEnemyTable.GetAllData.Where(n=>
                        {
                            return n.ModelId == winning_data[i].world_dungeon_winning_type_target_ && n.DeleteFlg == 0;
                        });

                        // 敵の画像を取ってこないといけないところがキモ
                        if (0 < models.Count() && models.ElementAt(0).ModelEnemyThumbPath != string.Empty)
                        {
                            this.SpriteLoadRequest(models.ElementAt(0).ModelEnemyThumbPath, this.win_terms_[i].Icon);
                        }
                    }
                    else
                    {
                        // Rows beyond the condition count are hidden through their parent, which
                        // hides the icon along with the text.
                        this.win_terms_[i].Text.transform.parent.gameObject.SetActive(false);
                    }
                }
            }

            // Hands the dungeon's lose and time limits, and the win section's height, to the
            // overload that lays out the remaining sections.
            return this.SetUpData(reward, item_list, data.LoseLimit, data.TimeLimit, height);
        }

        /// <summary>
        /// データの登録をする。
        /// </summary>
        /// <param name="reward">報酬</param>
        /// <param name="lose_limit">敗北回数の上限</param>
        /// <param name="time_limit">制限時間(分)</param>
        /// <param name="height">クリア条件の表示の高さ</param>
        public float SetUpData(List<CpRewardData> reward, List<CpTempAcquisition.ItemData> item_list, int lose_limit, int time_limit, float height)
        {
            if (null == this.sprite_manager_) this.sprite_manager_ = GameObject.FindObjectOfType<CpSpriteManager>();

            if (null == master_data_)
            {
                master_data_ = GameObject.FindObjectOfType<CpGameMain>().MasterData;
            }

            // 更新する高さ
            float base_height = 50.0f;
            // Moves the lose section to the win section's y minus the height passed in, stacking
            // it directly below.
            qd3901_02.GetComponent<RectTransform>().anchoredPosition = new Vector2(qd3901_02.GetComponent<RectTransform>().anchoredPosition.x, qd3901_01.GetComponent<RectTransform>().anchoredPosition.y - height);

            // Reused from here on to measure the lose section, starting again at one base row.
            height = base_height;

            for (int i = 0; i < this.lose_terms_.Count; i++)
            {
                // Only the first two rows are used: index 0 for the time limit and index 1 for the
                // defeat count. All later rows are hidden.
                if (i < 2)
                {
                    this.lose_terms_[i].Text.transform.parent.gameObject.SetActive(true);
                    height += base_height;

                    if (i == 0)
                    {
                        // The time-limit row is always shown, whatever time_limit is, and adds 50
                        // to the height.
                        this.lose_terms_[i].SetUpData(0, string.Format("制限時間 {0}分を超える", time_limit), true, 0);
                    }
                    else
                    {
                        // A lose_limit of 0 hides the defeat-count row and takes back its 50, so
                        // the lose section is 100 high with no limit and 150 with, say, 3 defeats.
                        if (lose_limit == 0)
                        {
                            this.lose_terms_[i].Text.transform.parent.gameObject.SetActive(false);
                            height -= base_height;
                        }
                        else
                        {
                            this.lose_terms_[i].SetUpData(1, string.Format("{0}回敗北する", lose_limit), true, lose_limit);
                        }
                    }
                }
                else
                {
                    this.lose_terms_[i].Text.transform.parent.gameObject.SetActive(false);
                }
            }

            // Stacks the reward section below the lose section using that section's measured
            // height.
            qd3901_03.GetComponent<RectTransform>().anchoredPosition = new Vector2(qd3901_03.GetComponent<RectTransform>().anchoredPosition.x, qd3901_02.GetComponent<RectTransform>().anchoredPosition.y - height);

            reward_count_ = reward.Count;

            UpdateThumbnail(reward);

            return ReLayout();
        }

        public void SetLoseCount(int lose_count)
        {
            for (int i = 0; i < lose_terms_.Count; i++)
            {
                // Only terms whose Type is 1 get the count; SetUpData passes 1 as the first
                // argument for the defeat-count row.
                if (lose_terms_[i].Type == 1)
                {
                    lose_terms_[i].SetLoseCount(lose_count);
                }
            }
        }

        // 表示の高さを返す
        private float ReLayout()
        {
            // Returns a fixed 500, whatever the number of rows or rewards; both SetUpData
            // overloads return this value.
            return 500.0f;
        }
        
        /// <summary>
        /// サムネイルの更新
        /// </summary>
        private void UpdateThumbnail(List<CpRewardData> reward)
        {
            string uri = string.Empty;
            int index = 0;
            int num = 0;

            // URI取得用
            EquipmentTable.EquipmentData equipment;
            MaterialTable.MaterialData material;

            // ベースの非表示
            for (int i = 0; i < qd3901_eq_icon_list_.Count; i++)
            {
                qd3901_eq_icon_list_[i].SetActive(false);
            }

            // 報酬が何かしらあるはず
            for (int i = 0; i < this.reward_count_; i++)
            {
                // Category 8 rewards get no icon and do not advance index, so the shown icons are
                // packed without gaps. For example, rewards [category 8, equipment, material] use
                // icons 0 and 1.
                if ((int)reward[i].AssetCategory == 8)
                {
                    // クリスタルは表示しない
                    num++;
                }
                else
                {

                    // FindURI returns string.Empty when there is nothing to load; the icon below
                    // is still filled and shown in that case, just without a sprite request.
                    uri = maker_.FindURI((int)reward[i].AssetCategory, reward[i].AssetId,
                                         this.qd3901_eq_icon_list_[index],
                                         out equipment,
                                         out material);

                    if (uri != string.Empty)
                    {
                        SpriteLoadRequest(uri, this.qd3901_eq_icon_list_[index]);
                    }

                    this.qd3901_eq_icon_list_[index].GetComponent<CpFieldQuestInfoIconlItem>().SetUpData(reward[i]);
                    this.qd3901_eq_icon_list_[index].SetActive(true);

                    index++;
                }

            }
        }

        /// <summary>
        /// 画像の変更リクエスト
        /// </summary>
        public void SpriteLoadRequest(string uri, GameObject obj)
        {
            if (null == this.sprite_manager_) this.sprite_manager_ = GameObject.FindObjectOfType<CpSpriteManager>();
            // obj is passed as the request's user data, and OnSpriteLoadSuccess reads it back as a
            // GameObject.
            this.sprite_manager_.Load(uri, this, obj);
        }

        #region ICpSpriteManagerListener Members

        //! 情報画像をロードできなかった場合(コンテンツの送出バグ)
        public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
        {
        }

        //! 情報画像をロードできた場合
        public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
        {
            // マネージャから受け取ったデータ
            var cell_script = user_data as GameObject;
            // Expects user_data to be the GameObject given to SpriteLoadRequest, and a non-empty
            // sprite list.
            cell_script.GetComponent<Image>().sprite = sprite_list[0];
        }

        #endregion
    }
}
