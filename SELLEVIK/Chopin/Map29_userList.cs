/*
 * Has the same user fields as FollowUsersList, but nests a whereabouts object in place of
 * equipment, created with each instance so it starts non-null.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 追従ユーザーリスト
	/// </summary>
	public class Map29_userList
	{
		public long user_id;
		public int total_pow;
		public string user_name;
		public int user_exp;
		public int user_rank;
		public int main_job_id;
		public int main_job_exp;
		public int sub_job_id;
		public int sub_job_exp;
		public long last_login_date;
		public string room;
		public int condition_status;
		public Map29_whereabouts whereabouts = new Map29_whereabouts();
	}
}
