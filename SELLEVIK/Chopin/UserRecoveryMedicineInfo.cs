/*
 * Declares two plain int fields of the partial UserRecoveryMedicineInfo type: recovery_medicine_id
 * and user_number.
 */
namespace SELLEVIK.Chopin
{
	public partial class UserRecoveryMedicineInfo
	{
		public int recovery_medicine_id;

		public int user_number;
	}
}
