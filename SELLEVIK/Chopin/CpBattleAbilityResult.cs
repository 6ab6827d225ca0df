/*
 * Collects the results of one ability use and converts them to and from a send-data object. The
 * results are damage, ailment additions, ailment removals, hate and effect-target lists.
 * AddDamage, AddAilment and RemAilment stamp each entry with the current request index, which
 * callers advance with the SetNew methods to start a new group. CopyBySendData leaves each index
 * at its highest stamped value, and each Pop method first advances its index and then returns that
 * group. So ResetIndex has to run before popping can begin from group 1. UpdateEffectTargetList
 * and GetEffectTargetList consume the effect-target lists from the front, one entry at a time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/** アビリティリザルトクラス */
	public class CpBattleAbilityResult
	{
		public enum EffectTargetCategory
		{
			Damage = 0,		// ダメージ
			AddStatus,		// アビリティリザルトの状態異常追加
			ClearStatus,	// アビリティリザルトの状態異常消去
		}

		// アビリティのアセットカテゴリ
		private EnumDefine.ASSET_CATEGORY asset_category_;
		// ダメージリクエストインデックス
		private int damage_index_;
		// 状態異常リクエストインデックス
		private int add_ailment_index_;
		// 状態異常消去リクエストインデックス
		private int rem_ailment_index_;
		// 攻撃回数
		private int attack_count_;
		// ダメージのブロック数
		private int damage_block_count_;
		// 状態異常のブロック数
		private int add_ailment_block_count_;
		// 状態異常消去のブロック数
		private int remove_ailment_block_count_;
		// 行動数
		private int action_count_;

		// ダメージ
		private List<CpBattleCommand_AbilityResult.DamageInfo> damage_ = new List<CpBattleCommand_AbilityResult.DamageInfo>();
		/// <summary>
		/// Returns the list itself, not a copy, so changes a caller makes to it change this result.
		/// </summary>
		public List<CpBattleCommand_AbilityResult.DamageInfo> DamageList{ get{ return damage_; } }

		// 状態異常追加
		private List<CpBattleCommand_AbilityResult.RecieveAddAilmentInfo> add_ailment_ = new List<CpBattleCommand_AbilityResult.RecieveAddAilmentInfo>();
		public List<CpBattleCommand_AbilityResult.RecieveAddAilmentInfo> AddAilmentList{ get{ return add_ailment_; } }

		// 状態異常消去
		private List<CpBattleCommand_AbilityResult.AilmentInfo> rem_ailment_ = new List<CpBattleCommand_AbilityResult.AilmentInfo>();
		public List<CpBattleCommand_AbilityResult.AilmentInfo> RemAilmentList{ get{ return rem_ailment_; } }

		// 敵対心
		private List<CpBattleCommand_AbilityResult.HateInfo> hate_ = new List<CpBattleCommand_AbilityResult.HateInfo>();
		public List<CpBattleCommand_AbilityResult.HateInfo> HateList{ get{ return hate_; } }

		// 効果対象
		private List<CpBattleCommand_AbilityResult.EffectTargetList> effect_target_list_ = new List<CpBattleCommand_AbilityResult.EffectTargetList>();

		// アビリティを受けるキャラクターのID
		private long actor_id_ = -1;
		// アビリティのID
		private int ability_id_ = -1;
		// アビリティのレベル
		private int ability_level_ = 1;

		// 敵対心を設定された分追加
		public void AddHate( CpBattleCommand_AbilityResult.HateInfo info )
		{
			// すでにターゲットがいたらまだ足しこむ
			CpBattleCommand_AbilityResult.HateInfo hate = hate_.Find( (x)=>{ return ( x.from_id_ == info.from_id_ && x.to_id_ == info.to_id_); } );
			// Hate is merged per (from_id_, to_id_) pair. A new pair stores the passed object
			// itself, and later adds for that pair add to its value_. For example, adding 10 and
			// then 5 for the same pair leaves one entry of 15.
			if(null == hate)
			{
				hate_.Add(info);
				return;
			}

			// 計算した値を入れる
			hate.value_ += info.value_;
		}

		/** アビリティのアセットカテゴリ */
		public EnumDefine.ASSET_CATEGORY AssetCategory
		{
			get { return asset_category_; }
			set { asset_category_ = value; }
		}

		/** キャラクターIDをセット */
		public long ActorID
		{
			// Write-only; the value is read back only through ConvertToSendData as target_id_.
			set { actor_id_ = value; }
		}
		/// <summary>
		/// アビリティのID
		/// </summary>
		public int AbilityID
		{
			set { ability_id_ = value; }
			get { return ability_id_; }
		}

		/// <summary>
		/// Has no setter; only CopyBySendData changes it from its starting value of 1.
		/// </summary>
		public int AbilityLevel
		{
			get { return ability_level_; }
		}

		// すべてのリザルトをリセット
		public void Reset()
		{
			// Clears the lists, the request indices and the attack count, but leaves the block
			// counts, action count, IDs, category and level unchanged.
			damage_.Clear();
			add_ailment_.Clear();
			rem_ailment_.Clear();
			hate_.Clear();
			effect_target_list_.Clear();

			damage_index_ = 0;
			add_ailment_index_ = 0;
			rem_ailment_index_ = 0;
			attack_count_ = 0;
		}

		/** リクエストインデックスをリセット */
		public void ResetIndex()
		{
			// Rewinds only the indices; the lists are kept, so the Pop methods replay the groups
			// from group 1.
			damage_index_ = 0;
			add_ailment_index_ = 0;
			rem_ailment_index_ = 0;
		}

		/** ダメージリクエストのインデックスを１増やす */
		public void SetNewDamageList()
		{
			// Call this before adding the next group. For example, calling it once from 0 and then
			// making two AddDamage calls puts both entries in group 1.
			damage_index_++;
		}

		/** 状態異常追加リクエストのインデックスを１増やす */
		public void SetNewAddAilmentList()
		{
			add_ailment_index_++;
		}

		/** 状態異常クリアリクエストのインデックスを１増やす */
		public void SetNewRemAilmentList()
		{
			rem_ailment_index_++;
		}

		/** 攻撃回数 */
		public int AttackCount
		{
			get { return attack_count_; }
			set { attack_count_ = value; }
		}

		/** ダメージリクエストのインデックスを取得 */
		public int DamageIndex
		{
			get { return damage_index_; }
		}

		/** 状態異常追加リクエストのインデックスを取得 */
		public int AddAilmentIndex
		{
			get { return add_ailment_index_; }
		}

		/** 状態異常消去リクエストのインデックスを取得 */
		public int RemAilmentIndex
		{
			get { return rem_ailment_index_; }
		}

		/** ダメージのブロック数を取得 */
		public int DamageBlockCount
		{
			get { return damage_block_count_; }
		}

		/** 状態異常追加のブロック数を取得 */
		public int AddAilmentBlockCount
		{
			get { return add_ailment_block_count_; }
		}

		/** 状態異常消去のブロック数を取得 */
		public int RemoveAilmentBlockCount
		{
			get { return remove_ailment_block_count_; }
		}

		/** 行動数 */
		public int ActionCount
		{
			get { return action_count_; }
		}

		/** ダメージ追加 */
		public void AddDamage(CpBattleCommand_AbilityResult.DamageInfo info)
		{
			// Overwrites any index_ the caller had already set on the entry.
			info.index_ = damage_index_;
			damage_.Add(info);
		}

		/** 状態異常追加 */
		public void AddAilment(CpBattleCommand_AbilityResult.RecieveAddAilmentInfo info)
		{
			info.index_ = add_ailment_index_;
			add_ailment_.Add(info);
		}

		/** 効果対象リスト追加 */
		public void AddEffectTargetList(CpBattleCommand_AbilityResult.EffectTargetList list)
		{
			effect_target_list_.Add(list);
		}

		/** 状態異常消去 */
		public void RemAilment(CpBattleCommand_AbilityResult.AilmentInfo info)
		{
			info.index_ = rem_ailment_index_;
			rem_ailment_.Add(info);
		}

		/** Lua送信用データに変換 */
		public CpBattleCommand_AbilityResult.SendData ConvertToSendData()
		{
			// Does not fill the attack count, action count, level or effect-target lists, although
			// CopyBySendData reads all of these.
			CpBattleCommand_AbilityResult.SendData data = new CpBattleCommand_AbilityResult.SendData();
			data.target_id_ = actor_id_;
			data.ability_id_ = ability_id_;
			data.asset_category_ = (int)asset_category_;
			data.damage_list_ = damage_.ToArray();
			data.add_ailment_list_ = add_ailment_.ToArray();
			data.rem_ailment_list_ = rem_ailment_.ToArray();
			data.hate_list_ = hate_.ToArray();
			return data;
		}

		/** Lua送信用データから複製 */
		public void CopyBySendData(CpBattleCommand_AbilityResult.SendData data)
		{
			int max_index = -1;

			// IDをコピー
			actor_id_ = data.target_id_;
			ability_id_ = data.ability_id_;
			asset_category_ = (EnumDefine.ASSET_CATEGORY)data.asset_category_;
			attack_count_ = data.attack_count_;
			action_count_ = data.action_count_;
			ability_level_ = data.ability_level_;

			// ダメージリクエストをコピー
			max_index = 0;
			damage_.Clear();
			// The send data's arrays must be non-null, since reading Length on a null array
			// throws.
			for(int i=0; i<data.damage_list_.Length; i++)
			{
				damage_.Add(data.damage_list_[i]);
				max_index = System.Math.Max(max_index, data.damage_list_[i].index_);
			}
			damage_index_ = max_index;
			// The highest damage index is divided by the attack count, or by 1 when the attack
			// count is 0, using integer division. For example, 7 / 3 gives 2.
			damage_block_count_ = damage_index_ / (attack_count_ != 0 ? attack_count_ : 1);

			// 状態異常リクエストをコピー
			max_index = 0;
			add_ailment_.Clear();
			for(int i=0; i<data.add_ailment_list_.Length; i++)
			{
				add_ailment_.Add(data.add_ailment_list_[i]);
				max_index = System.Math.Max(max_index, data.add_ailment_list_[i].index_);
			}
			add_ailment_index_ = max_index;
			// Unlike damage, the ailment block counts are the highest index itself, with no
			// division.
			add_ailment_block_count_ = add_ailment_index_;

			// 消去リクエストをコピー
			max_index = 0;
			rem_ailment_.Clear();
			for(int i=0; i<data.rem_ailment_list_.Length; i++)
			{
				rem_ailment_.Add(data.rem_ailment_list_[i]);
				max_index = System.Math.Max(max_index, data.rem_ailment_list_[i].index_);
			}
			rem_ailment_index_ = max_index;
			remove_ailment_block_count_ = rem_ailment_index_;

			// 敵愾心情報をコピー
			hate_.Clear();
			for(int i=0; i<data.hate_list_.Length; i++)
			{
				hate_.Add(data.hate_list_[i]);
			}

			// 効果対象リスト
			effect_target_list_.Clear();
			for(int i=0; i<data.effect_target_list_.Length; i++)
			{
				effect_target_list_.Add(data.effect_target_list_[i]);
			}
		}

		/** ダメージのリクエストリストをPopします。 */
		public List<CpBattleCommand_AbilityResult.DamageInfo> PopDamageRequest()
		{
			// Advances first and then collects the matching entries into a new list, leaving this
			// list unchanged. Beyond the highest index the result is empty.
			damage_index_++;
			return damage_.FindAll( (x)=>{ return x.index_ == damage_index_; } );
		}
		
		/** 状態異常追加のリクエストリストをPopします。 */
		public List<CpBattleCommand_AbilityResult.RecieveAddAilmentInfo> PopAddAilmentRequest()
		{
			add_ailment_index_++;
			return add_ailment_.FindAll( (x)=>{ return x.index_ == add_ailment_index_; } );
		}

		/** 状態異常解除のリクエストリストをPopします。 */
		public List<CpBattleCommand_AbilityResult.AilmentInfo> PopRemAilmentRequest()
		{
			rem_ailment_index_++;
			return rem_ailment_.FindAll( (x)=>{ return x.index_ == rem_ailment_index_; } );
		}

		/** 効果対象リスト更新 */
		public void UpdateEffectTargetList(int category, int index)
		{
			// Drops the front entry only when more than one entry remains, its category matches
			// and its index is at most the one given. For example, with a front index of 2, a call
			// with 1 keeps the entry, while 2 or 3 removes it. The last entry is never removed.
			if(effect_target_list_.Count <= 1)
				return;

			// カテゴリが違ったら調べない
			if(effect_target_list_[0].category_ != category)
				return;

			// 関係ないインデックスなら調べない
			if(effect_target_list_[0].index_ > index)
				return;

			effect_target_list_.RemoveAt(0);
		}

		/** 効果対象リスト取得 */
		public long[] GetEffectTargetList()
		{
			// Returns null when the list is empty; otherwise returns the front entry's target
			// array.
			if(effect_target_list_ == null)
				return null;

			if(effect_target_list_.Count == 0)
				return null;

			return effect_target_list_[0].target_list_;
		}
	}

}
