/*
 * A level-up confirmation that shows a job ability at its next level and tints what improves.
 * SetUp builds a JobAbilityInfo one level higher, runs the base SetUp on it, and compares cost,
 * power and recast between the two levels. It keeps the current level's buff actions, so
 * OnShow_Cell can compare the entries at the same index in both lists after the base has filled
 * each cell.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
	public class CpMythicAbilityDetailConfirm : CpAbilityDetailPopup {
		protected AbilityInfoBase comp_ability_info_base_;
		/// <summary>
		/// Starts empty so the index check in OnShow_Cell rejects every cell until SetUp stores the
		/// current buffs.
		/// </summary>
		protected List <AbilityInfoBase.AbilityAction> before_action_list_ = new List<AbilityInfoBase.AbilityAction> ();

        public void SetUp (CpSceneBaseWithTitlePanelFsm fsm, JobAbilityInfo job_ability_info, CpUserInfo user_info) {
            var level_job_ability_info = new JobAbilityInfo(job_ability_info.JobAbilityId, job_ability_info.Level + 1);
            SetUp (fsm, level_job_ability_info, false, true, true, true, false);

            ui_.ability_level_text_var.text = level_job_ability_info.Level.ToString ();
            if (job_ability_info.Level < job_ability_info.JobAbilityData.MaxAbilityLevel) {
				ui_.ability_level_text_var.SetColor (EnumDefine.TEXT_COLOR_TYPE.Default);
			} else {
				ui_.ability_level_text_var.SetColor (EnumDefine.TEXT_COLOR_TYPE.Max);
			}

			ui_.ability_level_text_var.SetColor (EnumDefine.TEXT_COLOR_TYPE.Value_Up);
			ui_.ability_name_text_var.SetColor (EnumDefine.TEXT_COLOR_TYPE.Value_Up);
			// A lower TP cost, a higher power and a shorter recast at the next level each count as
			// an improvement.
			ui_.use_tp_txt_var.SetColor (job_ability_info.Status.UseTp > level_job_ability_info.Status.UseTp ? EnumDefine.TEXT_COLOR_TYPE.Value_Up : EnumDefine.TEXT_COLOR_TYPE.Default);
			ui_.power_txt_var.SetColor (job_ability_info.Status.AbilityRate < level_job_ability_info.Status.AbilityRate ? EnumDefine.TEXT_COLOR_TYPE.Value_Up : EnumDefine.TEXT_COLOR_TYPE.Default);
			ui_.ability_recast_txt_var.SetColor (job_ability_info.Status.RecastTime > level_job_ability_info.Status.RecastTime ? EnumDefine.TEXT_COLOR_TYPE.Value_Up : EnumDefine.TEXT_COLOR_TYPE.Default);

			ui_.ability_detail_txt_var.SetColor (EnumDefine.TEXT_COLOR_TYPE.Value_UpInfo);

			// The cost shown is for the current level, which is the price of reaching the next
			// one.
			ui_.need_merit_point.text = MeripoConsumeTablePeer.GetMeripoConsumeDataByGroupStage (job_ability_info.JobAbilityData.MeripoConsumeGroup, job_ability_info.Level).MeripoNumber.ToString ();
			ui_.has_merit_point.text = user_info.UserMeritPoint.Value.ToString ();
			before_action_list_ = job_ability_info.ActionList.FindAll (x => x.ActionType == 4);
        }

		protected override void OnShow_Cell (CpScrollRectRecycleCellBase cell_base) {
			base.OnShow_Cell (cell_base);
			var cell = cell_base as AbilityBuffCell;
			// Actions are paired by position, so the index must be valid in both lists.
			if (ability_action_.Count <= cell.DataIndex || cell.DataIndex < 0 || before_action_list_.Count <= cell.DataIndex) {
				return;
			}
			var action = ability_action_ [cell.DataIndex];
			var before_action = before_action_list_ [cell.DataIndex];
			{
				if (action == null || before_action == null) {
					return;
				}

				// 時間の色変え
				bool is_down = action.EffectTime < before_action.EffectTime;
				cell.SetTimeColor (is_down ? EnumDefine.TEXT_COLOR_TYPE.Value_Up : EnumDefine.TEXT_COLOR_TYPE.Default);

				// 効果値
				bool is_up = action.EffectValue > before_action.EffectValue;
				cell.SetValueColor (is_up ? EnumDefine.TEXT_COLOR_TYPE.Value_Up : EnumDefine.TEXT_COLOR_TYPE.Default);
			}
			return;
		}
    }
}
