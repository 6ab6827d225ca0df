/*
 * Holds an integer debug value together with its label. Subclasses override Add to step and clamp
 * value_, then call UpdateText, which writes "name:value" into the Text when one is assigned. Get
 * exposes the value to other controls, such as the level control reading the ability ID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugValue : MonoBehaviour ,BattleUICommandDebug.ICommandDebugValueContainer {

    [SerializeField]
    Text text_;

	// 変更する値
    protected int value_;
	private string base_text_ = string.Empty;

	/*! @brief	テキスト設定 */
	public void SetBaseText(string name) {
		base_text_ = name;
	}

	/*! @brief	値加算 */
	public virtual void Add(int value) {
		// The base Add changes the value but does not refresh the label.
		value_ += value;
    }

	/*! @brief	テキスト更新 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	protected void UpdateText(int val) {
		if (text_ == null) {
			return;
		}

		// With base text "Slot" and a value of 2, the label reads "Slot:2".
		text_.text = string.Format("{0}:{1}", base_text_ , val);
    }

	/*! @brief	値取得 */
	public int Get() {
		return value_;
	}
}
}
