/*
 * Picks specified-commercial records from the master data that suit the current device.
 * GetPlatForm maps Unity's runtime platform to EnumDefine.PLAT_FORM, and both lookups keep only
 * rows with DeleteFlg 0 whose DeviceType is 0 or equals that platform's integer value.
 */
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary> 特商法情報 </summary>
    public class SpecifiedCommercialTablePeer
    {
        /// <summary>
        /// プラットホーム情報を返す
        /// </summary>
        /// <returns>プラットホーム情報</returns>
        public static EnumDefine.PLAT_FORM GetPlatForm()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return EnumDefine.PLAT_FORM.IOS;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                return EnumDefine.PLAT_FORM.ANDROID;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Editors on macOS or Windows report EDITOR; any other platform falls through to
                // OTHER.
                return EnumDefine.PLAT_FORM.EDITOR;
            }
            else {
                return EnumDefine.PLAT_FORM.OTHER;
            }
        }
        /// <summary>
        /// マスターテーブルのリソース取得
        /// </summary>
        public static SpecifiedCommercialTable GetTable()
        {
            return MasterDataPeer.GetMasterData().SpecifiedCommercialTable;
        }

        /// <summary>
        /// 特商法ID情報の取得
        /// </summary>
        /// <param name="id">特商法ID</param>
        public static SpecifiedCommercialTable.SpecifiedCommercialData GetByPk(int id)
        {
            // テーブルのプラットホーム情報と同じか  /  削除フラグが０以外は表示しない
            var ret = GetTable().GetAllData.Where(n => n.SpecifiedCommercialId == id 
            && n.DeleteFlg == 0 && (n.DeviceType == 0 || n.DeviceType == (int)GetPlatForm())).First();
            // First throws InvalidOperationException when no row passes the filter, so an id that
            // is missing, deleted or limited to another device raises an error rather than
            // returning null.
            return ret;
        }

        /// <summary>
        /// プラットホーム情報に紐づく、特商法情報を返す
        /// </summary>
        public static SpecifiedCommercialTable.SpecifiedCommercialData GetByDevice()
        {
            // テーブルのプラットホーム情報と同じか  /  削除フラグが０以外は表示しない
            var ret = GetTable().GetAllData.Where(n =>
            n.DeleteFlg == 0 && (n.DeviceType == 0 || n.DeviceType == (int)GetPlatForm())).First();
            // Returns the first matching row in table order, so a row with DeviceType 0 placed
            // earlier is chosen over a platform-specific one.
            return ret;
        }
    }
}
