/*
 * Holds only a member's user_id, as a long.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map34_member_list
	{
		public long user_id;
	}
}
