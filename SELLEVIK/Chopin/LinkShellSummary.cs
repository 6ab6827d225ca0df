/*
 * Public-field summary record. Nothing here keeps member_cnt within max_member_cnt, since both are
 * independent ints.
 */
namespace SELLEVIK.Chopin
{
	public class LinkShellSummary
	{
		public string room_id;

		public string name;

		public int type;

		public int total_pow_ave;

		public int member_cnt;

		public int max_member_cnt;

		public string info;

		public int own_join_type;

		public int own_authority_level;
	}
}
