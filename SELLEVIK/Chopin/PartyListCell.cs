/*
 * Fills one row of the party list from a GroupSummary: name, leader, member counts, a category
 * label and a recruiting marker.
 */
namespace SELLEVIK.Chopin {
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyListCell : CpScrollRectRecycleCellBase
	{
		[SerializeField]
		private Text party_name_;
		[SerializeField]
		private Text leader_name_;
		[SerializeField]
		private Text member_num_;
		[SerializeField]
		private Text member_max_;
		[SerializeField]
		private Text type_;
		[SerializeField]
		private GameObject recruitment_label_ob_;

		public void Set(GroupSummary summary)
		{
			// The recruiting label shows only for a PUBLIC party with room left; e.g. 4 of 5 shows
			// it, while 5 of 5 or any PRIVATE party hides it.
			if(summary.join == (int)PartyDefine.JoinType.PUBLIC && summary.member_cnt < summary.max_member_cnt)
			{
				recruitment_label_ob_.SetActive(true);
			}
			else
			{
				recruitment_label_ob_.SetActive(false);
			}

			party_name_.text = summary.name;
			leader_name_.text = summary.leader.name;
			member_num_.text = summary.member_cnt.ToString();
			member_max_.text = summary.max_member_cnt.ToString();

			// A category outside BOSS, EVENT and ETC leaves type_ text as it was.
			switch((PartyDefine.Category)summary.category)
			{
				case PartyDefine.Category.BOSS:
					type_.text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90000);
					break;
				case PartyDefine.Category.EVENT:
					type_.text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90001);
					break;
				case PartyDefine.Category.ETC:
					type_.text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90002);
					break;
			}
		}
	}
}
