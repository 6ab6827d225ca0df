/*
 * Holds a user's profile values: id, name, birth year and month, a birth-registered flag,
 * experience, total power, gil, equipment possession number and current character index. Import
 * fills them from a CpUserInfo, and they are exposed only through read-only properties. Before
 * Import the fields keep their defaults, such as birth year 1980 and month 1.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_UserInfo
	{
		//--------------------------------
		// メンバ
		//--------------------------------
		[CpSerializeField(tag = 5, c = "id")]
		private long		user_id_ = 0;
		[CpSerializeField(tag = 10, c = "u")]
		private string		user_name_ = string.Empty;
		[CpSerializeField(tag = 20, c = "y")]
		private int			user_birth_year_ = 1980;
		[CpSerializeField(tag = 30, c = "m")]
		private int			user_birth_month_ = 1;
		[CpSerializeField(tag = 40, c = "r")]
		private bool		is_birth_registered_ = false;
		[CpSerializeField(tag = 50, c = "e")]
		private int			user_exp_ = 0;
		[CpSerializeField(tag = 60, c = "p")]
		private int			total_power_ = 0;
		[CpSerializeField(tag = 70, c = "g")]
		private int			user_gil_ = 0;
		[CpSerializeField(tag = 80, c = "n")]
		private int			user_equipment_possession_number_ = 0;
		[CpSerializeField(tag = 90, c = "i")]
		private int			current_character_index_ = 0;
		
		
		//--------------------------------
		// コンストラクタ
		//--------------------------------
		public CpPostFormat_UserInfo(){}


		//--------------------------------
		// サーバー返答を反映させる
		//--------------------------------
		public void Import( CpUserInfo user_info ){
			user_id_	= user_info.UserId;
			// UserName must be non-null because its Value is read directly.
			user_name_ 	= user_info.UserName.Value;
			user_birth_year_ 	= user_info.UserBirthYear;
			user_birth_month_	= user_info.UserBirthMonth;
			// Experience and gil are read through Value and converted with an explicit int cast.
			user_exp_ 	= (int)user_info.UserExp.Value;
			total_power_	= user_info.TotalPower;
			user_gil_ 	= (int)user_info.UserGil.Value;
			user_equipment_possession_number_ = user_info.UserEquipmentPossessionNumber;
			// The character index is reset to 0 on every import instead of being read from
			// user_info.
			current_character_index_ = 0;
		}
		
		//--------------------------------------------------
		// 読み取り専用プロパティ
		//--------------------------------------------------
		public long UserId		{ get { return user_id_; } }
		public string UserName	{ get { return user_name_; } }
		public int BirthYear	{ get { return user_birth_year_; } }
		public int BirthMonth	{ get { return user_birth_month_; } }
		public bool IsBirthRegistered	{ get { return is_birth_registered_; } }
		public int UserExp 		{ get { return user_exp_; } }
		public int TotalPower	{ get { return total_power_; } }
		public int UserGil 		{ get { return user_gil_; } }
		public int EquipmentPossessionNumber	{ get { return user_equipment_possession_number_; } }
		public int CurrentCharacterIndex		{ get { return current_character_index_; } }
	}
}
