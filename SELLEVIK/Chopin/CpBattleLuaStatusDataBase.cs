/*
 * Looks up status ailment rows in a table set by SetUp, and turns a row into a status request for
 * a character or reads its group id. Both lookups search the list for the first row whose ailment
 * id matches.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;
using UniLua;

namespace SELLEVIK.Chopin{
	[CpLuaClassAttribute]
	public class CpBattleLuaStatusDataBase : MonoBehaviour
	{
		
		List<StatusAilmentTable.StatusAilmentData> ailment_list_ = null; 

		/// <summary>
		/// The attribute keeps this method out of the Lua binding; a null table leaves the earlier
		/// list in place.
		/// </summary>
		[CpLuaIgnoreBindAttribute]
		public void SetUp(StatusAilmentTable ailment_table){
			if(ailment_table != null)
				ailment_list_ = ailment_table.GetAllData;
		}

		/// <summary>
		/// Copies the row's group id, count and time into a new request; returns null with no list
		/// or no matching row.
		/// </summary>
		public CpBattleCharaStatus.BattleStatusRequest GetStatusRequest( int id)
		{
			if( ailment_list_ == null)
            {
                return null;
            }
			StatusAilmentTable.StatusAilmentData ailment_data = ailment_list_.Find(x => x.status_ailment_id_==id);
			if( ailment_data == null)
			{
				return null;
			}

			CpBattleCharaStatus.BattleStatusRequest status_req = new CpBattleCharaStatus.BattleStatusRequest();
			status_req.SetID( ailment_data.status_ailment_group_id_);
			status_req.SetValue( ailment_data.status_ailment_count_);
			status_req.SetTime( ailment_data.status_ailment_time_);


			return status_req;
		}

		/// <summary>
		/// Returns -1 when there is no list or no matching row.
		/// </summary>
		public int GetStatusGroupID(int id)
		{
			if( ailment_list_ == null)
			{
				return -1;
			}
			StatusAilmentTable.StatusAilmentData ailment_data = ailment_list_.Find(x => x.status_ailment_id_==id);
			if( ailment_data == null)
			{
				return -1;
			}

			return ailment_data.status_ailment_group_id_;
		}
	
	}
}
