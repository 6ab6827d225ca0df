/*
 * Holds one equipment set. Six fixed slots are plain ids, while the four sub-weapon slots and a
 * table-sized number of auxiliary slots are slot objects found by SlotId. There are also position
 * indexes, which this class only stores and copies. Initialize creates the slot objects only when
 * their lists are empty. The by-slot setters write only into slots that already exist, so
 * Initialize has to run before any values are set; the default constructor and both import methods
 * call it first. Lookups by slot or id return a blank, unattached object on a miss, and the Try
 * variants separate hits from misses by a positive SlotId or id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// === ★追加ここから★ ===
using SELLEVIK.Chopin.Script;
// === ★追加ここまで★ ===

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Id 0 means an empty slot everywhere in the equipment classes.
	/// </summary>
	public class CpEquipmentInfoBase : CpSaveData
	{
		/// <summary>
		/// Initialize seeds every new slot with this value, and every Remove and Clear method
		/// writes it back.
		/// </summary>
		public const ulong kNotSetUserEquipmentId = 0;
		public CpEquipmentInfoBase() {}
	}

	public class CpEquipmentInfo : CpEquipmentInfoBase
	{
		/// <summary>
		/// The limit is static and read from the constant table once, the first time a positive
		/// value is found. Every instance then shares it.
		/// </summary>
		public static int AuxiliaryEquipmentLimitCount { get; private set; }

		/// <summary>
		/// Fixed slots start at 0 and both lists start empty. Initialize then fills the lists,
		/// because it fills only empty lists. The index properties keep their int default of 0.
		/// </summary>
		public CpEquipmentInfo() 
		{
			HeadId = 0;
			ArmorId = 0;
			GauntletId = 0;
			BootsId = 0;
			ShieldId = 0;
			MainWeaponId = 0;
			SubWeaponInfoList = new List<SubWeaponEquipmentInfo>();
			AuxiliaryEquipmentInfoList = new List<AuxiliaryEquipmentInfo>();

			Initialize();
		}

		/// <summary>
		/// Copy constructor. Slot objects are deep-copied so edits to the copy leave base_info
		/// untouched. Initialize is not called here, so the copy has exactly the slots of the
		/// source.
		/// </summary>
		public CpEquipmentInfo( CpEquipmentInfo base_info ) 
		{
			HeadId = base_info.HeadId;
			ArmorId = base_info.ArmorId;
			GauntletId = base_info.GauntletId;
			BootsId = base_info.BootsId;
			ShieldId = base_info.ShieldId;
			MainWeaponId = base_info.MainWeaponId;
			HeadEquipIndex = base_info.HeadEquipIndex;
			ArmorEquipIndex = base_info.ArmorEquipIndex;
			GauntletEquipIndex = base_info.GauntletEquipIndex;
			BootsEquipIndex = base_info.BootsEquipIndex;
			ShieldEquipIndex = base_info.ShieldEquipIndex;
			MainWeaponIndex = base_info.MainWeaponIndex;
			SubWeaponIndex1 = base_info.SubWeaponIndex1;
			SubWeaponIndex2 = base_info.SubWeaponIndex2;
			SubWeaponIndex3 = base_info.SubWeaponIndex3;
			SubWeaponIndex4 = base_info.SubWeaponIndex4;
			// The property initializer has already created this list before the constructor body
			// runs, so AddRange has a target. It copies plain ints, so the two sets do not share
			// index lists.
			AuxiliaryEquipmentIndexList.AddRange( base_info.AuxiliaryEquipmentIndexList );

			SubWeaponInfoList = new List<SubWeaponEquipmentInfo>();
			foreach( var info in base_info.SubWeaponInfoList )
			{
				SubWeaponInfoList.Add( new SubWeaponEquipmentInfo( info ) );
			}
			AuxiliaryEquipmentInfoList = new List<AuxiliaryEquipmentInfo>();
			foreach( var info in base_info.AuxiliaryEquipmentInfoList )
			{
				AuxiliaryEquipmentInfoList.Add( new AuxiliaryEquipmentInfo( info ) );
			}
		}

		// 通常装備
		public ulong HeadId { get; set; }
		public ulong ArmorId { get; set; }
		public ulong GauntletId { get; set; }
		public ulong BootsId { get; set; }
		public ulong ShieldId { get; set; }
		public ulong MainWeaponId { get; set; }

		// サブ装備
		public List<SubWeaponEquipmentInfo> SubWeaponInfoList { get; private set; }
		/// <summary>
		/// Get and set both go through the slot whose SlotId is 1. If that slot is missing, a set
		/// is dropped by SetSubWeapon.
		/// </summary>
		public ulong SubWeapon1Id
		{ 
			get{ return GetSubWeapon( 1 ).UserEquipmentId; }
			set{ SetSubWeapon( 1, value ); }
		}
		public ulong SubWeapon2Id
		{ 
			get{ return GetSubWeapon( 2 ).UserEquipmentId; }
			set{ SetSubWeapon( 2, value ); }
		}
		public ulong SubWeapon3Id
		{ 
			get{ return GetSubWeapon( 3 ).UserEquipmentId; }
			set{ SetSubWeapon( 3, value ); }
		}
		public ulong SubWeapon4Id
		{ 
			get{ return GetSubWeapon( 4 ).UserEquipmentId; }
			set{ SetSubWeapon( 4, value ); }
		}

		// 補助装備
		public List<AuxiliaryEquipmentInfo> AuxiliaryEquipmentInfoList { get; private set; }

		#region 装備インデックス（所持装備リスト上の位置）
		public int HeadEquipIndex { get; set; }
		public int ArmorEquipIndex { get; set; }
		public int GauntletEquipIndex { get; set; }
		public int BootsEquipIndex { get; set; }
		public int ShieldEquipIndex { get; set; }
		public int MainWeaponIndex { get; set; }
		public int SubWeaponIndex1 { get; set; }
		public int SubWeaponIndex2 { get; set; }
		public int SubWeaponIndex3 { get; set; }
		public int SubWeaponIndex4 { get; set; }
		public List<int> AuxiliaryEquipmentIndexList { get; private set; } = new List<int>();
		/// <summary>
		/// Builds a new array on every read, in slot order 1 to 4. Writing into it does not change
		/// the properties.
		/// </summary>
		public int[] SubWeaponIndexArray
		{
			get { return new[] { SubWeaponIndex1, SubWeaponIndex2, SubWeaponIndex3, SubWeaponIndex4 }; }
		}
		public int[] AuxiliaryEquipmentIndexArray
		{
			get { return AuxiliaryEquipmentIndexList.ToArray(); }
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// Number of sub-weapon slots that Initialize creates, numbered 1 to 4 to line up with
		/// SubWeapon1Id through SubWeapon4Id.
		/// </summary>
		public static readonly int kSubWeaponCount = 4; // サブ武器スロット

		// サブ武器のIDを順番に取得
		public SubWeaponEquipmentInfo[] SubWeaponIdArray
		{
			// ToArray returns a new array that holds the live slot objects. Setting
			// UserEquipmentId through an element changes this set, but replacing an element does
			// not.
			get{ return SubWeaponInfoList.ToArray(); }
		}

		// 補助装備のIDを順番に取得
		public AuxiliaryEquipmentInfo[] AuxiliaryEquipmentInfoArray
		{
			get{ return AuxiliaryEquipmentInfoList.ToArray(); }
		}
		#endregion

		// 内部：初期化
		void Initialize()
		{
			// サブ武器初期化
			if( SubWeaponInfoList.Count <= 0 ) 
			{
				// サイズ変更
				for( var i = 1; i <= kSubWeaponCount; i++ )
				{
					// On an empty list this builds slots 1, 2, 3 and 4, each holding 0. A list
					// that already has slots is left as it is, even if its count differs.
					var info = new SubWeaponEquipmentInfo();
					info.SlotId = i;
					info.UserEquipmentId = kNotSetUserEquipmentId;
					SubWeaponInfoList.Add( info );
				}
			}

			// The table is read only while the shared limit is zero or below. If the table yields
			// 0, it is read again on each call, and the auxiliary list gets no slots.
			if( AuxiliaryEquipmentLimitCount <= 0 )
			{
				AuxiliaryEquipmentLimitCount = Convert.ToInt32( ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.AUXILIARY_EQUIPMENT_4 ) );
			}
			// 補助装備初期化
			if( AuxiliaryEquipmentInfoList.Count <= 0 )
			{
				// A limit of 3, for example, gives auxiliary slots 1, 2 and 3, each holding 0.
				for( var i = 1; i <= AuxiliaryEquipmentLimitCount; i++ )
				{
					var info = new AuxiliaryEquipmentInfo();
					info.SlotId = i;
					info.UserEquipmentId = kNotSetUserEquipmentId;
					AuxiliaryEquipmentInfoList.Add( info );
				}
			}
		}

		// 読み込み
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			// Ensures the sub-weapon slots exist so that keys s1 to s4 have somewhere to land.
			// Missing keys keep current values, and auxiliary slots are not touched by this
			// method.
			Initialize();

			object obj;

			// 旧仕様：直接編成装備から取得
			if( json_dic.TryGetValue( "he", out obj ) == true ) // 頭
			{
				// Convert.ToUInt64 throws OverflowException for a negative number and
				// FormatException for text that is not a number.
				HeadId = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "ae", out obj ) == true ) // 胴
			{
				ArmorId = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "ge", out obj ) == true ) // 手
			{
				GauntletId = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "be", out obj ) == true ) // 足
			{
				BootsId = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "lw", out obj ) == true ) // 左武器
			{
				ShieldId = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "rw", out obj ) == true ) // 右武器
			{
				MainWeaponId = Convert.ToUInt64( obj );
			}

			// Sub-weapon setters only write into slots that already exist, so these keys depend on
			// Initialize having run first.
			if( json_dic.TryGetValue( "s1", out obj ) == true ) // サブ武器
			{
				SubWeapon1Id = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "s2", out obj ) == true ) // サブ武器
			{
				SubWeapon2Id = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "s3", out obj ) == true ) // サブ武器
			{
				SubWeapon3Id = Convert.ToUInt64( obj );
			}
			if( json_dic.TryGetValue( "s4", out obj ) == true ) // サブ武器
			{
				SubWeapon4Id = Convert.ToUInt64( obj );
			}
		}

		// json: 補助装備
		public void ImportAuxiliaryEquipment( Dictionary<string, object> json_dic )
		{
			Initialize();

			object obj;

			// 補助装備リスト
			if( json_dic.TryGetValue( "list", out obj ) == true )
			{
				List<object> json_list = (List<object>)obj;

				json_list.ForEach( (object item) =>
				{
					// NOTE: まだ ImportFromJSON を使わない
					Dictionary<string, object> item_dic = (Dictionary<string, object>)item;

					object _obj;
					// The slot defaults to 1, and an item without ueid writes 0, which empties
					// that slot. No slots are cleared beforehand, so slots not named in the list
					// keep their ids.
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

					SetAuxiliaryEquipment( slot_id, user_equipment_id );
				} );
			}
		}

		// 装備検索：左右
		public bool IsContainsEquipment( ulong user_equipment_id, bool in_subweapon_list = true )
		{
			// A ulong is never below zero, so this branch never returns. An id of 0 matches any
			// empty slot and returns true.
			if( user_equipment_id < 0 )
			{
				return false;
			}

			// Only the six fixed slots and, when asked, the sub-weapon slots are searched.
			// Auxiliary slots are never checked here.
			if( user_equipment_id == MainWeaponId )
			{
				return true;
			}
			if( user_equipment_id == ShieldId )
			{
				return true;
			}
			if( user_equipment_id == HeadId )
			{
				return true;
			}
			if( user_equipment_id == ArmorId )
			{
				return true;
			}
			if( user_equipment_id == GauntletId )
			{
				return true;
			}
			if( user_equipment_id == BootsId )
			{
				return true;
			}

			if( in_subweapon_list == true )
			{
				return IsContainsSubWeapon( user_equipment_id );
			}

			return false;
		}

		// サブ武器管理
		public bool IsContainsSubWeapon( ulong user_equipment_id )
		{
			// True when any slot holds the id. An id of 0 therefore matches any empty sub-weapon
			// slot.
			var equipments = SubWeaponInfoList.FindAll( ( SubWeaponEquipmentInfo info ) =>
			{
				return ( info.UserEquipmentId == user_equipment_id );
			} );
			return ( equipments.Count > 0 );
		}

		public SubWeaponEquipmentInfo GetSubWeapon( int slot_id )
		{
			// Find returns the first slot with this SlotId, so with duplicate slot numbers only
			// the first is ever read or written.
			var targetInfo = SubWeaponInfoList.Find( ( SubWeaponEquipmentInfo info ) =>
			{
				return info.SlotId == slot_id;
			} );
			// No slot returns a blank unattached object, so writes to it are lost.
			if( targetInfo == null )
			{
				targetInfo = new SubWeaponEquipmentInfo();
			}

			return targetInfo;
		}

		public SubWeaponEquipmentInfo GetSubWeapon( ulong user_equipment_id )
		{
			// An id held in two slots resolves to the first one. Looking up 0 returns the first
			// empty slot.
			var targetInfo = SubWeaponInfoList.Find( ( SubWeaponEquipmentInfo info ) =>
			{
				return info.UserEquipmentId == user_equipment_id;
			} );
			if( targetInfo == null )
			{
				targetInfo = new SubWeaponEquipmentInfo();
			}

			return targetInfo;
		}

		public bool TryGetSubWeapon( int slot_id, out SubWeaponEquipmentInfo sub_weapon_equipment_info )
		{
			sub_weapon_equipment_info = GetSubWeapon( slot_id );

			// A blank fallback object has SlotId 0, so a positive SlotId means a real slot was
			// found, assuming slots are numbered from 1.
			if( sub_weapon_equipment_info.SlotId > 0 )
			{
				return true;
			}

			// result:  missing
			return false;
		}

		public bool TryGetSubWeapon( ulong user_equipment_id, out SubWeaponEquipmentInfo sub_weapon_equipment_info )
		{
			sub_weapon_equipment_info = GetSubWeapon( user_equipment_id );
			// Found only if the id is positive. Looking up 0 always reports missing, even when
			// empty slots exist.
			if( sub_weapon_equipment_info.UserEquipmentId > 0 )
			{
				return true;
			}
			// result:  missing
			return false;
		}

		/// <summary>
		/// An unknown slot number is ignored without any error.
		/// </summary>
		public void SetSubWeapon( int slot_id, ulong user_equipment_id )
		{
			SubWeaponEquipmentInfo info = null;
			// Nothing stops another slot from already holding the same id, so after this call both
			// slots can hold it.
			if( TryGetSubWeapon( slot_id, out info ) == true )
			{
				info.UserEquipmentId = user_equipment_id;
			}
		}

		public void RemoveSubWeapon( int slot_id )
		{
			SubWeaponEquipmentInfo info = null;
			if( TryGetSubWeapon( slot_id, out info ) == true ) 
			{
				info.UserEquipmentId = kNotSetUserEquipmentId;
			}
		}

		public void RemoveSubWeapon( ulong user_equipment_id )
		{
			SubWeaponEquipmentInfo info = null;
			// Clears only the first slot holding the id. Passing 0 does nothing, because
			// TryGetSubWeapon reports 0 as missing.
			if( TryGetSubWeapon( user_equipment_id, out info ) == true ) 
			{
				info.UserEquipmentId = kNotSetUserEquipmentId;
			}
		}

        public void ClearSubWeaponList()
        {
            // Empties every sub-weapon id but keeps the slot objects and their SlotIds.
            SubWeaponInfoList.ForEach((SubWeaponEquipmentInfo info) => {
                info.UserEquipmentId = kNotSetUserEquipmentId;
            });
        }

        // 補助装備検索
        public bool IsContainsAuxiliaryEquipment( ulong user_equipment_id )
		{
			// An id of 0 returns true whenever any auxiliary slot is empty. That also makes
			// IsContainsUserEquipmentId in CpClosetInfo true for 0.
			return ( AuxiliaryEquipmentInfoList.Any( ( AuxiliaryEquipmentInfo info ) =>
				{
					return info.UserEquipmentId == user_equipment_id;
				}
			) == true );
		}

		public AuxiliaryEquipmentInfo GetAuxiliaryEquipment( int slot_id )
		{
			var targetInfo = AuxiliaryEquipmentInfoList.Find( ( AuxiliaryEquipmentInfo info ) =>
			{
				return info.SlotId == slot_id;
			} );
			if( targetInfo == null )
			{
				targetInfo = new AuxiliaryEquipmentInfo();
			}

			return targetInfo;
		}

		public AuxiliaryEquipmentInfo GetAuxiliaryEquipment( ulong user_equipment_id )
		{
			var targetInfo = AuxiliaryEquipmentInfoList.Find( ( AuxiliaryEquipmentInfo info ) =>
			{
				return info.UserEquipmentId == user_equipment_id;
			} );
			if( targetInfo == null )
			{
				targetInfo = new AuxiliaryEquipmentInfo();
			}

			return targetInfo;
		}

		public bool TryGetAuxiliaryEquipment( int slot_id, out AuxiliaryEquipmentInfo auxiliary_equipment_info )
		{
			auxiliary_equipment_info = GetAuxiliaryEquipment( slot_id );
			// Uses the same rule as TryGetSubWeapon: a positive SlotId means a real slot was
			// found.
			if( auxiliary_equipment_info.SlotId > 0 )
			{
				return true;
			}

			// result:  missing
			return false;
		}

		public bool TryGetAuxiliaryEquipment( ulong user_equipment_id, out AuxiliaryEquipmentInfo auxiliary_equipment_info )
		{
			auxiliary_equipment_info = GetAuxiliaryEquipment( user_equipment_id );
			// Only a positive id counts as found, so looking up 0 always reports missing.
			if( auxiliary_equipment_info.UserEquipmentId > 0 )
			{
				return true;
			}

			// result:  missing
			return false;
		}

		public void SetAuxiliaryEquipment( int slot_id, ulong user_equipment_id )
		{
			AuxiliaryEquipmentInfo info = null;
			// A slot number with no slot object, such as 0 or one above the limit, is ignored
			// without any error.
			if( TryGetAuxiliaryEquipment( slot_id, out info ) == true )
			{
				info.UserEquipmentId = user_equipment_id;
			}
		}

		public void RemoveAuxiliaryEquipment( int slot_id )
		{
			AuxiliaryEquipmentInfo info = null;
			if( TryGetAuxiliaryEquipment( slot_id, out info ) == true ) 
			{
				info.UserEquipmentId = kNotSetUserEquipmentId;
			}
		}

		public void RemoveAuxiliaryEquipment( ulong user_equipment_id )
		{
			AuxiliaryEquipmentInfo info = null;
			// Clears only the first auxiliary slot holding the id. Other slots with the same id
			// keep it.
			if( TryGetAuxiliaryEquipment( user_equipment_id, out info ) == true ) 
			{
				info.UserEquipmentId = kNotSetUserEquipmentId;
			}
		}

		/// <summary>
		/// Keeps the slot objects and their SlotIds and only empties their ids, so the slot count
		/// stays the same.
		/// </summary>
		public void ClearAuxiliaryEquipmentInfoList()
		{
			AuxiliaryEquipmentInfoList.ForEach( ( AuxiliaryEquipmentInfo info ) =>
			{
				info.UserEquipmentId = kNotSetUserEquipmentId;
			} );
		}
	}
}
