/*
 * Message classes for the follow-limit, recovery medicine, ability composition, quest invite,
 * nether beast and Photon room key commands. Each request derives from RequestBase, exposes a
 * fixed byte CommandID and returns it from GetCommandID. Each response derives from ResponseBase
 * and declares only the fields it returns. Requests and responses are paired by name only; nothing
 * here links them. List fields start as empty lists, and several responses declare no fields of
 * their own.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 追従上限拡張リクエスト
	/// </summary>
	public class ExtendFollowLimitRequest : RequestBase
	{
		public int extend_number;

		/// <summary>
		/// The ID is static so it can be read without an instance. GetCommandID returns the same
		/// byte widened to int, so both must change together.
		/// </summary>
		public static byte CommandID { get { return 44; } }
		public override int GetCommandID() { return ExtendFollowLimitRequest.CommandID; }
	}

	/// <summary>
	/// 追従上限拡張レスポンス
	/// </summary>
	public class ExtendFollowLimitResponse : ResponseBase
	{
	}

	/// <summary>
	/// 回復薬購入リクエスト
	/// </summary>
	public class BuyRecoveryMedicineRequest : RequestBase
	{
		public string function_key;

		public static byte CommandID { get { return 45; } }
		public override int GetCommandID() { return BuyRecoveryMedicineRequest.CommandID; }
	}

	/// <summary>
	/// 回復薬購入レスポンス
	/// </summary>
	public class BuyRecoveryMedicineResponse : ResponseBase
	{
		public int recovery_medicine_id;
		public string name;
		public int number;
		public int price;
	}

	/// <summary>
	/// 回復薬一覧取得リクエスト
	/// </summary>
	public class GetRecoveryMedicineListRequest : RequestBase
	{
		/// <summary>
		/// This request declares no fields of its own, so only its command ID tells it apart.
		/// </summary>
		public static byte CommandID { get { return 46; } }
		public override int GetCommandID() { return GetRecoveryMedicineListRequest.CommandID; }
	}

	/// <summary>
	/// 回復薬一覧取得レスポンス
	/// </summary>
	public class GetRecoveryMedicineListResponse : ResponseBase
	{
		public List<RecoveryMedicineInfo> recoveryMedicineList = new List<RecoveryMedicineInfo>();
	}
	
	/// <summary>
	/// パワーアップ装備に対する特性付与リクエスト
	/// </summary>
	public class AbilityCompositionRequest : RequestBase
	{
		public int base_equip_index;
		public int material_index;

		/// <summary>
		/// IDs in this file are not consecutive: 44 to 46, then 89, 137, 152, 240, 242 and 243.
		/// CommandID is a byte, so any value must stay within 0 to 255.
		/// </summary>
		public static byte CommandID { get { return 89; } }
		public override int GetCommandID() { return AbilityCompositionRequest.CommandID; }
	}

	/// <summary>
	/// パワーアップ装備に対する特性付与レスポンス
	/// </summary>
	public class AbilityCompositionResponse : ResponseBase
	{
	}

	/// <summary>
	/// 友達の招待リストを取得するリクエスト
	/// </summary>
	public class GetQuestInviteListRequest : RequestBase
	{
		public static byte CommandID { get { return 137; } }
		public override int GetCommandID() { return GetQuestInviteListRequest.CommandID; }
	}

	/// <summary>
	/// 友達の招待リストを取得するレスポンス
	/// </summary>
	public class GetQuestInviteListResponse : ResponseBase
	{
		public List<ResponseUsersList> userList = new List<ResponseUsersList>();
	}

	/// <summary>
	/// ネザービースト用バナーの取得リクエスト
	/// </summary>
	public class GetNbBannerDataRequest : RequestBase
	{
		public int world_area_id;

		public static byte CommandID { get { return 152; } }
		public override int GetCommandID() { return GetNbBannerDataRequest.CommandID; }
	}

	/// <summary>
	/// ネザービースト用バナーの取得レスポンス
	/// </summary>
	public class GetNbBannerDataResponse : ResponseBase
	{
		public List<NbBannerData> bannerList = new List<NbBannerData>();
	}

	/// <summary>
	/// ネザービーストユーザー情報取得リクエスト
	/// </summary>
	public class GetNetherBeastUserInfoRequest : RequestBase
	{
		public static byte CommandID { get { return 240; } }
		public override int GetCommandID() { return GetNetherBeastUserInfoRequest.CommandID; }
	}

	/// <summary>
	/// ネザービーストユーザー情報取得レスポンス
	/// </summary>
	public class GetNetherBeastUserInfoResponse : ResponseBase
	{
		/// <summary>
		/// userStaminaList has the element type that CpStaminaContainer.ImportData takes, so it can
		/// be passed to that method directly.
		/// </summary>
		public List<UserStaminaInfo> userStaminaList = new List<UserStaminaInfo>();
		public List<UserRecoveryMedicineInfo> userRecoveryMedicineList = new List<UserRecoveryMedicineInfo>();
	}

	/// <summary>
	/// photon部屋キー取得リクエスト
	/// </summary>
	public class GetPhotonRoomKeyRequest : RequestBase
	{
		/// <summary>
		/// The same four fields, with the same names and types, appear in
		/// GetByPhotonRoomKeyResponse. GetByPhotonRoomKeyRequest sends a keyCode, which is the
		/// field name this command's response returns.
		/// </summary>
		public string server;
		public string lobby;
		public string room;
		public int did;

		public static byte CommandID { get { return 242; } }
		public override int GetCommandID() { return GetPhotonRoomKeyRequest.CommandID; }
	}

	/// <summary>
	/// photon部屋キー取得レスポンス
	/// </summary>
	public class GetPhotonRoomKeyResponse : ResponseBase
	{
		public string keyCode;
	}

	/// <summary>
	/// photonキーからの部屋情報取得リクエスト
	/// </summary>
	public class GetByPhotonRoomKeyRequest : RequestBase
	{
		public string keyCode;

		public static byte CommandID { get { return 243; } }
		public override int GetCommandID() { return GetByPhotonRoomKeyRequest.CommandID; }
	}

	/// <summary>
	/// photonキーからの部屋情報取得レスポンス
	/// </summary>
	public class GetByPhotonRoomKeyResponse : ResponseBase
	{
		/// <summary>
		/// These match GetPhotonRoomKeyRequest field for field, so a reader can rebuild that
		/// request from this response.
		/// </summary>
		public string server;
		public string lobby;
		public string room;
		public int did;
	}
}
