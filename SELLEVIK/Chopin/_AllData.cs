/*
 * Plain data classes for recovery medicine and invite-list users. GetRecoveryMedicineListResponse
 * carries RecoveryMedicineInfo entries, and GetNetherBeastUserInfoResponse carries UserStaminaInfo
 * and UserRecoveryMedicineInfo lists.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ※CpStaminaContainer/CpUserStaminaInfo同期用
	/// </summary>
	public partial class UserStaminaInfo
	{
	}

	/// <summary>
	/// ※CpUserRecoveryMedicineInfo同期用
	/// </summary>
	public partial class UserRecoveryMedicineInfo
	{
		public int number;
	}

	public class RecoveryMedicineInfo
	{
		public int recovery_medicine_id;
		public string name;
		public string description;
		public int nether_beast_type_id;
		public int recovery_number;
		public int recovery_max_number;
		public string thumb_path;
	}

	/// <summary>
	/// Has the same fields as Map29_userList but without whereabouts.
	/// </summary>
	public class QuestInviteListUserInfo
	{
		public long user_id;
		public int total_pow;
		public string user_name;
		public int user_exp;
		public int user_rank;
		public int main_job_id;
		public int main_job_exp;
		public int sub_job_id;
		public int sub_job_exp;
		/// <summary>
		/// The login time is held as a long number whose unit is set by the server.
		/// </summary>
		public long last_login_date;
		/// <summary>
		/// The room is a plain string.
		/// </summary>
		public string room;
		public int condition_status;
	}
}
