/*
 * Plain record of five int fields, a1 through a5, with no behavior.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class LBEquipment1
	{
		public int a1;
		public int a2;
		public int a3;
		public int a4;
		public int a5;
	}
}
