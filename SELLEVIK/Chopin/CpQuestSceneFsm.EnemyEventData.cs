namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		/// <summary>
		/// An event enemy shown on a dungeon list item (title and closing date).
		/// </summary>
		public class EnemyEventData
		{
			public string event_title_;
			public string close_date_time_;
		}
	}
}
