/*
 * Static facade that passes debug-log switching and account queries straight to
 * NpAccountManagerAndroid, with no state or logic of its own.
 */
using UnityEngine;

namespace Valvador.Account
{
    public class NpAccountManager
    {
		public static void EnableDebugLog(bool isDebug)
        {
            NpAccountManagerAndroid.EnableDebugLog(isDebug);
        }

		public static bool isSetAccount()
		{
            return NpAccountManagerAndroid.isSetAccount ();
		}
		
        /// <summary>
        /// Does not call isSetAccount first, so callers get whatever the Android class returns when
        /// no account is set.
        /// </summary>
        public static string GetAccount()
		{
            return NpAccountManagerAndroid.GetAccount ();
		}
    }
}
