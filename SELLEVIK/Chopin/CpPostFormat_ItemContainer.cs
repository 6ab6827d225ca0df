/*
 * Gathers item records of id, type and count, appended by Add in call order with no merging.
 * Passing the same item id twice therefore yields two records.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_ItemContainer
	{
		//--------------------------------
		// 内部構造
		//--------------------------------
		protected class ItemInfo
		{
			[CpSerializeField(tag = 10, c = "id")]
			public int		item_id_;
			[CpSerializeField(tag = 15, c = "it")]
			public EnumDefine.ITEM_TYPE		item_type_;
			[CpSerializeField(tag = 20, c = "c")]
			public int		count_;

			public ItemInfo(){ }
			
			public ItemInfo( int id, EnumDefine.ITEM_TYPE it, int c ){
				item_id_ = id;
				item_type_ = it;
				count_ = c;
			}
		}
		
		protected List<ItemInfo>		list_;
		
		private CpPostFormat_ItemContainer(){ }
		
		/// <summary>
		/// capacity only presizes the list. The private parameterless constructor forces every
		/// caller through here, so list_ is always set.
		/// </summary>
		public CpPostFormat_ItemContainer( int capacity ){
			list_ = new List<ItemInfo>( capacity );
		}
		
		public void Add( int item_id, EnumDefine.ITEM_TYPE item_type, int count ){
			var iinfo = new ItemInfo( item_id, item_type, count );
			list_.Add( iinfo );
		}
	}
}
