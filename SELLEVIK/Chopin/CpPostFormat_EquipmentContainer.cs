/*
 * Builds a list of equipment records, each flattening a CpEquipmentStatusInfo into plain fields.
 * These cover deletion and favorite flags, id, experience, limit-break rank, acquisition
 * timestamp, character index, nine plus-point stats and up to five ability status ids. Add is the
 * only way entries get in, and it appends them in call order. The capacity given to the
 * constructor only presizes the list.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_EquipmentContainer
	{
		//--------------------------------
		// 内部構造
		//--------------------------------
		protected class EquipmentInfo
		{
			// 新規追加を含めた装備アイテム管理
			[CpSerializeField(tag = 0, c = "it")]
			public EnumDefine.ITEM_TYPE	item_type_;

			/// <summary>
			/// Holds -1 until Add sets it to the caller's index.
			/// </summary>
			[CpSerializeField(tag = 10, c = "ci")]
			public int					container_id_ = -1;
			
			[CpSerializeField(tag = 20, c = "id")]
			public bool						is_deleted_ = false;

			[CpSerializeField(tag = 30, c = "ei")]
			public int						equipment_id_;

			[CpSerializeField(tag = 40, c = "e")]
			public int						exp_;

			[CpSerializeField(tag = 50, c = "lb")]
			public int						limitbreak_rank_ = 0;

			[CpSerializeField(tag = 53, c = "ts")]
			public ulong						get_timestamp_;

			[CpSerializeField(tag = 55, c = "ec")]
			public int						equipment_chara_index_;

			[CpSerializeField(tag = 57, c = "f")]
			public bool						is_favorite_ = false;

			[CpSerializeField(tag = 60, c = "ph")]
			public int						plus_hp_ = 0;

			[CpSerializeField(tag = 70, c = "ps")]
			public int						plus_str_ = 0;

			[CpSerializeField(tag = 80, c = "pi")]
			public int						plus_int_ = 0;

			[CpSerializeField(tag = 90, c = "pv")]
			public int						plus_vit_ = 0;

			[CpSerializeField(tag = 100, c = "pm")]
			public int						plus_mnd_ = 0;

			[CpSerializeField(tag = 110, c = "pa")]
			public int						plus_agi_ = 0;

			[CpSerializeField(tag = 120, c = "pt")]
			public int						plus_hit_ = 0;
			
			[CpSerializeField(tag = 130, c = "pd")]
			public int						plus_dodge_ = 0;
			
			[CpSerializeField(tag = 140, c = "pc")]
			public int						plus_cri_ = 0;
			
			[CpSerializeField(tag = 150, c = "a1")]
			public int						ability_status_id1_ = 0;
			
			[CpSerializeField(tag = 160, c = "a2")]
			public int						ability_status_id2_ = 0;
			
			[CpSerializeField(tag = 170, c = "a3")]
			public int						ability_status_id3_ = 0;
			
			[CpSerializeField(tag = 180, c = "a4")]
			public int						ability_status_id4_ = 0;
			
			[CpSerializeField(tag = 190, c = "a5")]
			public int						ability_status_id5_ = 0;

			public EquipmentInfo(){ }
		}
		
		protected List<EquipmentInfo>		list_;
		
		/// <summary>
		/// Private, so every instance comes through the capacity constructor and list_ is never
		/// null.
		/// </summary>
		private CpPostFormat_EquipmentContainer(){ }
		
		public CpPostFormat_EquipmentContainer( int capacity ){
			list_ = new List<EquipmentInfo>( capacity );
		}
		
		/// <summary>
		/// Copies values from esi field by field. esi, its Exp, LimitBreakRank, PlusPoint and
		/// AbilityStatusIdList are all dereferenced without a check, so each must be non-null.
		/// </summary>
		public void Add( int index, CpEquipmentStatusInfo esi ){
			var einfo = new EquipmentInfo();
			einfo.container_id_	 = index;

			einfo.is_deleted_ 	 = esi.Deleted;
			einfo.equipment_id_  = esi.EquipmentId;
			einfo.exp_ 			 = esi.Exp.Value;
			einfo.limitbreak_rank_ 	= esi.LimitBreakRank.Value;
			einfo.get_timestamp_ = esi.GetTimestamp;
			einfo.equipment_chara_index_ = esi.EquipmentCharaIndex;
			einfo.is_favorite_ = esi.Favorite;
			einfo.plus_hp_ = esi.PlusPoint.PlusHP;
			einfo.plus_str_ = esi.PlusPoint.PlusStr;
			einfo.plus_int_ = esi.PlusPoint.PlusInt;
			einfo.plus_vit_ = esi.PlusPoint.PlusVit;
			einfo.plus_mnd_ = esi.PlusPoint.PlusMnd;
			einfo.plus_agi_ = esi.PlusPoint.PlusAgi;
			einfo.plus_hit_ = esi.PlusPoint.PlusHit;
			einfo.plus_dodge_ = esi.PlusPoint.PlusDodge;
			einfo.plus_cri_ = esi.PlusPoint.PlusCri;

			// The five ability slots are reset to 0 first, so any slot past the end of the source
			// list reads 0.
			einfo.ability_status_id1_ = 0;
			einfo.ability_status_id2_ = 0;
			einfo.ability_status_id3_ = 0;
			einfo.ability_status_id4_ = 0;
			einfo.ability_status_id5_ = 0;

			// The nested checks copy list entries in order into slots one to five. Example: a list
			// of [7, 3] gives 7 and 3 in slots one and two and 0 in the other three; any entry
			// past the fifth is dropped.
			int ability_cnt = esi.AbilityStatusIdList.Count;
			if( ability_cnt > 0 ){
				einfo.ability_status_id1_ = esi.AbilityStatusIdList[0];
				if( ability_cnt > 1 ){
					einfo.ability_status_id2_ = esi.AbilityStatusIdList[1];
					if( ability_cnt > 2 ){
						einfo.ability_status_id3_ = esi.AbilityStatusIdList[2];
						if( ability_cnt > 3 ){
							einfo.ability_status_id4_ = esi.AbilityStatusIdList[3];
							if( ability_cnt > 4 ){
								einfo.ability_status_id5_ = esi.AbilityStatusIdList[4];
							}
						}
					}
				}
			}
			
			list_.Add( einfo );
		}
	}
}
