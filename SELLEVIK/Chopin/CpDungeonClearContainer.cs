/*
 * Records the world dungeon ids the player has cleared and answers whether a given id is among
 * them.
 */
using System;
using System.Collections.Generic;

// === ★追加ここから★ ===
using SELLEVIK.Chopin.Script;
// === ★追加ここまで★ ===

namespace SELLEVIK.Chopin
{
	public class CpDungeonClearContainer
	{
		public List<int> DungeonClearList{ get; private set; }

		public CpDungeonClearContainer()
		{
			DungeonClearList = new List<int>();
		}

		/// <summary>
		/// Null or empty input keeps the current list. Otherwise the caller's list instance itself
		/// is kept, so later changes made through it show here.
		/// </summary>
		public void ImportData( List<int> dungeon_clear_list )
		{
			if( dungeon_clear_list == null || dungeon_clear_list.Count <= 0 )
			{
				return;
			}

			DungeonClearList = dungeon_clear_list;
		}

		/// <summary>
		/// An id already present is not added twice.
		/// </summary>
		public void AddClearedWorldDungeonId( int world_dungeon_id )
		{
			bool result = CheckClearedDungeon( world_dungeon_id );
			if( result == true )
			{
				return;
			}

			DungeonClearList.Add( world_dungeon_id );
		}

		public bool CheckClearedDungeon( int world_dungeon_id )
		{
			return DungeonClearList.Contains( world_dungeon_id );
		}
	}
}
