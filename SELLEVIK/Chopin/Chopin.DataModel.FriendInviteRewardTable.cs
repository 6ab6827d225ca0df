/*
 * Holds the friend invite reward master as a list of rows. Each row ties an invite id and SNS type
 * to a granted asset, given as category, id, number and granted equipment ability, with a lot
 * ratio and create, update and delete audit fields. AddData appends rows in call order, GetAllData
 * returns that same list for reading or change, and GetMasterTableName yields
 * friend_invite_reward_m.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	///  友達招待報酬マスター
	/// </summary>
	public class FriendInviteRewardTable : CpMasterTable
	{
		/// <summary>
		///  友達招待報酬情報
		/// </summary>
		[CpLuaClass("FriendInviteRewardData")]
		[Serializable]
		public class FriendInviteRewardData
		{
			[CpSerializeField(0, "0")]
			public int friend_invite_reward_id_ = default;
			/// <summary>
			/// Nothing here ties this id to a row of FriendInviteTable; any int is accepted.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int friend_invite_id_ = default;
			[CpSerializeField(2, "2")]
			public int sns_type_ = default;
			[CpSerializeField(3, "3")]
			public int asset_category_id_ = default;
			[CpSerializeField(4, "4")]
			public int asset_id_ = default;
			[CpSerializeField(5, "5")]
			public int asset_number_ = default;
			[CpSerializeField(6, "6")]
			public int equipment_grant_ability_id_ = default;
			/// <summary>
			/// The table holds no total or share across rows; each row keeps only its own int
			/// ratio, which defaults to 0.
			/// </summary>
			[CpSerializeField(7, "7")]
			public int lot_ratio_ = default;
			[CpSerializeField(8, "8")]
			public long create_time_ = default;
			[CpSerializeField(9, "9")]
			public int create_user_id_ = default;
			[CpSerializeField(10, "10")]
			public long update_time_ = default;
			[CpSerializeField(11, "11")]
			public int update_user_id_ = default;
			[CpSerializeField(12, "12")]
			public long delete_time_ = default;
			[CpSerializeField(13, "13")]
			public int delete_user_id_ = default;
			/// <summary>
			/// An int delete flag, kept beside delete_time_ and delete_user_id_. Rows stay in the
			/// list whatever its value, since AddData and GetAllData do not filter.
			/// </summary>
			[CpSerializeField(14, "14")]
			public int delete_flg_ = default;

			public int FriendInviteRewardId { get { return friend_invite_reward_id_; } }
			public int FriendInviteId { get { return friend_invite_id_; } }
			public int SnsType { get { return sns_type_; } }
			public int AssetCategoryId { get { return asset_category_id_; } }
			public int AssetId { get { return asset_id_; } }
			public int AssetNumber { get { return asset_number_; } }
			public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_; } }
			public int LotRatio { get { return lot_ratio_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public long DeleteTime { get { return delete_time_; } }
			public int DeleteUserId { get { return delete_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}
		[SerializeField]
		protected List<FriendInviteRewardData> data_list = new List<FriendInviteRewardData>();
		public virtual string GetMasterTableName() { return "friend_invite_reward_m"; }
		public List<FriendInviteRewardData> GetAllData { get { return data_list; } }
		public void AddData(FriendInviteRewardData item) { data_list.Add(item); }
	}
}
