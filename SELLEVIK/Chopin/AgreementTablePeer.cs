/*
 * Selects agreement rows for the running device. A row applies when its DeleteFlg is 0 and its
 * DeviceType equals either the common value or the value of GetPlatForm, which maps the Unity
 * runtime platform to iOS, Android, editor or other. GetByPk and GetByDevice return the first
 * applicable row, with or without an id filter. GetBodyByDevite joins the AgreementDetail text of
 * all applicable rows.
 */
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class AgreementTablePeer
	{
		//プラットホーム
		public static EnumDefine.PLAT_FORM GetPlatForm()
		{
			// The macOS and Windows editors both map to EDITOR. Any other runtime, such as a
			// desktop player, maps to OTHER.
			if (Application.platform == RuntimePlatform.IPhonePlayer) { return EnumDefine.PLAT_FORM.IOS; }
			else if (Application.platform == RuntimePlatform.Android) { return EnumDefine.PLAT_FORM.ANDROID; }
			else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) { return EnumDefine.PLAT_FORM.EDITOR; }
			else { return EnumDefine.PLAT_FORM.OTHER; }
		}
		/// <summary>
		/// （参照系）AgreementTableの全データ取得
		/// </summary>
		public static AgreementTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AgreementTable;
		}

		/// <summary>
		/// （参照系）AgreementTableの指定レコード取得
		/// </summary>
		public static AgreementTable.AgreementData GetByPk(int id)
		{
			// DeviceType is compared as an int against both CpOSType.Common and the PLAT_FORM
			// value, so platform-specific rows match only where the two enums' numbers agree.
			var result = GetTable().GetAllData.Where(n => n.AgreementId == id &&
                                                          n.DeleteFlg == 0 &&
                                                          (n.DeviceType == (int)CpOSType.Common ||
                                                           n.DeviceType == (int)AgreementTablePeer.GetPlatForm()));
			// First throws InvalidOperationException when no row passes the filter, instead of
			// returning null or an empty row.
			return result.First();
		}

        public static AgreementTable.AgreementData GetByDevice()
        {
            var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 &&
                                                          (n.DeviceType == (int)CpOSType.Common ||
                                                           n.DeviceType == (int)AgreementTablePeer.GetPlatForm()));
            // Takes the first applicable row in table order, with no sort by AgreementId.
            return result.First();
        }

        public static string GetBodyByDevite()
        {
            var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 &&
                                                          (n.DeviceType == (int)CpOSType.Common ||
                                                           n.DeviceType == (int)AgreementTablePeer.GetPlatForm())).OrderBy(p => p.AgreementId);
            string result_str = string.Empty;
            foreach (AgreementTable.AgreementData data in result)
            {
                result_str += data.AgreementDetail + "\n";
            }
            return result_str;
        }

        public enum AGREEMENT_TYPE
        {
            BEGIN = 1,
        }
    }
}
