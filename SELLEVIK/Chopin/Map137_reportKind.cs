/*
 * Public-field pair of a report_kind_id and a name string.
 */
namespace SELLEVIK.Chopin
{
	public class Map137_reportKind
	{
		public int report_kind_id;

		public string name;
	}
}
