/*
 * Has the same five public fields as Map128_top_user, declared as a separate type.
 */
namespace SELLEVIK.Chopin
{
	public class Map129_myself
	{
		public int user_id;

		public string nickname;

		public int score;

		public int rank;

		public int jobId;
	}
}
