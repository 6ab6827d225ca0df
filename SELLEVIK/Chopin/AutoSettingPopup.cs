/*
 * Runs a popup where the player picks quest auto mode options: one target option and one battle
 * option, stored as bit flags. Awake binds the UI and fills its texts. Setup then turns on the
 * toggles whose bits are set in the incoming flags, and SetCallback wires the close, OK and cancel
 * buttons. On OK the flags are rebuilt from the two toggle groups, keeping only the USE_AUTO bit
 * from the input, and passed to the stored callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	public class AutoSettingPopup : CpApplicationPopupUIBase {

		/// <summary>
		/// Flags given to Setup. OnOk reads only their USE_AUTO bit and then overwrites them with
		/// the rebuilt value.
		/// </summary>
		private EnumDefine.QUEST_AUTO_MODE flg_;
		private Action<EnumDefine.QUEST_AUTO_MODE> ok_callback;

		/// <summary>
		/// Filled by Bind in Awake. Setup, SetCallback and OnOk all read these fields, so Awake has
		/// to run before any of them.
		/// </summary>
		private Component component_ = new Component();

		public class Component : ITransformToClassBinder {
			public ToggleGroup toggle_target;
			public ExtendToggle btn_toggle_target_1;
			public ExtendToggle btn_toggle_target_2;

			public ToggleGroup toggle_battle;
			public ExtendToggle btn_toggle_battle_1;
			public ExtendToggle btn_toggle_battle_2;

			public Button close_btn;
			public Button btn_ok;
			public Button btn_no;

			public Text title_text;
			public Text auto_target_text;
			public Text auto_battle_text;
			public Text info1;
			public Text info2;
			public Text btn_ok_text;
			public Text btn_no_text;

			public Text toggle_target_1_text;
			public Text toggle_target_2_text;

			public Text limit_text;

			public Text toggle_battle_1_text;
			public Text toggle_battle_2_text;
		}

		private void Awake() {
			component_.Bind(this.transform);
			SetupText();
		}

		/// <summary>
		/// Each bit is tested on its own. A set bit turns its toggle on, but a clear bit never
		/// turns one off, so that toggle keeps the state it already had. The given click action
		/// goes only to the four option toggles.
		/// </summary>
		public void Setup(EnumDefine.QUEST_AUTO_MODE flg, Action<ExtendToggle> on_click_toggle) {
			flg_ = flg;
			int f = (int)flg;

			component_.btn_toggle_target_1.SetClickCallback(on_click_toggle);
			component_.btn_toggle_target_2.SetClickCallback(on_click_toggle);

			component_.btn_toggle_battle_1.SetClickCallback(on_click_toggle);
			component_.btn_toggle_battle_2.SetClickCallback(on_click_toggle);

			if (CpUtility.CheckBitFlag(f, (int)EnumDefine.QUEST_AUTO_MODE.TARGET_CLEAR)) {
				component_.btn_toggle_target_1.isOn = true;
			}

			if (CpUtility.CheckBitFlag(f, (int)EnumDefine.QUEST_AUTO_MODE.TARGET_NEAR)) {
				component_.btn_toggle_target_2.isOn = true;
			}

			if (CpUtility.CheckBitFlag(f, (int)EnumDefine.QUEST_AUTO_MODE.ATTACK_ONLY)) {
				component_.btn_toggle_battle_1.isOn = true;
			}

			if (CpUtility.CheckBitFlag(f, (int)EnumDefine.QUEST_AUTO_MODE.USE_ABILITY)) {
				component_.btn_toggle_battle_2.isOn = true;
			}
		}


		/// <summary>
		/// Each button is observed through First, so only its first press reaches a handler. The
		/// subscriptions are tied to this game object and end when it is destroyed. A null action
		/// makes presses of its button do nothing.
		/// </summary>
		public void SetCallback(Action<EnumDefine.QUEST_AUTO_MODE> ok, Action cancel, Action close) {
			ok_callback = ok;

			// 閉じるボタン
			component_.close_btn.onClick.AsObservable().First().Where(_ => close != null).Subscribe(l => close()).AddTo(gameObject);

			// OKボタン
			component_.btn_ok.onClick.AsObservable().First().Where(_ => ok_callback != null).Subscribe(l => OnOk()).AddTo(gameObject);

			// キャンセルボタン
			component_.btn_no.onClick.AsObservable().First().Where(_ => cancel != null).Subscribe(l => cancel()).AddTo(gameObject);
		}

		private void OnOk() {
			bool use_auto = false;
			if (CpUtility.CheckBitFlag((int)flg_, (int)EnumDefine.QUEST_AUTO_MODE.USE_AUTO)) {
				use_auto = true;
			}

			// Clears every bit, then restores USE_AUTO if it was set. Example: input
			// USE_AUTO|TARGET_NEAR|ATTACK_ONLY, with the first target toggle on and no battle
			// toggle on, gives USE_AUTO|TARGET_CLEAR.
			flg_ = 0;

			if (use_auto) {
				flg_ |= EnumDefine.QUEST_AUTO_MODE.USE_AUTO;
			}

			// Switch-off is allowed, so a group can have no active toggle. FirstOrDefault then
			// yields null and no bit of that group is set.
			Toggle toggle = component_.toggle_target.ActiveToggles().FirstOrDefault();
			if (toggle == component_.btn_toggle_target_1) {
				flg_ |= EnumDefine.QUEST_AUTO_MODE.TARGET_CLEAR;
			}
			if (toggle == component_.btn_toggle_target_2) {
				flg_ |= EnumDefine.QUEST_AUTO_MODE.TARGET_NEAR;
			}
			toggle = component_.toggle_battle.ActiveToggles().FirstOrDefault();
			if (toggle == component_.btn_toggle_battle_1) {
				flg_ |= EnumDefine.QUEST_AUTO_MODE.ATTACK_ONLY;
			}
			if (toggle == component_.btn_toggle_battle_2) {
				flg_ |= EnumDefine.QUEST_AUTO_MODE.USE_ABILITY;
			}

			ok_callback(flg_);
		}

		private void SetupText() {
			SetupText(component_.auto_target_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL1);
			SetupText(component_.auto_battle_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL2);
			SetupText(component_.info1, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL3);
			SetupText(component_.info2, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL4);

			SetupText(component_.btn_ok_text, TextTablePeer.KEY.SYSTEM_10000);
			SetupText(component_.btn_no_text, TextTablePeer.KEY.SYSTEM_10001);

			SetupText(component_.toggle_target_1_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL5);
			SetupText(component_.toggle_target_2_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL6);
			// The label text is used as a format string, with the auto mode time-out constant
			// inserted into it.
			SetupText(component_.limit_text, string.Format(TextTablePeer.GetText(TextTablePeer.KEY.AUTO_SETTING_POP_LABEL7), ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FIELD_AUTOMODE_TIME_OUT)));

			SetupText(component_.toggle_battle_1_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL8);
			SetupText(component_.toggle_battle_2_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL9);

			SetupText(component_.title_text, TextTablePeer.KEY.AUTO_SETTING_POP_LABEL10);


			// Lets the player turn off the only active toggle of a group, which OnOk then reads as
			// no option chosen in that group.
			component_.toggle_target.allowSwitchOff = true;
			component_.toggle_battle.allowSwitchOff = true;
		}

		private void SetupText(Text target, TextTablePeer.KEY key) {
			target.text = TextTablePeer.GetText(key);
		}

		private void SetupText(Text target, string msg) {
			target.text = msg;
		}
	}
}
