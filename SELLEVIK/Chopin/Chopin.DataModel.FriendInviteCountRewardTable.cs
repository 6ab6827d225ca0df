/*
 * Holds the friend invite count reward master as a list of rows. Each row names a reward item's
 * type, id and quantity and the count needed to earn it, plus audit times, user ids and a delete
 * flag. Unlike the other tables here, it derives directly from Unity's ScriptableObject, so the
 * list is kept in the asset's serialized data. AddData appends, GetAllData exposes the same list,
 * and GetMasterTableName gives friend_invite_count_reward_m.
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
	///  友達招待回数報酬マスター
	/// </summary>
	public class FriendInviteCountRewardTable : ScriptableObject
	{
		/// <summary>
		///  友達招待回数報酬情報
		/// </summary>
		[CpLuaClass("FriendInviteCountRewardData")]
		[Serializable]
		public class FriendInviteCountRewardData
		{
			[CpSerializeField(0, "0")]
			public int friend_invite_count_reward_m_ = default;	
			/// <summary>
			/// A long, while the row's own key above is an int.
			/// </summary>
			[CpSerializeField(1, "1")]
			public long friend_invite_m_ = default;	
			[CpSerializeField(2, "2")]
			public int reward_need_count_ = default;	
			[CpSerializeField(3, "3")]
			public int reward_item_type_ = default;	
			[CpSerializeField(4, "4")]
			public int reward_item_id_ = default;	
			[CpSerializeField(5, "5")]
			public int reward_item_num_ = default;	
			[CpSerializeField(6, "6")]
			public long create_time_ = default;	
			[CpSerializeField(7, "7")]
			public int create_user_id_ = default;	
			[CpSerializeField(8, "8")]
			public long update_time_ = default;	
			[CpSerializeField(9, "9")]
			public int update_user_id_ = default;	
			/// <summary>
			/// A bool here, whereas the other tables in this namespace store their delete flag as
			/// an int.
			/// </summary>
			[CpSerializeField(10, "10")]
			public bool delete_flg_ = default;	

			public int FriendInviteCountRewardM { get { return friend_invite_count_reward_m_; } }
			public long FriendInviteM { get { return friend_invite_m_; } }
			public int RewardNeedCount { get { return reward_need_count_; } }
			public int RewardItemType { get { return reward_item_type_; } }
			public int RewardItemId { get { return reward_item_id_; } }
			public int RewardItemNum { get { return reward_item_num_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public bool DeleteFlg { get { return delete_flg_; } }
		}
		[SerializeField]
		protected List<FriendInviteCountRewardData> data_list = new List<FriendInviteCountRewardData>();
		public virtual string GetMasterTableName() { return "friend_invite_count_reward_m"; }
		/// <summary>
		/// Same list instance, not a copy.
		/// </summary>
		public List<FriendInviteCountRewardData> GetAllData { get { return data_list; } }
		public void AddData(FriendInviteCountRewardData item) { data_list.Add(item); }
	}
}
