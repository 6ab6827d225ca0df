using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// One link shell in the link shell list (and the summary shown in its detail); keeps the
	/// room id of the link shell it shows, which the list hands on as the detail request's id.
	/// </summary>
	public class LinkShellListCell : CpScrollRectRecycleCellBase
	{
		[SerializeField] protected Text name_;
		[SerializeField] protected Text member_num_;
		[SerializeField] protected Text member_max_;
		[SerializeField] protected Text info_;
		[SerializeField] protected Text power_;

		public string ID { get; private set; }

		public void Set(LinkShellSummary summary)
		{
			ID = summary.room_id;
			name_.text = summary.name;
			member_num_.text = summary.member_cnt.ToString();
			member_max_.text = summary.max_member_cnt.ToString();
			info_.text = summary.info;
			power_.text = summary.total_pow_ave.ToString();
		}
	}
}
