/*
 * Compares a job with a candidate job on two flickable panels: basic job info and parameters.
 * Awake creates both panels, forwards the basic panel's help and job-detail events to the public
 * actions, and wires the flick selector and arrows. Setup converts both jobs to character status
 * and fills the panels. current_panel_index_ keeps the panel the user last flicked to across Setup
 * calls.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{	
	public class JobStatusView : CpApplicationUIBase
	{
		public static string kPrefabPath = "UI/Common/StatusView/JobStatusView";

		public Action<JobInfo> OnSelectedJobDetail = null;
		public Action OnSelectedMeripoHelp = null;

		int current_panel_index_ = 0;

		private class Components : ITransformToClassBinder
		{
			public StatusViewJobBasic job_basic_panel;
			public StatusViewParameter parameter_panel;

			public Transform flick_selector_locator;
			public FlickSelector flick_selector;

			public Button arrow_l_var;
			public Button arrow_r_var;
		}
		readonly Components ui_ = new Components();

		void Awake()
		{
			// This must run first, because flick_selector_locator and the arrows are read below
			// with no other assignment.
			UnityExtensionMethod.Bind(ui_, transform);

			ui_.job_basic_panel = StatusViewPanel.Create<StatusViewJobBasic>(gameObject, this);
			ui_.parameter_panel = StatusViewPanel.Create<StatusViewParameter>(gameObject, this);

			ui_.job_basic_panel.OnSelectedMeripoHelp.Where(_ => OnSelectedMeripoHelp != null).Subscribe(_ =>
			{
				OnSelectedMeripoHelp();
			})
			.AddTo(gameObject);

			ui_.job_basic_panel.OnSelectedJobDetail.Where(_ => OnSelectedJobDetail != null).Subscribe(job_info =>
			{
				OnSelectedJobDetail(job_info);
			})
			.AddTo(gameObject);

			ui_.flick_selector = FlickSelector.Create(ui_.flick_selector_locator.gameObject);
			ui_.flick_selector.OnChangeIndex.Subscribe(index =>
			{
				current_panel_index_ = index;
			})
			.AddTo(gameObject);

			ui_.arrow_l_var.OnClickAsObservable().Subscribe(_ =>
			{
				ui_.flick_selector.PrevIndex();
			});
			ui_.arrow_r_var.OnClickAsObservable().Subscribe(_ =>
			{
				ui_.flick_selector.NextIndex();
			});
		}

		public static JobStatusView Create(GameObject parent, int sibling_index = -1)
		{
			var go = Instantiate(Resources.Load<GameObject>(kPrefabPath));
			go.transform.SetParent(parent.transform, false);
			if (sibling_index < 0)
			{
				go.transform.SetAsLastSibling();
			}
			else
			{
				go.transform.SetSiblingIndex(sibling_index);
			}
			return go.GetOrAddComponent<JobStatusView>();
		}

		public void Setup(CpJobChange.JOB_EQUIP_TYPE type, CpUserInfo user_info, JobInfo job_info, JobInfo after_job_info)
		{
			// The flag is true for any equip type other than MAIN, and the same flag is used for
			// both jobs, so the before and after figures are converted alike.
			var status = CpStatusCalculator.Instance.ConvertToCharacterStatus(job_info, type != CpJobChange.JOB_EQUIP_TYPE.MAIN);
			var after_status = CpStatusCalculator.Instance.ConvertToCharacterStatus(after_job_info, type != CpJobChange.JOB_EQUIP_TYPE.MAIN);

			ui_.job_basic_panel.Setup(user_info, job_info, status, after_job_info, after_status);
			// The parameter comparison is filled only when UnlockJobSelect returns true for the
			// candidate job; otherwise the panel is reset rather than left with earlier figures.
			if (user_info.UnlockJobSelect(after_job_info.JobId))
			{
				ui_.parameter_panel.SetupStatusOnly(status, after_status);
			}
			else
			{
				ui_.parameter_panel.Reset();
			}

			// Listed in this order, so index 0 is the basic panel and index 1 the parameter panel.
			ui_.flick_selector.Setup(
				new List<RectTransform>()
				{
					ui_.job_basic_panel.RectTransform, ui_.parameter_panel.RectTransform,
				}
				, current_panel_index_);
		}
	}
}
