namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The guild or party the user belongs to (user_group_id, name, authority, rank and ranking).
	/// </summary>
	public class CpGroupInfo : CpSaveData
	{
		public int user_group_id = CpDefine.INVALID_USER_GROUP;
		public string name;
		public int authority_level;
		public int rank;
		public int ranking;
	}
}
