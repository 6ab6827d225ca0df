using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Equipped job icon list.
	/// </summary>
	public class EquippedJobIconList : SELLEVIK.Chopin.CpApplicationPopupUIBase
	{
		/// <summary>
		/// 装備可能職業アイコンリスト
		/// </summary>
		private List<Image> jobicon_list_ = new List<Image>();

		/// <summary> Incremented on each Reset so sprite loads from an older SetUp are discarded. </summary>
		private int load_generation_ = 0;

		/// <summary>
		/// The job icon max.
		/// 最大数
		/// </summary>
		private const int job_icon_max = 8;

		/// <summary> 全職業装備可アイコン </summary>
		private const string all_job_icon_ = "job_all_s";

		/// <summary> Awake </summary>
		public void Awake()
		{
			// The fixed maximum of 8 clones is created once; job ids beyond the eighth are ignored
			// by the index check in LoadSprite.
			this.jobicon_list_ = new List<Image>(job_icon_max);

			// あらかじめ作っておく
			var template = this.transform.Find("job_icon");
			for (int i = 0; i < job_icon_max; ++i)
			{
				// アイコン複製
				var job_icon_clone = GameObject.Instantiate(template);
				job_icon_clone.SetParent(template.parent, false);
				
				// リストに格納しておく
				this.jobicon_list_.Add(job_icon_clone.GetComponent<Image>());
			}
			this.Reset();
		}

		/// <summary>
		/// アビリティ情報から職業アイコン生成 
		/// </summary>
		/// <param name="ability_info">Ability info.</param>
		public void SetUp(AbilityInfo ability_info)
		{
			if (ability_info.IsEquippedAllJob)
			{
			    this.SetEquipedAllJobIcon();
			}
			else
			{
				this.SetEquipedJobIcon(ability_info.EquippedJobIds);
			}
		}

		/// <summary>
		/// 装備品一覧情報から職業アイコン生成 
		/// </summary>
		/// <param name="eq">Equipment status info.</param>
		public void SetUp(CpEquipmentStatusInfo eq)
		{
			// Install group 0 is treated as equippable by all jobs.
			if (eq.EquipmentData.EquipmentInstallGroup == 0)
			{
			    this.SetEquipedAllJobIcon();
			}
			else
			{
				this.SetEquipedJobIcon(EquipmentInstallTablePeer.GetJobIdsByInstallGroup( eq.EquipmentData.EquipmentInstallGroup ));
			}
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			this.load_generation_++;
			this.jobicon_list_.ForEach(
				img => img.gameObject.SetActive(false));
		}

		/// <summary>
		/// 全職業装備可アイコン生成 
		/// </summary>
		private void SetEquipedAllJobIcon()
		{
			var i = 0;
			this.Reset();
			if (this.jobicon_list_.Count <= 0)
			{
				// アイコン一つもない場合、アイコン生成しない
				return;
			}

			this.jobicon_list_[i].gameObject.SetActive(true);
			this.jobicon_list_[i].overrideSprite = GetSpriteManager().GetSprite(all_job_icon_);
		}

		/// <summary> 
		/// 装備可能職業アイコン生成
		/// </summary>
		private void SetEquipedJobIcon(List<int> job_ids)
		{
		    this.Reset();
			for (int i = 0; i < job_ids.Count; i++)
			{
				JobTable.JobData job_data = JobTablePeer.GetByPrimaryKey(job_ids[i]);
				if (job_data == null)
				{
					continue;
				}

				// The icon slot index follows the position in job_ids, so a skipped missing job
				// leaves its slot hidden rather than shifting later icons forward.
				this.LoadSprite(i, job_data.ThumbSmallPath);
			}
		}

		/// <summary>
		/// Loads the sprite.
		/// </summary>
		/// <param name="path">Path.</param>
		private void LoadSprite(int id, string path)
		{
			var generation = this.load_generation_;
			LoadSprite(path, (sps) =>
				{
					// Loads finish asynchronously, so a callback from before the last Reset is
					// ignored; a null or empty result leaves the slot hidden.
					if (generation == this.load_generation_ && sps != null && sps.Length > 0 && id < this.jobicon_list_.Count)
					{
						this.jobicon_list_[id].overrideSprite = sps[0];
						this.jobicon_list_[id].gameObject.SetActive(true);
					}
				});
		}
	}
}
