/*
 * Drives the job change screen for one slot, main or support. SetUp takes the current character,
 * keeps its playable, non-deleted jobs, lays one icon per job in a horizontal scroll row and marks
 * lock and equipped states. Tapping an icon, or the automatic tap SetUp makes on the job already
 * in the slot, runs OnClickJobChangeIcon. That method updates the highlight and feeds the current
 * and selected jobs to the status view. It then sets the execute button's label, enabled state and
 * meaning (change or remove), and rebuilds the ability list. Icons and ability cells are pooled
 * and reused across calls. Results leave only through events: selected_callback_ gets the chosen
 * job, or null for removal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
    // Userの保持するCharacter情報を更新するためにCpCharacterを参照する
    public class CpJobChange : CpApplicationUIBase
    {
        /// <summary>
        /// 実行タイプ
        /// </summary>
        public enum EXECUTE_TYPE
        {
            /// <summary>
            /// Equip the selected job; OnClickChangeBtn passes SelectJobInfo.
            /// </summary>
            CHANGE,
            /// <summary>
            /// Clear the support slot; OnClickChangeBtn passes null.
            /// </summary>
            REMOVE,
        }
        /// <summary>
        /// ジョブ装備タイプ
        /// </summary>
        public enum JOB_EQUIP_TYPE
        {
            /// <summary>
            /// Slot being edited. SetUp and OnClickJobChangeIcon treat any value other than MAIN as
            /// the support slot when picking the current job.
            /// </summary>
            MAIN,
            SUB,
            NONE,
        }
        /// <summary>
        /// 所持しているjob一覧からjob_info_を叩いている
        /// </summary>
        public event System.Action<JobInfo> selected_callback_;
        /// <summary>
        /// Raised from the status view's detail request; it always receives SelectJobInfo.
        /// </summary>
        public event System.Action<JobInfo> show_detail_callback_;
        /// <summary>
        /// タップジョブアイコンコールバック.
        /// </summary>
        public event System.Action<JobInfo> tapped_job_icon_callback_;

        // ジョブ関係
        EXECUTE_TYPE current_execute_type = EXECUTE_TYPE.CHANGE;

        /// <summary>
        /// Set only by OnClickJobChangeIcon, so it is null until the first tap or automatic
        /// selection.
        /// </summary>
        public JobInfo SelectJobInfo { get; private set; } // 現在選択中のジョブ情報

        [TooltipAttribute("メインジョブの文字色")]
        [SerializeField] private Color main_job_str_color_ = Color.white;
        [TooltipAttribute("サポートジョブのもじしょく")]
        [SerializeField] private Color sub_job_str_color_ = Color.white;

        /// <summary>
        /// アビリティをタップした時のイベント
        /// Param1 JobAbilityTable.JobAbilityId
        /// Param2 AbilityStatusTable.AbilityStatusId
        /// </summary>
        public event System.Action<int, int> TappedAbilityEvent;

        #region Button
        /// <summary>
        /// ジョブ変更ボタン
        /// </summary>
        [TooltipAttribute("ジョブ変更ボタンオブジェクトを指定")]
        [SerializeField] private Button execute_btn_;
        #endregion

        #region StatusArea
        [Header("■■■■■■ ステータス値 ■■■■■■")]
        [TooltipAttribute("ステータスビューエリア")]
        [SerializeField] private RectTransform status_view_container_;
        #endregion

        #region AbilityArea
        [Header("■■■■■■ ジョブ詳細 ■■■■■■")]
        /// <summary>
        /// 基本アビリティCell
        /// </summary>
        [TooltipAttribute("基本アビリティCellを指定")]
        [SerializeField] private CpJobAbilityCell base_ability_cell;

        /// <summary>
        /// Scrollするエリア
        /// </summary>
        [TooltipAttribute("ScrollRectオブジェクトを指定")]
        [SerializeField] private ScrollRect ability_scroll_rect;

        /// <summary>
        /// Cellの行間スペース
        /// </summary>
        [TooltipAttribute("Cellの間隔を指定")]
        [SerializeField] private float ability_cell_margin;
        #endregion

        #region JobIconArea
        [Header("■■■■■■ ジョブアイコンエリア ■■■■■■")]
        /// <summary>
        /// 基本ジョブアイコン
        /// </summary>
        [TooltipAttribute("基本ジョブアイコンを指定")]
        [SerializeField] private GameObject base_job_icon;

        /// <summary>
        /// Scrollするエリア
        /// </summary>
        [TooltipAttribute("ScrollRectオブジェクトを指定")]
        [SerializeField] private ScrollRect job_icon_scroll_rect;

        /// <summary>
        /// Cellの行間スペース
        /// </summary>
        [TooltipAttribute("アイコンの間隔を指定")]
        [SerializeField] private float job_icon_margin;
        #endregion

        [TooltipAttribute("help_btn")]
        [SerializeField] private Button help_btn_var;

        /// <summary>
        /// メリポヘルプ画面への遷移
        /// </summary>
        public System.Action MeripoHelpCallback;
        /// <summary>
        /// False while SetUp lays out icons, so its automatic tap on the equipped job does not
        /// raise tapped_job_icon_callback_.
        /// </summary>
        private bool is_icon_tap;

        [TooltipAttribute("tutorial_obj_var")]
        [SerializeField] private RectTransform tutorial_obj_var;

        [TooltipAttribute("tutorial_obj_var")]
        [SerializeField] private RectTransform tutorial_hands_var;

        [TooltipAttribute("tutorial_obj_var")]
        [SerializeField] private RectTransform tutorial_hands_block_var;

        JobStatusView status_view_;
        /// <summary>
        /// When false, every job except the main job is shown locked and cannot be chosen.
        /// </summary>
        bool unlock_change_job_ = false;

        List<GameObject> job_icons;
        /// <summary>
        /// Gate checked at the start of OnClickJobChangeIcon; toggled through SetTapJobIconEnable.
        /// </summary>
        bool can_change_job_ = true;
        [TooltipAttribute("メニュー表示ボタン")]
        [SerializeField] private Button menu_btn_;

        /// <summary>
        /// Pool of ability rows reused by SetAbilityList; grows but never shrinks.
        /// </summary>
        List<CpJobAbilityCell> ability_cells;
        JOB_EQUIP_TYPE job_equip_type_;
        /// <summary>
        /// Filtered jobs from the last SetUp, one per visible icon in the same order.
        /// </summary>
        JobInfo[] jobs_;
        CpCharaSaveFormat user_character_;
        CpUserInfo user_info_;

        public void ForTutorialView(bool active, bool hands_active)
        {
            // Requests a sibling index past the last child, placing the overlay last under its
            // parent so it draws over the other panels.
            tutorial_obj_var.SetSiblingIndex(tutorial_obj_var.transform.parent.childCount + 1);
            tutorial_obj_var.gameObject.SetActive(active);
            tutorial_hands_var.gameObject.SetActive(hands_active);
            tutorial_hands_block_var.gameObject.SetActive(hands_active);
        }

        public override void Open()
        {
            base.Open();

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Close
        /// </summary>
        public override void Close()
        {
            
            gameObject.SetActive(false);
            base.Close();
        }

        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            // The status view exists only after Awake. SetUp and OnClickJobChangeIcon both use it,
            // so neither may run earlier.
            status_view_ = JobStatusView.Create(status_view_container_.gameObject);
            status_view_.OnSelectedJobDetail = this.OnLongTapJobIcon;
            status_view_.OnSelectedMeripoHelp = OnTapMeripoHelp;
        }

        /// <summary>
        /// 装備タイプに応じてジョブアイコンを表示する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="user_info"></param>
        public void SetUp(JOB_EQUIP_TYPE type, CpUserInfo user_info)
        {
            user_character_ = user_info.CurrentCharacter;
            user_info_ = user_info;
            unlock_change_job_ = user_info.UnlockJobSelect();
            int main_job_lv = 0;
            if(user_character_.MainJob != null) {
                main_job_lv = user_character_.MainJob.JobLevel.Value;
            }

            job_equip_type_ = type;

            // Hides the template so only its clones appear in the row.
            base_job_icon.SetActive(false);
            // Two empty JobInfo objects give a blank comparison until the automatic selection
            // below fills real jobs.
            status_view_.Setup(type, user_info_, new JobInfo(), new JobInfo());

            status_view_.Open();

            // ジョブアイコンのインスタンス化
            if (job_icons == null) {
                job_icons = new List<GameObject>();
            }
            //オープンしてるジョブリストで削除想定の表示させない設定
            jobs_ = user_character_.JobContainer.List.FindAll(j => (j.JobData.DeleteFlg == 0 && j.JobData.Playable == 1)).ToArray();

            GameObject target = null;
            RectTransform rt;
            var pos = Vector2.zero;

            // Ends as the right edge of the last icon and becomes the scroll content width.
            float align_position = 0;
            int count = 0;


            // Job already in the edited slot; may be null when the slot is empty.
            JobInfo current_job_ = null;
            if(job_equip_type_ == JOB_EQUIP_TYPE.MAIN) {
                current_job_ = user_character_.MainJob;
            }
            else {
                current_job_ = user_character_.SubJob;
            }

            // jobアイコン.非表示
            foreach (var icon in job_icons) {
                icon.SetActive(false);
            }
            int icon_idx = 0;

            is_icon_tap = false;
            foreach (var job_info in jobs_) {

                // 用意されているデータ以上の数が来た場合はインスタンスする
                if (job_icons.Count > icon_idx) {
                    target = job_icons[icon_idx];
                }
                else {
                    target = GameObject.Instantiate(base_job_icon);
                    job_icons.Add(target);
                }
                // 1列で表示する
                target.SetActive(true);
                rt = target.GetComponent<RectTransform>();
                // Passing false keeps the clone's local size and anchors rather than its world
                // position.
                rt.SetParent(job_icon_scroll_rect.content.transform, false);
                pos = rt.anchoredPosition;
                // Icons sit in one row at (width + margin) * index, e.g. width 100 and margin 10
                // give x = 0, 110, 220. After the third icon align_position is 320.
                pos.x = (rt.sizeDelta.x + job_icon_margin) * count;
                rt.anchoredPosition = pos;

                align_position = pos.x + rt.sizeDelta.x;

                // Adds the icon script when the template lacks it, so clones always have one.
                CpJobChangeIcon icon_script = target.GetComponent<CpJobChangeIcon>();
                if (icon_script == null) {
                    icon_script = target.AddComponent<CpJobChangeIcon>();
                }
                // The icon's SetUp clears lock, equipped and selected, so the states assigned
                // below start fresh on reused icons.
                icon_script.SetUp(job_info, OnClickJobChangeIcon);

                var path = string.Empty;
                path = job_info.JobData.ThumbPath;

                // The callback uses the first sprite returned, or clears the thumbnail when none
                // came back.
                LoadSprite(path, (sps) => {
                    if (sps != null && sps.Length > 0) {
                        icon_script.AddThumbnail(sps[0]);
                    }
                    else {
                        icon_script.AddThumbnail(null);
                    }
                });
                target.gameObject.SetActive(true);
                count++;

                // Compared by JobId, because the character's MainJob is a separate JobInfo
                // reference.
                bool is_main = user_character_.MainJob != null && job_info.JobId == user_character_.MainJob.JobId;

                // With job selection unlocked, the lock follows IsAvailable. Otherwise only the
                // main job stays unlocked.
                if (unlock_change_job_)
                {
                    icon_script.Locked = !job_info.IsAvailable;
                }
                else
                {
                    icon_script.Locked = !is_main;
                }

                // Main takes precedence: a job matching both slots gets the main label and color.
                if (is_main) {
                    // 装備済表示
                    icon_script.Equiped = true;
                    icon_script.EquipedLabel = "メイン";
                    icon_script.EquipedLabelColor = main_job_str_color_;
                }
                else if (user_character_.SubJob != null && job_info.JobId == user_character_.SubJob.JobId) {
                    icon_script.Equiped = true;
                    icon_script.EquipedLabel = "サポート";

                    icon_script.EquipedLabelColor = sub_job_str_color_;
                } else {
                    icon_script.Equiped = false;
                }

                // Keeps the ability template hidden; only its clones in ability_cells are shown.
                base_ability_cell.gameObject.SetActive(false);
                // Simulates a tap on the job already in the slot, selecting it and filling the
                // status view and ability list as a user tap would.
                if (current_job_ != null && job_info.JobId == current_job_.JobId) {
                    icon_script.OnClick();
                } else if( current_job_ == null && icon_idx == 0) {
                    // With an empty slot nothing is selected, so the execute button starts
                    // disabled.
                    execute_btn_.interactable = false;
                }

                icon_idx++;
            }
            is_icon_tap = true;

            var size = job_icon_scroll_rect.content.sizeDelta;
            // Content width matches the row, e.g. 320 for three 100-wide icons with margin 10.
            size.x = align_position;
            job_icon_scroll_rect.content.sizeDelta = size;


            // Rebinding after clearing keeps repeated SetUp calls from stacking handlers.
            execute_btn_.onClick.RemoveAllListeners();
            execute_btn_.onClick.AddListener(OnClickChangeBtn);
            // Taps are enabled only after the automatic selection above has run.
            SetTapJobIconEnable(true);

            help_btn_var.onClick.RemoveAllListeners();
            help_btn_var.onClick.AddListener(OnClickHelp);

            menu_btn_.onClick.RemoveAllListeners();
            menu_btn_.onClick.AddListener(OnClickMenu);
        }


        //-------------------------------------------------------
        // ヘルプボタン
        //-------------------------------------------------------

        /// <summary>
        /// タップヘルプボタンコールバック
        /// </summary>
        public event System.Action HelpEvent;

        /// <summary>
        /// ボタンがタップされたときに来るコールバック
        /// </summary>
        private void OnClickHelp() {
            // The help button only raises HelpEvent; the subscriber decides what to show.
            if (HelpEvent != null) {
                HelpEvent();
            }
        }


        /// <summary>
        /// メリポヘルプ画面への遷移
        /// </summary>
        private void OnTapMeripoHelp()
        {
            if(MeripoHelpCallback != null)
            {
                MeripoHelpCallback();
            }
        }

        /// <summary>
        /// ジョブのアイコンの長押しのコールバック
        /// </summary>
        /// <param name="job"></param>
        private void OnLongTapJobIcon(JobInfo job)
        {
            if (show_detail_callback_ != null)
            {
                // Passes the selected job, not the job argument from the status view.
                show_detail_callback_(SelectJobInfo);
            }
        }

        /// <summary>
        /// 所持していないジョブIDの一覧を取得する
        /// </summary>
        /// <param name="jobs"></param>
        /// <returns></returns>
        private int[] GetIgnoreJobData(JobInfo[] jobs)
        {
            // Collects ids of playable, non-deleted table jobs that are missing from jobs. For
            // example, table jobs 1, 2, 3 with jobs holding 2 returns {1, 3}.
            var list = new List<int>();

            bool is_add = false;
            foreach(JobTable.JobData j in JobTablePeer.GetTable().GetAllData)
            {
                // 削除済み または プレイ不可のジョブは飛ばす
                if (j.DeleteFlg == 1 || j.Playable == 0) { continue; }

                // Reset for each table job; any later match in the inner loop clears it.
                is_add = true;

                foreach (JobInfo established_job in jobs)
                {
	                // 所持しているジョブは飛ばす
                    if (established_job.JobId == j.JobId)
                    {
                        is_add = false;
                        // continue only moves to the next owned job. Once is_add is false, nothing
                        // in the inner loop sets it back, so the match still excludes the job.
                        continue;
                    }
                }

                if (is_add)
                {
                    list.Add(j.JobId);
                }
            }

            return list.ToArray();
        }

        public void SetTapJobIconEnable(bool active)
        {
            // Callers can block icon taps, e.g. during a pending request. SetUp turns this back
            // on.
            can_change_job_ = active;
        }

        /// <summary>
        /// ジョブアイコンのタップしたときの処理。
        /// </summary>
        /// <param name="job_info"></param>
        private void OnClickJobChangeIcon(JobInfo job_info) {

            // Returns before any selection change, so a blocked tap leaves the highlight, status
            // view and button as they were.
            if (can_change_job_ == false) {
                return;
            }

            foreach (var icon in job_icons) {
                var icon_script = icon.GetComponent<CpJobChangeIcon>();
                // Exactly the icons with the tapped JobId become Selected. Selected also disables
                // that icon's button, so re-tapping the selected icon does nothing.
                icon_script.Selected = icon_script.JobId == job_info.JobId;
            }

            // Reports only user taps; SetUp's automatic selection runs while is_icon_tap is false.
            if(tapped_job_icon_callback_ != null && is_icon_tap) {
                tapped_job_icon_callback_(job_info);
            }

            SelectJobInfo = job_info;
            JobInfo current_job = null;

            // Same slot rule as in SetUp: MAIN reads the main job, anything else the support job.
            if(job_equip_type_ == JOB_EQUIP_TYPE.MAIN) {
                current_job = user_character_.MainJob;
            }
            else {
                current_job = user_character_.SubJob;
            }

            int main_job_lv = 0;
            if (user_character_.MainJob != null)
            {
                main_job_lv = user_character_.MainJob.JobLevel.Value;
            }

            // The status view compares the slot's current job with the newly selected one.
            status_view_.Setup(job_equip_type_, user_info_, current_job, SelectJobInfo);

            bool is_selected_main = user_character_.MainJob != null && job_info.JobId == user_character_.MainJob.JobId;
            // Disabled by default; only the last two branches below enable it.
            execute_btn_.interactable = false;

            // The button is disabled with the change label when the job is locked, or when it is
            // already in a slot it cannot move to. In the main slot that means the current main or
            // current support. In the support slot it means the current main. Otherwise it enables
            // removal when the support slot's own job is selected, and enables change for any
            // other job.
            string execute_btn_string = string.Empty;
            if (
                (unlock_change_job_ ? !job_info.IsAvailable : !is_selected_main) // 習得条件を満たしていないまたは未所持の場合
                ||
                // ジョブ変更の場合
                (
                    (job_equip_type_ == JOB_EQUIP_TYPE.MAIN && user_character_.MainJob != null && user_character_.SubJob != null && job_info.JobId == user_character_.SubJob.JobId) ||
                    (job_equip_type_ == JOB_EQUIP_TYPE.MAIN && user_character_.MainJob != null && job_info.JobId == user_character_.MainJob.JobId) ||
                    (job_equip_type_ == JOB_EQUIP_TYPE.SUB && job_info.JobId == user_character_.MainJob.JobId) 
                )
               ) {
                    // 変更
                    execute_btn_string = "変更";
                    // current_execute_type is left unchanged here; it cannot be used because the
                    // button is disabled.
                    execute_btn_.interactable = false;
            }
            else
            if (job_equip_type_ == JOB_EQUIP_TYPE.SUB && user_character_.SubJob != null && job_info.JobId == user_character_.SubJob.JobId) {
                // Selecting the job already in the support slot turns the button into removal,
                // with its label from the text table.
                execute_btn_string = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10013);
                execute_btn_.interactable = true;
                current_execute_type = EXECUTE_TYPE.REMOVE;
            } else
            {
                // Any other unlocked job can be equipped into the slot.
                execute_btn_string = "変更";
                execute_btn_.interactable = true;
                current_execute_type = EXECUTE_TYPE.CHANGE;
            }
            // The label is the child named "Text" under the execute button.
            execute_btn_.transform.Find("Text").GetComponent<Text>().text = execute_btn_string;
            // The ability list always follows the most recently tapped job.
            SetAbilityList(job_info);
        }

        /// <summary>
        /// 選択されたジョブのアビリティ一覧を表示します。
        /// </summary>
        /// <param name="job"></param>
        private void SetAbilityList(JobInfo job)
        {
            if(ability_cells == null) {
                // Created once and kept across jobs, so switching jobs reuses rows instead of
                // cloning new ones.
                ability_cells = new List<CpJobAbilityCell>();
            }

            // Rows for the job, joined with ability data. Each row becomes one cell in order.
            var ja_datas = JobAbilityTablePeer.GetByJobIdJoinAbility(job.JobId);

            RectTransform rt;
            Vector2 pos;

            int idx = 0;
            // Row spacing comes from the template's height plus ability_cell_margin.
            var cell_height = base_ability_cell.GetComponent<RectTransform>().sizeDelta.y;
            base_ability_cell.gameObject.SetActive(false);
            float align_position = 0;

            // Hides every pooled row first, so rows beyond this job's ability count stay hidden.
            foreach (var cell in ability_cells) {
                cell.gameObject.SetActive(false);
            }

            // アビリティセルの数分だけループを回している
            foreach (var a in ja_datas) {
                CpJobAbilityCell ability_cell = null;
                // Reused rows keep the position set when they were created. Pool index and y
                // position always correspond, so only new clones need placing.
                if (ability_cells.Count > idx) {
                    ability_cell = ability_cells[idx];
                }
                else {
                    ability_cell = GameObject.Instantiate(base_ability_cell.gameObject).GetComponent<CpJobAbilityCell>();
                    rt = ability_cell.GetComponent<RectTransform>();
                    rt.SetParent(ability_scroll_rect.content.transform, false);
                    pos = rt.anchoredPosition;
                    // Rows stack downward at -(index * (height + margin)); e.g. height 80 and
                    // margin 5 give y = 0, -85, -170.
                    pos.y = -(idx * (cell_height + ability_cell_margin));
                    rt.anchoredPosition = pos;

                    ability_cells.Add(ability_cell);

                    // 外からセルに対してはactionを叩けないので、ここで登録する必要があります
                    ability_cell.OnClickEvent -= OnClickCell;
                    ability_cell.OnClickEvent += OnClickCell;
                }


                // Rows whose required level exceeds the job's current level are shown disabled,
                // e.g. a level 10 job and a row requiring 15.
                if (job.JobLevel.Value < a.JobLevel) {
                    ability_cell.EnableAbility = false;
                }
                else {
                    ability_cell.EnableAbility = true;
                }
                ability_cell.gameObject.SetActive(true);

                ability_cell.SetUp(job.JobId, a, user_info_);
                idx++;
                // After three rows of height 80 with margin 5, this is -255; negated below, it
                // gives a content height of 255.
                align_position = -(idx * (cell_height + ability_cell_margin));
            }

            var size = ability_scroll_rect.content.sizeDelta;
            // Content height covers all visible rows so the list scrolls to the last one.
            size.y = -align_position;
            ability_scroll_rect.content.sizeDelta = size;
        }

        /// <summary>
        /// 表示中のジョブの内容を更新する
        /// </summary>
        /// <param name="job"></param>
        public void RefreshJobAbilityCells(JobInfo job)
        {
            if (ability_cells == null)
            {
                return;
            }

            // Refreshes every pooled row, including rows hidden by the last SetAbilityList,
            // re-reading levels from the current user data.
            foreach (var cell in ability_cells)
            {
                cell.Refresh();
            }
        }

        private void OnClickCell(CpJobAbilityCell cell) {
            if (TappedAbilityEvent != null) {
                // Reports the JobAbilityId from the table row and the AbilityStatusId resolved by
                // the cell's last Refresh.
                TappedAbilityEvent(cell.JobAbilityData.JobAbilityId, cell.AbilityStatusData.AbilityStatusId);
            }
        }

        // ボタン
        /// <summary>
        /// 「変更」を叩いた? Normal_Or_Mainでこの画面を呼び出した場合
        /// </summary>
        private void OnClickChangeBtn() {

            if(selected_callback_ != null) {
                // Removal is signalled by null; a change sends the selected job.
                if(current_execute_type == EXECUTE_TYPE.REMOVE) {
                    selected_callback_(null);
                } else {
                    selected_callback_(SelectJobInfo);
                }
            }

        }

        private void OnClickMenu() {
            if (MenuEvent != null) {
                MenuEvent();
            }
        }

        public event System.Action MenuEvent;

        protected override void OnDestroy() {
            // Listeners are cleared before base teardown so the buttons hold no handlers of this
            // screen.
            execute_btn_.onClick.RemoveAllListeners();
            help_btn_var.onClick.RemoveAllListeners();
            menu_btn_.onClick.RemoveAllListeners();

            base.OnDestroy();
        }
    }

}
