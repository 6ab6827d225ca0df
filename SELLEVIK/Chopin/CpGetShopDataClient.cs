/*
 * Requests shop data for one function key, which is sent unchanged as function_key, and forwards
 * the response to an optional callback.
 */
namespace SELLEVIK.Chopin
{
	public class CpGetShopDataClient
	{
		/// <summary>
		/// Function keys a caller can pass to DoRequest; the string is sent as-is, with no checking
		/// on this side.
		/// </summary>
		public static readonly string kFunctionKeyExtendEquipmentBox = "EXTEND_EQUIPMENT_BOX";
        public static readonly string kFunctionKeyEditAvatar = "EDIT_AVATAR";
        public static readonly string kFunctionKeyEditUserName = "EDIT_USER_NAME";
        public static readonly string kFunctionKeyExtendFollow = "EXTEND_FOLLOW_LIST";
        public static readonly string kFunctionKeyExtendFollow5 = "EXTEND_FOLLOW_LIST_5";
        public static readonly string kFunctionKeyExtendFollow25 = "EXTEND_FOLLOW_LIST_25";
        public static readonly string kFunctionKeyRecoveryMedicine = "BUY_RECOVERY_MEDICINE";

        public enum RESULT_TYPE
        {
            SUCCESS = 0,
        }

        public CpGetShopDataClient()
		{
		}

		/// <summary>ショップ情報取得 </summary>
		public void DoRequest (string function_key, System.Action < GetShopDataResponse > callback) {
			// The response only reaches this callback after GenericClient has found no error code
			// and verified the response hash.
			GenericClient<GetShopDataRequest, GetShopDataResponse>.DoRequest (( GetShopDataRequest request ) => {
				//リクエストのapiにパラメータセットする。
                request.function_key = function_key;
			},( GetShopDataResponse response ) => {
				//サーバーから呼ばれた場合の処理
				if (callback != null) {
					callback(response);
				}
				}
            ,true);
		}

		public void DoRequest (System.Action < GetShopDataResponse > callback) {
			// The parameterless overload sends string.Empty as the key, not null.
			DoRequest (string.Empty, callback);
		}
	}
}
