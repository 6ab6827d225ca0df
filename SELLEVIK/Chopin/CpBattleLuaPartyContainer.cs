/*
 * Groups battle characters into parties keyed by an int ID and keeps the scene transforms that
 * mark where each party and the whole battle sit. SetRoot must run first: it finds the party root
 * and creates the shared battle root, and AddMember then creates missing parties under that party
 * root through AddParty and CreateParty, each with a root plus Center and FixedCenter children.
 * CalcPartyCenter moves each party's Center to its members' mean position, then places the battle
 * root at the mean of the FixedCenter positions and copies party 2's rotation. Character lookups
 * scan parties in list order and can fall back to the reserve list, and the add and remove events
 * fire only when a change is made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// バトル用のパーティ
	/// </summary>
	[CpLuaClass]
	public class CpBattleLuaPartyContainer : MonoBehaviour
	{
		#region BattleParty用コンテナークラス
		/// <summary>
		/// Wraps one transform that follows a party's average position; every member returns or
		/// does nothing while no transform is set.
		/// </summary>
		public class BattlePartyCenter
		{
			private Transform root_ = null;
			public BattlePartyCenter(){}

			public Transform GetTransform()
			{
				return root_;
			}
			public Quaternion CenterRotation
			{
				set
				{
					if (root_ != null)
					{
						root_.rotation = value;
					}
				}
			}
			public void SetTransform( Transform trans )
			{
				root_ = trans;
			}

			/// <summary>
			/// Averages the model positions of accessors that have a model control and skips the
			/// rest; for example, models at (0,0,0) and (4,0,2) put the center at (2,0,1), and if
			/// no accessor has one the center goes to the world origin.
			/// </summary>
			public void UpdateCenter(ref List<CpBattleCharaAccessor> list)
			{
				if( root_ == null ) return;

				CpBattleCharaModelControl model_control = null;
				int cnt = 0;
				Vector3 pos_sum = Vector3.zero;
				foreach (CpBattleCharaAccessor acc in list)
				{
					model_control = acc.GetModelControl();
					if (model_control == null) continue;

					++cnt;
					pos_sum += model_control.GetModel().transform.position;
				}
				if( cnt == 0 )
				{
					root_.position = Vector3.zero;
					return;
				}
				float inv_cnt = 1.0f / cnt;
				root_.position = (pos_sum * inv_cnt);
			}
		}
		/// <summary>
		/// バトルパーティのクラス
		/// メンバーはリストで管理してアクセッサーへのポインタを持つ
		/// </summary>
		[CpLuaClass("BattleParty")]
		public class BattleParty
		{
			/// <summary>
			/// Stays -1 until SetID is called, and AddParty sets it straight after creation.
			/// </summary>
			private int party_id_ = -1;
			private Transform root_ = null;
			private Transform fixed_center_ = null;
			/// <summary>
			/// Kept in ascending GetID order because Add and Remove sort it after each change, so
			/// GetMember returns members in ID order.
			/// </summary>
			private List<CpBattleCharaAccessor> accessor_list_ = new List<CpBattleCharaAccessor>(8);
			// 接続情報
			private BattlePartyCenter center_ = new BattlePartyCenter();

			public BattleParty(){}

			[CpLuaIgnoreBind]
			public void Reset()
			{
				accessor_list_.Clear();
			}
			[CpLuaIgnoreBind]
			public void Clear()
			{
				Reset();
				// The member list is left null here, so Count, Add or the lookups cannot be used
				// on this party afterwards; Reset empties the list and keeps the party usable.
				accessor_list_ = null;
				root_ = null;
			}
			/// <summary>
			/// Get Count
			/// </summary>
			[CpLuaIgnoreBind]
			public int Count()
			{
				return accessor_list_.Count;
			}

			public void SetID( int id )
			{
				party_id_ = id;
			}
			public int GetID()
			{
				return party_id_;
			}
			
			/// <summary>
			/// メンバーかどうかを判別する
			/// </summary>
			public bool IsMember( CpBattleCharaAccessor target )
			{
				if (target == null) return false;
				return IsMemberByID(target.GetID());
			}
            public bool IsMemberByID(long id)
            {
                // Membership is decided by ID, not by reference, so a different accessor object
                // with the same ID counts as a member.
                return (accessor_list_.Find(x => x.GetID() == id) != null);
            }
			/// <summary>
			/// 追加
			/// </summary>
			public bool Add( CpBattleCharaAccessor target )
			{
				// IsMember returns false for null, so the null test here still rejects it, and an
				// ID that is already present is refused.
				if (IsMember(target) || target == null) return false;
				accessor_list_.Add(target);
                accessor_list_.Sort((a, b) => a.GetID() - b.GetID() > 0 ? 1 : -1 );
				return true;
			}
			/// <summary>
			/// 削除
			/// </summary>
			public bool Remove( CpBattleCharaAccessor target )
			{
				if (!IsMember(target)) return false;
				accessor_list_.Remove(target);
                accessor_list_.Sort((a, b) => a.GetID() - b.GetID() > 0 ? 1 : -1);
				return true;
			}
			/// <summary>
			/// メンバーを返す
			/// </summary>
			public CpBattleCharaAccessor[] GetMember()
			{
				// Both branches return a new array, so callers cannot change the membership
				// through the result.
				if (accessor_list_.Count == 0)
				{
					return new CpBattleCharaAccessor[0];
				}
				return accessor_list_.ToArray();
			}

			[CpLuaIgnoreBind]
			public CpBattleCharaAccessor GetCharacter( int id )
			{
				return accessor_list_.Find(x => x.GetID() == id);
			}

			public void UpdateCenter()
			{
				center_.UpdateCenter(ref accessor_list_);
			}
			[CpLuaIgnoreBind]
			public void SetCenterRotation(Quaternion rot)
			{
				center_.CenterRotation = rot;
			}
			public Transform GetCenter()
			{
				return center_.GetTransform();
			}
			public void SetCeneter( Transform trans )
			{
				center_.SetTransform(trans);
			}
			public Transform GetFixedCenter()
			{
				return fixed_center_;
			}
			public void SetFixedCenter( Transform cent )
			{
				// Reparents the fixed center under root_, so SetRoot has to be called first;
				// CreateParty keeps that order.
				fixed_center_ = cent;
				if (fixed_center_ != null)
				{
					fixed_center_.parent = root_;
				}
			}
			public Transform GetRoot()
			{
				return root_;
			}
			public void SetRoot( Transform trans )
			{
				root_ = trans;
			}
			/// <summary>
			/// Toggles the party root object, which also hides its Center, FixedCenter and any
			/// Place_ shadow children.
			/// </summary>
			public void SetShow( bool flg )
			{
				if (root_ != null)
				{
					root_.gameObject.SetActive(flg);
				}
			}
		}
		#endregion

		/// <summary>
		/// party_root_ is set by SetRoot and parents every party root; battle_root_ is created once
		/// and is needed by CalcPartyCenter and SetCenterRotation.
		/// </summary>
		private Transform party_root_ = null;
		private Transform battle_root_ = null;
		[SerializeField]
		private GameObject shadow_prefab_ = null;

		// リザーブメンバーリスト
		private List<CpBattleCharaAccessor> reserve_member_ = new List<CpBattleCharaAccessor>();
        // 削除キャラリスト
        private List<long> remove_member_ = new List<long>();


		// パーティリスト
		private List<BattleParty> party_list_ = new List<BattleParty>(4);

		// コールバック
		public event Action<int, CpBattleCharaAccessor> OnAddMember = null;
		/// <summary>
		/// Both events are raised only after a successful change, and OnAddMember also receives the
		/// party ID.
		/// </summary>
		public event Action<CpBattleCharaAccessor> OnRemoveMember = null;

		// 更新用クラス
		private CpBattleCharaUpdater updater_ = null;

		[CpLuaIgnoreBind]
		public CpBattleCharaUpdater Updater
		{
			set { updater_ = value; }
			get { return updater_; }
		}
		[CpLuaIgnoreBind]
		public Transform BattleRoot{ get { return battle_root_; } }
		/// <summary>
		/// アクション終了アクション
		///		アクションステートが抜けきったアクションを登録する
		/// </summary>
		/// <param name="callback"></param>
        [CpLuaIgnoreBind]
        public void AddFinishActionFunc(Action<long> callback)
        {
            // The callback is dropped when no updater is set, so Updater must be assigned first,
            // and each call replaces the previous callback.
            if (updater_ != null)
            {
                updater_.OnFinishAction = callback;
            }
        }


		[CpLuaIgnoreBind]
		public void SetRoot( string name )
		{
			// Later calls can change the party root, but the battle root is created only on the
			// first call and stays under the party root found then.
			party_root_ = CpUtility.FindTransform(gameObject.transform, name);

			if (battle_root_ == null)
			{
				GameObject go = new GameObject("BattleRoot");
				battle_root_ = go.transform;
				battle_root_.transform.parent = party_root_;
				battle_root_.transform.position = Vector3.zero;
			}
		}
		[CpLuaIgnoreBind]
		public BattleParty GetParty(int id)
		{
			return party_list_.Find(x => x.GetID() == id);
		}

		[CpLuaIgnoreBind]
		public BattleParty GetPartyByCharacter( CpBattleCharaFrame acc, bool mine = true )
		{
            // A null character maps to ID -1, which normally matches no member.
            long id= acc != null ? acc.GetID() : -1;
            return GetPartyByID(id, mine);
		}

        /// <summary>
        /// Returns the first party whose membership equals mine; with mine false that is the first
        /// party not holding the character, so with parties 1 and 2 and the character in 1, the
        /// result is party 2.
        /// </summary>
        public BattleParty GetPartyByID(long charaid, bool mine)
        {
            foreach (BattleParty party in party_list_)
            {
                if (party.IsMemberByID(charaid) == mine)
                {
                    return party;
                }
            }
            return null;
        }

        [CpLuaIgnoreBind]
        public BattleParty[] GetPartyAll()
        {
            if (party_list_.Count <= 0) return new BattleParty[0];

            return party_list_.ToArray();
        }
		[CpLuaIgnoreBind]
		public BattleParty AddParty( int id )
		{
			// Returns the existing party for a repeated ID, so no duplicate party objects are
			// created.
			BattleParty party = GetParty(id);
			if (null != party) return party;

			party = CreateParty(id);
            party.SetID(id);
			party_list_.Add(party);
			return party;
		}
		[CpLuaIgnoreBind]
		public bool AddMember( int id, CpBattleCharaAccessor target )
		{
			// The party is created even when the add is then rejected.
			var party = AddParty(id);
			bool flg = party.Add(target);			
			if( flg && OnAddMember != null )OnAddMember(id, target);
			return flg;
		}
		[CpLuaIgnoreBind]
		public bool RemoveMember( CpBattleCharaAccessor target )
		{
			// A character found in no party is looked up in the reserve list instead and removed
			// from it.
			BattleParty party = GetPartyByCharacter(target, true);
			bool flg = false;
			if (party != null){
				flg = party.Remove(target);
            }else{
				CpBattleCharaAccessor old_char = RemoveReserveMember(target.GetID());
				flg = (old_char != null);
			}

			if (flg && OnRemoveMember != null) OnRemoveMember(target);
			return flg;
		}

		/// <summary>
		/// The first match in party order wins; reserve entries are checked only when requested,
		/// after null entries are pruned.
		/// </summary>
		public CpBattleCharaAccessor GetCharacterByID( long id, bool containe_reserve = false )

		{
			foreach (BattleParty party in party_list_)
			{
				CpBattleCharaAccessor[] list = party.GetMember();
				for (int i = 0; i < list.Length; ++i)
				{
					if (list[i].GetID() == id)
					{
						return list[i];
					}
				}
			}
			if (containe_reserve)
			{
				reserve_member_.RemoveAll(x => x == null);
				CpBattleCharaAccessor find_acc = reserve_member_.Find(x => x.GetID() == id);
				if (find_acc != null)
				{
					return find_acc;
				}
			}
			return null;
		}
		[CpLuaIgnoreBind]
		public CpBattleCharaAccessor GetCharacterByPhotonID( int id, bool containe_reserve )
		{
			// Same search as GetCharacterByID, but it compares GetPhotonID against an int ID.
			foreach (BattleParty party in party_list_)
			{
				CpBattleCharaAccessor[] list = party.GetMember();
				for( int i = 0; i < list.Length; ++i )
				{
					if( list[i].GetPhotonID() == id )
					{
						return list[i];
					}
				}
			}
			if (containe_reserve)
			{
				reserve_member_.RemoveAll(x => x == null);
				CpBattleCharaAccessor find_acc = reserve_member_.Find(x => x.GetPhotonID() == id);
				if (find_acc != null)
				{
					return find_acc;
				}
			}
			return null;
		}

		private BattleParty CreateParty( int id )
		{
			// ルートオブジェクト
			Transform root = CreateGameObject( string.Format( "PartyCenter_{0:D2}", id ), party_root_ );

			// センター座標
			Transform center = CreateGameObject("Center", root);
			// リザルト用の固定位置のセンター
			Transform fixed_center = CreateGameObject("FixedCenter", root);

			// The root is set before the fixed center, so FixedCenter is parented under the party
			// root; for ID 3 that root is named PartyCenter_03.
			BattleParty party = new BattleParty();
			party.SetRoot(root);
			party.SetCeneter(center);
			party.SetFixedCenter(fixed_center);
			return party;
		}
		/// <summary>
		/// The new object is parented first, then placed at the world origin with identity
		/// rotation.
		/// </summary>
		private Transform CreateGameObject( string name, Transform parent )
		{
			GameObject obj = new GameObject(name);
			obj.transform.parent = parent;
			obj.transform.position = Vector3.zero;
			obj.transform.rotation = Quaternion.identity;
			return obj.transform;
		}


		[CpLuaIgnoreBind]
		public void CalcPartyCenter()
		{
			// Each party's Center is moved to its members' mean position, but the battle root
			// below averages the FixedCenter transforms instead; for example, fixed centers at
			// (0,0,0) and (0,0,10) put it at (0,0,5).
			foreach (BattleParty party in party_list_)
			{
				party.UpdateCenter();
			}
			Vector3 pos_sum = Vector3.zero;
			foreach (BattleParty party in party_list_)
			{
				pos_sum += party.GetFixedCenter().position;
			}
			if (party_list_.Count > 0)
			{
				battle_root_.position = (pos_sum / party_list_.Count);
				// The battle root's rotation is taken from the party with ID 2.
				UpdateBattleRootRotate(2);
			}
		}

		private void UpdateBattleRootRotate( int index )
		{
			// Returns without change if party 2, its fixed center or the battle root is missing,
			// and copies local rather than world rotation.
			BattleParty friend_party = GetParty(index);
			if (friend_party == null) return;
			Transform froot = friend_party.GetFixedCenter();
			if (froot == null) return;
			if (battle_root_ == null)return;
			battle_root_.localRotation = froot.localRotation;
		}

		[CpLuaIgnoreBind]
		public bool UpdateRequest( bool idling )
		{
			// The flag stays true only when no party is empty, and with no parties at all it stays
			// true; without an updater the call returns false.
			bool break_flg = true;
			if (party_list_.Find( x=> x.Count() == 0 ) != null )
			{
				break_flg = false;
			}
			if (updater_ != null)
			{
				return updater_.UpdateCharacter(break_flg, idling);
			}
			return false;
		}

		[CpLuaIgnoreBind]
		public Transform GetPartyRoot(int teamid)
		{
			BattleParty party_ = GetParty(teamid);
			if (party_ == null) return null;
			return party_.GetRoot();
		}

		
		[CpLuaIgnoreBind]
		public void ResetParty()
		{
			// Parties keep their IDs and transforms and lose only their members, and the reserve
			// and removed lists are emptied too.
			foreach (BattleParty party in party_list_)
			{
				party.Reset();
			}
			reserve_member_.Clear();
            remove_member_.Clear();

			if (updater_ != null)
			{
				updater_.Reset();
			}
		}

		/// <summary>
		/// 退場リストへの追加
		/// </summary>
		/// <param name="chara"></param>
		[CpLuaIgnoreBind]
		public void AddReserveMember(CpBattleCharaAccessor chara)
		{
			// A character whose ID is already reserved is not added again.
			if (reserve_member_.FindIndex(x => x.GetID() == chara.GetID()) != -1) return;
			reserve_member_.Add(chara);
		}
		[CpLuaIgnoreBind]
		public CpBattleCharaAccessor RemoveReserveMember(long id)
		{
			// Prunes null entries first, then removes and returns the first entry with the ID, or
			// returns null when there is none.
			reserve_member_.RemoveAll(x => x == null);
			CpBattleCharaAccessor old_char = reserve_member_.Find(x => x.GetID() == id);
			if (old_char != null)
			{
				reserve_member_.Remove(old_char);
			}
			return old_char;
		}
		[CpLuaIgnoreBind]
		public CpBattleCharaAccessor[] GetReserveMemberList()
		{
			return reserve_member_.ToArray();
		}
		[CpLuaIgnoreBind]
		public bool IsResist(long id, bool contain_reserve)
		{
			// True when the ID is found in a party or, if contain_reserve is set, in the reserve
			// list.
			var chara = GetCharacterByID(id, contain_reserve);
			if( chara != null )
			{
				return true;
			}
			return(chara != null);
		}
		[CpLuaIgnoreBind]
		public Transform GetShadow(int team_id, int index)
		{
			BattleParty party = GetParty(team_id);
			if (party == null) return null;

			Transform root = party.GetRoot();

			string shadow_name = string.Format("Place_{0:D2}", index);
			Transform shadow_trans = root.Find(shadow_name);

			if (shadow_trans != null)
			{
				return shadow_trans; // 既にある
			}
			if (shadow_prefab_ == null)
			{
				return null;
			}
			GameObject last_grave = GameObject.Instantiate(shadow_prefab_.gameObject) as GameObject;
			last_grave.name = shadow_name;
			last_grave.transform.parent = root;
			return last_grave.transform;
		}

		[CpLuaIgnoreBind]
		public void SetCenterRotation( Quaternion locator_rotation )
		{
			foreach(BattleParty party in party_list_ )
			{
				party.SetCenterRotation(locator_rotation);
			}
			battle_root_.rotation = locator_rotation;
		}

		[CpLuaIgnoreBind]
		public CpBattleCharaAccessor[] GetAllMember(bool containe_reserve)
		{
			// Party members come first, in party order and ID order within each party, followed by
			// reserve members in insertion order, with no check for duplicates between the two.
			List<CpBattleCharaAccessor> acc_list = new List<CpBattleCharaAccessor>();
			var party_list = GetPartyAll();
			CpBattleCharaAccessor[] acc_array = null;
			for (int i = 0; i < party_list.Length; ++i)
			{
				acc_array = party_list[i].GetMember();
				for (int j = 0; j < acc_array.Length; ++j)
				{
					acc_list.Add(acc_array[j]);
				}
			}
			if (containe_reserve)
			{
				for (int i = 0; i < reserve_member_.Count; ++i)
				{
					acc_list.Add(reserve_member_[i]);
				}
			}
			return acc_list.ToArray();
		}
        [CpLuaIgnoreBind]
        public void AddRemoveMember(long chara_id)
        {
            // IDs are appended without a duplicate check and stay until ResetParty clears them.
            remove_member_.Add( chara_id );
        }
        [CpLuaIgnoreBind]
        public long[] GetRemoveMember()
        {
            return remove_member_.ToArray();
        }


        [CpLuaIgnoreBind]
        public void UpdatePlayerNameColor( long self_id, CpBattleCharaAccessor target, long hate_target_id )
        {
            if (target == null) return;
            CpBattleCharaCurrentParameter param = target.GetParameter();
            if (param == null) return;
            CpBattleCharaParameter base_param = param.GetBaseParameter();
            if (base_param == null) return;
            
            CpBattleCharaEnemyParameter enemy_param = base_param as CpBattleCharaEnemyParameter;
            if (enemy_param == null) return;

            BattleParty party = GetPartyByID(target.GetID(), false);
            if (party == null) return;
            CpBattleCharaAccessor[] acc_list = party.GetMember();
            for (int i = 0; i < acc_list.Length; ++i)
            {
                if (acc_list[i] == null) continue;
                if (acc_list[i].GetID() == self_id) continue;

                CpBattleHateSystem hate = acc_list[i].GetHateSystem();
                if (hate == null) continue;

                // 自キャラがタゲキャラ以外のキャラだった場合ヘイト情報を更新する
                // 自キャラがタゲキャラだった場合は更新しない（クリック攻撃したキャラを攻撃対象に変更してしまう状態になるため）
                hate.UpdateHate(target.GetID(), hate_target_id);
            }
        }
    }//end of CpBattleLuaPartyContainer
}
