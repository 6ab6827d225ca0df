/*
 * Shows buff and debuff markers on one character from a serialized list of SystemData entries,
 * each with a group id, an effect object and a locator slot. Regist and Remove take an index into
 * that list and add the entry to, or take it from, a GroupUpdater for its group. Within a group
 * only one entry is visible at a time, and Update advances each group every timer_ seconds.
 * Setting Parent moves every effect to its locator on that character. ShowEffect and HideEffect do
 * nothing while no Parent is set or while showing is off.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	// バフ、デバフのシステムエフェクト
	public class CpBattleSystemEffect : MonoBehaviour
	{
		/// <summary>
		/// Each value maps to a locator name in the constructor.
		/// </summary>
		public enum LocatorList : int
		{
			EffectLocator1 = 0,
			EffectLocator2,
			EffectLocator3
		};

		[Serializable]
		public class SystemData
		{
			public int group_id_;
			public GameObject effect_;
			public LocatorList  locator_;

			public int GroupId
			{
				get{ return group_id_;}
			}

			/// <summary>
			/// Only hides the object; group registration is left unchanged.
			/// </summary>
			public void Reset()
			{
				if (effect_ == null)
				{
					return;
				}
				effect_.SetActive (false);
			}
		}

		/// <summary>
		/// Cycles the shown entry of one group; play_index_ is the entry that is currently shown.
		/// </summary>
		public class GroupUpdater
		{
			private CpBattleSystemEffect parent_;
			private int play_index_;
			private List<SystemData> effect_list_ = new List<SystemData> ();
			/// <summary>
			/// A negative value means the rotation is stopped.
			/// </summary>
			private float count_timer_ = -1;
			public GroupUpdater(CpBattleSystemEffect pa)
			{
				parent_ = pa;
			}

			private void ResetTime()
			{
				// Reads the owner's timer_, so every group uses the same interval.
				count_timer_ = parent_.timer_;
			}

			public void Add(SystemData effect)
			{
				// An entry that is already listed is ignored.
				if (effect_list_.FindIndex (x => x == effect) != -1)
				{
					return;
				}

				effect_list_.Add (effect);
				// 最初の一つなら、表示する。
				if (effect_list_.Count == 1)
				{
					// The first entry is shown at once and starts the timer; later entries wait
					// for the rotation.
					parent_.ShowEffect (effect_list_[0]);
					ResetTime ();
				}
			}

			public void Remove(SystemData effect)
			{
				// For example, with [A, B, C] and C playing at index 2, removing A gives index 1,
				// which still points at C after RemoveAt.
				int idx = effect_list_.FindIndex (x => x == effect);
				// 見つからなかったら再生中リストにいない
				if (idx == -1)
				{
					return;
				}
				// もし、再生中インデックスとかぶっていたら次にいく
				if (idx == play_index_)
				{
					// 次に行く
					Next();
				}
				else if(idx < play_index_ &&
				        play_index_ > 0)
				{
					// インデックスが再生中インデックスより
					// 小さかったら　再生中のを一個づらしておく
					play_index_--;
				}
				// 表示を消しておく
				if (parent_ != null)
				{
					// The removed entry is hidden even when rotation has moved away from it.
					parent_.HideEffect (effect_list_[idx]);
				}
				// 消す
				effect_list_.RemoveAt (idx);
			}


			private void Next()
			{
				if (effect_list_.Count == 0)
				{
					return;
				}
				var tmp_play_idx = play_index_;
				// 差し替え
				play_index_ =  (play_index_ + 1 >= effect_list_.Count)? 0 : play_index_ + 1;
				ResetTime ();
				// With a single entry the index does not change; while the effect is still on only
				// the timer restarts.
				if (tmp_play_idx == play_index_ && effect_list_[play_index_].effect_.activeSelf)
				{
					return;
				}
				// 前回と違っていたら表示を切り替える
				parent_.ShowEffect (effect_list_[play_index_]);
			}

			/// <summary>
			/// Called every frame from the owner's Update; once the timer drops below zero, Next
			/// advances and restarts it, so with an interval of 3 a change happens about every 3
			/// seconds.
			/// </summary>
			public void Updae()
			{
				if (count_timer_ < 0)
				{
					return;
				}
				count_timer_ -= Time.deltaTime;
				if (count_timer_ >= 0)
				{
					return;
				}
				Next ();
			}

			public bool Contain(SystemData eff)
			{
				return effect_list_.Contains (eff);
			}

			/// <summary>
			/// Empties the group and stops its timer without hiding anything; the owner's Reset
			/// hides the effects separately.
			/// </summary>
			public void Reset()
			{
				effect_list_.Clear ();
				play_index_ = 0;
				count_timer_ = -1;
			}
		}

		// 表示エフェクトをリストで持っている
		[SerializeField]
		List<SystemData> effect_list_;

		// ロケーター名
		Dictionary<LocatorList,string> locator_list_;

		// 再生間隔
		[SerializeField]
		private float timer_;

		// グループリスト
		Dictionary<int , GroupUpdater> regist_list_;

		/// <summary>
		/// timer_ is set to 3 and the locator names are taken from CpBattleCharaModelControl.
		/// </summary>
		public CpBattleSystemEffect()
		{
			effect_list_ = new List<SystemData>();
			Dictionary<LocatorList , string> locators = new  Dictionary<LocatorList , string>();
			locators.Add(LocatorList.EffectLocator1 , CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect1));
			locators.Add(LocatorList.EffectLocator2 , CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect2));
			locators.Add(LocatorList.EffectLocator3,  CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect3));
			locator_list_ = locators;
			timer_ = 3;
			regist_list_ = new Dictionary<int , GroupUpdater>();
			show_permit_ = true;
		}

		/// <summary>
		/// The character these effects follow; CpBattleSystemEffectContainer treats a null value as
		/// free for reuse.
		/// </summary>
		private Transform parent_;

		public Transform Parent
		{
			get{ return parent_;}
			set
			{
				// Assigning a parent immediately moves every effect to its locator.
				parent_ = value;
				SetLocator ();
			}
		}

		public bool IsTarget(Transform trans)
		{
			if(parent_ == null)
			{
				return false;
			}
			// Compares instance IDs; this is false whenever no parent is set.
			return (parent_.GetInstanceID() == trans.GetInstanceID()); 
		}

		private bool show_permit_;
		// 見せてOKかどうか
		public  void SetShowFlg(bool flg)
		{
			// Turning showing off hides every effect but keeps the group registrations; rotation
			// goes on, but ShowEffect does nothing until showing is allowed again.
			show_permit_ = flg;
			if (!show_permit_)
			{
				for (int i = 0; i < effect_list_.Count; i++)
				{
					if (effect_list_[i] == null)
					{
						continue;
					}
					effect_list_[i].Reset ();
				}
			}
		}

		public void OnDestroy()
		{
			Release ();
		}

		public void Reset()
		{
			// エフェクトを隠す
			for (int i = 0; i < effect_list_.Count; i++)
			{
				if (effect_list_[i] == null)
				{
					continue;
				}
				effect_list_[i].Reset ();
			}
			// グループの登録を消す
			foreach (var e in regist_list_.Values)
			{
				e.Reset ();
			}
		}

		/// <summary>
		/// Also drops the parent, which returns this instance to the container's pool.
		/// </summary>
		public void  Clear()
		{
			Reset();
			parent_ = null;
		}


		private SystemData GetEffect(int idx)
		{
			// An index out of range, a null entry or an entry without an effect object all give
			// null, so Regist and Remove ignore them.
			if (idx < 0 || idx >= effect_list_.Count)
			{
				return null;
			}
			SystemData data = effect_list_[idx];
			if (data == null)
			{
				return null;
			}

			if (data.effect_ == null)
			{
				return null;
			}
			return data;
		}

		public void Regist(int idx)
		{
			var effect = GetEffect(idx);
			if (effect == null)
			{
				return;
			}

			// グループがなかったら作る
			if (!regist_list_.ContainsKey(effect.GroupId))
			{
				// A group is created on first use and is kept from then on, even after it empties.
				regist_list_.Add (effect.GroupId, new GroupUpdater(this));
			}

			if (regist_list_[effect.GroupId].Contain (effect))
			{
				return;
			}
			// リストに登録
			regist_list_[effect.GroupId].Add (effect);
		}

		public void Remove(int idx)
		{
			var effect = GetEffect(idx);
			if (effect == null)
			{
				return;
			}
			// グループにない
			if (!regist_list_.ContainsKey(effect.GroupId))
			{
				return;
			}
			if (! regist_list_[effect.GroupId].Contain (effect))
			{
				return;
			}

			// リストから取り除く
			regist_list_[effect.GroupId].Remove (effect);
		}

		public void Update()
		{
			// 表示を更新する
			foreach (var group_enum in regist_list_.Values)
			{
				group_enum.Updae ();
			}
		}

		private void ShowEffect(SystemData eff)
		{
			if (!show_permit_)
			{
				return;
			}

			if (parent_ == null)
			{
				return;
			}
			
			if (eff == null)
			{
				return;
			}
			// もう出てるなら呼ばない
			if (eff.effect_.activeSelf)
			{
				return;
			}
			// 同じグループは隠しておく
			var sames = effect_list_.FindAll (x => (x.GroupId == eff.GroupId && !(x == eff)));
			for (int i = 0; i < sames.Count; i++)
			{
				if (sames[i].effect_ != null)
				{
					sames[i].effect_.SetActive (false);
				}
			}

			eff.effect_.SetActive (true);
		}

		private void HideEffect(SystemData eff)
		{
			if (!show_permit_)
			{
				return;
			}

			if (parent_ == null)
			{
				return;
			}

			if (eff == null)
			{
				return;
			}
			// もう隠してある
			if (!eff.effect_.activeSelf)
			{
				return;
			}
			eff.effect_.SetActive (false);
		}

		/// <summary>
		/// Copies the world position and rotation of the locator and resets the scale; the effect
		/// is not reparented, so it does not follow later movement.
		/// </summary>
		private void SetLocator()
		{
			SystemData eff = null;
			for (int i = 0; i < effect_list_.Count; i++)
			{
				eff = effect_list_[i];
				if (eff == null)
				{
					continue;
				}
				// エフェクトを見つけられない
				GameObject effect = eff.effect_;
				if (effect == null)
				{
					continue;
				}
				// ロケーターをキャラクターから探す
				String locator_name = GetLocatorName (eff.locator_);
				Transform target = CpUtility.FindTransform (parent_, locator_name);
				if (target == null)
				{
					// When the locator is not found on the character, the entry keeps its previous
					// placement.
					continue;
				}
				
				Transform ef_tran = effect.transform;
				// 位置の設定
				ef_tran.localScale = Vector3.one;
				ef_tran.rotation = target.rotation;
				ef_tran.position = target.position;
			}
		}

		// リリース
		public void Release()
		{
			// Drops the parent and hides every effect; the group registrations are not cleared.
			parent_ = null;
			for (int i = 0; i < effect_list_.Count; i++)
			{
				effect_list_[i].Reset ();
			}
		}

		private string GetLocatorName(LocatorList locate)
		{
			if (!locator_list_.ContainsKey (locate))
			{
				return String.Empty;
			}
			return locator_list_ [locate];
		}
			
	}
}
