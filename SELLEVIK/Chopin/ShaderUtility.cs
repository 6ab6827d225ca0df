/*
 * Decides whether the post-glow effect may run on this device, using three checks in order that
 * stop at the first failure. On Android the OS API level must be at least 17, while other
 * platforms pass this check. The device model must not be listed in the disable table, and
 * PostGlow.IsDeviceSupported must return true.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// グロー処理対応デバイスチェック
    /// </summary>
    public static class ShaderUtility
    {
        private static readonly int kShaderSupportAndroidOSAPILevel = 17;

        /// <summary>
        /// ポストグロー対応機種かどうか
        /// </summary>
        public static bool CheckPostGlowShaderSupportDevice()
        {
            bool check  = false;
            if(Application.platform == RuntimePlatform.Android) {
                check   = ShaderUtility.CheckPostGloShaderSupportAndroidOSAPILevel();
            } else {
                check   = true;
            }
            if(check) {
                check   = ShaderUtility.CheckPostGloShaderSupportDiviceModel(CpChopinGameUtility.GetDeviceModel());
            }
            if(check) {
                check  = PostGlow.IsDeviceSupported();
            }
            return check;
        }

        /// <summary>
        /// 端末モデル名が非対応リストに含まれていないかチェック
        /// </summary>
        /// <param name="model_name">端末モデル名</param>
        /// <returns></returns>
        private static bool CheckPostGloShaderSupportDiviceModel(string model_name)
        {
            // A null or empty model name is treated as unsupported.
            if(string.IsNullOrEmpty(model_name)) { return false; }
            DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData data = DisenablePostGlowDeviceTablePeer.GetDataByModelName(model_name);
            // Only an id of 0 returns true; any other id returns false.
            if(data.DisenablePostGlowDeviceId == 0) { return true; }
            return false;
        }

        private static bool CheckPostGloShaderSupportAndroidOSAPILevel()
        {
            // Reads android.os.Build.VERSION.SDK_INT through the Java class, disposed by the using
            // block. For example, level 16 returns false and level 17 returns true.
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                int api_level = version.GetStatic<int>("SDK_INT");
                if(api_level >= kShaderSupportAndroidOSAPILevel) {
                    return true;
                }
            }
            return false;
        }
    }
}
