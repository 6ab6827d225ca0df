/*
 * Sends the user IDs of the other players in the player party to the server through
 * CpAddJoinedUsersClient and exposes the result for polling. RequestStart rebuilds the list,
 * matching each member other than oneself to a character controller whose PhotonView owner ID
 * equals the member ID. It takes that controller's UserId from its shared save data. An empty list
 * counts as success with no request. Otherwise the state stays IDLE until OnCompleteRequest sets
 * SUCCESS or FAILED, so callers check IsSending, then IsSuccess and GetDetail.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaCoopList : MonoBehaviour
    {
        private enum ResultCode
        {
            IDLE,
            SUCCESS,
            FAILED,
        }

        private CpAddJoinedUsersClient client_      = null;

        private CpFieldManager          field_manager_ = null;
        private CpBattleLuaPartyContainer     party_       = null;
        private CpBattleLuaSystem             system_      = null;


        private List<long> coop_list_ = new List<long>();

        private AddJoinedUsersResponse    response_ = null;

        /// <summary>
        /// IDLE doubles as in flight, and as the initial value it makes IsSending true before
        /// RequestStart runs.
        /// </summary>
        private ResultCode               code_    = ResultCode.IDLE;


        // Use this for initialization
        void Start()
        {
            client_        = new CpAddJoinedUsersClient();
            field_manager_ = UnityEngine.Object.FindObjectOfType<CpFieldManager>();
            party_         = UnityEngine.Object.FindObjectOfType<CpBattleLuaPartyContainer>();
            system_        = UnityEngine.Object.FindObjectOfType<CpBattleLuaSystem>();
        }

        private void OnDestroy()
        {
                client_.Destruct();
                client_ = null;
            
        }

        private void OnCompleteRequest( AddJoinedUsersResponse res )
        {
            // A null response or any non-zero result counts as failure.
            if( res == null || res.result != 0 )
            {
                code_ = ResultCode.FAILED;
            }else{
                code_ = ResultCode.SUCCESS;
            }
            // Stored even on failure so GetDetail can report it; a null response leaves the
            // fallback text.
            response_ = res;
        }

        public void RequestStart()
        {
            UpdateCoopIDList();

            if( coop_list_.Count == 0 )
            {
                code_ = ResultCode.SUCCESS;
                return;
            }

            code_ = ResultCode.IDLE;

            client_.DoRequest( coop_list_, OnCompleteRequest );
        }

        public bool IsSending()
        {
            return ( code_ == ResultCode.IDLE );
        }
        public bool IsSuccess()
        {
            return ( code_ == ResultCode.SUCCESS );
        }

        public string GetDetail()
        {
            if( response_ != null )
            {
                return response_.detail;
            }

            return "No Error Response Data.";
        }

        private void UpdateCoopIDList()
        {
            coop_list_.Clear();

            var party = party_.GetParty( (int)CpBattleSceneFsm.TeamIndex.Player );

            var members = party.GetMember();

            long self_id = system_.GetSelfID();

            if( members == null )
            {
                return;
            }

            // A party containing only oneself yields an empty list, which RequestStart treats as
            // success.
            if( members.Length <= 1 )
            {
                return;
            }

            for( int i = 0 ; i < members.Length ; i++ )
            {
                if( members[i].GetID() == self_id )
                {
                    continue;
                }
                var chara_controller = FindCharaController( members[i].GetID() );

                // Members with no matching controller are left out silently.
                if( chara_controller == null )
                {
                    continue;
                }

                coop_list_.Add( chara_controller.SharedData.save_data_photon_.UserId );
            }
        }

        CpCharacterController FindCharaController( long id )
        {
            if( field_manager_ == null )
            {
                return null;
            }

            var charas = field_manager_.CharaControllerList;

            if( charas == null )
            {
                return null;
            }

            for( int i = 0 ; i < charas.Count ; i++ )
            {
                if( charas[i].GetPhotonView == null )
                {
                    continue;
                }

                if( charas[i].GetPhotonView.owner == null )
                {
                    continue;
                }

                // Matching relies on party member IDs being the same numbers as Photon owner IDs.
                if( charas[i].GetPhotonView.owner.ID == id )
                {
                    return charas[i];
                }
            }

            return null;
        }
    }
}
