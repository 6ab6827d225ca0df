/*
 * A result-list cell that lays out first-clear reward icons in rows of up to five and places the
 * drop section title below them; Setup returns a height for the cell. Initialize must run before
 * Setup, because it finds the child titles and none-text by name and clones the reward icon
 * template. OnDown schedules OnLongTap after 0.5 seconds. OnClick, OnSelect and OnClose cancel
 * that call and act only if no long tap has fired. OnSelect and OnClose both play the Close
 * animation, and OnCloseAction reports whether the cell was selected.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// リザルトテーブルビューセル.
    /// </summary>
    public class CpResultTableViewCell : CpTableViewCell
    {
        /// <summary>
        /// 初回報酬生成数
        /// </summary>
        private const int first_reward_item_cell_max = 16;  // 最大必要数: 第16
        
        /// <summary>
        /// ドロップアイテム生成数
        /// </summary>
        private const int drop_item_cell_max = 64;  // 最大必要数: 第64

        // 画面遷移アニメーター
        [SerializeField]
        private Animator animator_;

        /// <summary>
        /// These three children are looked up by name in Initialize.
        /// </summary>
        private GameObject firstreward_title_;
        private GameObject drop_title_;
        private GameObject none_text_;

        private CpSampleTableFormat.DataIconSourceLine data_;
        private int cell_index_;

        // 閲覧できるようになるまでの最短時間（ロングタップしたら動作しないとか色々使う）
        private const float kLongTapJudgeTime = 0.5f;
        /// <summary>
        /// Set by OnLongTap and cleared by OnDown. While true it blocks the tap, select and close
        /// handlers.
        /// </summary>
        private bool is_long_tap_;
        /// <summary>
        /// True after OnSelect and false after OnClose; OnCloseAction reports it.
        /// </summary>
        private bool is_selected_;

        /// <summary>
        /// Entry 0 is the template itself, and Initialize appends 16 clones, giving 17 entries.
        /// </summary>
        private List<GameObject> firstreward_item_list_ = new List<GameObject>(first_reward_item_cell_max);
        private List<GameObject> drop_item_list_ = new List<GameObject>(drop_item_cell_max);

        /// <summary>
        /// アニメーション
        /// </summary>
        /// <value>The get animator.</value>
        public Animator GetAnimator
        {
            get
            {
                return animator_;
            }
        }

        /// <summary>
        /// 初回報酬のタイトル
        /// </summary>
        public GameObject FirstRewardTitle
        {
            get
            {
                return firstreward_title_;
            }
            set
            {
                firstreward_title_ = value;
            }
        }

        /// <summary>
        /// ドロップ品のタイトル
        /// </summary>
        public GameObject DropTitle
        {
            get
            {
                return drop_title_;
            }
            set
            {
                drop_title_ = value;
            }
        }

        /// <summary>
        /// 初回報酬アイテムのリスト
        /// </summary>
        public List<GameObject> FirstrewardItemList
        {
            get
            {
                return firstreward_item_list_;
            }
        }

        /// <summary>
        /// ドロップ品アイテムのリスト
        /// </summary>
        public List<GameObject> DropItemList
        {
            get
            {
                return drop_item_list_;
            }
        }

        /// <summary>
        /// データソース
        /// </summary>
        /// <value>The data source.</value>
        public CpSampleTableFormat.DataIconSourceLine DataSource
        {
            get
            {
                return data_;
            }
            set
            {
                data_ = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the cell.
        /// </summary>
        /// <value>The index of the cell.</value>
        public int CellIndex
        {
            get
            {
                return cell_index_;
            }
            set
            {
                cell_index_ = value;
            }
        }

        //! セルコンテンツがタップされた時に呼ばれる
        public event Action<int> OnTapCell;


        /// <summary>
        /// セルコンテンツが長押しされた時に呼ばれる
        /// </summary>
        public event Action<int> OnLongTapCell;

        /// <summary>
        /// Occurs when on close item.
        /// </summary>
        public event Action<bool, int> OnCloseItem;

        /// <summary>
        /// Only adds the component; Initialize still has to be called before Setup.
        /// </summary>
        public static CpResultTableViewCell AddComponentTo(GameObject target)
        {
            CpResultTableViewCell content_cell = target.AddComponent<CpResultTableViewCell>();
            return content_cell;
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Initialize()
        {
			// transform.Find searches direct children only, and a missing child makes .gameObject
			// throw.
			firstreward_title_ = transform.Find ("firstreward_title").gameObject;
			drop_title_ = transform.Find ("drop_title").gameObject;
			none_text_ = transform.Find ("txt_none").gameObject;

			// リストはじめ初回報酬作成
			GameObject first_reward_parent = firstreward_title_.transform.Find ("Item").gameObject;
			// The template stays at index 0 in its inactive state. With at least one reward, Setup
			// activates it again as the first icon.
			firstreward_item_list_.Add (first_reward_parent);
			//ひな形はもういらない
			first_reward_parent.SetActive (false);
			GameObject attach_object = null;
			for (int i = 0; i < first_reward_item_cell_max; i++) {
				// Cloning the inactive template makes the clones start inactive too, and each
				// clone is parented under the first-reward title.
				attach_object = GameObject.Instantiate (first_reward_parent);
				attach_object.GetComponent<Transform> ().SetParent (firstreward_title_.GetComponent<Transform> ());
				firstreward_item_list_.Add (attach_object);
			}
        }

        /// <summary>
        /// アイテム生成.
        /// </summary>
        /// <param name="reward">報酬</param>
        /// <param name="drop">ドロップ品</param>
        /// <returns></returns>
        public float Setup(List<CpRewardData> reward, List<CpTempAcquisition.ItemData> drop)
        {

            float x = 0;
            float y = 0;

            int j = 0;
            int k = 0;
            // Used as the row height: each further row of icons sits 150 lower.
            float width = 150;  // 戦利品アイテムの必要量,
            int RemakeTen = 5;
            float startWidth = 0;
            float starty = 0;
            // For a row holding n icons, noxArray[n-1] is the start x and stepArray[n-1] the
            // spacing, which centres the row. For example, 3 icons give -150, 0, 150, and 5 icons
            // give -220, -110, 0, 110, 220.
            float[] noxArray = { 0, -110, -150, -180, -220 };
            float[] stepArray = { 0, 220, 150, 120, 110 };
            float Wide = 0;

            none_text_.gameObject.SetActive(false);

            // With neither rewards nor drops, both titles are hidden, the none text is shown and a
            // fixed 100 is returned.
            if (reward.Count == 0 && drop.Count == 0)
            {
                firstreward_title_.gameObject.SetActive(false);
                drop_title_.gameObject.SetActive(false);
                none_text_.gameObject.SetActive(true);
                return 100.0f;
            }

            if (reward.Count > 0)
            {

                // k is the index of the partial last row. For example, 7 rewards give k = 1 and
                // surplus = 2.
                int surplus = reward.Count % RemakeTen;
                k = reward.Count / RemakeTen;

                // 初回報酬
                for (int i = 0; i < firstreward_item_list_.Count; i++)
                {
                    CpResultThumbnailItem img = firstreward_item_list_[i].GetComponent<CpResultThumbnailItem>();
                    if (reward.Count > i)
                    {
                        firstreward_item_list_[i].SetActive(true);
                        j = i / RemakeTen;
                        // Only row k uses the surplus-based layout, and full rows use the
                        // five-icon values. When the count is a multiple of five, no row has index
                        // k, so every row uses the five-icon layout.
                        if (k == j)
                        {
                            startWidth = noxArray[(surplus > 0) ? surplus - 1 : 0];
                            Wide = stepArray[(surplus > 0) ? surplus - 1 : 0];
                        }
                        else
                        {
                            startWidth = noxArray[4];
                            Wide = stepArray[4];
                        }
                        // Worked example with 7 rewards at i = 6: the row is j = 1 = k with
                        // surplus 2, so the start is -110 and the step is 220. That gives x = 220,
                        // placing the icon at 110.
                        x = (i % RemakeTen) * Wide;
                        j = i / RemakeTen;
                        y = -(j * width);

                        // The zero factor leaves a constant -100 offset, so row 0 sits at -100 and
                        // row 1 at -250.
                        starty = -(100 + 0 * (j + 1)) + y;

                        firstreward_item_list_[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(startWidth + x, starty, 0);

                        EnumDefine.ASSET_CATEGORY reward_type = reward[i].AssetCategory;

                        if (reward_type == EnumDefine.ASSET_CATEGORY.EQUIP)
                        {
                            // Equipment rewards show their equipment data's thumbnail path and
                            // element; every other category passes AssetId.
                            img.SetItemImage(reward_type, reward[i].EquipmentStatusInfo.EquipmentData.ThumbPath);
                            img.SetElement(reward[i].EquipmentStatusInfo.Element);
                        }
                        else
                        {
                            img.SetItemImage(reward_type, reward[i].AssetId);
                        }
                        // 新アイテム
                        img.SetNewItemIcon(false);
                        // 数
                        img.SetItemCount(reward_type, reward[i].AssetNum);
                    }
                    else
                    {
                        // Entries beyond the reward count are hidden. Rewards beyond the list's 17
                        // entries get no icon, because the loop runs over the list.
                        firstreward_item_list_[i].SetActive(false);
                    }
                }

                // ドロップ品なし
                if (drop.Count == 0)
                {
                    //ドロップは消す
                    drop_title_.gameObject.SetActive(false);
                    // The height is the reward title's local y, minus the spot where the drop
                    // title would go, plus 100. For one row, starty is -100, so the spot is -195.
                    return (firstreward_title_.GetComponent<Transform>().localPosition.y
                        - (starty - (width / 2) - 20)) + 100f;
                }

                // ドロップ品位置調整
                drop_title_.gameObject.SetActive(true);
                RectTransform drop_pos = drop_title_.GetComponent<RectTransform>();
                // The drop title goes half a row (75) below the last row's y, plus 20 more.
                drop_pos.anchoredPosition = new Vector2(0, (starty - (width / 2) - 20));
            }
            else
            {
                firstreward_title_.gameObject.SetActive(false);
                RectTransform drop_pos = drop_title_.GetComponent<RectTransform>();
                // With no rewards, the drop title takes the reward title's position.
                drop_pos.anchoredPosition = firstreward_title_.GetComponent<RectTransform>().anchoredPosition;
            }


            // Whenever drops exist, a fixed 200 is returned, whatever the number of reward rows.
            return 200.0f;
        }




        public override void Layout()
        {
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        void OnDestroy()
        {
        }

        /// <summary>
        /// タッチ
        /// </summary>
        public void OnDown()
        {
            is_long_tap_ = false;
            // Invoke finds the method by its name as a string, so renaming OnLongTap breaks the
            // long tap without a compile error.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        /// <summary>
        /// クリック時
        /// </summary>
        public void OnClick()
        {
            // Cancelling first stops a pending long tap. If it has already fired, the tap is not
            // raised.
            CancelInvoke("OnLongTap");
            if (!is_long_tap_)
            {
                if (OnTapCell != null)
                {
                    OnTapCell(CellIndex);
                }
            }
        }

        /// <summary>
        /// セレクト時
        /// </summary>
        public void OnSelect()
        {
            CancelInvoke("OnLongTap");
            if (!is_long_tap_)
            {
                if (animator_ != null)
                {
                    // The Close animation plays and the flag changes only when an Animator is
                    // assigned.
                    animator_.Play("Close");
                    is_selected_ = true;
                }
            }
        }

        /// <summary>
        /// クローズ時
        /// </summary>
        public void OnClose()
        {
            CancelInvoke("OnLongTap");
            if (!is_long_tap_)
            {
                if (animator_ != null)
                {
                    animator_.Play("Close");
                    is_selected_ = false;
                }
            }
        }

        /// <summary>
        /// Raises the close action event.
        /// </summary>
        public void OnCloseAction()
        {
            if (OnCloseItem != null)
            {
                OnCloseItem(is_selected_, CellIndex);
            }
        }

        /// <summary>
        /// Raises the long tap event.
        /// </summary>
        public void OnLongTap()
        {
            // The flag is set before listeners run, so the OnClick that follows the release is
            // suppressed.
            is_long_tap_ = true;
            if (OnLongTapCell != null)
            {
                OnLongTapCell(CellIndex);
            }
        }
    }
}
