/*
 * Applies the start-of-battle state of enemies once per battle from a server response. Send asks
 * the server for that state using the spawn id. AddCommand handles the reply directly and, after a
 * successful setup, sets the system's start-enemy-status flag, so later replies are ignored. A
 * failed reply triggers another Send. Run is empty because AddCommand does all the work without
 * queueing.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_StartEnemyStatus : CpBattleCommandContainer.CommandBase
    {
        CpBattleLuaSystem system_ = null;
        CpBattleLuaPartyContainer party_ = null;
        CpBattleCharaStatusExecuter status_executer_ = null;
        /// <summary>
        /// One status request is shared by every enemy set up here. The constructor configures it
        /// once with ID 1, hit 1 and time -1.
        /// </summary>
        CpBattleCharaStatus.BattleStatusRequest request = new CpBattleCharaStatus.BattleStatusRequest();

        public CpBattleCommand_StartEnemyStatus(CpBattleLuaSystem system)
            : base(system)
        {
            system_ = system;
            party_ = system_.PartyContainer;
            var scene = UnityEngine.Object.FindObjectOfType<CpBattleSceneFsm>();
            status_executer_ = scene.StatusExecuter;
            request.SetID(1);
            request.SetHit(1);
            request.SetTime(-1);
        }

        public override void AddCommand(byte[] command)
        {
            if (system_.IsStartEnemyStatus())
            {
                return;
            }
            var response = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpStartEnemyStateResponse>(command);
            // On failure the request is sent again, so this repeats for each failed reply until a
            // success arrives or Send sets the flag in a tutorial.
            if (!response.Success)
            {
                Send();
                return;
            }
            SetUpStartEnemyStatus(response);
            system_.SetStartEnemyStatus(true);
        }

        public void Send()
        {
            // In tutorials no request goes out; the flag is set directly so the setup counts as
            // done.
            if (container_.IsTutorial)
            {
                system_.SetStartEnemyStatus(true);
                return;
            }
            CpPhotonServerRequest.OpStartEnemyStatus(system_.GetSpawnID());
        }

        public override void Run(CpBattleCommandContainer.CommandData data) { }

        /// <summary>
        /// For each character id in StateList, applies the shared status and forces the dead pose.
        /// Both happen only when the character is in the party, has an enemy base parameter, has a
        /// non-zero DeadFlg and has a non-zero StateList value. For example, an enemy with DeadFlg
        /// 1 and state 0 is left unchanged.
        /// </summary>
        private void SetUpStartEnemyStatus(CpPhotonServerRequest.CpStartEnemyStateResponse response)
        {
            CpBattleCharaAccessor character = null;
            CpBattleCharaEnemyParameter enemy_param = null;
            foreach (var key in response.StateList.Keys)
            {
                character = party_.GetCharacterByID(key);
                if (character == null)
                {
                    continue;
                }
                enemy_param = character.GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter;
                if (enemy_param == null)
                {
                    continue;
                }

                if (enemy_param.DeadFlg == 0)
                {
                    continue;
                }
                if (response.StateList[key] == 0)
                {
                    continue;
                }
                status_executer_.AddStatus(character, request);
                ForceDeadMotionByEndframe(character);
            }
        }

        /// <summary>
        /// Forces the Dead animation through SetForceAnimation, resets the Dead trigger, then
        /// disables the model control. A character without model control is left as it is.
        /// </summary>
        private void ForceDeadMotionByEndframe(CpBattleCharaAccessor target)
        {
            var model_control = target.GetModelControl();
            if (model_control == null)
            {
                return;
            }
            model_control.SetForceAnimation("Dead", 2, 1.0f);
            model_control.ResetTrigger("Dead");
            model_control.Enable(false);
        }
    }
}
