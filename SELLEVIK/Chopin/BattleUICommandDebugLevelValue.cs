/*
 * Keeps a debug ability level between 1 and the level cap of the ability chosen in the linked
 * ability-ID control. It clamps after every Add and then refreshes the label.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugLevelValue : BattleUICommandDebugValue {
	[SerializeField]
	BattleUICommandDebugAbilityValue ability_id_;
	
	/*! @brief	スタート */
	public void Start() {
		value_ = 1;
	}
	
	/*! @brief	値加算 */
	public override void Add(int value) {
		value_ += value;
		CalcCommandAbilityRange();
		UpdateText(value_);
	}
	
	/*! @brief	レンジ計算 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	void CalcCommandAbilityRange() {
		// Without a linked control, or when its ID matches no ability, the level is left
		// unclamped.
		if (ability_id_ == null) {
			return;
		}

		// 指定したアビリティIDがあるか
		int ability_id = ability_id_.Get();
		AbilityTable.AbilityData ability = AbilityTablePeer.GetAbilityData(ability_id, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);
		// 指定したアビリティデータがなかったら
		if (ability.AbilityId != ability_id)
		{
			return;
		}

		// アビリティレベルの上限取得
		AbilityLevelTable.AbilityLevelData levelData = AbilityLevelTablePeer.GetAbilityLevelData(ability.RarityId, ability.AbilityKind);
		int max_level = levelData.MaxLevel;

		// 計算
		value_ = Math.Max(1, Math.Min(max_level, value_));
	}
}
}
