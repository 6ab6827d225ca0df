/*
 * Keeps the owned items as a list of entries matched by the pair of item id and item type. SetItem
 * and AddItem find the matching entry or append a zero-count one, then write the count. For the
 * three materia types they then cap the count at a value read from the constant-number table.
 * MinusItem floors counts at zero. Dirty state lives in the entries, and the container only asks
 * them or marks them. ImportFromJSON rebuilds the whole list from parsed JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// アイテムコンテナ
	/// </summary>
	public class CpItemContainer : CpSaveData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpItemContainer()
		{
			item_status_info_ = new List<CpItemStatusInfo>();
		}
		
		/// <summary>
		/// These are constant-number table row ids that hold the count caps for MATERIA,
		/// MATERIA_EVOLUTION and MATERIA_EXCHANGE, in that order.
		/// </summary>
		public static readonly int CONSTANT_NUMBER_ID_MAX_MATERIA = 23;
		public static readonly int CONSTANT_NUMBER_ID_MAX_EVOITEM = 24;
		public static readonly int CONSTANT_NUMBER_ID_MAX_EXCITEM = 25;

		/// <summary>The cap a constant-number row sets; -1 (no cap) where the table has none.</summary>
		static float MaxCount( int constant_number_id )
		{
			float value = ConstantNumberTablePeer.GetValue( constant_number_id );
			// A table value of zero or less becomes -1. Callers apply a cap only when it is >= 0,
			// so a stored 0 means no cap, not a cap of zero.
			return value > 0 ? value : -1f;
		}

		//---------------------------------------------------------------
		// Properties
		//---------------------------------------------------------------
		/// <summary>
		/// アイテムリストを取得
		/// </summary>
		public List<CpItemStatusInfo> ItemList
		{
			get { return item_status_info_; }
		}

		//---------------------------------------------------------------
		// Apis
		//---------------------------------------------------------------
		/// <summary>
		/// リサイズ
		/// </summary>
		/// <param name="count"></param>
		public void Resize( int count )
		{
			// Only Capacity is set, which reserves storage. Count is unchanged, so
			// GetItemStatusInfoAtIndex still returns null past the existing entries. By List<T>
			// rules, a capacity below the current Count throws ArgumentOutOfRangeException.
			item_status_info_.Capacity = count;
		}
		/// <summary>
		/// インデックスのアイテム情報を取得
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public CpItemStatusInfo GetItemStatusInfoAtIndex( int index )
		{
			// An index out of range returns null instead of throwing, so callers must check for
			// null.
			if ( index < 0 ) return null;
			if ( index >= item_status_info_.Count ) return null;

			return item_status_info_[index];
		}
		/// <summary>
		/// アイテムをセットする
		/// </summary>
		public void SetItem( int item_id, EnumDefine.ITEM_TYPE item_type, int count )
		{
			// 該当アイテムを検索
			IEnumerable<CpItemStatusInfo> find_list = item_status_info_.Where( x => ( x.ItemId == item_id && x.ItemType == item_type ) );
			CpItemStatusInfo get_item = null;
			// Where is lazy, so Count() runs the filter once and First() runs it again. When no
			// entry matches, a zero-count entry is appended, and its count is set below.
			if( find_list.Count() < 1 )
			{
				get_item = new CpItemStatusInfo( item_id, 0, item_type );
				item_status_info_.Add( get_item );
			}
			else
			{
				get_item = find_list.First();
			}
			// The Count setter marks the entry dirty only if the value differs.
			get_item.Count = count;
			
			// マテリアの場合は、上限数を超えるかどうかのチェックをする
			int max_check = -1;
			if (item_type == EnumDefine.ITEM_TYPE.MATERIA)
			{
				// Convert.ToInt32 rounds the float to the nearest integer, and -1f stays -1,
				// meaning no cap.
				max_check = System.Convert.ToInt32(MaxCount(CONSTANT_NUMBER_ID_MAX_MATERIA));
			}
			else if (item_type == EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION)
			{
				max_check = System.Convert.ToInt32(MaxCount(CONSTANT_NUMBER_ID_MAX_EVOITEM));
			}
			else if (item_type == EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE)
			{
				max_check = System.Convert.ToInt32(MaxCount(CONSTANT_NUMBER_ID_MAX_EXCITEM));
			}
			
			// The cap is applied after the assignment. Example: cap 99 and SetItem(…, 150) gives
			// 150 and then 99. Item types other than the three materia types keep -1 and are never
			// capped.
			if (max_check >= 0 && get_item.Count > max_check)
			{
				get_item.Count = max_check;
			}
		}
		/// <summary>
		/// アイテムを加算する
		/// </summary>
		public void AddItem( int item_id, EnumDefine.ITEM_TYPE item_type, int add_count )
		{
			// 該当アイテムを検索
			IEnumerable<CpItemStatusInfo> find_list = item_status_info_.Where( x => ( x.ItemId == item_id && x.ItemType == item_type ) );
			CpItemStatusInfo get_item = null;
			if( find_list.Count() < 1 )
			{
				get_item = new CpItemStatusInfo( item_id, 0, item_type );
				item_status_info_.Add( get_item );
			}
			else
			{
				get_item = find_list.First();
			}
			// The amount is added to the existing count. Example: count 95, add 10, cap 99 gives
			// 105 and then 99.
			get_item.Count += add_count;
			
			// マテリアの場合は、上限数を超えるかどうかのチェックをする
			int max_check = -1;
			if (item_type == EnumDefine.ITEM_TYPE.MATERIA)
			{
				max_check = System.Convert.ToInt32(MaxCount(CONSTANT_NUMBER_ID_MAX_MATERIA));
			}
			else if (item_type == EnumDefine.ITEM_TYPE.MATERIA_EVOLUTION)
			{
				max_check = System.Convert.ToInt32(MaxCount(CONSTANT_NUMBER_ID_MAX_EVOITEM));
			}
			else if (item_type == EnumDefine.ITEM_TYPE.MATERIA_EXCHANGE)
			{
				max_check = System.Convert.ToInt32(MaxCount(CONSTANT_NUMBER_ID_MAX_EXCITEM));
			}
			
			if (max_check >= 0 && get_item.Count > max_check)
			{
				get_item.Count = max_check;
			}
		}
		/// <summary>
		/// アイテムを減算する
		/// </summary>
		public void MinusItem( int item_id, EnumDefine.ITEM_TYPE item_type, int minus_count )
		{
			// 該当アイテムを検索
			IEnumerable<CpItemStatusInfo> find_list = item_status_info_.Where( x => ( x.ItemId == item_id && x.ItemType == item_type ) );
			// When no entry matches, a zero-count entry is still appended and nothing is
			// subtracted, so a subtraction alone can grow the list.
			if( find_list.Count() < 1 )
			{
				CpItemStatusInfo item = new CpItemStatusInfo( item_id, 0, item_type );
				item_status_info_.Add( item );
				return;
			}
			CpItemStatusInfo get_item = find_list.First();
			get_item.Count -= minus_count;
			// The count is floored at zero, and the emptied entry stays in the list.
			if( get_item.Count < 0 ) get_item.Count = 0;
		}
		/// <summary>
		/// アイテムＩＤからアイテムを数をカウントする
		/// </summary>
		/// <returns></returns>
		public int CountByItemId( int item_id, EnumDefine.ITEM_TYPE item_type )
		{
			// Entries with a count of zero or less are skipped. The counts of all matching entries
			// are summed, which also covers duplicates that ImportFromJSON may load.
			IEnumerable<CpItemStatusInfo> find_list = item_status_info_.Where( x => x.ItemId == item_id && x.ItemType == item_type && x.Count > 0);
			int count = 0;
			foreach( var item in find_list )
			{
				count += item.Count;
			}
			return count;
		}
		/// <summary>
		/// ダーティチェック
		/// </summary>
		/// <returns></returns>
		public override bool IsDirty()
		{
			// The container reports dirty as soon as any entry is dirty. An empty list reports
			// false.
			foreach ( var item in item_status_info_ )
			{
				if (item.IsDirty() ) return true;
			}
			return false;
		}
		/// <summary>
		/// ダーティを全てたてる
		/// </summary>
		public void ToDirtyAll()
		{
			foreach ( var item in item_status_info_ )
			{
				item.ToDirty();
			}
		}
		/// <summary>
		/// ライブラリから
		/// </summary>
		/// <param name="json_dic"></param>
		[Script.CpLuaIgnoreBind]
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			// When the key is missing, the current list is kept. When the key is present, the list
			// is replaced, and a null value leaves it empty.
			if (!json_dic.ContainsKey("list_"))
			{
				return;
			}
			
			item_status_info_ = new List<CpItemStatusInfo>();
			// The value must be a List<object> whose elements are Dictionary<string, object>.
			// Otherwise the cast or the foreach conversion throws.
			List<object> list = (List<object>)json_dic["list_"];
			if (list != null)
			{
				foreach (Dictionary<string,object> item_info_json in list)
				{
					// The parameterless constructor leaves every field at its default until
					// ImportFromJSON fills it.
					CpItemStatusInfo item = new CpItemStatusInfo();
					
					item.ImportFromJSON(item_info_json);
					
					item_status_info_.Add(item);
				}
			}
		}
		
		//------------------------------------------------------------------
		// Serialize fields
		//------------------------------------------------------------------
		/// <summary>
		/// アイテムリスト
		/// </summary>
		private List<CpItemStatusInfo> item_status_info_;
	}
}
