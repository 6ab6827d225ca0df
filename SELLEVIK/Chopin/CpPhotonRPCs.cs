/*
 * Applies changes to the character controller this component drives. SetTargetPosition stores a
 * destination and, when the controller has an AI, turns on its box collider and starts moving
 * toward it. The ChangeGroup RPC copies party or guild values into the controller's shared save
 * data. It then finds the field manager, caches it, and has it recheck the group display for all
 * users.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpPhotonRPCs : Photon.MonoBehaviour
    {
        //-----------------------------------------------------------------------
        // 操作するキャラコンを登録
        //-----------------------------------------------------------------------
        [SerializeField]
        private CpCharacterController charactor_controller_;
        public CpCharacterController CharacterController
        {
            get { return charactor_controller_;  }
            set { charactor_controller_ = value; }
        }
        private CpFieldManager FieldManager
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing when no controller is set. The target is stored even when there is no AI,
        /// but movement starts only when an AI exists.
        /// </summary>
        public void SetTargetPosition( Vector3 pos )
        {
            if( charactor_controller_ != null )
            {
                charactor_controller_.target_pos_ = pos;
                if (charactor_controller_.AI != null)
                {
                    charactor_controller_.BoxCollider.enabled = true;
                    charactor_controller_.AI.Move(charactor_controller_.transform, pos, true, 1, true, null);
                }
            }
        }

        /// <summary>
        /// Marked PunRPC, so Photon can invoke it by name on this object's view.
        /// </summary>
        [PunRPC]
        private void ChangeGroup(long user_id, bool is_party, int group_id, string name, int authority_level, int rank, int ranking)
        {
            // ユーザーデータを更新
            if (CharacterController.SharedData != null && CharacterController.SharedData.save_data_photon_ != null)
            {
                // The party branch writes three fields and ignores rank and ranking. Only the
                // guild branch stores those two.
                if (is_party)
                {
                    CharacterController.SharedData.save_data_photon_.Party.user_group_id = group_id;
                    CharacterController.SharedData.save_data_photon_.Party.name = name;
                    CharacterController.SharedData.save_data_photon_.Party.authority_level = authority_level;
                }
                else
                {
                    CharacterController.SharedData.save_data_photon_.Guild.user_group_id = group_id;
                    CharacterController.SharedData.save_data_photon_.Guild.name = name;
                    CharacterController.SharedData.save_data_photon_.Guild.authority_level = authority_level;
                    CharacterController.SharedData.save_data_photon_.Guild.rank = rank;
                    CharacterController.SharedData.save_data_photon_.Guild.ranking = ranking;
                }
            }

            // フィールドマネージャーを取得
            if (FieldManager == null)
            {
                // The scene search runs only until a manager is found. If none exists, the
                // property stays null and the search repeats on the next call.
                FieldManager = FindObjectOfType<CpFieldManager>();
            }

            // ユーザの＠表示を再度チェック
            if (FieldManager != null)
            {
                // Runs even when the save data was missing and nothing was updated.
                FieldManager.OnChangeGroupInfoForAllUser();
            }
        }
    }
}
