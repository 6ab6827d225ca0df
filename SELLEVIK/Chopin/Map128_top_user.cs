/*
 * Public-field entry holding user_id, nickname, score, rank and jobId, with no logic.
 */
namespace SELLEVIK.Chopin
{
	public class Map128_top_user
	{
		public int user_id;

		public string nickname;

		public int score;

		public int rank;

		public int jobId;
	}
}
