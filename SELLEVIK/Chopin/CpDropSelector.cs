/*
 * Picks one item drop from the list stored for a drop id by a weighted lottery. Each entry's
 * weight is its base lot raised by every rate condition that matches it. LotteryDrop walks the
 * entries in order and draws again for each, scaled to the weight still left, so an entry is
 * picked when the draw falls below its own weight. Lists are stored with AddDropTable; master data
 * and seed come from Start, or from LotteryDrop if it runs first.
 */
using System;
using UnityEngine;
using SELLEVIK;
using SELLEVIK.Chopin;
using System.Collections.Generic;
using PseudoRandom;

namespace SELLEVIK.Chopin{
public class CpDropSelector : MonoBehaviour {

	CpMasterData master_data_ = null;
	MersenneTwister randmizer_ = new MersenneTwister();

	/// <summary>
	/// Keys of the condition table; Num only marks the number of types.
	/// </summary>
	public enum CondType{
		Rare,
		ItemType,
		Group,
		ItemId,
		Num	//Count用
	}
	
	public class DropRateCondition {
		float rate_ = 0;
		Dictionary<int,int> condition_table_ = new Dictionary<int, int>();
		public float Rate { get{ return rate_;} set{ rate_ = value;}}

		/// <summary>
		/// A second condition of the same type replaces the first.
		/// </summary>
		public void AddCondition( CondType type, int val){
			if( !condition_table_.ContainsKey((int)type)){
				condition_table_.Add( (int)type, val);
				return;
			}
			condition_table_[(int)type] = val;
		}
		/// <summary>
		/// Gives the rate only when every condition that is set matches; a type with no condition
		/// matches anything. With Rare = 3 and rate 0.5, an item of rarity 3 gets 0.5 and any other
		/// gets 0.
		/// </summary>
		public float GetRate( ItemDropTable.ItemDropData data){
			if( !IsCondition( CondType.Group, data.ItemDropGroupId)){
				return 0;
			}
			if( !IsCondition( CondType.ItemId, data.ItemId)){
				return 0;
			}
			if( !IsCondition( CondType.ItemType, data.TypeId)){
				return 0;
			}
			if( !IsCondition( CondType.Rare, data.GroupRarityId)){
				return 0;
			}
			return rate_;
		}
		bool IsCondition( CondType type_, int val_){
			int key = (int)type_;
			if( !condition_table_.ContainsKey(key)){
				return true;
			}
			if( condition_table_[key] != val_){
				return false;
			}
			return true;
		}
	};
	/// <summary>
	/// レートを上げる条件のリスト
	/// </summary>
	List<DropRateCondition> add_rate_list_ = new List<DropRateCondition>();


	class DropList {
		public ItemDropTable.ItemDropData drop_data_ = null;
		public int lot_ = 0;
		public DropList( ItemDropTable.ItemDropData data_){
			drop_data_ = data_;
		}
	};
	/// <summary>
	/// Rebuilt from scratch on every LotteryDrop.
	/// </summary>
	List<DropList> drop_table_ = new List<DropList>();

	Dictionary<int,List<ItemDropTable.ItemDropData>> drop_list_ = new Dictionary<int, List<ItemDropTable.ItemDropData>>();

	void Start () {
		master_data_ = FindObjectOfType<CpGameMain>().MasterData;
		SetSeed( (ulong)DateTime.Now.Millisecond);
	}

	public void SetSeed( ulong seed){
		randmizer_.init_genrand(seed);
	}

	public ItemDropTable.ItemDropData LotteryDrop( int id)
	{
		ItemDropTable.ItemDropData out_drop_data = null;

		if( master_data_ == null)
		{
			master_data_ = FindObjectOfType<CpGameMain>().MasterData;
			SetSeed( (ulong)DateTime.Now.Millisecond);
		}
		drop_table_.Clear();
		
		List<ItemDropTable.ItemDropData> drop_list = null;
		if( drop_list_.ContainsKey( id))
		{
			drop_list = drop_list_[id];
			if( drop_list != null )
			{
				for( int cnt = 0; cnt < drop_list.Count; cnt++)
				{
					DropList list = new DropList(drop_list[cnt]);
					list.lot_ = CalcLot( list);
					drop_table_.Add( list);
				}
			}
		}

		//直列に並べた際の最終要素を算出
		int max_lot = 0;
		for( int cnt = 0; cnt < drop_table_.Count; cnt++)
		{
			max_lot += drop_table_[cnt].lot_;
		}
		
		//くじを引く
		int lot = 0;
		// With lots 30 and 70 the draw is scaled to 100; below 30 picks the first entry, otherwise
		// 70 is left and a new draw is checked against 70. Returns null when no draw hits or the
		// list is empty.
		for( int cnt = 0; cnt < drop_table_.Count; cnt++)
		{
			lot = GetLotty(max_lot);
			if( lot < drop_table_[cnt].lot_)
			{
				out_drop_data = drop_table_[cnt].drop_data_;
				break;
			}
			max_lot -= drop_table_[cnt].lot_;
		}

		return out_drop_data;
	}

	/// <summary>
	/// Multiplies the base lot by 1 plus each matching rate and truncates: lot 50 with one matching
	/// 0.5 gives 75.
	/// </summary>
	int CalcLot( DropList data_){
		float rate_val = 1.0f;
		for( int cnt = 0; cnt < add_rate_list_.Count; cnt++){
			rate_val += add_rate_list_[cnt].GetRate( data_.drop_data_);
		}
		return (int)(data_.drop_data_.Lot * rate_val);
	}

	/// <summary>
	/// Scales the random fraction by m and truncates toward zero.
	/// </summary>
	int GetLotty( int m) {
		float result = (float)randmizer_.genrand_real1();
		
		return (int)(m * result);
	}

	/// <summary>
	/// A list for an existing id replaces the old one.
	/// </summary>
	public void AddDropTable(int id, List<ItemDropTable.ItemDropData> list)
	{
		if(drop_list_.ContainsKey(id))
		{
			drop_list_[id] = list;
		}
		else
		{
			drop_list_.Add( id, list);
		}
	}
}
}
