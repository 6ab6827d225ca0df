/*
 * Holds the rows of one master table as a list of CampaignRewardData records. Each record ties a
 * campaign id to an asset category, an asset id, a count and an equipment grant ability id, and
 * also keeps creation and update stamps. AddData appends rows in call order, and GetAllData
 * returns the live list, so several rows can share one campaign_id_.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// キャンペーン報酬テーブル
	////////////////////////////////////////////////////////////////////
	public class CampaignRewardTable : CpMasterTable
	{
		/// <summary>
		/// The constructor creates this as an empty list before any row arrives.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<CampaignRewardData> data_list;

		[Serializable, CpLuaClass ("CampaignRewardData")]
		public class CampaignRewardData
		{
			/// <summary>
			/// The indices go from 0 to 10 in field order, each repeated as text.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int campaign_reward_id_;
			[CpSerializeField(1, "1")]
			public int campaign_id_;
			[CpSerializeField(2, "2")]
			public int asset_category_id_;
			[CpSerializeField(3, "3")]
			public int asset_id_;
			/// <summary>
			/// The count is a plain int, and this class does not check it for zero or negative
			/// values.
			/// </summary>
			[CpSerializeField(4, "4")]
			public int asset_number_;
			[CpSerializeField(5, "5")]
			public int equipment_grant_ability_id_;
			[CpSerializeField(6, "6")]
			public long create_time_;
			[CpSerializeField(7, "7")]
			public int create_user_id_;
			[CpSerializeField(8, "8")]
			public long update_time_;
			[CpSerializeField(9, "9")]
			public int update_user_id_;
			/// <summary>
			/// The flag is an int and has no deletion time or deletion user beside it in this
			/// record.
			/// </summary>
			[CpSerializeField(10, "10")]
			public int delete_flg_;

			public int CampaignRewardId { get { return campaign_reward_id_;} }
			public int CampaignId { get { return campaign_id_;} }
			public int AssetCategoryId { get { return asset_category_id_;} }
			public int AssetId { get { return asset_id_;} }
			public int AssetNumber { get { return asset_number_;} }
			public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_;} }
			public long CreateTime { get { return create_time_;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { return update_time_;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public int DeleteFlg { get { return delete_flg_;} }
		}


		public CampaignRewardTable ()
		{
			data_list = new System.Collections.Generic.List<CampaignRewardData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "campaign_reward_m";
		}

		public System.Collections.Generic.List<CampaignRewardData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The item is appended without validation; grouping rewards by campaign_id_ is left to
		/// callers.
		/// </summary>
		public void AddData(CampaignRewardData item)
		{
			data_list.Add(item);
		}
	}
}
