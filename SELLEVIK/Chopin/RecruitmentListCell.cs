/*
 * Fills one row of a recruitment list from recruitList[ID] of a member-list response: host name,
 * minutes left, number of empty slots, host message, and five job icons for the host and members.
 * On its first call, SetupParamater caches child components by path and builds the five icon
 * entries. Each call then writes the row's values. Update recounts the minutes every frame as
 * remain_time_ minus fsm_.ElapsedTime, so SetupParamater must have stored fsm_ before then. The
 * row button, through AddCallback, and each icon button report this cell's ID.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 募集リストセル
    /// </summary>
    public class RecruitmentListCell : MonoBehaviour
    {
        /// <summary>
        /// 職業アイコン情報
        /// </summary>
        public class JobIcon
        {
            /// <summary>
            /// Second argument given to on_click. It is set to the slot index minus one, so the
            /// host slot 0 gets -1 and member slots 1 to 4 get 0 to 3.
            /// </summary>
            public int id_;
            public Image img_job_;
            /// <summary>
            /// Overlay set active while a member slot is not filled by a joined user; slot 0 never
            /// looks one up.
            /// </summary>
            public Transform img_mask_;
            public Button button_;
        }

        /// <summary>
        /// コンテンツシーンを呼び出ししたシーンクラスを保持
        /// </summary>
        ContentFinderSceneFsm fsm_;

        /// <summary>
        /// 募集リストセル番号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 募集リストセル番号
        /// </summary>
        public int TitleID { get; set; }

        /// <summary>
        /// ボタン
        /// </summary>
        Button button_;
        /// <summary>
        /// Shown only when SetupParamater's flg is true.
        /// </summary>
        Transform arrow_;
        /// <summary>
        /// Shown when the local user is the host of this recruitment or one of its joined members.
        /// </summary>
        Transform window_mask_;
        Text text_title_;
        Text text_time_limit_title_;
        Text text_time_limit_;
        Text text_minute_;
        Text text_num_limit_title_;
        Image image_num_limit_;
        Text text_num_limit_end_;
        Text text_description_;
        /// <summary>
        /// Seconds left as received in the response; the displayed minutes are this value divided
        /// by 60.
        /// </summary>
        float remain_time_;

        /// <summary>
        /// Filled once with five entries; the Count check keeps later calls from adding more.
        /// </summary>
        List<JobIcon> job_icon_list_ = new List<JobIcon>();

        /// <summary>
        /// 情報を反映
        /// </summary>
        public void SetupParamater(ContentFinderSceneFsm fsm, ContentsFinderRecruitmentMemberListResponse response_data, Action<int, int> on_click, bool flg)
        {
            fsm_ = fsm;
            // Compared against the host's user_id and each member's join_user_id to decide
            // window_mask_.
            var user_id = fsm.GetGameMain().UserInfo.UserId;
            // Each lookup runs only while its field is null, so a reused cell resolves its paths
            // once.
            if (arrow_ == null) transform.TryFind("cfrl2p_list_cell_bg/arrow", transform => { transform.TryGetComponent<Transform>(c => { arrow_ = c; }); });
            if (window_mask_ == null) transform.TryFind("cfrl2p_list_cell_bg_2_var", transform => { transform.TryGetComponent<Transform>(c => { window_mask_ = c; }); });
            if (text_title_ == null) transform.TryFind("txbg/cfrlp_listcell_1_tx_var", transform => { transform.TryGetComponent<Text>(c => { text_title_ = c; }); });
            if (text_time_limit_title_ == null) transform.TryFind("cfrl2p_time/txlabel", transform => { transform.TryGetComponent<Text>(c => { text_time_limit_title_ = c; }); });
            if (text_time_limit_ == null) transform.TryFind("cfrl2p_time/cfrl2p_tx_time_var", transform => { transform.TryGetComponent<Text>(c => { text_time_limit_ = c; }); });
            if (text_minute_ == null) transform.TryFind("cfrl2p_time/txlabel_m", transform => { transform.TryGetComponent<Text>(c => { text_minute_ = c; }); });
            if (text_num_limit_title_ == null) transform.TryFind("cfrl2p_txbg/txlabel", transform => { transform.TryGetComponent<Text>(c => { text_num_limit_title_ = c; }); });
            if (image_num_limit_ == null) transform.TryFind("cfrl2p_txbg/cfrl2p_tx_userno_var", transform => { transform.TryGetComponent<Image>(c => { image_num_limit_ = c; }); });
            if (text_num_limit_end_ == null) transform.TryFind("cfrl2p_txbg/cfrl2p_tx_ptno_1_tx_var", transform => { transform.TryGetComponent<Text>(c => { text_num_limit_end_ = c; }); });
            if (text_description_ == null) transform.TryFind("cfrl2p_hostmsg/cfrl2p_hostmsg_tx_var", transform => { transform.TryGetComponent<Text>(c => { text_description_ = c; }); });

            // on_click is captured only on the first call, while ID is read at click time, so a
            // cell that is later given a new ID reports the new ID.
            if (job_icon_list_.Count == 0)
            {
                for (var i = 0; i < 5; i++)
                {
                    var data = new JobIcon();
                    transform.TryFind("cfrl2p_jobicon_" + (i + 1) + "_var", transform => { transform.TryGetComponent<Image>(c => { data.img_job_ = c; }); });
                    // For example, i = 2 builds the entry for "cfrl2p_jobicon_3_var" with id_ = 1.
                    data.id_ = i - 1;
                    data.button_ = data.img_job_.GetComponent<Button>();
                    data.button_.onClick.RemoveAllListeners();
                    data.button_.onClick.AddListener(() => { on_click(ID, data.id_); });
                    // Slot 0 is the host icon and has no overlay; ChangeJobIcon only touches
                    // overlays from index 1 onward.
                    if (i != 0 && data.img_mask_ == null) data.img_job_.transform.TryFind("jobicon_" + (i + 1) + "_black_var", transform => { transform.TryGetComponent<Transform>(c => { data.img_mask_ = c; }); });
                    job_icon_list_.Add(data);
                }
            }

            if (response_data != null && response_data.recruitList != null)
            {
                // Starts true when the local user is the host; the loop below also sets it true if
                // the user has joined.
                bool is_window_mask = user_id == response_data.recruitList[ID].user_id;
                if (response_data.recruitList[ID].memmberList != null)
                {
                    for (int i = 0; i < response_data.recruitList[ID].memmberList.Count; i++)
                    {
                        if (response_data.recruitList[ID].memmberList[i].join_user_id == user_id)
                        {
                            is_window_mask = true;
                        }
                    }
                }
                if (window_mask_ != null) window_mask_.gameObject.SetActive(is_window_mask);
                if (text_title_ != null) text_title_.text = response_data.recruitList[ID].user_name;
                ChangeJobIcon(fsm, response_data);
                // Updated only when the response has a recruitList; otherwise the previous value
                // is kept.
                remain_time_ = response_data.recruitList[ID].remainTime;
                // The sprite is picked by name from the empty count, for example emptyNumber 3
                // loads "num_3".
                if (image_num_limit_ != null) image_num_limit_.sprite = fsm.GetSpriteManager().GetSprite("num_" + response_data.recruitList[ID].emptyNumber);
                // Half-width spaces are replaced with full-width ones. A null or empty description
                // leaves the previous text in place.
                if (text_description_ != null) if (!string.IsNullOrEmpty(response_data.recruitList[ID].description)) text_description_.text = response_data.recruitList[ID].description.Replace(" ", "　");
            }
            if (arrow_ != null) arrow_.gameObject.SetActive(flg);
            // Disables the whole Button component, not just its interactable flag, when flg is
            // false.
            Button().enabled = flg;
            if (text_time_limit_title_ != null) text_time_limit_title_.text = "あと";
            // Initial text is unformatted, for example 150 seconds shows "2.5"; Update rewrites it
            // each frame.
            if (text_time_limit_ != null) text_time_limit_.text = (remain_time_ / 60f) + "";
            if (text_minute_ != null) text_minute_.text = "分";
            if (text_num_limit_title_ != null) text_num_limit_title_.text = "あと";
            if (text_num_limit_end_ != null) text_num_limit_end_.text = "人";
        }

        /// <summary>
        /// 毎Frame処理
        /// </summary>
        void Update()
        {
            // With remain_time_ 200 and ElapsedTime 20, 180 / 60 shows "3". Once ElapsedTime
            // passes remain_time_, the text shows "0".
            if (text_time_limit_ != null) text_time_limit_.text = (remain_time_ - fsm_.ElapsedTime) >= 0 ? ((remain_time_ - fsm_.ElapsedTime) / 60f).ToString("0.") : 0 + "";
        }

        /// <summary>
        /// ボタンの取得
        /// </summary>
        private Button Button()
        {
            // The root Button is looked up once and cached for AddCallback and SetupParamater.
            if (button_ == null) transform.TryGetComponent<Button>(c => { button_ = c; });
            return button_;
        }

        /// <summary>
        /// コールバックを登録
        /// </summary>
        public void AddCallback(Action<int> callback)
        {
            // Removing earlier listeners first means repeated AddCallback calls replace the row
            // callback instead of stacking it.
            Button().onClick.RemoveAllListeners();
            Button().onClick.AddListener(() =>
            {
                if (callback != null) callback(ID);
            });
        }

        /// <summary>
        /// 職業アイコンの変更
        /// </summary>
        private void ChangeJobIcon(ContentFinderSceneFsm fsm, ContentsFinderRecruitmentMemberListResponse response_data)
        {
            if (response_data.recruitList == null)
            {
                return;
            }
            int job = 0;
            bool is_job = false;
            bool is_black = false;
            // The value and is_job returned through fsm.Change decide which icon table GetJobIcon
            // searches for the host icon.
            job = fsm.Change(response_data.recruitList[ID].main_job_id, ref is_job);
            job_icon_list_[0].img_job_.sprite = GetJobIcon(fsm, job, is_job);
            // Member i draws into icon i + 1, so up to four members fill slots 1 to 4 after the
            // host slot.
            for (int i = 0; response_data.recruitList[ID].memmberList != null && i < response_data.recruitList[ID].memmberList.Count; i++)
            {
                // A positive join_user_id marks a joined slot, which shows the joined job and
                // hides its overlay. Otherwise the slot shows the recruited job with its overlay
                // active.
                if (response_data.recruitList[ID].memmberList[i].join_user_id > 0)
                {
                    job = response_data.recruitList[ID].memmberList[i].join_job_id;
                    is_black = true;
                }
                else
                {
                    job = response_data.recruitList[ID].memmberList[i].recruit_job_id;
                    is_black = false;
                }
                job = fsm.Change(job, ref is_job);
                job_icon_list_[i + 1].img_job_.sprite = GetJobIcon(fsm, job, is_job);
                // A result of -1 with is_job false is also treated as filled, so its overlay is
                // hidden.
                if (!is_job && job == -1) is_black = true;
                job_icon_list_[i + 1].img_mask_.gameObject.SetActive(!is_black);
            }
        }

        /// <summary>
        /// 職業アイコンの取得
        /// </summary>
        private Sprite GetJobIcon(ContentFinderSceneFsm fsm, int job_id, bool is_job)
        {
            // Looks up by job_id_ in JobIconContainer when is_job is true, and otherwise by
            // job_category_id_ in JobCategoryIconContainer. The first match wins, and null is
            // returned when nothing matches.
            if (is_job)
            {
                for (int i = 0; i < fsm.JobIconContainer.Count; ++i)
                {
                    if (job_id == fsm.JobIconContainer[i].job_id_)
                    {
                        return fsm.JobIconContainer[i].sprite_;
                    }
                }
            }
            else
            {
                for (int i = 0; i < fsm.JobCategoryIconContainer.Count; ++i)
                {
                    if (job_id == fsm.JobCategoryIconContainer[i].job_category_id_)
                    {
                        return fsm.JobCategoryIconContainer[i].sprite_;
                    }
                }
            }
            return null;
        }
    }
}
