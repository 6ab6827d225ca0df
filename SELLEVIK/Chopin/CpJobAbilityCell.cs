/*
 * Displays one job ability row. SetUp stores the job id, the job-ability table row and the user
 * info, then Refresh looks the ability up through the current character's job container and fills
 * the name, unlock level, character/job label, ability level and icon. The owning list sets
 * EnableAbility to grey the row and show a lock. A button tap is forwarded through OnClickEvent
 * with the cell itself, so the owner can read the cached data properties. SetUp calls Init first,
 * so the icon found by a recursive child search is in place before Refresh uses it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpJobAbilityCell : MonoBehaviour
    {

        // コールバック
        public event System.Action<CpJobAbilityCell> OnClickEvent;

        /// <summary>
        /// Job whose ability container Refresh reads; set by SetUp.
        /// </summary>
        int job_id_ = 0;
        
        private JobAbilityTable.JobAbilityData job_ability_data_;
        private AbilityTable.AbilityData ability_data_;
        private AbilityStatusTable.AbilityStatusData ability_status_data_;
        private CpUserInfo user_info_;

        /// <summary>
        /// Not serialized; filled by Traverse from a child object named "ItemIcon".
        /// </summary>
        private CpItemIcon ability_icon_;
        // アビリティ名
        [SerializeField] private Text ability_name_;
        // キャラアビリティをジョブアビリティかどうかの表示
        [SerializeField] private Text master_type_;
        // レベル
        [SerializeField] private Text level_text_;
        // 背景画像
        [SerializeField] private Image cell_bg_;

        [SerializeField] Image ability_lock_icon;

        [SerializeField] Button cell_btn;
        
		[SerializeField] Text txt_ability_lv_;
        


        void Init()
        {

            // Reused cells skip the hierarchy walk once the icon has been found. If no such child
            // exists, the walk repeats on every SetUp.
            if (ability_icon_ == null)
            {
                Traverse(this.transform);
            }
        }

        /// <summary>
        /// Depth-first walk over every descendant. If several children share the name, the last one
        /// visited wins.
        /// </summary>
        void Traverse(Transform t)
        {
            foreach (Transform ct in t)
            {
                switch (ct.name)
                {
                    case "ItemIcon":
                        ability_icon_ = ct.GetComponent<CpItemIcon>();
                        break;
                }

                Traverse(ct);
            }
        }

        public void SetUp(int job_id, JobAbilityTable.JobAbilityData ja_data, CpUserInfo user_info) {
            Init();
            job_id_ = job_id;
            job_ability_data_ = ja_data;
            user_info_ = user_info;

            Refresh();
        }

        public void Refresh() {

            JobInfo job_info = null;
            // Resolves the JobInfo for job_id_ on the character currently selected in the user
            // info. Ability level, status and icon come from that job's ability container, not
            // from the table row.
            user_info_.CurrentCharacter.JobContainer.TryGetJob(job_id_, out job_info);
            var ability_info = job_info.AbilityContainer.GetJobAbility(job_ability_data_.JobAbilityId);
            // dataの取得
            ability_data_ = ability_info.AbilityData;
            ability_status_data_ = ability_info.AbilityStatusData;

            ability_name_.text = ability_data_.Name;
            // Shows the job level the ability needs, e.g. a row with JobLevel 15 reads "Lv15". The
            // owner compares the same value with the job's level to decide EnableAbility.
            level_text_.text = "Lv" + job_ability_data_.JobLevel;
            // A CharacterFlag of 1 shows the character label; any other value shows the job label.
            master_type_.text = job_ability_data_.CharacterFlag == 1 ? "キャラ" : "ジョブ";
            // Current level of the ability itself, separate from the unlock level in level_text_.
            txt_ability_lv_.text = ability_info.Level.ToString();


            if (ability_icon_ != null)
            {
                ability_icon_.SetItemImage(ability_info.AssetCategory, ability_info.AbilityId);
            }

            // Clearing first keeps repeated Refresh calls from stacking handlers, which would
            // raise OnClickEvent several times per tap.
            cell_btn.onClick.RemoveAllListeners();
            cell_btn.onClick.AddListener(OnClickCell);
        }

        /// <summary>
        /// Passes the cell itself so subscribers can read JobAbilityData and AbilityStatusData from
        /// it.
        /// </summary>
        private void OnClickCell() {
            if (OnClickEvent != null) {
                OnClickEvent(this);
            }
        }

        /// <summary>
        /// 有効/無効の切り替え
        /// </summary>
        private bool enable_ = true;
        public bool EnableAbility {
            get {
                return enable_;
            }

            set {
                // Only changes visuals: the lock icon and a grey background. The button stays
                // clickable, so OnClickEvent still fires on a disabled row.
                enable_ = value;
                if (enable_ == true)
                {
                    ability_lock_icon.gameObject.SetActive(false);
                    cell_bg_.color = Color.white;
                }
                else
                {
                    ability_lock_icon.gameObject.SetActive(true);
                    cell_bg_.color = Color.gray;
                }
            }
        }

        /// <summary>
        /// Null until Refresh has run.
        /// </summary>
        public AbilityTable.AbilityData AbilityData
        {
            get { return ability_data_; }
        }

        public AbilityStatusTable.AbilityStatusData AbilityStatusData
        {
            get { return ability_status_data_; }
        }

        public JobAbilityTable.JobAbilityData JobAbilityData
        {
            get { return job_ability_data_; }
        }

        public int AbilityId
        {
            // Reads through ability_data_, so it is only usable after Refresh.
            get { return AbilityData.AbilityId; }
        }
    }
}
