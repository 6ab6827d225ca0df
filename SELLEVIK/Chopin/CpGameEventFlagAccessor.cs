/*
 * Resolves a search key to an event flag id through the event flag master table, then reads or
 * writes that flag on the shared GameEventFlag object. Every public method goes through
 * TryGetEventFlagId. A key whose id is not above zero is logged as a warning, and GameEventFlag is
 * never touched for it. GameEventFlag must be assigned before a known key is read or set.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// イベントフラグの取得設定するクラスへアクセスするのを簡略化を提供します.
    /// </summary>
    public static class CpGameEventFlagAccessor
    {
        /// <summary>イベントフラグの参照.</summary>
        public static CpGameEventFlag GameEventFlag { get; set; }

        /// <summary>
        /// イベントフラグマスターで、指定したキーが存在するかチェック.
        /// </summary>
        /// <param name="seaech_key"></param>
        /// <returns></returns>
        public static bool ContainsSearchKey(string seaech_key)
        {
            int event_flag_id = 0;
            // The id is discarded. Only whether the lookup found an id above zero matters, and a
            // missing key still logs the warning.
            return TryGetEventFlagId(seaech_key, out event_flag_id);
        }

        /// <summary>
        /// EventFlagTableから指定した検索キーのイベントフラグIDを取得
        /// </summary>
        /// <param name="seaech_key"></param>
        /// <param name="event_flag_id"></param>
        /// <returns></returns>
        public static bool TryGetEventFlagId(string seaech_key, out int event_flag_id)
        {
            event_flag_id = EventFlagTablePeer.GetBySearchKey(seaech_key).EventFlagId;
            // An id of zero or below is treated as "key not in the master data".
            var ret_val = event_flag_id > 0;
            if (!ret_val)
            {
                Debug.LogWarningFormat("EventFlagマスターデータに存在しない検索キーです. seaech_key : {0}", seaech_key);
            }
            return ret_val;
        }

        /// <summary>
        /// 指定したキーのイベントフラグを取得.
        /// </summary>
        /// <param name="seaech_key">イベントフラグマスターで指定した検索キー.</param>
        /// <returns>イベントフラグ.</returns>
        public static bool GetFlag(string seaech_key)
        {
            int event_flag_id = 0;
            // GetFlag returns false both for an unknown key and for a flag that is off. Use
            // TryGetFlag when the two must be told apart.
            if (!TryGetEventFlagId(seaech_key, out event_flag_id))
            {
                return false;
            }
            return GameEventFlag.GetFlag(event_flag_id);
        }

        /// <summary>
        /// 指定したキーのイベントフラグを取得.
        /// </summary>
        /// <param name="seaech_key">イベントフラグマスターで指定した検索キー.</param>
        /// <returns>イベントフラグ.</returns>
        public static bool TryGetFlag(string seaech_key, out bool event_flag)
        {
            // event_flag is false whenever the method returns false, so callers always get a
            // defined value.
            event_flag = false;
            int event_flag_id = 0;
            if (TryGetEventFlagId(seaech_key, out event_flag_id))
            {
                event_flag = GameEventFlag.GetFlag(event_flag_id);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定したキーへ、指定した値をセット.(ゲーム中のイベント用ローカルデータのみ更新)
        /// </summary>
        /// <param name="seaech_key">イベントフラグマスターで指定した検索キー.</param>
        /// <param name="state">設定した値のbool型フラグ.</param>
        public static void SetFlag(string seaech_key, bool state)
        {
            int event_flag_id = 0;
            // An unknown key is ignored after the warning, so no flag is written.
            if (!TryGetEventFlagId(seaech_key, out event_flag_id))
            {
                return;
            }
            GameEventFlag.SetFlag(event_flag_id, state);
        }
    }
}
