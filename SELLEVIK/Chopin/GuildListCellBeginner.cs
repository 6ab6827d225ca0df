using UnityEngine;
using UnityEngine.UI;
using System;


namespace SELLEVIK.Chopin
{
	public class GuildListCellBeginner : GuildListCell
	{
		public override void Set(GroupSummary summary)
		{
			name_.text = summary.name;
			// The rank is followed by the name from its last "/" onward, slash included; a name
			// without "/" adds nothing after the rank.
			guild_rank_.text = summary.rank.ToString() + (name_.text.LastIndexOf("/") < 0 ? "" : name_.text.Substring(name_.text.LastIndexOf("/")));
		}

		public override void SetCommonMessage(string message)
		{
			info_.text = message;
		}
	}
}
