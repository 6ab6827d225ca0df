using System.Linq;
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CreditTablePeer
    {
        /// <summary>
        /// iPhone and Android players map to their own values, the Windows and macOS editors both
        /// map to EDITOR, and anything else maps to OTHER.
        /// </summary>
        public static EnumDefine.PLAT_FORM GetPlatForm()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return EnumDefine.PLAT_FORM.IOS;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                return EnumDefine.PLAT_FORM.ANDROID;
            }
            if(Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.OSXEditor)
            {
                return EnumDefine.PLAT_FORM.EDITOR;
            }

            return EnumDefine.PLAT_FORM.OTHER;
        }

        /// <summary>
        /// Get
        /// </summary>
        public static CreditTable GetTable()
        {
            return MasterDataPeer.GetMasterData().CreditTable;
        }

        /// <summary>
        /// クレジット情報
        /// ＩＤで取得
        /// </summary>
        /// <param name="id">CreditId</param>
        public static  CreditTable.CreditData GetByPk(int id)
        {
            // The id match is combined with the deletion and device checks. First throws
            // InvalidOperationException if nothing survives, so an id that exists only for another
            // platform also throws.
            var data = GetTable().GetAllData.Where(n => n.CreditId == id && n.DeleteFlg == 0 && (n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm()));
            return data.First();
        }

        /// <summary>
        /// クレジット情報
        /// </summary>
        public static CreditTable.CreditData GetByDevice()
        {
            // Returns whichever passing row comes first in the table's own order.
            var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && (n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm()));
            return data.First();
        }

        public static string GetBodyByDevite()
        {
            // Orders by CreditId before joining, and each CreditDetail is followed by a newline.
            // For example, ids 2 and 1 with details B and A give A then B. An empty match leaves
            // the string empty.
            var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && (n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm())).OrderBy(n => n.CreditId);
            string body = string.Empty;
            foreach(var value in data)
            {
                body += value.CreditDetail + "\n";
            }

            return body;
        }
    }
}
