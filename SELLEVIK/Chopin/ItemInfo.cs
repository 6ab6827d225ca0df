/*
 * Keeps item counts, one ItemStatusInfo per item id and asset category, parsed from JSON. Lookups
 * return a placeholder with item id 0 when nothing matches, and the Try and Exists methods treat
 * that placeholder as absent through IsValid. The count-changing methods create a missing entry on
 * demand. Add and subtract then keep the count between zero and the per-category maximum that
 * ItemStatusInfo takes from the constant table.
 */
using System.Collections.Generic;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アイテム情報の配列
    /// </summary>
    public class ItemContainer : CpSaveData
    {
        public ItemContainer()
        {
            this.List = new List<ItemStatusInfo>();
        }

        public List<ItemStatusInfo> List{ get; private set; }

        [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            // Import replaces the whole list; a missing "list" key leaves it empty.
            this.List.Clear();

            object obj;
            if( json_dic.TryGetValue( "list", out obj ) )
            {
                List<object> list = (List<object>)obj;
                list.ForEach( ( object item ) =>
                              {
                                  ItemStatusInfo info = new ItemStatusInfo();
                                  info.ImportFromJSON( (Dictionary<string, object>)item );
                                  this.List.Add( info );
                              } );
            }
        }

        public bool ExistsItem( int item_id, EnumDefine.ASSET_CATEGORY asset_category )
        {
            return ( GetItem( item_id, asset_category ).IsValid() );
        }

        public ItemStatusInfo GetItem( int item_id, EnumDefine.ASSET_CATEGORY asset_category )
        {
            // A match needs both item id and asset category, so the same id in another category is
            // a different item. The first match wins, and the placeholder is not added.
            return ( List.Find( ( ItemStatusInfo data ) => { return ( data.AssetCategory == asset_category && data.ItemId == item_id ); } ) ) ?? new ItemStatusInfo();
        }

        public bool TryGetItem( int item_id, EnumDefine.ASSET_CATEGORY asset_category, out ItemStatusInfo item_info )
        {
            item_info = GetItem( item_id, asset_category );
            return item_info.IsValid();
        }

        public void SetItem( int item_id, EnumDefine.ASSET_CATEGORY asset_category, long count )
        {
            ItemStatusInfo item_info;
            // A new entry is capped through ItemStatusInfo.SetInfo; an existing entry takes count
            // as given here.
            if( !TryGetItem( item_id, asset_category, out item_info ) )
            {
                // 新規作成
                List.Add( new ItemStatusInfo( item_id, count, asset_category ) );
            }
            else
            {
                item_info.Count = count;
            }
        }

        public void AddItemCount( int item_id, EnumDefine.ASSET_CATEGORY asset_category, long add_count )
        {
            ItemStatusInfo item_info;
            if( !TryGetItem( item_id, asset_category, out item_info ) )
            {
                // 新規作成
                item_info = new ItemStatusInfo( item_id, add_count, asset_category );
                List.Add( item_info );
            }
            else
            {
                // The sum is capped afterward: with MaxCount 99, a count of 95 plus 10 gives 105
                // and is stored as 99.
                item_info.Count += add_count;
            }

            if( item_info.Count > item_info.MaxCount )
            {
                item_info.Count = item_info.MaxCount;
            }
        }

        public void SubtractItemCount( int item_id, EnumDefine.ASSET_CATEGORY asset_category, long minus_count )
        {
            ItemStatusInfo item_info;
            // A missing item is still added, with count 0 rather than a negative one, so the list
            // gains a zero-count entry.
            if( !TryGetItem( item_id, asset_category, out item_info ) )
            {
                // 新規作成
                item_info = new ItemStatusInfo( item_id, ItemStatusInfo.kInitialCount, asset_category );
                List.Add( item_info );
            }
            else
            {
                item_info.Count -= minus_count;
            }

            // Counts never go below zero here: 3 minus 5 gives -2 and is stored as 0.
            if( item_info.Count < ItemStatusInfo.kInitialCount )
            {
                item_info.Count = ItemStatusInfo.kInitialCount;
            }
        }

        public List<ItemStatusInfo> GetItems( EnumDefine.ASSET_CATEGORY asset_category )
        {
            // Returns a new list, but its elements are the same objects held in List.
            return List.FindAll( ( ItemStatusInfo e ) => { return e.AssetCategory == asset_category; } );
        }

        public long CountByItemId( int item_id, EnumDefine.ASSET_CATEGORY asset_category )
        {
            ItemStatusInfo item_info = GetItem( item_id, asset_category );
            // An absent item yields the placeholder's count of 0.
            return item_info.Count;
        }

        // The item types (EnumDefine.ITEM_TYPE) are the asset categories they stand for.
        public int CountByItemId( int item_id, EnumDefine.ITEM_TYPE item_type )
        {
            return (int)CountByItemId( item_id, (EnumDefine.ASSET_CATEGORY)item_type );
        }

        public void MinusItem( int item_id, EnumDefine.ITEM_TYPE item_type, int minus_count )
        {
            SubtractItemCount( item_id, (EnumDefine.ASSET_CATEGORY)item_type, minus_count );
        }
    }

    /// <summary>
    /// アイテム情報
    /// </summary>
    public class ItemStatusInfo : CpSaveData
    {
        public static readonly int kInvalidItemId = 0;	// 無効な ID
        public static readonly int kInitialCount = 0;
        /// <summary>
        /// Placeholder with no id and no count cap; the other constructors set every field through
        /// SetInfo instead.
        /// </summary>
        public ItemStatusInfo()
        {
            ItemId = kInvalidItemId;
            AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
            Count = kInitialCount;
            MaxCount = Int64.MaxValue;
        }

        public ItemStatusInfo( int id, long count, EnumDefine.ASSET_CATEGORY asset_category )
        {
            SetInfo( id, count, asset_category );
        }

        public ItemStatusInfo( int id, EnumDefine.ASSET_CATEGORY asset_category )
        {
            // 初期個数で生成する
            SetInfo( id, kInitialCount, asset_category );
        }

        public int ItemId
        {
            get;
            private set;
        }

        public EnumDefine.ASSET_CATEGORY AssetCategory
        {
            get;
            private set;
        }

        public long Count
        {
            get;
            set;
        }

        public long MaxCount
        {
            get;
            set;
        }

        [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            object obj;

            int id = kInvalidItemId;
            EnumDefine.ASSET_CATEGORY asset_category =  EnumDefine.ASSET_CATEGORY.INVALID;
            int count = kInitialCount;

            if( json_dic.TryGetValue("id", out obj) )
            {
                id = Convert.ToInt32( obj );
            }
            if(json_dic.TryGetValue("acid", out obj))
            {
                asset_category = (EnumDefine.ASSET_CATEGORY)( Convert.ToInt32( obj ) );
            }
            if( json_dic.TryGetValue( "c", out obj ) )
            {
                // "c" is read as an int and then capped by SetInfo.
                count = Convert.ToInt32( obj );
            }
            
            SetInfo( id, count, asset_category );
        }

        public void SetInfo( int id, long count, EnumDefine.ASSET_CATEGORY asset_category )
        {
            ItemId = id;
            AssetCategory = asset_category;

            MaxCount = GetMaxCount(asset_category);
            // Count is capped at the category maximum: a stored count of 120 with a maximum of 99
            // becomes 99.
            Count = ( count > MaxCount ) ? MaxCount : count;
        }

        public long GetMaxCount(EnumDefine.ASSET_CATEGORY asset_category)
        {
            // Only three categories have a limit, read from the constant table as an int. Every
            // other category stays at Int64.MaxValue.
            long max = Int64.MaxValue;

            switch (asset_category)
            {
                case EnumDefine.ASSET_CATEGORY.MATERIA:
                    max = Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MATERIA_23));
                    break;

                case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
                    max = Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.MATERIA_EXCHANGE_25));
                    break;

                case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
                    max = Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.STAMINA_RECOVERY_97));
                    break;
            }

            return max;
        }

        public bool IsValid()
        {
            // Validity rests on the item id alone; the asset category is not checked.
            return (ItemId > kInvalidItemId);
        }
    }
}
