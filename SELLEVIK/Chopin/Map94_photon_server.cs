/*
 * Plain record of a numbered server entry with name, server_id, hosting option and connection
 * count.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map94_photon_server
	{
		public int no;
		public string name;
		public string server_id;
		public int hosting_option;
		public int connection_number;
	}
}
