/*
 * Keeps the player's owned equipment as a list of CpEquipmentStatusInfo, rebuilt from the JSON
 * "list" array. It looks items up by user equipment id, by equipment id or by position, and adds,
 * removes and counts them. Single-item lookups that find nothing return a new empty
 * CpEquipmentStatusInfo rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// === ★追加ここから★ ===
using SELLEVIK.Chopin.Script;
// === ★追加ここまで★ ===

namespace SELLEVIK.Chopin
{
    public class CpEquipmentContainer : CpSaveData
    {
        public List<CpEquipmentStatusInfo> List { get; private set; } = new List<CpEquipmentStatusInfo>();
        public int EquipmentCount => List.Count;

        [CpLuaIgnoreBind]
        public override void ImportFromJSON( Dictionary<string, object> json_dic )
        {
            // Clearing first means a JSON without "list" leaves the container empty.
            List.Clear();

            object obj;
            if( json_dic.TryGetValue( "list", out obj ) == true )
            {
                List<object> json_list = (List<object>)obj;

                json_list.ForEach(
                    (object item) =>
                    {
                        Dictionary<string, object> item_dic = (Dictionary<string, object>)item;

                        var tmp = new CpEquipmentStatusInfo();
                        tmp.ImportFromJSON( item_dic );

                        List.Add( tmp );
                    }
                );
            }
        }

        public CpEquipmentStatusInfo GetEquipment( ulong user_equipment_id )
        {
            var target = List.Find( ( CpEquipmentStatusInfo info ) =>
             {
                 return info.UserEquipmentId == user_equipment_id;
             } );

            // The fallback object is not put into List, so changes made to it do not reach the
            // container.
            if( target == null )
            {
                target = new CpEquipmentStatusInfo();
            }

            return target;
        }

        /// <summary>
        /// Returns every item with this equipment id; the result is an empty list when none match.
        /// </summary>
        public List<CpEquipmentStatusInfo> GetEquipment( int EquipmentId )
        {
            var target = List.FindAll( ( CpEquipmentStatusInfo info ) =>
             {
                 return info.EquipmentId == EquipmentId;
             } );

            return target;
        }

        /// <summary>
        /// Items failing IsValid are ignored. An item with the same user equipment id is removed
        /// first, and the new item is appended. A replaced item therefore moves to the end of the
        /// list.
        /// </summary>
        public void AddEquipment( CpEquipmentStatusInfo equipment_status_info )
        {
            if( equipment_status_info.IsValid() == false )
            {
                return;
            }

            var targets = List.Where( n => n.UserEquipmentId == equipment_status_info.UserEquipmentId );

            if( targets.Any() )
            {
                RemoveEquipment( targets.First() );
            }

            List.Add( equipment_status_info );
        }

        /// <summary>Adds the item under the user equipment id the server gave it; its position in the list, -1 when not added.</summary>
        public int AddEquipment( CpEquipmentStatusInfo equipment_status_info, ulong user_equipment_id )
        {
            // The id is set before AddEquipment runs its IsValid check and duplicate search.
            equipment_status_info.UserEquipmentId = user_equipment_id;
            AddEquipment( equipment_status_info );
            return GetContainerIndex( equipment_status_info );
        }

        /// <summary>
        /// Removes by reference, and only the first occurrence.
        /// </summary>
        public void RemoveEquipment( CpEquipmentStatusInfo equipment_status_info )
        {
            List.Remove( equipment_status_info );
        }

        public void RemoveEquipments( List<CpEquipmentStatusInfo> removes )
        {
            // Matches by user equipment id, so every held item sharing an id with a listed one is
            // removed, even if it is a different instance.
            removes.ForEach( ( CpEquipmentStatusInfo remove_target ) =>
             {
                 List.RemoveAll( ( CpEquipmentStatusInfo info ) =>
                  {
                      return info.UserEquipmentId == remove_target.UserEquipmentId;
                  } );
             } );
        }

        public void RemoveEquipments( List<ulong> user_equipment_ids )
        {
            user_equipment_ids.ForEach( ( ulong user_equipment_id ) =>
             {
                 List.RemoveAll( ( CpEquipmentStatusInfo info ) =>
                  {
                      return info.UserEquipmentId == user_equipment_id;
                  } );
             } );
        }

        /// <summary>Position of the item in the list; -1 when it is not held.</summary>
        public int GetContainerIndex( CpEquipmentStatusInfo info )
        {
            return List.IndexOf( info );
        }

        public CpEquipmentStatusInfo GetEquipmentStatusInfoAtIndex( int index )
        {
            // An index outside 0 to Count-1 returns a new empty item instead of throwing.
            return index >= 0 && index < List.Count ? List[ index ] : new CpEquipmentStatusInfo();
        }

        /// <summary>
        /// Linear scan that returns the first match; list_index is -1 when nothing matches.
        /// </summary>
        public bool TryGetListIndex( ulong user_equipment_id, out int list_index )
        {
            var count = List.Count;
            for( int i = 0; i < count; i++ )
            {
                list_index = i;
                {
                    if( List[ i ].UserEquipmentId == user_equipment_id )
                    {
                        return true;
                    }
                }
            }

            list_index = -1;
            return false;
        }

        public int CountByEquipId( int equipment_id,
                                   bool ignore_favorite = false,
                                   bool ignore_equiped = false,
                                   CpEquipmentStatusInfo ignore_equip = null )
        {
            // ignore_equip is compared by reference, so only that exact instance is skipped. For
            // example, with three items of the id, one being ignore_equip and one favorite, the
            // result is 2, or 1 with ignore_favorite set.
            var equips1 = List.Where( (x) => (x.EquipmentId == equipment_id && x != ignore_equip) );
            if( ignore_favorite )
            {
                equips1 = equips1.Where( ( x ) => ( !x.IsFavorite ) );
            }
            if( ignore_equiped )
            {
                equips1 = equips1.Where( ( x ) => ( !x.IsEquiped ) );
            }
            return equips1.Count();
        }
    }
}
