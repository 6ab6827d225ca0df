/*
 * Holds one saved equipment set: its number, name, main and sub job, worn and looks equipment, and
 * command and passive ability lists. The constructor calls Reset, which creates every nested
 * object and list, so ImportFromJSON can fill the existing EquipmentInfo and EquipmentLooksInfo in
 * place. Import instead replaces them with new objects built from a CpCharaSaveFormat and copies
 * the ability lists. RemoveEquipment and the IsContains methods search the worn, looks and
 * auxiliary slots together.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

// === ★追加ここから★ ===
using SELLEVIK.Chopin.Script;
// === ★追加ここまで★ ===

namespace SELLEVIK.Chopin
{
	public class CpClosetInfo : CpSaveData
	{
		public int SetNo { get; set; }
		public string ClosetName { get; set; }
		public int MainJobId { get; set; }
		public int SubJobId { get; set; }
		public CpEquipmentInfo EquipmentInfo { get; private set; }
		public CpEquipmentLooksInfo EquipmentLooksInfo { get; private set; }
		public List<CharacterAbilityInfo> CommandAbilityList { get; private set; }
		public List<CharacterAbilityInfo> PassiveAbilityList { get; private set; }

		// 表示用にスクリプトから渡される情報
		public string MainJobName { get; set; }
		public string SubJobName { get; set; }
		public int TotalPower { get; set; }

		public static string StrJobNameNone
		{ 
			get{ 
				return str_job_name_none_;
			} 
		}
		public static string StrTotalValueNone
		{ 
			get{ 
				return str_total_value_none_;
			} 
		}

		private static readonly string str_job_name_none_ = "ー";
		private static readonly string str_total_value_none_ = "ー";

		/// <summary>
		/// SetNo is assigned before Reset because Reset builds the default ClosetName from it.
		/// </summary>
		public CpClosetInfo( int set_no )
		{
			SetNo = set_no;

			Reset();
		}

		/// <summary>
		/// Keys that are absent leave the current values untouched, except the auxiliary list,
		/// which is always cleared. A value of a different shape than expected makes its cast
		/// throw.
		/// </summary>
		[CpLuaIgnoreBind]
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			object obj;
			if( json_dic.TryGetValue( "setno", out obj ) )
			{
				SetNo = Convert.ToInt32( obj );
			}
			if( json_dic.TryGetValue( "cn", out obj ) )
			{
				ClosetName = Convert.ToString( obj );
			}

			if( json_dic.TryGetValue( "job_info", out obj ) == true )
			{
				Dictionary<string, object> job_info_dic = (Dictionary<string, object>)obj;
				if( job_info_dic.TryGetValue( "mj", out obj ) == true ) 
				{	
					MainJobId = Convert.ToInt32( obj );
					// The name is fetched only when an id arrives, so a JSON without "mj" keeps
					// the previous MainJobName.
					MainJobName = JobTablePeer.GetByPrimaryKey( MainJobId ).JobName;
				}
				if( job_info_dic.TryGetValue( "sj", out obj ) == true ) 
				{
					SubJobId = Convert.ToInt32( obj );
					SubJobName = JobTablePeer.GetByPrimaryKey( SubJobId ).JobName;
				}
			}

			if( json_dic.TryGetValue( "equipment_info", out obj ) == true ) 
			{
				EquipmentInfo.ImportFromJSON( (Dictionary<string, object>)obj );
			}
			// Runs even when "auxiliary_equipment_info" is missing, so such a JSON leaves no
			// auxiliary entries.
			EquipmentInfo.ClearAuxiliaryEquipmentInfoList();	
			if( json_dic.TryGetValue( "auxiliary_equipment_info", out obj ) == true )
			{
				List<object> json_list = (List<object>)obj;
				json_list.ForEach( (object item) => {
					// NOTE: まだ EquipmentInfo.ImportFromJSON を使わない
					Dictionary<string, object> item_dic = (Dictionary<string, object>)item;

					object _obj;
					// An entry without "slot" goes to slot 1, and one without "ueid" gets id 0.
					int slot_id = 1;
					if( item_dic.TryGetValue( "slot", out _obj ) == true ) 
					{
						slot_id = Convert.ToInt32( _obj );
					}

					ulong user_equipment_id = 0;
					if( item_dic.TryGetValue( "ueid", out _obj ) == true ) 
					{
						user_equipment_id = Convert.ToUInt64( _obj );
					}

					EquipmentInfo.SetAuxiliaryEquipment( slot_id, user_equipment_id );
				} );
			}

			if( json_dic.TryGetValue( "avatar_equipment_info", out obj ) == true )
			{
				EquipmentLooksInfo.ImportFromJSON( (Dictionary<string, object>)obj );		
			}

			if( json_dic.TryGetValue( "ability_info", out obj ) == true )
			{
				Dictionary<string, object> ability_info_dic = (Dictionary<string, object>)obj;

				object _obj = null;
				// Both lists are cleared once "ability_info" exists, even if "commandList" or
				// "passiveList" is missing. This drops the empty slots Reset created.
				CommandAbilityList.Clear();
				if( ability_info_dic.TryGetValue( "commandList", out _obj ) == true )
				{
					List<object> json_list = (List<object>)_obj;
					json_list.ForEach( (object item) => {
						// The 0 here is replaced by GetAbilityInfoValue, which defaults the slot
						// to 1.
						int slot_id = 0;
						ulong user_ability_id = 0;
						GetAbilityInfoValue( (Dictionary<string, object>)item, out slot_id, out user_ability_id );

						CharacterAbilityInfo info = new CharacterAbilityInfo( slot_id, user_ability_id );
						CommandAbilityList.Add( info );
					} );
				}

				PassiveAbilityList.Clear();
				if( ability_info_dic.TryGetValue( "passiveList", out _obj ) == true )
				{
					List<object> json_list = (List<object>)_obj;
					json_list.ForEach( (object item) => {
						int slot_id = 0;
						ulong user_ability_id = 0;
						GetAbilityInfoValue( (Dictionary<string, object>)item, out slot_id, out user_ability_id );

						CharacterAbilityInfo info = new CharacterAbilityInfo( slot_id, user_ability_id );
						PassiveAbilityList.Add( info );
					} );
				}
			}
		}

		/// <summary>
		/// Defaults are slot 1 and id 0. For example, {"uaid": 42} gives slot 1 with id 42, and an
		/// empty dictionary gives slot 1 with id 0.
		/// </summary>
		void GetAbilityInfoValue( Dictionary<string, object> target, out int slot_id, out ulong user_ability_id )
		{
			slot_id = 1;
			object obj;
			if( target.TryGetValue( "slot", out obj ) == true ) 
			{
				slot_id = Convert.ToInt32( obj );
			}

			user_ability_id = 0;
			if( target.TryGetValue( "uaid", out obj ) == true ) 
			{
				user_ability_id = Convert.ToUInt64( obj );
			}
		}

		/// <summary>
		/// ClosetName, SetNo and TotalPower are left as they were.
		/// </summary>
		public void Import( CpCharaSaveFormat save_format )
		{
			MainJobId = save_format.MainJobId.Value;
			MainJobName = JobTablePeer.GetByPrimaryKey( MainJobId ).JobName;
			// Non-positive sub job ids become 0. For example, -1 is stored as 0 before the name
			// lookup.
			SubJobId = ( save_format.SubJobId.Value > 0 )? save_format.SubJobId.Value : 0;
			SubJobName = JobTablePeer.GetByPrimaryKey( SubJobId ).JobName;

			// New objects replace the old ones, so references taken earlier to EquipmentInfo or
			// EquipmentLooksInfo no longer belong to this set.
			EquipmentInfo = new CpEquipmentInfo( save_format.EquipmentInfo );
			EquipmentLooksInfo = new CpEquipmentLooksInfo( save_format.EquipmentLooksInfo );

			CommandAbilityList.Clear();
			save_format.AbilityContainer.CommandList.ForEach( (CharacterAbilityInfo info) => {
				// Clone() of each entry is stored rather than the entry itself.
				CommandAbilityList.Add( info.Clone() );
			} );
			PassiveAbilityList.Clear();
			save_format.AbilityContainer.PassiveList.ForEach( (CharacterAbilityInfo info) => {
				PassiveAbilityList.Add( info.Clone() );
			} );
		}
        
		/// <summary>
		/// Returns the set to its empty state. The ability lists get as many empty slots as the
		/// constant table gives. For example, a command count of 4 yields slots 1 to 4, each with
		/// id 0. A count of 0 or below leaves that list empty.
		/// </summary>
		public void Reset()
		{
			ClosetName = GetDefaultSetName( SetNo );
			MainJobId = 0;
			MainJobName = StrJobNameNone;
			SubJobId = 0;
			SubJobName = StrJobNameNone;
			TotalPower = 0;

			EquipmentInfo = new CpEquipmentInfo();
			EquipmentLooksInfo = new CpEquipmentLooksInfo();

			CommandAbilityList = new List<CharacterAbilityInfo>();
			PassiveAbilityList = new List<CharacterAbilityInfo>();

			// とりあえず設定で固定値テーブルから取る
			int ability_command_count = Convert.ToInt32( ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.ABILITY_119 ) );
			int ability_passive_count = Convert.ToInt32( ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.ABILITY_120 ) );
			if( ability_command_count > 0 )
			{
				SetInitAbilityData( CommandAbilityList, ability_command_count );
			}
			if( ability_passive_count > 0 )
			{
				SetInitAbilityData( PassiveAbilityList, ability_passive_count );
			}
		}

		/// <summary>
		/// Fills only an empty list, numbering slots from 1 up to count. Reset always passes a new
		/// list, so there it always fills.
		/// </summary>
		void SetInitAbilityData( List<CharacterAbilityInfo> list, int count )
		{
			if( list.Count <= 0 )
			{
				for( int i=1; i <= count; i++ )
				{
					var info = new CharacterAbilityInfo();
					info.SlotId = i;
					info.UserAbilityId = 0;
					list.Add( info );
				}
			}
		}

		public static string GetDefaultSetName( int set_no )
		{
			// set_no is passed as the first format argument to the CLOSET_CELL_TITLE text.
			return string.Format( TextTablePeer.GetText( TextTablePeer.KEY.CLOSET_CELL_TITLE ), set_no );
		}

		//NOTE 要素削除
		public void RemoveEquipment( ulong user_equipment_id )
		{
			if( user_equipment_id == EquipmentInfo.MainWeaponId )
			{
				EquipmentInfo.MainWeaponId = 0;
			}
			if( user_equipment_id == EquipmentInfo.SubWeapon1Id )
			{
				EquipmentInfo.SubWeapon1Id = 0;
			}
			if( user_equipment_id == EquipmentInfo.SubWeapon2Id )
			{
				EquipmentInfo.SubWeapon2Id = 0;
			}
			if( user_equipment_id == EquipmentInfo.SubWeapon3Id )
			{
				EquipmentInfo.SubWeapon3Id = 0;
			}
			if( user_equipment_id == EquipmentInfo.SubWeapon4Id )
			{
				EquipmentInfo.SubWeapon4Id = 0;
			}

			if( user_equipment_id == EquipmentInfo.ShieldId )
			{
				EquipmentInfo.ShieldId = 0;
			}
			if( user_equipment_id == EquipmentInfo.HeadId )
			{
				EquipmentInfo.HeadId = 0;
			}
			if( user_equipment_id == EquipmentInfo.ArmorId )
			{
				EquipmentInfo.ArmorId = 0;
			}
			if( user_equipment_id == EquipmentInfo.GauntletId )
			{
				EquipmentInfo.GauntletId = 0;
			}
			if( user_equipment_id == EquipmentInfo.BootsId )
			{
				EquipmentInfo.BootsId = 0;
			}

			if( user_equipment_id == EquipmentLooksInfo.HeadId )
			{
				EquipmentLooksInfo.HeadId = 0;
			}
			if( user_equipment_id == EquipmentLooksInfo.ArmorId )
			{
				EquipmentLooksInfo.ArmorId = 0;
			}
			if( user_equipment_id == EquipmentLooksInfo.GauntletId )
			{
				EquipmentLooksInfo.GauntletId = 0;
			}
			if( user_equipment_id == EquipmentLooksInfo.BootsId )
			{
				EquipmentLooksInfo.BootsId = 0;
			}
			if( user_equipment_id == EquipmentLooksInfo.MainWeaponId )
			{
				EquipmentLooksInfo.MainWeaponId = 0;
			}
			if( user_equipment_id == EquipmentLooksInfo.ShieldId )
			{
				EquipmentLooksInfo.ShieldId = 0;
			}
			RemoveFromAuxiliary( user_equipment_id );
		}

		public void RemoveFromAuxiliary( ulong user_equipment_id )
		{
			// The entry returned for the id keeps its place, and only its id is set to 0.
			EquipmentInfo.GetAuxiliaryEquipment( user_equipment_id ).UserEquipmentId = 0;
		}

		public bool IsContainsNormalEquipment( ulong user_equipment_id )
		{
			return EquipmentInfo.IsContainsEquipment( user_equipment_id );
		}

		public bool IsContainsAvatarEquipment( ulong user_equipment_id )
		{
			return EquipmentLooksInfo.IsContainsEquipment( user_equipment_id );
		}

		public bool IsContainsAuxiliaryEquipment( ulong user_equipment_id )
		{
			return EquipmentInfo.IsContainsAuxiliaryEquipment( user_equipment_id );
		}

		/// <summary>
		/// Checks worn, then looks, then auxiliary equipment, and stops at the first match.
		/// </summary>
		public bool IsContainsUserEquipmentId( ulong user_equipment_id )
		{
			if( IsContainsNormalEquipment( user_equipment_id ) == true ) 
			{
				return true;
			}
			if( IsContainsAvatarEquipment( user_equipment_id ) == true ) 
			{
				return true;
			}
			if( IsContainsAuxiliaryEquipment( user_equipment_id ) == true ) 
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A set counts as valid only once a main job id above 0 is set; after Reset it is invalid.
		/// </summary>
		public bool IsValid()
		{
			return MainJobId > 0;
		}
	}
}
