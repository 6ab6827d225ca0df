/*
 * Runs only while a battle scene's root object is active. Each tick it writes an automatic battle
 * type into the command control and presses through an active victory result window.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class BattleBot : IBot
    {
        protected override void IntervalUpdate()
        {
            UpdateBattleAutoFlg();
            CloseBattleResultWindow();
        }

        protected override bool IsEnable()
        {
            // False when the battle FSM or its Root is missing, so the bot idles outside battle.
            CpBattleSceneFsm battle_scene_fsm = FindObjectOfType<CpBattleSceneFsm>();
            if (battle_scene_fsm == null) { return false; }
            if (battle_scene_fsm.Root == null) { return false; }
            return battle_scene_fsm.Root.gameObject.activeSelf;
        }

        public override string BotDescription() { return "バトル自動化"; }

        /// <summary>
        /// バトル中であればauto_flg_をセットする
        /// </summary>
        void UpdateBattleAutoFlg()
        {
            // 戦闘中であれば
            CpBattleSceneFsm battle_scene_fsm = FindObjectOfType<CpBattleSceneFsm>();
            if (battle_scene_fsm == null) { return; }
            if (battle_scene_fsm.Root == null) { return; }

            // IsEnable already requires an active Root, so in practice this sets COMMAND_ALL_ABILITY.
            SetAutoFlg(battle_scene_fsm.Root.gameObject.activeSelf ? EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY : EnumDefine.AUTO_BATTLE_TYPE.NONE);
        }

        /// <summary>
        /// バトル自動フラグのセット
        /// </summary>
        /// <param name="battle_auto_type"></param>
        void SetAutoFlg(EnumDefine.AUTO_BATTLE_TYPE battle_auto_type)
        {
            // When no command control exists yet, the flag is simply not written, and the next
            // tick tries again.
            CpBattleUICommandControl battle_ui_command_control = FindObjectOfType<CpBattleUICommandControl>();
            if (battle_ui_command_control != null)
            {
                battle_ui_command_control.AutoType = battle_auto_type;
            }
        }

        void CloseBattleResultWindow()
        {
            CpBattleUIWinResult result_window = GameObject.FindObjectOfType<CpBattleUIWinResult>();
            if (result_window == null) { return; }
            // The button is pressed only while the result window is shown, so an inactive leftover
            // instance is ignored.
            if (!result_window.gameObject.activeSelf) { return; }
            result_window.OnButtonPush();
        }
    }
}
