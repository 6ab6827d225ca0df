/*
 * Keeps the outcome of a save-sync post as a three-state flag polled through IsWaiting and
 * IsSuccess. The PostSaveSync success and failure callbacks set SUCCESS or FAILED, while the
 * GetSaveSync callbacks leave the state as it is.
 */
using System;

using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaSaveRequest : MonoBehaviour
    {
        private enum SaveState
        {
            WAITING,
            SUCCESS,
            FAILED,
        }

        /// <summary>
        /// No method sets the state back to WAITING, so a result stays for the life of the
        /// component.
        /// </summary>
        private SaveState       state_ = SaveState.WAITING;

        public void Start()
        {
        }

        public void SaveStart()
        {
        }

        public void OnSuccessed_PostSaveSync( CpSaveSyncFsm.RequestType type, System.Object user_data )
        {
            state_ = SaveState.SUCCESS;
        }

        public void OnFailed_PostSaveSync( CpSaveSyncFsm.RequestType type, System.Object user_data )
        {
            state_ = SaveState.FAILED;
        }

        public void OnSuccessed_GetSaveSync( CpSaveSyncFsm.RequestType type, System.Object user_data )
        {
        }

        public void OnFailed_GetSaveSync( CpSaveSyncFsm.RequestType type, System.Object user_data )
        {
        }

        public bool IsWaiting()
        {
            return ( SaveState.WAITING == state_ );
        }

        public bool IsSuccess()
        {
            return ( state_ == SaveState.SUCCESS );
        }
    }
}
