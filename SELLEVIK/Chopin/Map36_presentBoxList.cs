/*
 * One present box entry. It embeds an equipment record created with each instance, plus sender,
 * message, receive deadline and acid, aid and num fields.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map36_presentBoxList
	{
		public Map36_equipment equipment = new Map36_equipment();

		public int user_present_box_id;
		public long from_user_id;
		public string message;
		public long receive_limit_date_time;
		public int acid;
		public int aid;
		public int num;
	}
}
