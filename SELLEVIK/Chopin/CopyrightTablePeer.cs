using System.Linq;
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CopyrightTablePeer
    {
        /// <summary>
        /// Maps Application.platform to the platform enum. iPhone and Android players map directly,
        /// both desktop editors map to EDITOR, and every other runtime falls to OTHER.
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
        public static CopyrightTable GetTable()
        {
            return MasterDataPeer.GetMasterData().CopyrightTable;
        }

        /// <summary>
        /// コピーライト情報
        /// ＩＤで取得
        /// </summary>
        /// <param name="id">CopyrightId</param>
        public static  CopyrightTable.CopyrightData GetByPk(int id)
        {
            // A row must match the id, not be deleted, and target either all devices or this
            // platform. First throws InvalidOperationException when no row passes the filter.
            var data = GetTable().GetAllData.Where(n => n.CopyrightId == id && n.DeleteFlg == 0 && (n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm()));
            return data.First();
        }

        /// <summary>
        /// コピーライト情報
        /// </summary>
        public static CopyrightTable.CopyrightData GetByDevice()
        {
            var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && (n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm()));
            // Takes the first passing row in table order, so which row comes back depends on how
            // the table is ordered.
            return data.First();
        }

        public static string GetBodyByDevite()
        {
            var data = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && (n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm())).OrderBy(n => n.CopyrightId);
            string body = string.Empty;
            foreach(var value in data)
            {
                body += value.CopyrightDetail + "\n";
            }

            return body;
        }
    }
}
