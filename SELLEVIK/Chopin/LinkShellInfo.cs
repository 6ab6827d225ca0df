/*
 * Pairs a LinkShell room_id with a linkshell_name string; no behavior.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class LinkShellInfo
	{
		public string room_id;
		public string linkshell_name;
	}
}
