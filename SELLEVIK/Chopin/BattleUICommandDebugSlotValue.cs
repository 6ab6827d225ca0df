/*
 * Keeps a debug slot index between 0 and the command UI's slot count minus one after each Add. The
 * index is left unclamped when the scene has no CpBattleUICommandControl.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugSlotValue : BattleUICommandDebugValue {

	/*! @brief	値加算 */
	public override void Add(int value) {
		value_ += value;
		CalcCommandSlotRange();
		UpdateText(value_);
	}

	/*! @brief	レンジ計算 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	void CalcCommandSlotRange() {
		// シーン内のUIを探す
		CpBattleUICommandControl command_controll = FindObjectOfType<CpBattleUICommandControl>();
		if (command_controll == null) {
			return;
		}


		// With 4 slots the top index is 3, so 5 becomes 3 and -1 becomes 0; with 0 slots, Max wins
		// and the result is 0.
		int max_slot =  command_controll.SlotCount - 1;
		value_ = Math.Max(0, Math.Min(max_slot, value_));
	}
}
}
