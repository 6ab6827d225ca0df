/*
 * Builds a selectable list of job icons by cloning a template transform named "JobIcon". Awake
 * finds the template by a depth-first search. Setup gathers the jobs for the chosen JobType, may
 * add table jobs the character does not hold, sorts them, creates one icon each and marks the main
 * job selected. Clicks come back through OnClickJobChangeIcon, which moves the selection, updates
 * SelectedJobInfo and calls the callback given to Setup.
 */
using SELLEVIK.Chopin;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JobIconListView : CpApplicationUIBase
{
	public enum JobType
	{
		All = 0,
		MainAndSub = 1,
		AllAndUnlock = 2
	}
	public JobType JobListType { get; set; }
	public JobInfo SelectedJobInfo { get; set; }

	private Transform jobicon_cell_base_;
	private Action<JobInfo> OnSelectCallback;

	private List<CpJobChangeIcon> icon_list_ = new List<CpJobChangeIcon>();

	/// <summary>
	/// Recurses depth-first through all descendants; when several are named "JobIcon" the last one
	/// visited wins, because each match overwrites the field.
	/// </summary>
	void Traverse(Transform t)
	{
		foreach (Transform transform in t)
		{
			switch (transform.name)
			{
				case "JobIcon":
					this.jobicon_cell_base_ = transform;
					break;
			}
			this.Traverse(transform);
		}
	}

	void Awake()
	{
		if (this.jobicon_cell_base_ == null)
		{
			Traverse(transform);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Setup(CpUserInfo user_info, JobType job_list_type, Action<JobInfo> callback)
	{
		var user_character = user_info.CurrentCharacter;

		List<JobInfo> job_infos = null;
		if (job_list_type != JobType.MainAndSub)
		{
			// All and AllAndUnlock start from the character's jobs whose data has playable_ equal
			// to 1.
			job_infos = user_character.JobContainer.List.FindAll(e => e.JobData.playable_ == 1);
		}
		else
		{
			// Only MainAndSub takes this branch, so it starts from the main and sub jobs only.
			job_infos = user_character.JobContainer.List.FindAll(
				e =>
					e.JobId == user_character.MainJobId.Value
					||
					e.JobId == user_character.SubJobId.Value);
		}

		var job_array = job_infos.ToArray();

		// Collects the ids of playable, non-deleted table jobs that are absent from job_array.
		var ignore_job_datas = GetIgnoreJobData(job_array);

		var sub_job_infos = new List<JobInfo>();
		OnSelectCallback = callback;

		if (job_list_type != JobType.MainAndSub)
		{
			foreach (var ignore_data in ignore_job_datas)
			{
				// Each missing id becomes a new JobInfo built from the id and is kept only if its
				// DeleteFlg is 0.
				var data = new JobInfo(ignore_data, 0, false);
				if (data.JobData.DeleteFlg == 0)
				{
					sub_job_infos.Add(data);
				}
			}
			if (sub_job_infos.Count > 0)
			{
				var temp_job_array = new List<JobInfo>();
				temp_job_array.AddRange(job_array);
				temp_job_array.AddRange(sub_job_infos.ToArray());
				job_array = temp_job_array.ToArray();
			}
		}

		// LINQ orderby is stable, so when JobSortId values are equal the held jobs stay ahead of
		// the added ones.
		job_array = (from n in job_array orderby n.JobData.JobSortId ascending select n).ToArray();

		foreach (var job in job_array)
		{
			// Each icon is a clone placed beside the template with zeroed local position and unit
			// scale, and SetActive(true) shows it.
			var t = Instantiate(jobicon_cell_base_);
			t.SetParent(jobicon_cell_base_.parent);
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			t.gameObject.SetActive(true);
			var icon_script = t.GetComponent<CpJobChangeIcon>();
			if (icon_script == null)
			{
				icon_script = t.gameObject.AddComponent<CpJobChangeIcon>();
			}

			var sprite_path = string.Empty;
			sprite_path = job.JobData.ThumbPath;

			LoadSprite(sprite_path, (sps) =>
			{
				if (sps != null && sps.Length > 0)
				{
					icon_script.AddThumbnail(sps[0]);
				}
				else
				{
					icon_script.AddThumbnail(null);
				}
			});

			icon_script.SetUp(job, OnClickJobChangeIcon);
			// Main takes precedence, so a job matching both MainJobId and SubJobId gets Main.
			CpJobChangeIcon.AttachType attach_type = 
				(
					(user_character.MainJobId.Value) == job.JobId
					?
					CpJobChangeIcon.AttachType.Main
					:
					(
						user_character.SubJobId.Value == job.JobId
						?
						CpJobChangeIcon.AttachType.Sub
						:
						CpJobChangeIcon.AttachType.Non
					)
				);
			icon_script.SetAttachType(attach_type);
			// In AllAndUnlock mode Locked is left untouched, so availability does not lock any
			// icon.
			if (job_list_type != JobType.AllAndUnlock)
			{
				icon_script.Locked = !job.IsAvailable;
			}

			icon_list_.Add(icon_script);
		}

		// The main job is looked up in job_infos, the character's own list, not among the added
		// table jobs.
		SelectedJobInfo = job_infos.Find(e => e.JobId == user_character.MainJobId.Value);
		foreach (var icon in icon_list_)
		{
			icon.Selected = icon.JobId == SelectedJobInfo.JobId;
		}
	}

	/// <summary>
	/// Icons whose JobId matches the click are selected and all others are cleared before the
	/// callback runs.
	/// </summary>
	private void OnClickJobChangeIcon(JobInfo job_info)
	{
		foreach (var icon in icon_list_)
		{
			icon.Selected = icon.JobId == job_info.JobId;
		}
		SelectedJobInfo = job_info;
		if (OnSelectCallback != null)
		{
			OnSelectCallback(job_info);
		}
	}

	int[] GetIgnoreJobData(JobInfo[] jobs)
	{
		var data_ids = new List<int>();

		var flag = false;
		var table = SELLEVIK.Chopin.JobTablePeer.GetTable();
		foreach (var item in table.GetAllData)
		{
			if (item.DeleteFlg == 1) continue;
			if (item.Playable == 0) continue;

			// flag is reset to true for each table row and drops to false when any given job has
			// the same id; the continue only moves the inner loop on.
			flag = true;

			foreach (var job in jobs)
			{
				if (job.JobId == item.JobId)
				{
					flag = false;
					continue;
				}
			}

			if (flag)
			{
				data_ids.Add(item.JobId);
			}
		}

		return data_ids.ToArray();
	}
}
