/*
 * Plain record of total, pay and free counts. Nothing here checks that total equals pay plus free.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map31_info
	{
		public int total;
		public int pay;
		public int free;
	}
}
