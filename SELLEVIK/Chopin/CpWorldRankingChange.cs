/*
 * A popup that lets the player choose world ranking filters and reports the choice through a
 * callback. SetUp records the starting ranking type, job and category, copies them as a baseline,
 * and shows either the ranking and difficulty boxes (subjugation) or the job box. On enable, the
 * toggles are filled from dungeon or job data, and each toggle's object name is set to the value
 * it stands for. One frame later the saved selection is applied to the toggles. Toggle callbacks
 * update the working selection, and OK compares it with the baseline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpWorldRankingChange : CpApplicationPopupUIBase
	{
		#region UI
		
		[SerializeField]
		private GameObject object_btbox_ranking_;
		[SerializeField]
		private GameObject object_btbox_difficult_;
		[SerializeField]
		private GameObject object_btbox_job_;
		[SerializeField]
		private List<Toggle> object_ranking_list_;
		[SerializeField]
		private List<Toggle> object_difficult_list_;
		[SerializeField]
		private List<Toggle> object_job_list_;
		[SerializeField]
		private ToggleGroup object_difficult_toggle_group_;
		[SerializeField]
		private ToggleGroup object_job_toggle_group_;
		
		#endregion
		
		#region private 変数
		
		/// <summary>
		/// Set by SetOKButtonCallback; OnClick_Ok does nothing while it is null.
		/// </summary>
		private Action<CpWorldRankingPopup.stTypeGroup, bool> on_ok_click_event_;
		private CpWorldRankingPopup.stTypeGroup type_group_;
		/// <summary>
		/// Holds the selection as it was at SetUp so OnClick_Ok can tell whether anything changed.
		/// </summary>
		private CpWorldRankingPopup.stTypeGroup type_group_buf_;
		private CpWorldRankingPopup.eOpenType open_type_;
		private List<WorldDungeonTable.WorldDungeonData> world_dungeon_list_;
		/// <summary>
		/// Gates the coroutine that restores the selection; OnDisable clears it, so the popup must
		/// be set up again before a re-enable restores the toggles.
		/// </summary>
		private bool is_setup = false;
		private CpSceneBaseWithTitlePanelFsm fsm_;
		
		#endregion
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void SetUp(CpWorldRankingPopup.eOpenType openType, CpWorldRankingPopup.eRankingType rankingType, int difficultType, int jobId, int fightingType, int maxType, List<WorldDungeonTable.WorldDungeonData> dungeonDataList, CpUserInfo user_info, CpSceneBaseWithTitlePanelFsm fsm)
		{
			open_type_ = openType;
			
			// ランキング情報の保存
			type_group_ = new CpWorldRankingPopup.stTypeGroup();
			type_group_.ranking_type_ = rankingType;
			type_group_.job_id_ = jobId;
			type_group_.category_ = fightingType;
			type_group_.max_category_ = maxType;
			// Baseline for the change check in OnClick_Ok.
			type_group_buf_ = type_group_;
			
			// ランキング切り替え
			if(open_type_ == CpWorldRankingPopup.eOpenType.SUBJUGATION)
			{
				object_btbox_ranking_.SetActive(true);
				object_btbox_difficult_.SetActive(true);
				object_btbox_job_.SetActive(false);
			}
			else
			{
				object_btbox_ranking_.SetActive(false);
				object_btbox_difficult_.SetActive(false);
				object_btbox_job_.SetActive(true);
			}
			
			world_dungeon_list_ = dungeonDataList;
			is_setup   = true;
			fsm_       = fsm;
		}
		
		// Use this for initialization
		void Start ()
		{
			// Unity calls OnEnable before Start, so on first activation the toggle setup runs
			// twice; removing listeners before adding them keeps each toggle from registering its
			// handler twice.
			OnEnable();
		}
		
		/// <summary>
		/// 有効化された時に呼ばれる
		/// </summary>
		new void OnEnable()
		{
			// ランキング難易度リスト
			if(open_type_ == CpWorldRankingPopup.eOpenType.SUBJUGATION)
			{
				for(int i=0; i<object_difficult_list_.Count; i++)
				{
					// A difficulty toggle is shown only if a dungeon exists at the same index and
					// is not flagged deleted; toggles past the end of the list are hidden.
					if(i < world_dungeon_list_.Count && world_dungeon_list_[i].DeleteFlg == 0)
					{
						object_difficult_list_[i].transform.parent.gameObject.SetActive(true);
						object_difficult_list_[i].gameObject.SetActive(true);
						object_difficult_list_[i].GetComponentInChildren<Text>().text = world_dungeon_list_[i].WorldDungeonName;
						// The index stored as the name is what OnClick_Difficult parses back into
						// the category.
						object_difficult_list_[i].gameObject.name = i.ToString();
						object_difficult_list_[i].onValueChanged.RemoveListener(OnClick_Difficult);
						object_difficult_list_[i].onValueChanged.AddListener(OnClick_Difficult);
					}
					else
					{
						object_difficult_list_[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				// Toggle 0 is the all-jobs entry named "0", so a job id of 0 selects it.
				if(!object_job_list_[0].gameObject.activeSelf)
				{
					object_job_list_[0].gameObject.SetActive(true);
					object_job_list_[0].gameObject.GetComponentInChildren<Text>().text = " 全ジョブ ";
					object_job_list_[0].name = "0";
					object_job_list_[0].onValueChanged.RemoveAllListeners();
					object_job_list_[0].onValueChanged.AddListener(OnClick_Job);
				}
				
				List<JobTable.JobData> job_data_list = JobTablePeer.GetSortedJobList().ToList();
				for(int i=1; i<object_job_list_.Count; i++)
				{
					// Toggle i shows job i-1 of the sorted list; job id 99 and toggles beyond the
					// list are hidden.
					if(i-1 < job_data_list.Count && job_data_list[i-1].JobId != 99)
					{
						object_job_list_[i].transform.parent.gameObject.SetActive(true);
						object_job_list_[i].gameObject.SetActive(true);
						object_job_list_[i].gameObject.GetComponentInChildren<Text>().text = job_data_list[i-1].JobName;
						object_job_list_[i].gameObject.name = job_data_list[i-1].JobId.ToString();
						object_job_list_[i].onValueChanged.RemoveAllListeners();
						object_job_list_[i].onValueChanged.AddListener(OnClick_Job);
					}
					else
					{
						object_job_list_[i].gameObject.SetActive(false);
					}
				}
			}
			
			if(is_setup)
			{
				StartCoroutine(ChangeJobRanking());
			}
		}
		
		void OnDisable()
		{
			is_setup = false;
		}
		
		/// <summary>
		/// ジョブランキング切り替え
		/// </summary>
		private IEnumerator ChangeJobRanking()
		{
			// Waits one frame before touching the toggles.
			yield return null;
			
			// The ranking toggle is indexed by the enum's integer value. Turning toggles on raises
			// their onValueChanged handlers, which write back into type_group_.
			object_ranking_list_[(int)type_group_.ranking_type_].isOn = true;
			// If the saved category's toggle is hidden, for example a deleted dungeon, the first
			// difficulty toggle is selected instead.
			if(object_difficult_list_[type_group_.category_].gameObject.activeSelf)
			{
				object_difficult_list_[type_group_.category_].isOn = true;
			}
			else
			{
				object_difficult_list_[0].isOn = true;
			}
			foreach(Toggle t in object_job_list_)
			{
				// Matches the toggle whose name equals the job id, for example "5" for job 5.
				if(t.name.CompareTo(type_group_.job_id_.ToString()) == 0)
				{
					t.isOn = true;
					break;
				}
			}
		}
		
		/// <summary>
		/// OKボタンコールバックを設定する
		/// </summary>
		public void SetOKButtonCallback(Action<CpWorldRankingPopup.stTypeGroup, bool> callback)
		{
			on_ok_click_event_ = callback;
		}
		
		// UIコールバック
		public void OnClick_Ok()
		{
			if(on_ok_click_event_ != null)
			{
				// Only job, category and ranking type are compared; max_category_ does not count
				// as a change.
				if(type_group_.job_id_ != type_group_buf_.job_id_ || type_group_.category_ != type_group_buf_.category_ || type_group_.ranking_type_ != type_group_buf_.ranking_type_)
				{
					on_ok_click_event_(type_group_, true);
				}
				else
				{
					on_ok_click_event_(type_group_, false);
				}
			}
		}
		
		public void OnClick_Ranking_Subjugation(bool isOn)
		{
			// Sets the type whatever isOn is.
			type_group_.ranking_type_ = CpWorldRankingPopup.eRankingType.SUBJUGATION_NUM;
		}
		public void OnClick_Ranking_ClearTime(bool isOn)
		{
			type_group_.ranking_type_ = CpWorldRankingPopup.eRankingType.CLEAR_TIME;
		}
		public void OnClick_Difficult(bool isOn)
		{
			if(isOn)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// Reads the selected toggle from the group rather than from the event, then parses
				// its name, for example "2" → category_ 2.
				Toggle current = object_difficult_toggle_group_.ActiveToggles().FirstOrDefault();
				type_group_.category_ = int.Parse(current.name);
			}
		}
		public void OnClick_Job(bool isOn)
		{
			if(isOn)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Toggle current = object_job_toggle_group_.ActiveToggles().FirstOrDefault();
				// The toggle name is a job id set in OnEnable, with "0" for all jobs.
				type_group_.job_id_ = int.Parse(current.name);
			}
		}
	}
}
