/*
 * Adds nether_beast_type_id, stamina and stamina_max ints. Nothing here keeps stamina at or below
 * stamina_max.
 */
namespace SELLEVIK.Chopin
{
	public partial class UserStaminaInfo
	{
		public int nether_beast_type_id;

		public int stamina;

		public int stamina_max;
	}
}
