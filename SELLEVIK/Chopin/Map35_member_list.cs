/*
 * Plain record of a member's name, main job, online flag, and long-valued follow, chat and login
 * dates.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map35_member_list
	{
		public long user_id;
		public string user_name;
		public int main_job_id;
		public bool is_online;
		public long regist_follow_date;
		public long last_chat_exchange_date;
		public long last_login_date;
	}
}
