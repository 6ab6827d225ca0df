/*
 * Records one flag value per container id. UpdateFlagState appends an entry for a new id or
 * overwrites the value of the existing one, and entries are never removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_FindItemFlag
	{
		protected class HaveFlagInfo
		{
			[CpSerializeField(tag = 10, c = "i")]
			public int		container_id_ = 0;
			[CpSerializeField(tag = 20, c = "v")]
			public uint		value_ = 0;

			public HaveFlagInfo()
			{
			}

			public HaveFlagInfo( int id, uint value )
			{
				container_id_ = id;
				value_ = value;
			}
		}

		private List<HaveFlagInfo>		flag_info_ = null;


		public CpPostFormat_FindItemFlag()
		{
			flag_info_ = new List<HaveFlagInfo>();
		}

		///<summary>
		/// アイテム発見フラグ情報を登録する
		/// </summary>
		public void UpdateFlagState( int id, uint value )
		{
			// The query is lazy and runs again for Count and for First. Since entries are appended
			// only when no match exists, ids stay unique and the default branch does nothing.
			var find_flag_state = flag_info_.Where( x => x.container_id_ == id );
			int flag_cnt = find_flag_state.Count();

			switch( flag_cnt ){
			case 0:
				flag_info_.Add( new HaveFlagInfo( id, value ) );
				break;
			case 1:
				find_flag_state.First().value_ = value;
				break;
			default:
				break;
			}
		}
	}
}
