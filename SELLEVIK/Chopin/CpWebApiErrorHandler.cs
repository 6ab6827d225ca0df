/*
 * Hands failed web API commands to a CpWebApiErrorFsm found in the scene. OnResponse passes any
 * command with a nonzero ErrorCode to that FSM unless the command and code were registered as
 * ignored. It then raises OnErrorCallback with true when the FSM classifies the error as REBOOT.
 * Initialize must run first, since it creates the ignore table and finds the FSM.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;
using UnityEngine;

namespace SELLEVIK.Chopin {

    public class CpWebApiErrorHandler : MonoBehaviour , ICpWebApiResponseResolver {

        private CpWebApiErrorFsm error_fsm_;
        /// <summary>
        /// Maps a command id to the error codes to ignore; a null or empty list ignores every error
        /// of that command.
        /// </summary>
        private Dictionary<int, List<int>> ignore_command_error_list_;
        public event Action<bool> OnErrorCallback;
        /// <summary>
        /// With a TCP client the handler is registered as its resolver; the HTTP API calls it
        /// without one and hands its errors to OnResponse itself.
        /// </summary>
        public void Initialize(CpVenusClient venus_client = null)
        {
            if(venus_client!=null) venus_client.AddResolver(this);
            if(ignore_command_error_list_==null)
            {
                ignore_command_error_list_ = new Dictionary<int, List<int>>();
            }
            if(error_fsm_==null)
            {
                error_fsm_ = FindObjectOfType<CpWebApiErrorFsm>();
            }
        }

        /// <summary>
        /// After this, new ignore entries are dropped and nothing is ignored until Initialize runs
        /// again.
        /// </summary>
        public void Destruct()
        {
            if(ignore_command_error_list_!=null)
            {
                ignore_command_error_list_.Clear();
                ignore_command_error_list_ = null;
            }

        }

        public void AddIgnoreErrorCommand(int command_id,List<int> target_error_code_list=null)
        {
            if(ignore_command_error_list_==null){ return; }
            // The first registration for an id wins; later calls with other code lists leave it
            // unchanged.
            if(ignore_command_error_list_.ContainsKey(command_id)){ return; }
            ignore_command_error_list_.Add(command_id,target_error_code_list);
        }

        public void RemoveIgnoreErrorCommand(int command_id)
        {
            ignore_command_error_list_.Remove(command_id);
        }

        /// <summary>
        /// State changes are never handled here.
        /// </summary>
        public bool OnStateChanged(CpWebApiPeerState state)
        {
            return false;
        }


        /// <summary>
        /// Returns true only when an error was handed to the FSM; null commands, code 0 and ignored
        /// errors return false.
        /// </summary>
        public bool OnResponse(CpWebApiCommand command,Action<int> on_close = null)
        {
            if(command==null)
            {
                // commandが存在しない場合
                return false;
            }
            if(command.ErrorCode!=0)
            {
                if(CheckIgonreCommandError(command.Id,command.ErrorCode)){ return false; }
                // on_close is passed straight to the FSM.
                var e_type = error_fsm_.SendErrorEvent(command.ErrorCode,command.ErrorMessage,command.Id,on_close);
                if(OnErrorCallback!=null)   OnErrorCallback( e_type== CpWebApiErrorFsm.ERROR_TYPE.REBOOT );

                return true;
            }
            return false;
        }

        /// <summary>
        /// Ids arrive as a byte, so only entries registered with ids 0 to 255 can match.
        /// </summary>
        private bool CheckIgonreCommandError(byte command_id,int error_code)
        {
            if(ignore_command_error_list_==null){ return false; }
            foreach( var commands in ignore_command_error_list_ )
            {
                if(command_id==commands.Key)
                {
                    var error_codes = commands.Value;
                    if(error_codes==null||error_codes.Count==0)
                    {
                        return true;
                    }
                    int n = error_codes.Count;
                    for(int i=0;i<n;++i)
                    {
                        if(error_code==error_codes[i])
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

    }
}
