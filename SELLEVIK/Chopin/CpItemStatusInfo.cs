/*
 * One owned item: its id, its type and its count. The three-argument constructor marks a new entry
 * dirty. The ItemType and Count setters mark it dirty only when the value changes. JSON import is
 * handed to ImportAutoPrimitive.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// アイテムステータス情報
	/// </summary>
	public class CpItemStatusInfo : CpSaveData
	{
		//---------------------------------------------------------------
		// Ctors
		//---------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpItemStatusInfo( int id, int count, EnumDefine.ITEM_TYPE item_type )
		{
			// For type NONE the constructor returns early, leaving the id, count and type at their
			// defaults and the dirty flag unset. Example: (5, 3, NONE) gives ItemId 0 and Count 0.
			if ( EnumDefine.ITEM_TYPE.NONE == item_type ) return;
			item_id_ = id;
			count_ = count;
			item_type_ = item_type;
			is_dirty_ = true;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpItemStatusInfo()
		{
		}

		//---------------------------------------------------------------
		// Properties
		//---------------------------------------------------------------
		/// <summary>
		/// アイテムＩＤ
		/// </summary>
		public int ItemId
		{
			// ItemId has no setter, so it is set only by the constructor or by import.
			get { return item_id_; }
		}
		/// <summary>
		/// アイテムタイプ
		/// </summary>
		public EnumDefine.ITEM_TYPE ItemType
		{
			get { return item_type_; }
			set
			{
				if( item_type_ != value ) is_dirty_ = true;
				item_type_ = value;
			}
		}
		/// <summary>
		/// 数
		/// </summary>
		public int Count
		{
			get { return count_; }
			set
			{
				if( count_ != value ) is_dirty_ = true;
				count_ = value;
			}
		}
		/// <summary>
		/// ライブラリから
		/// </summary>
		/// <param name="json_dic"></param>
		[Script.CpLuaIgnoreBind]
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			ImportAutoPrimitive(json_dic);
		}

		//---------------------------------------------------------------
		// Serialize fields
		//---------------------------------------------------------------
		/// <summary>
		/// アイテムＩＤ
		/// </summary>
		[Core.CpSerializeField(0, "id")]
		int item_id_;
		/// <summary>
		/// アイテムタイプ
		/// </summary>
		[Core.CpSerializeField(1, "it")]
		EnumDefine.ITEM_TYPE item_type_;
		/// <summary>
		/// 数
		/// </summary>
		[Core.CpSerializeField(2, "c")]
		int count_;
	}
}
