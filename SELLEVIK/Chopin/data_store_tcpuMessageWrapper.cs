
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class PostSaveDataTCPRequest
	{
		public static byte CommandID {
			get { return 23; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	/// <summary>
	/// Not initialised, so it stays null until the caller assigns the bytes to post.
	/// </summary>
	public byte[] data;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class PostSaveDataTCPResponse
	{
	public int result;
	public string detail;

	}

	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetSaveDataTCPRequest
	{
		/// <summary>
		/// Read counterpart of PostSaveDataTCPRequest (ID 23); it sends only commandkey.
		/// </summary>
		public static byte CommandID {
			get { return 22; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetSaveDataTCPResponse
	{
	/// <summary>
	/// Each save section below is its own string field, kept separate from the others rather than
	/// packed into one blob.
	/// </summary>
	public int result;
	public string detail;
	/// <summary>
	/// ユーザー情報
	/// </summary>
	public string UserInfo;
	/// <summary>
	/// キャラクター情報
	/// </summary>
	public string CharacterInfo;
	/// <summary>
	/// キャラクター装備情報
	/// </summary>
	public string CharacterEquipment;
	/// <summary>
	/// 装備frangment
	/// </summary>
	public string CharacterAuxiliaryEquipment;
	/// <summary>
	/// アバター装備
	/// </summary>
	public string CharacterAvatarEquipment;
	/// <summary>
	/// 所持装備リスト
	/// </summary>
	public string EquipmentContainer;
	/// <summary>
	/// ジョブ情報
	/// </summary>
	public string CharacterJobInfo;
	/// <summary>
	/// ユーザー所持ジョブリスト
	/// </summary>
	public string CharacterJobContainer;
	/// <summary>
	/// ユーザー所持クローゼットリスト
	/// </summary>
	public string ClosetContainer;
	/// <summary>
	/// プログレスリスト情報
	/// </summary>
	public string QuestProgress;
	/// <summary>
	/// アイテムコンテナ
	/// </summary>
	public string ItemContainer;
	/// <summary>
	/// アイテム発見フラグ
	/// </summary>
	public string FindItemFlag;
	/// <summary>
	/// ゲームフラグ
	/// </summary>
	public string GameEventFlag;
	/// <summary>
	/// The only numeric field in this response; every save section above is a string.
	/// </summary>
	public int point;

	}

}
