/*
 * Plain record of a user's profile, job, login and status fields, plus an equipment_info object
 * created with each instance so it starts out non-null.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class FollowUsersList
	{
		public Map46_equipment_info equipment_info = new Map46_equipment_info();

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
	}
}
