/*
 * Narrows a candidate list to enhancement materials. Items are filtered by max rarity and the
 * optional attribute, level and type switches, and kept in ascending rarity order. The list is
 * then walked to pick up to select_count usable items, and check_cost, if given, can approve each
 * one against the picks so far. When a scene is given, the picks are cut once the base equipment's
 * accumulated experience reaches MaxExp.
 */
using SELLEVIK.Chopin;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 自動選択時に使用する条件情報
/// </summary>
public class CpAutoSelectInfo {
	
	/// <summary>
	/// 選択するレアリティの最大値
	/// </summary>
	public EnumDefine.RARITY 	max_rarity_ = EnumDefine.RARITY.B;
	
	/// <summary>
	/// 属性を同じに絞り込むかどうか
	/// </summary>
	public bool					is_same_attribute_;
	
	/// <summary>
	/// スキルを持つモノを選択するかどうか
	/// </summary>
	public bool					has_ability_ = true;
	
	/// <summary>
	/// レベル差分1以下に絞る
	/// </summary>
	public bool					only_1_level_ = true;
	
	/// <summary>
	/// アダマンを含めるかどうか
	/// </summary>
	public bool					only_adaman_ = true;
	
	/// <summary>
	/// アバターを素材にするか
	/// </summary>
	public bool					has_avatar_  = true;
	
	/// <summary>
	/// アーティファクトを素材にするか
	/// </summary>
	public bool 				has_af_      = true;
	
	/// <summary>
	/// 素材選出のデリゲートクラス定義
	/// </summary>
	public delegate bool CheckCostDelegate( CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> materials );

	/// <summary>
	/// 素材選出のデリゲートメソッド
	/// </summary>
	/// <param name="base_equip">基準となる装備</param>
	/// <param name="list">現在の装備リスト</param>
	/// <param name="select_count">選択したい数</param>
	/// <param name="check_cost">コール毎に、制限オーバーしてないかチェックしに行くメソッド</param>
	public List<CpEquipmentStatusInfo> AutoSelectMaterial(CpStrengtheningSceneFsm scene, CpEquipmentStatusInfo base_equip, List<CpEquipmentStatusInfo> list, int select_count, CheckCostDelegate check_cost = null)
	{
		// 条件でfilterして、レアリティでsort
		IEnumerable<CpEquipmentStatusInfo> result_list = 
			list.Where(      x =>  x.RarityId      <= (int)max_rarity_ )
				.OrderBy(    x =>  x.RarityId ) ;
				
		// Each ToList refreshes list_data from the lazily chained result_list, so the final list
		// reflects every enabled filter while keeping the rarity order.
		List<CpEquipmentStatusInfo> list_data = result_list.ToList();
		
		if( null != base_equip && is_same_attribute_ )
		{
			// 属性ソート
			result_list = 
				result_list.Where(  x => x.Element == base_equip.Element );
			
			list_data = result_list.ToList();
		}
		
		if( only_1_level_ )
		{
			// レベルソート
			result_list = 
				result_list.Where(  x => x.Level.Value <= 1 );
			
			list_data = result_list.ToList();
		}

		// When only_adaman_ is true, only items whose EquipmentType is 5 survive; when false, this
		// filter is skipped.
		if( only_adaman_ )
		{
			// アダマンダイトが・・・
			result_list = 
				result_list.Where(  x => x.EquipmentData.EquipmentType == 5 );
			
			list_data = result_list.ToList();
		}

		if( !has_avatar_ )
		{
			list_data.RemoveAll( e => e.EquipmentData.EquipmentType == 3 );
		}
		
		// 指定数を超えたら（コスト制限等にかかったら）帰ってくる
		List<CpEquipmentStatusInfo> v = new List<CpEquipmentStatusInfo>();
		foreach(CpEquipmentStatusInfo info in list_data)
		{
			// Tested before anything else, so a select_count of 0 or less returns an empty list.
			if( v.Count >= select_count )
			{
				break;
			}
			if( info.IsFavorite )				// 素材からおキニは除外
			{
				continue;
			}
			if( !info.CanSelectMaterial )	// 素材にできない装備は除外（バザール価値がある装備とかね）
			{
				continue;
			}
			if( info.IsEquiped )				// 装備中の装備は素材に出来ない（装備は3人wで共用しているため）
			{
				continue;
			}
			// 派生設定されていなかったら除外
			if( ! has_avatar_ && info.EquipmentData.EquipmentType == 3)
			{
				continue;
			}

			// オプションでアーティファクト素材を除外
			if( ! has_af_ && info.EquipmentData.EquipmentType == 4)
			{
				continue;
			}

			// オプションでスキル（アビリティ）付きの装備を除外
			if( ! has_ability_ && info.AbilityStatusIdList.Any( id => id > 0 ) )
			{
				continue;
			}

			// 選択したリストを指定して、指定した装備を加えたらコスト上限オーバーする場合は終了
			if( null != check_cost )
			{
				// check_cost receives a copy of the picks plus this candidate; true accepts it,
				// and false skips only this candidate while the scan goes on.
				List<CpEquipmentStatusInfo> list_check = new List<CpEquipmentStatusInfo>( v );
				list_check.Add( info );
				if( check_cost( base_equip, list_check ) )
				{
					v.Add( info );
				}
			}else
			{
				v.Add( info );
			}
		}
		
		// 強化シーンの場合は
		if( null != scene )
		{
			// 経験値がオーバーしたら、終了（List_Dataを減らす）
			int to_exp = base_equip.Exp.Value;
			for( int i = 0; i < v.Count; i++ )
			{
				// Each pick's exp is added one item at a time, and the pick that crosses MaxExp is
				// kept. E.g. Exp 80, MaxExp 100 and item exps 15, 10, 20 give 95, then 105, so the
				// third pick is removed. base_equip must be non-null here.
				if( to_exp >= base_equip.MaxExp )
				{
					v.RemoveRange( i, v.Count - i );
					break;
				}
				
				int item_exp = scene.CalcGetExp( base_equip, new List<CpEquipmentStatusInfo>() { v[i] } );
				to_exp += item_exp;
			}
		}
		
		return v;
	}

}
