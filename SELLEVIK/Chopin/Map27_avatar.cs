/*
 * Plain record of seven int fields named by short letters; no behavior.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map27_avatar
	{
		public int t;
		public int g;
		public int h;
		public int e;
		public int sp;
		public int hp;
		public int ep;
	}
}
