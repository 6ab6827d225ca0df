/*
 * Public-field record per member slot: member_no, the recruit and join ids, then the same eight
 * profile fields as LinkShellMember, total_pow through sub_job_exp.
 */
namespace SELLEVIK.Chopin
{
	public class Map146_memmberList
	{
		public int member_no;

		public int recruit_job_id;

		public int join_user_id;

		public int join_job_id;

		public int total_pow;

		public string user_name;

		public int user_exp;

		public int user_rank;

		public int main_job_id;

		public int main_job_exp;

		public int sub_job_id;

		public int sub_job_exp;
	}
}
