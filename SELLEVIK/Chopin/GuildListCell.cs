/*
 * Fills one recycled guild row from a GroupSummary. The join and mood ids become names by a search
 * of the master data tables, and the counts, info, power and rank are written as text. Subclasses
 * can override Set and SetCommonMessage; the base message handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	public class GuildListCell : CpScrollRectRecycleCellBase
	{
		[SerializeField] protected Text name_;
		[SerializeField] protected Text leader_name_;
		[SerializeField] protected Text auth_type_;
		[SerializeField] protected Text member_num_;
		[SerializeField] protected Text member_max_;
		[SerializeField] protected Text mood_;
		[SerializeField] protected Text info_;
		[SerializeField] protected Text power_;
		[SerializeField] protected GameObject arrow_;
		[SerializeField] protected Text guild_rank_;

		public virtual void Set(GroupSummary summary)
		{
			name_.text = summary.name;
			leader_name_.text = summary.leader.name;
			List<GroupJoinTypeTable.GroupJoinTypeData> join_type_datalist = MasterDataPeer.GetMasterData().GroupJoinTypeTable.GetAllData;
			GroupJoinTypeTable.GroupJoinTypeData join_type_data
				= join_type_datalist.Find((GroupJoinTypeTable.GroupJoinTypeData data) => data.JoinTypeId == summary.join);
			// When no row's JoinTypeId equals summary.join, auth_type_ keeps the text it already
			// had; mood_ below follows the same rule for summary.mood.
			if (join_type_data != null)
			{
				auth_type_.text = join_type_data.Name;
			}
			List<GuildMoodTypeTable.GuildMoodTypeData> mood_data_list = MasterDataPeer.GetMasterData().GuildMoodTypeTable.GetAllData;
			GuildMoodTypeTable.GuildMoodTypeData mood_data 
				= mood_data_list.Find((GuildMoodTypeTable.GuildMoodTypeData data) => data.MoodTypeId == summary.mood);
			if (mood_data != null)
			{
				mood_.text = mood_data.Name;
			}
			member_num_.text = summary.member_cnt.ToString();
			member_max_.text = summary.max_member_cnt.ToString();
			info_.text = summary.info;
			power_.text = summary.total_pow_ave.ToString();
			guild_rank_.text = summary.rank.ToString();
		}

		public void SetArrowMark(bool show)
		{
			arrow_.SetActive(show);
		}

		/// <summary>
		/// Left empty so rows without a message slot ignore it; GuildListCellBeginner overrides it
		/// to write info_.
		/// </summary>
		public virtual void SetCommonMessage(string message)
		{
		}
	}
}
