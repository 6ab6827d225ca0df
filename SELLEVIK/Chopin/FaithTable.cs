/*
 * Holds FaithData rows, the widest record among these tables: ids, group numbers, stat values, a
 * type field and asset path strings. AddData appends rows to data_list in arrival order, and the
 * constructor creates that list empty. GetAllData returns the list unchanged, including rows whose
 * delete flag is set. Id fields such as faith_model_id_ and faith_role_install_group_ are plain
 * ints, and resolving them to rows of other tables is left to callers.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FaithTable : CpMasterTable
	{
		[System.Serializable]
		public class FaithData
		{
			/// <summary>
			/// Tags run 0 through 21 in declaration order, with the number repeated as text; a new
			/// column takes the next free number in both places.
			/// </summary>
			[CpSerializeField( 0, "0" )] public int faith_id_ = 0;
			public int FaithId { get { return faith_id_; } }

			[CpSerializeField( 1, "1" )] public string name_ = string.Empty;
			public string Name { get { return name_; } }

			[CpSerializeField( 2, "2" )] public string description_ = string.Empty;
			public string Description { get { return description_; } }

			[CpSerializeField( 3, "3" )] public int faith_model_id_ = 0;
			public int FaithModelId { get { return faith_model_id_; } }

			[CpSerializeField( 4, "4" )] public int faith_type_ = 0;
			public int FaithType { get { return faith_type_; } }

			[CpSerializeField( 5, "5" )] public int faith_role_install_group_ = 0;
			public int FaithRoleInstallGroup { get { return faith_role_install_group_; } }

			[CpSerializeField( 6, "6" )] public int job_id_ = 0;
			public int JobId { get { return job_id_; } }

			[CpSerializeField( 7, "7" )] public int faith_ability_group_ = 0;
			public int FaithAbilityGroup { get { return faith_ability_group_; } }

			/// <summary>
			/// The stat block from hp_ to cri_ is all int and defaults to 0, so a row that is never
			/// filled reads as zero in every stat.
			/// </summary>
			[CpSerializeField( 8, "8" )] public int hp_ = 0;
			public int Hp { get { return hp_; } }

			[CpSerializeField( 9, "9" )] public int str_ = 0;
			public int Str { get { return str_; } }

			[CpSerializeField( 10, "10" )] public int int_ = 0;
			public int Int { get { return int_; } }

			[CpSerializeField( 11, "11" )] public int vit_ = 0;
			public int Vit { get { return vit_; } }

			[CpSerializeField( 12, "12" )] public int mnd_ = 0;
			public int Mnd { get { return mnd_; } }

			[CpSerializeField( 13, "13" )] public int agi_ = 0;
			public int Agi { get { return agi_; } }

			[CpSerializeField( 14, "14" )] public int hit_ = 0;
			public int Hit { get { return hit_; } }

			[CpSerializeField( 15, "15" )] public int dodge_ = 0;
			public int Dodge { get { return dodge_; } }

			[CpSerializeField( 16, "16" )] public int cri_ = 0;
			public int Cri { get { return cri_; } }

			[CpSerializeField( 17, "17" )] public int spent_type_ = 0;
			public int SpentType { get { return spent_type_; } }

			/// <summary>
			/// Motion and path values are stored as text and start empty; this table does not check
			/// that they name anything.
			/// </summary>
			[CpSerializeField( 18, "18" )] public string gacha_motion_ = string.Empty;
			public string GachaMotion { get { return gacha_motion_; } }

			[CpSerializeField( 19, "19" )] public string thumb_path_ = string.Empty;
			public string ThumbPath { get { return thumb_path_; } }

			[CpSerializeField( 20, "20" )] public string small_thumb_path_ = string.Empty;
			public string SmallThumbPath { get { return small_thumb_path_; } }

			[CpSerializeField( 21, "21" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FaithData> data_list;
		public FaithTable()
		{
			data_list = new System.Collections.Generic.List<FaithData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_m";
		}
		
		public System.Collections.Generic.List<FaithData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FaithData item )
		{
			data_list.Add( item );
		}
	}
}
