/*
 * Public-field record for one member: the applicant fields plus online and authority_level, both
 * plain ints with no range enforced here.
 */
namespace SELLEVIK.Chopin
{
	public class LinkShellMember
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

		public int online;

		public int authority_level;
	}
}
