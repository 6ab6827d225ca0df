/*
 * Runs a popup where the player picks jobs for the open slots of a recruiting party. SetUp counts
 * the open slots from the member list, finds the category columns and the OK and cancel buttons,
 * and fills pools built from templates that Awake finds, so Awake must run first. ChangeOfposition
 * then spreads pooled job buttons into the attack, defense and healing columns. A click on a job
 * cell goes through OnClick to UseNumber, which moves one open-slot number badge onto that cell
 * and stores the job id. GetSelectJoblist reads those ids back in badge order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class RecruitingJoinPartyDetailPopup : CpApplicationPopupUIBase
	{	
		/// <summary>
		/// Path prefix, under the popup's own transform, for the window children looked up in Awake
		/// and SetUp.
		/// </summary>
		private const string WINDOW = "cfrpsp_content/cfrpsp_win/";
		/// <summary>
		/// Set by SetUp; supplies the category, icon and job tables read later by ChangeOfposition,
		/// GetJobIcon and OnClick.
		/// </summary>
		private ContentFinderSceneFsm fsm_;

		/// <summary>
		/// Parent of the job button and badge templates; SetUp hides it once the pools are built.
		/// </summary>
		private Transform item_root_;
		private Transform number_base_;

		private Transform attack_list_;
		private Transform defense_list_;
		private Transform healing_list_;
		private Transform other_list_;

		private Transform all_button_base_;
		private Button button_ok_;
		private Button button_cancel_;

		private Button button_job_base_;
		/// <summary>
		/// Pool of 16 job buttons, cloned from button_job_base_ on the first SetUp only and reused
		/// by later calls.
		/// </summary>
		private List<JobButton> button_list_ = new List<JobButton>(16);

		/// <summary>
		/// The four number badges; list order is the order GetSelectJoblist returns, and id_ 0
		/// means no job is chosen.
		/// </summary>
		private List<SelectJobType> number_list_ = new List<SelectJobType>(4);

		/// <summary>
		/// Only the first this many badges are shown or handed out by UseNumber.
		/// </summary>
		private int unused_user_count_;
		/// <summary>
		/// Badge that UseNumber tries first, so successive clicks cycle through the badges.
		/// </summary>
		private int index_;

		private class SelectJobType
		{
			public Transform number_;
			public int id_;
		}

		private class JobButton
		{	
			public RecruitingJoinPartyDetailCell cell_data_;
			public Button button_;
		}

		private void Awake()
		{
			base.transform.TryFind(WINDOW + "base_items", delegate(Transform t)
			{
				t.TryGetComponent<Transform>(delegate(Transform c)
				{
					item_root_ = c;
				});
			});

			item_root_.TryFind("cfrpsp_job_btn", delegate(Transform t)
			{
				t.TryGetComponent<Button>(delegate(Button c)
				{
					button_job_base_ = c;
				});
			});

			// The do/while(false) lets break skip the badge template lookup when item_root_ was
			// not found.
			do{
				if(item_root_ == null){
					break;
				}

			item_root_.TryFind("cfrpsp_jobs_var", delegate(Transform t)
			{
				t.TryGetComponent<Transform>(delegate(Transform c)
				{
					number_base_ = c;
				});
			});
			}while(false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OpenAnimation(System.Action complete_open)
		{
			// Anim中のWindowが上になるように順番を下にする
			gameObject.GetComponent<Transform>().SetAsLastSibling();

			// アニメーション開始
			base.OpenAnimation(complete_open);
		}

		/// <summary>
		/// Uses the first icon entry whose category id matches; if none matches, the cell is not
		/// set up.
		/// </summary>
		private void SetupCategoryIcon(int id, Transform cell ,List<ContentFinderSceneFsm.JobIconData> job_category_icon_container)
		{
			RecruitingJoinPartyDetailCell cell_data = null;

			cell_data = cell.GetComponent<RecruitingJoinPartyDetailCell>();

			for(int i = 0; i < job_category_icon_container.Count; i++)
			{
				if(job_category_icon_container[i].job_category_id_ == id)
				{
					cell_data.Setup(job_category_icon_container[i].sprite_, job_category_icon_container[i].text_);
					break;
				}
			}
		}

		public void SetUp(
			ContentFinderSceneFsm fsm,
			ContentsFinderRecruitmentMemberListResponse member_data,
			System.Action ok_callback,
			System.Action cancel_callback)
		{
			fsm_ = fsm;

			// Example: four members, two with join_user_id 0, give 2 open slots and two shown
			// badges; a null response or null recruitList counts as 4 open slots.
			unused_user_count_ = 0;
			do{
				if(member_data == null){
					unused_user_count_ = 4;
					break;
				}

				if(member_data.recruitList == null){
					unused_user_count_ = 4;
					break;
				}

			for(int i = 0; i < member_data.recruitList[fsm.SelectIndex].memmberList.Count; i++)
			{
				if(member_data.recruitList[fsm.SelectIndex].memmberList[i].join_user_id <= 0)
				{
					unused_user_count_++;
				}
			}
			}while(false);

			// Each column is looked up once; later SetUp calls reuse the stored transform and do
			// not set its header icon again.
			if(attack_list_ == null)
			{
				base.transform.TryFind(WINDOW + "cfrpsp_jobs_1", delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						attack_list_ = c;
					});
				});

				attack_list_.TryFind("cfrpsp_atk_btn",
				delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						SetupCategoryIcon(1, c, fsm.JobCategoryIconContainer);
					});
				});
			}

			if(defense_list_ == null)
			{
				base.transform.TryFind(WINDOW + "cfrpsp_jobs_2", delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						defense_list_ = c;
					});
				});

				defense_list_.TryFind("cfrpsp_def_btn",
				delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						SetupCategoryIcon(2, c, fsm.JobCategoryIconContainer);
					});
				});
			}

			if(healing_list_ == null)
			{
				base.transform.TryFind(WINDOW + "cfrpsp_jobs_3", delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						healing_list_ = c;
					});
				});

				healing_list_.TryFind("cfrpsp_heal_btn",
				delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						SetupCategoryIcon(3, c, fsm.JobCategoryIconContainer);
					});
				});
			}

			if(other_list_ == null)
			{
				base.transform.TryFind(WINDOW + "cfrpsp_jobs_4", delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						other_list_ = c;
					});
				});

				// The fourth column gets two header cells, with category ids 0 and -1, and
				// receives no job buttons in ChangeOfposition.
				other_list_.TryFind("cfrpsp_all_btn",
				delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						SetupCategoryIcon(0, c, fsm.JobCategoryIconContainer);
					});
				});

				other_list_.TryFind("cfrpsp_non_btn",
				delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						SetupCategoryIcon(-1, c, fsm.JobCategoryIconContainer);
					});
				});
			}

			if(all_button_base_ == null)
			{
				// Badges rest under this child of the header cell until UseNumber moves them.
				other_list_.TryFind("cfrpsp_all_btn/cfrpsp_jobs_badges", delegate(Transform t)
				{
					t.TryGetComponent<Transform>(delegate(Transform c)
					{
						all_button_base_ = c;
					});
				});
			}

			if(button_ok_ == null)
			{
				base.transform.TryFind(WINDOW + "cfrpsp_btns/cfrpsp_btn_yes", delegate(Transform t)
				{
					t.TryGetComponent<Button>(delegate(Button c)
					{
						button_ok_ = c;
					});
				});
			}

			if(button_ok_ != null)
			{
				// Clearing first leaves one handler per button, so a repeated SetUp replaces the
				// old callback rather than adding another.
				button_ok_.onClick.RemoveAllListeners();
				button_ok_.onClick.AddListener(() => Close(ok_callback));
			}

			if(button_cancel_ == null)
			{
				base.transform.TryFind(WINDOW + "cfrpsp_btns/cfrpsp_btn_no", delegate(Transform t)
				{
					t.TryGetComponent<Button>(delegate(Button c)
					{
						button_cancel_ = c;
					});
				});
			}

			if(button_cancel_ != null)
			{
				button_cancel_.onClick.RemoveAllListeners();
				button_cancel_.onClick.AddListener(() => Close(cancel_callback));
			}

			if(button_list_.Count <= 0)
			{
				int button_number = 16;

			for(int i = 0; i < button_number; i++)
			{
				JobButton data = new JobButton();
				// Each clone starts inactive under item_root_; ChangeOfposition activates and
				// reparents the ones it needs.
				data.button_ = UnityEngine.Object.Instantiate(button_job_base_);
				data.cell_data_ = data.button_.GetComponent<RecruitingJoinPartyDetailCell>();
				data.button_.gameObject.SetActive(false);
				button_list_.Add(data);

				data.button_.transform.SetParent(item_root_, false);
				data.button_.transform.localPosition = Vector3.zero;
			}
			}

			// Badges are created and first shown only on the first SetUp; later calls leave them
			// where they are.
			if(number_list_.Count <= 0)
			{
				int number_count = 4;

				for(int i = 0; i < number_count; i++)
				{
					Transform t = UnityEngine.Object.Instantiate(number_base_);
					SelectJobType data = new SelectJobType();
					data.number_ = t;
					data.id_ = 0;

					number_list_.Add(data);

					t.SetParent(all_button_base_, false);
					t.localPosition = Vector3.zero;
					t.localScale = Vector3.one;
				}

				for(int i = 0; i < number_count; i++)
				{
					number_list_[i].number_.gameObject.SetActive(false);
				}

				do {
				// Shows the first unused_user_count_ badges under the header cell, each with no
				// job chosen.
				for(int i = 0; i < unused_user_count_; i++)
				{
					number_list_[i].number_.SetParent(all_button_base_, false);
					number_list_[i].id_ = 0;
					number_list_[i].number_.gameObject.SetActive(true);
				}
				} while(false);
			}

			// Hides the template container so the templates themselves are not drawn.
			item_root_.gameObject.SetActive(false);

			ChangeOfposition();
		}

		/// <summary>
		/// Walks the job table in order and gives each job with category 1, 2 or 3 the next pooled
		/// button, filled with its id, icon and name and moved under that column; other categories
		/// are skipped. Example: categories [1, 3, 4, 2] send buttons 0, 1 and 2 to attack, healing
		/// and defense, and buttons 3 to 15 are hidden.
		/// </summary>
		private void ChangeOfposition()
		{
			int list_index = 0;

			for(int i = 0; i < fsm_.JobCategoryContainer.Count; i++)
			{

				switch(fsm_.JobCategoryContainer[i].category_id_)
				{

					case 1:
						button_list_[list_index].button_.gameObject.SetActive(true);

						button_list_[list_index].cell_data_.CellItemID = fsm_.JobCategoryContainer[i].job_id_;
						button_list_[list_index].cell_data_.Setup(GetJobIcon(fsm_.JobCategoryContainer[i].job_id_), fsm_.JobCategoryContainer[i].job_name_);

						button_list_[list_index++].button_.transform.SetParent(attack_list_, false);
						break;
					case 2:
						button_list_[list_index].button_.gameObject.SetActive(true);

						button_list_[list_index].cell_data_.CellItemID = fsm_.JobCategoryContainer[i].job_id_;
						button_list_[list_index].cell_data_.Setup(GetJobIcon(fsm_.JobCategoryContainer[i].job_id_), fsm_.JobCategoryContainer[i].job_name_);

						button_list_[list_index++].button_.transform.SetParent(defense_list_, false);
						break;
					case 3:
						button_list_[list_index].button_.gameObject.SetActive(true);

						button_list_[list_index].cell_data_.CellItemID = fsm_.JobCategoryContainer[i].job_id_;
						button_list_[list_index].cell_data_.Setup(GetJobIcon(fsm_.JobCategoryContainer[i].job_id_), fsm_.JobCategoryContainer[i].job_name_);

						button_list_[list_index++].button_.transform.SetParent(healing_list_, false);
						break;
				}
			}

			for(int i = list_index; i < button_list_.Count; i++)
			{
				button_list_[i].button_.gameObject.SetActive(false);
			}

		}

		/// <summary>
		/// Linear search by job id; returns null when no entry matches, and the cell receives that
		/// null.
		/// </summary>
		private Sprite GetJobIcon(int job_id)
		{
			for(int i = 0; i < fsm_.JobIconContainer.Count; i++)
			{
				if(fsm_.JobIconContainer[i].job_id_ == job_id)
				{
					return fsm_.JobIconContainer[i].sprite_;
				}
			}

			return null;
		}

		/// <summary>
		/// Called with the clicked job cell; plays the OK sound, then assigns a badge to it.
		/// </summary>
		public void OnClick(RecruitingJoinPartyDetailCell item)
		{
			fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			UseNumber(item);
		}

		/// <summary>
		/// Returns one id per badge, four after the first SetUp, in badge order, with 0 for badges
		/// not yet assigned.
		/// </summary>
		public List<int> GetSelectJoblist()
		{
			List<int> select_list = new List<int>();

			for(int i = 0; i < number_list_.Count; i++)
			{
				select_list.Add(number_list_[i].id_);
			}

			return select_list;
		}

		private void UseNumber(RecruitingJoinPartyDetailCell item)
		{
			UseNumber(item.BadgeRoot(), item.CellItemID);
		}

		/// <summary>
		/// Takes the first badge from index_ up to unused_user_count_ that does not already hold
		/// id, moves it to the cell and stores id; if none qualifies, searches again from badge 0.
		/// Example with 3 open slots: jobs 5, 7 and 9 take badges 0, 1 and 2 and index_ becomes 3;
		/// job 4 then finds nothing in the first loop, so badge 0 moves from job 5 to job 4 and
		/// index_ becomes 1.
		/// </summary>
		private void UseNumber(Transform parent, int id)
		{
			for(int i = index_; i < unused_user_count_; i++)
			{
				if(number_list_[i].id_ != id)
				{
					// SetParent keeps the world position here, which can change the local scale,
					// so the scale is reset to one after the move.
					number_list_[i].number_.SetParent(parent);
					number_list_[i].number_.gameObject.SetActive(true);
					number_list_[i].number_.localScale = Vector3.one;

					number_list_[i].id_ = id;

					index_ = i + 1;

					return;
				}
			}

			// If every open badge already holds id, neither loop matches and nothing changes.
			for(int i = 0; i < unused_user_count_; i++)
			{
				if(number_list_[i].id_ != id)
				{
					number_list_[i].number_.SetParent(parent);
					number_list_[i].number_.gameObject.SetActive(true);
					number_list_[i].number_.localScale = Vector3.one;

					number_list_[i].id_ = id;

					index_ = i + 1;

					return;
				}
			}

		}
	}
}
