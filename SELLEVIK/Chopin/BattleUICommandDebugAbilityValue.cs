/*
 * Steps a debug ability ID through the command-ability table. Add shifts the inherited value,
 * snaps it onto an existing command ID, then refreshes the ability button label and the base value
 * text. The value is kept when the ability lookup returns the same ID. Otherwise it takes the
 * first table entry past the value in the step's direction, and falls back to the first entry
 * above 0 when none is found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugAbilityValue : BattleUICommandDebugValue {
	[SerializeField]
	Text up_text_;

	/*! @brief	スタート */
	public void Start() {
		// Starts at ID 1, and no label is written until the first Add steps and snaps the value.
		value_ = 1;
	}

	/*! @brief	値加算 */
	public override void Add(int value) {
		value_ += value;
		// A negative step makes the search go downward: from 10 with -1 the value becomes 9, and
		// if 9 is not an ability, the first listed entry below 9 is taken.
		CalcCommandAbilityRange(value < 0);
		UpdateAbiiltyButtonText();
		UpdateText(value_);
	}

	/*! @brief	レンジ計算 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	void CalcCommandAbilityRange(bool reverse) {
		// 指定したIDが見つかればそのまま
		AbilityTable.AbilityData ability = AbilityTablePeer.GetAbilityData(value_, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);
		// A lookup counts as a hit only when the returned data carries the requested ID.
		if (ability.AbilityId == value_)
		{
			return;
		}

		// そうでなければ近いものを探す
		AbilityCommandTable.AbilityCommandData findData = null;
		if (!reverse) {
			// Find returns the first entry in list order whose ID is larger, so the result depends
			// on how the table is ordered.
			findData = AbilityTablePeer.GetCommandTable().GetAllData.Find(x => 
			{
				return x.AbilityCommandId > value_;
			});
		} else {
			findData = AbilityTablePeer.GetCommandTable().GetAllData.Find(x => 
			{
				return x.AbilityCommandId < value_;
			});
		}

		if (findData != null) {
			value_ = findData.AbilityCommandId;
		} else {
			// With no entry in the step's direction, the value resets to 0 and takes the first
			// entry above 0; with an empty table it stays 0.
			value_ = 0;
			findData = AbilityTablePeer.GetCommandTable().GetAllData.Find(x => 
			{
				return x.AbilityCommandId >value_;
			});

			if (findData != null) {
				value_ = findData.AbilityCommandId;
			}
		}
	}

	/*! @brief	ボタンテキスト更新 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	void UpdateAbiiltyButtonText() {
		if (up_text_ == null) {
			return;
		}

		// 指定したアビリティデータがあるか
		AbilityTable.AbilityData ability = AbilityTablePeer.GetAbilityData(value_, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);
		if (ability.AbilityId == value_)
		{
			// Shows the ability name with its ID in brackets on one line, and the update prompt on
			// the next.
			up_text_.text = string.Format("{0}({1})\n更新", ability.Name, value_);
		} else {
			up_text_.text = "無効なアビリティ";
		}
	}
}
}
