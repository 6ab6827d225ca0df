/*
 * Holds the encounter record chosen by SetUp and works out which enemy party group each wave uses.
 * The encounter's Type selects a function from group_calc_function_, which Start fills. Single
 * returns the encounter's own party group. Wave looks up the chain-battle row for the encounter's
 * chain group and falls back to the encounter's group when that row has none. Start must run
 * before RequestEnemyGroupId, or it returns -1.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using UnityEngine;
	
	/// <summary>
	/// バトルエンカウントデータアクセサー
	/// </summary>
	public class CpBattleEncountDataAccessor : MonoBehaviour
	{
		/// <summary>
		/// Values match encount_data_.Type and the keys in group_calc_function_.
		/// </summary>
		public enum CalcType
		{
			Single = 1,
			Wave = 2,
		}
		
		/// <summary>
		/// Any other Type value makes RequestEnemyGroupId return -1.
		/// </summary>
		private Dictionary<int,CalcEncountGroupID> group_calc_function_ = new Dictionary<int, CalcEncountGroupID>();
		
		/// <summary>
		/// A default record until SetUp finds a match.
		/// </summary>
		WorldEnemyEncountTable.WorldEnemyEncountData encount_data_ = new WorldEnemyEncountTable.WorldEnemyEncountData();
	
		/// <summary>
		/// Changed only by SetNextChainBattleData for encounters that are not Single.
		/// </summary>
		EnemyChainBattleTable.EnemyChainBattleData next_chain_data_ = new EnemyChainBattleTable.EnemyChainBattleData();


		/// <summary>
		/// 連続戦闘情報
		/// </summary>
		/// <value>The next chain data.</value>
		public EnemyChainBattleTable.EnemyChainBattleData NextChainData
		{
			get { return next_chain_data_; }
		}
		
		private void Start()
		{
			group_calc_function_.Add((int)CalcType.Single,CalcSingleEncountID);	
			group_calc_function_.Add((int)CalcType.Wave,CalcWaveEncountID);
		}
		
		/// <summary>
		/// バトルエンカウントの設定
		/// </summary>
		/// <param name="encountid">Encountid.</param>
		public void SetUp(int encountid,WorldEnemyEncountTable table)
		{
			if( table == null )
			{
				return;
			}
			
			List<WorldEnemyEncountTable.WorldEnemyEncountData> list = table.GetAllData;
			
			if(list == null)
			{
				return;
			}
			
			// When no row matches, a fresh default record replaces the old one, so the previous
			// encounter does not linger.
			encount_data_ = list.Find( x => x.WorldEnemyEncountId == encountid) ?? new WorldEnemyEncountTable.WorldEnemyEncountData();
		}

		/// <summary>
		/// カレントウェーブから連続戦闘かどうか調べる。
		/// </summary>
		public void SetNextChainBattleData(int wave,EnemyChainBattleTable table)
		{
			// Single encounters leave next_chain_data_ unchanged; otherwise wave is used directly
			// as the BattleOrder to match.
			if( encount_data_.Type == (int)CalcType.Single )
			{
				return;
			}
			
			next_chain_data_ = GetChainBattleData(wave,encount_data_.EnemyChainBattleGroup,table);
		}

		/// <summary>
		/// 次の敵グループを取得する。
		/// </summary>
		/// <returns>The next count.</returns>
		public int RequestEnemyGroupId(int wave,EnemyChainBattleTable table)
		{
			int _id = 0;
			
			if(!group_calc_function_.ContainsKey(encount_data_.Type))
			{
				return  -1;
			}
			
			_id = group_calc_function_[encount_data_.Type](wave,table);
			
			return _id;
		}
		
		/// <summary>
		/// エネミーの最大突破数を得る。
		/// </summary>
		/// <returns>The enemy breakthrough count.</returns>
		public int GetEnemyBreakthroughCount(int wave,CpMasterData master)
		{
			int _count = 0;
			EnemyChainBattleTable _table = master.EnemyChainBattleTable;
			int _id = encount_data_.WorldEnemyPartyGroup;
			
			_id = CalcWaveEncountID(0,_table);
			
			//0がはじめ1が次。
			for(int i = 0; i < wave; i ++)
			{
				_id = CalcWaveEncountID(i,_table);
				_count += CalcBreakthroughEnemyCount(_id,master);
			}
			
			return _count;
		}
		
		private int CalcSingleEncountID(int wave,EnemyChainBattleTable master)
		{
			return encount_data_.WorldEnemyPartyGroup;
		}
		
		private int CalcWaveEncountID(int wave,EnemyChainBattleTable master)
		{
			// BattleOrder is one-based: wave 0 looks up order 1.
			int order = wave + 1;
			int _id   = encount_data_.WorldEnemyPartyGroup;
			
			EnemyChainBattleTable.EnemyChainBattleData next_chain_data = GetChainBattleData(order,encount_data_.EnemyChainBattleGroup,master );
			
			// A zero group, which includes the default record returned when no row exists, keeps
			// the encounter's own party group.
			if(next_chain_data.WorldEnemyPartyGroup != 0 )
			{
				_id = next_chain_data.WorldEnemyPartyGroup;
			}
			
			return _id;
		}
		
		/// <summary>
		/// Never returns null; a null table, a null list or no matching row each give a new default
		/// record.
		/// </summary>
		private EnemyChainBattleTable.EnemyChainBattleData GetChainBattleData(int order, int chain_group_id, EnemyChainBattleTable table )
		{
			if(table == null)
			{
				return new EnemyChainBattleTable.EnemyChainBattleData();
			}
			
			List<EnemyChainBattleTable.EnemyChainBattleData> list = table.GetAllData;
			
			if(list == null)
			{
				return new EnemyChainBattleTable.EnemyChainBattleData();
			}
			
			EnemyChainBattleTable.EnemyChainBattleData data =
					list.Find( x => x.BattleOrder == order && 
					x.EnemyChainBattleGroup == chain_group_id );
			
			if(data == null)
			{
				return new EnemyChainBattleTable.EnemyChainBattleData();
			}
			
			return data;
		}
		
		private int CalcBreakthroughEnemyCount(int groupid,CpMasterData master)
		{
			List<EnemyCharacterTable.EnemyCharacterData> _list = master.GetEnemyPartyParam(groupid);
			// Number of enemy rows in the party group.
			return _list.Count;
		}
		
		/// <summary>
		/// Gets the battle formation identifier.
		/// </summary>
		/// <returns>The battle formation identifier.</returns>
		public int GetBattleFormationId()
		{
			return encount_data_.BattleFormationId;
		}
			
	}
}
