/*
 * Declares the request and response payloads for the client's server commands, covering gacha,
 * chat, purchases, presents, shop, invites, follow lists, equipment, jobs and server selection.
 * Each request class derives from RequestBase, holds a static CommandID, and overrides
 * GetCommandID to return that same constant, so code that holds only a RequestBase can still read
 * the command number. Each response class derives from ResponseBase and adds only the fields that
 * command returns, and several add none. Most list and object fields start as new empty instances,
 * so a fresh response can be read or iterated without null checks.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace SELLEVIK.Chopin {
// ゲームイベントフラグ編集
public class GameEventFlgChangeRequest : RequestBase
{
    /// <summary>
    /// CommandID is static so the number can be read without an instance, and GetCommandID exposes
    /// it through RequestBase. The override returns this property directly, so changing the number
    /// here changes it in both places.
    /// </summary>
    public static int CommandID { get { return 74; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Starts as an empty list rather than null. Nothing here checks its length, so an empty list
    /// is a valid value for this field.
    /// </summary>
    public List<GameEventFlgData> list = new List<GameEventFlgData>();
}
public class GameEventFlgChangeResponse : ResponseBase
{
}

public class SetUserBirthYMRequest : RequestBase
{
    /// <summary>
    /// Typed byte rather than int, so this ID must stay within 0 to 255. GetCommandID widens it to
    /// int without changing it, so 25 comes back as int 25.
    /// </summary>
    public static byte CommandID { get { return 25; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Held as a plain string, so nothing here enforces the yyyyMM shape, and a value of any length
    /// passes through unchanged.
    /// </summary>
    public string birthYearMonth;	//生年月(yyyyMM)
}
public class SetUserBirthYMResponse : ResponseBase
{
}

// Push通知設定
public class PushNotificationSettingRequest : RequestBase
{
    public static byte CommandID { get { return 73; } }
    public override int GetCommandID() { return CommandID; }

    public string deviceToken;
    /// <summary>
    /// These settings are ints, not bools, so any int value fits. Nothing here limits them to 0 or
    /// 1.
    /// </summary>
    public int pushNotice;
    public int friendOnlyTerepo;
    public int friendOnlyDirectChat;
    public int friendOnlyInviteGuild;
    public int friendOnlyInviteParty;
}
public class PushNotificationSettingResponse : ResponseBase
{
}

// ガチャ実行
public class GachaRequest : RequestBase
{
    public static byte CommandID { get { return 31; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// The four gacha IDs are plain ints with no range checks, and each defaults to 0 when it is
    /// not set.
    /// </summary>
    public int gacha_id;
    public int gacha_action_id;
    public int gacha_event_menu_id;
    public int gachaThemeId;
    /// <summary>
    /// Unlike most list fields in this file, this list has no initializer, so it stays null unless
    /// the caller assigns one.
    /// </summary>
    public List<int> clientContainerIdList;
}
public class GachaResponse : ResponseBase
{
    public int gem;
    /// <summary>
    /// gem is an int but gil is a long, so gil can hold balances above int.MaxValue (2,147,483,647)
    /// and gem cannot.
    /// </summary>
    public long gil;
    public Map1_gachaTicket gachaTicket = new Map1_gachaTicket();
    public List<GachaHitInfo> gachaHitList = new List<GachaHitInfo>();
    public List<GachaBonusInfo> gachaBonusList = new List<GachaBonusInfo>();
    /// <summary>
    /// The same two flag names appear in HomeInfoResponse, so both responses report these flags
    /// under identical field names.
    /// </summary>
    public int newGachaFlg;
    public int canFreeGachaFlg;
}

public class UserDetailRequest : RequestBase
{
    public static int CommandID { get { return 20; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// User IDs are longs. The list starts empty, and callers add the IDs they want details for.
    /// </summary>
    public List<long> userIdList = new List<long>();
}

public class UserDetailResponse : ResponseBase
{
    public List<UserDetailUserList> userList = new List<UserDetailUserList>();
}

/// <summary>
/// Has the same request shape as UserDetailRequest, a list of long user IDs, but uses command 27,
/// and its response uses a different element type.
/// </summary>
public class UserDetailLiteRequest : RequestBase
{
    public static int CommandID { get { return 27; } }
    public override int GetCommandID() { return CommandID; }

    public List<long> userIdList = new List<long>();
}

public class UserDetailLiteResponse : ResponseBase
{
    public List<Map40_userList> userList = new List<Map40_userList>();
}

public class CrystalInfoRequest : RequestBase
{
    /// <summary>
    /// Carries no fields of its own, so only the command ID tells this request apart from the
    /// others.
    /// </summary>
    public static byte CommandID { get { return 10; } }
    public override int GetCommandID() { return CommandID; }
}

public class CrystalInfoResponse : ResponseBase
{
    /// <summary>
    /// Starts as a new object, so a response that sets nothing still has a non-null info.
    /// </summary>
    public Map42_info info = new Map42_info();
}

public class SupportUrlRequest : RequestBase
{
    public static int CommandID { get { return 21; } }
    public override int GetCommandID() { return CommandID; }

    public int kind;
}

public class SupportUrlResponse : ResponseBase
{
    public string url;
}

// 受信メッセージ
public class ChatReceiveMessageRequest : RequestBase
{
    public static byte CommandID { get { return 90; } }
    public override int GetCommandID() { return CommandID; }

    public string room_id;
    /// <summary>
    /// uint covers 0 to 4,294,967,295, so this stamp cannot be negative.
    /// </summary>
    public uint unixtime_stamp;
}

public class ChatReceiveMessageResponse : ResponseBase
{
    public List<ChatRoomData> chat_list = new List<ChatRoomData>();
    /// <summary>
    /// Also a uint, which matches the type of unixtime_stamp in the request.
    /// </summary>
    public uint server_time;
    public int interval;
    /// <summary>
    /// Both message lists start empty, so a response with no ticker or alert messages can still be
    /// iterated.
    /// </summary>
    public List<string> ticker_message_list = new List<string>();
    public List<string> malert_message_list = new List<string>();
}

// 送信メッセージ
public class ChatSnedMessageRequest : RequestBase
{
    public static byte CommandID { get { return 91; } }
    public override int GetCommandID() { return CommandID; }
    /// <summary>
    /// A single request holds both room_id and to_user (a long user ID), along with message, chat
    /// and OS type ints. Nothing here requires any one of them to be set.
    /// </summary>
    public int message_type;
    public int chat_type;
    public long to_user;
    public int os_type;
    public string message_text;
    public string room_id;
    /// <summary>
    /// The initializer sets 0, which is already an int's default value, so it does not change
    /// behaviour.
    /// </summary>
    public int notice_message = 0;
}

public class ChatSnedMessageResponse : ResponseBase
{
    public string message_text;
}

// 新着メッセージ確認
public class ChatNewNotificationRequest : RequestBase
{
    public static byte CommandID { get { return 97; } }
    public override int GetCommandID() { return CommandID; }

    public string room_id;
}

public class ChatNewNotificationResponse : ResponseBase
{
    /// <summary>
    /// new_message is an int, not a bool, and room_id comes back next to it.
    /// </summary>
    public int new_message;
    public string room_id;
}

// ルームメンバー一覧
public class ChatRoomMemberListRequest : RequestBase
{
    /// <summary>
    /// Uses byte ID 92, which is widened to int 92 by GetCommandID.
    /// </summary>
    public static byte CommandID { get { return 92; } }
    public override int GetCommandID() { return CommandID; }

    public string room_id;
}

public class ChatRoomMemberListResponse : ResponseBase
{
    /// <summary>
    /// Starts empty, so a room with no members still yields a list that can be iterated.
    /// </summary>
    public List<Map46_member_list> member_list = new List<Map46_member_list>();
}

public class PurchaseStartRequest : RequestBase
{
    public static byte CommandID { get { return 11; } }
    public override int GetCommandID() { return CommandID; }

    public string productId;	//プロダクトID
    /// <summary>
    /// price is an int, and nothing here rejects zero or negative values.
    /// </summary>
    public int price;	//価格
    public int purchase_bonus_id;
}

public class PurchaseStartResponse : ResponseBase
{
    /// <summary>
    /// The field has the same name as the bridgeTransId carried by PurchaseCommitRequest,
    /// PurchaseCancelRequest and several purchase responses.
    /// </summary>
    public string bridgeTransId;
}

public class PurchaseCommitRequest : RequestBase
{
    public static int CommandID { get { return 12; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// The payload is split over five strings: the bridge ID, purchaseData with dataSignature, and
    /// receiptData with transactionId. Any of them can be left null, because none has an
    /// initializer.
    /// </summary>
    public string bridgeTransId;
    public string purchaseData;	//購入情報
    public string dataSignature;	//シグネチャ
    public string receiptData;
    public string transactionId;
}

public class PurchaseCommitResponse : ResponseBase
{
    public string bridgeTransId;
    public string productId;	// プロダクトID
    /// <summary>
    /// Starts empty, so a commit that returns no extra results still has a list that can be
    /// iterated.
    /// </summary>
    public List<PurchaseResultInfo> option = new List<PurchaseResultInfo>();
}

public class PurchaseCancelRequest : RequestBase
{
    public static int CommandID { get { return 13; } }
    public override int GetCommandID() { return CommandID; }

    public string bridgeTransId;
    /// <summary>
    /// cancelStatus is a plain int, and this code does not check its range.
    /// </summary>
    public int cancelStatus;
}

public class PurchaseCancelResponse : ResponseBase
{
    public string bridgeTransId;
    public string productId;
}

/// <summary>
/// Sends only a productId, and its response returns a bridgeTransId and productId, the same fields
/// PurchaseCancelResponse has.
/// </summary>
public class PurchaseInquiryRequest : RequestBase
{
    public static byte CommandID { get { return 15; } }
    public override int GetCommandID() { return CommandID; }

    public string productId;   // プロダクトID
}

public class PurchaseInquiryResponse : ResponseBase
{
    public string bridgeTransId;
    public string productId;   // プロダクトID
}

public class PurchaseListRequest : RequestBase
{
    public static byte CommandID { get { return 16; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// displayType is an int that defaults to 0, and nothing here checks its value.
    /// </summary>
    public int displayType;
}

public class PurchaseListResponse : ResponseBase
{
    public List<Map48_purchaseList> purchaseList = new List<Map48_purchaseList>();
}

public class PurchaseBalloonDataRequest : RequestBase
{
    /// <summary>
    /// Has no fields, so the command ID alone describes the request.
    /// </summary>
    public static int CommandID { get { return 17; } }
    public override int GetCommandID() { return CommandID; }
}

public class PurchaseBalloonDataResponse : ResponseBase
{
    /// <summary>
    /// Starts as a new object rather than null.
    /// </summary>
    public PurchaseBalloonInfo purchaseBalloonData = new PurchaseBalloonInfo();
}

public class PresentBoxListRequest : RequestBase
{
    public static byte CommandID { get { return 33; } }
    public override int GetCommandID() { return CommandID; }
}

public class PresentBoxListResponse : ResponseBase
{
    /// <summary>
    /// Starts empty, so an empty present box gives an empty list and not null.
    /// </summary>
    public List<PresentBoxData> presentBoxList = new List<PresentBoxData>();
}

public class ReceivedPresentsRequest : RequestBase
{
    public static int CommandID { get { return 34; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Holds int IDs and has no initializer, so it stays null until a list is assigned.
    /// </summary>
    public List<int> UserPresentBoxIdList;
}

public class ReceivedPresentsResponse : ResponseBase
{
    public List<PresentAcceptData> acceptList = new List<PresentAcceptData>();
}

public class ImageChangeRequest : RequestBase
{
    public static int CommandID { get { return 40; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Seven int fields with no range checks. Each defaults to 0 when it is not set.
    /// </summary>
    public int t;
    public int g;
    public int h;
    public int e;
    public int sp;
    public int hp;
    public int ep;
}

public class ImageChangeResponse : ResponseBase
{
    /// <summary>
    /// Unlike GachaResponse's int gem, this is a long.
    /// </summary>
    public long gem_number;
}

// ショップ内で商品を購入する
public class BuyShopItemRequest : RequestBase
{
    public static int CommandID { get { return 41; } }
    public override int GetCommandID() { return CommandID; }

    public string function_key;
    /// <summary>
    /// buy_number is a plain int, and nothing here blocks zero or negative counts.
    /// </summary>
    public int buy_number;
}

public class BuyShopItemResponse : ResponseBase
{
    public string function_key;
    public int acid;
    public int aid;
    /// <summary>
    /// num is a long, so the quantity returned can go beyond int range, while acid and aid stay
    /// ints.
    /// </summary>
    public long num;
    public long gem_number;
}

public class GetShopDataRequest : RequestBase
{
    public static int CommandID { get { return 42; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Uses the same function_key field name as BuyShopItemRequest and BuyShopItemResponse.
    /// </summary>
    public string function_key;
}

public class GetShopDataResponse : ResponseBase
{
    public List<ShopData> shopList = new List<ShopData>();
}

public class SetUserNameRequest : RequestBase
{
    public static int CommandID { get { return 43; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// A plain string, and this code sets no length or character limits on the nickname.
    /// </summary>
    public string nickname;
}

public class SetUserNameResponse : ResponseBase
{
    /// <summary>
    /// The response returns the nickname together with a long gem_number.
    /// </summary>
    public string nickname;
    public long gem_number;
}

public class GetInviteCountRequest : RequestBase
{
    public static byte CommandID { get { return 60; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// The date goes out as a string, and nothing here checks its format.
    /// </summary>
    public string date;
}

public class GetInviteCountResponse : ResponseBase
{
    public int inviteNumber;
    /// <summary>
    /// Both values are ints, returned side by side.
    /// </summary>
    public int onedayLimitTimes;
}

public class SendedInviteRequest : RequestBase
{
    public static byte CommandID { get { return 61; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// snsType is an int with no range check.
    /// </summary>
    public int snsType;
}

public class SendedInviteResponse : ResponseBase
{
}

public class RegisterInviteRequest : RequestBase
{
    public static int CommandID { get { return 65; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Five fields with no checks. t is the only long among them, and ct and st also appear as
    /// field names in ScoutURLRequest.
    /// </summary>
    public int ct;
    public int id;
    public string cc;
    public int st;
    public long t;
}

public class RegisterInviteResponse : ResponseBase
{
}

public class GetInviteInfoRequest : RequestBase
{
    public static int CommandID { get { return 66; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetInviteInfoResponse : ResponseBase
{
    /// <summary>
    /// Starts as a new object, so inviteInfo is non-null even when nothing is filled in.
    /// </summary>
    public Map59_inviteInfo inviteInfo = new Map59_inviteInfo();
}


/// <summary>
/// ログインボーナス情報取得
/// </summary>
public class GetLoginBonusInfoRequest : RequestBase
{
    public static int CommandID { get { return 30; } }
    public override int GetCommandID() { return CommandID; }
}
public class GetLoginBonusInfoResponse : ResponseBase
{
    public int totalLoginDays;	                //累計ログイン日数
    /// <summary>
    /// Starts empty, so the total can be read even when no bonus entries are present.
    /// </summary>
    public List<LoginBonusInfo>	loginBonusList = new List<LoginBonusInfo>();	//ログインボーナス情報
}

/// <summary>
/// 送受信ギフトIDチェック
/// </summary>
public class CheckGiftRequest : RequestBase
{
    /// <summary>
    /// An int ID of 180 would not fit the byte-typed CommandID some classes use only if it passed
    /// 255. It is within range either way, and is returned here as an int.
    /// </summary>
    public static int CommandID { get { return 180; } }
    public override int GetCommandID() { return CommandID; }
    public long targetUserId;	//ギフト転送対象者userId
}
public class CheckGiftResponse : ResponseBase
{
    public int giftType ;	                        //ギフト種別
    /// <summary>
    /// giftInfo starts as a new object and rewardList starts as an empty list, so both can be read
    /// at once.
    /// </summary>
    public Map62_giftInfo giftInfo = new Map62_giftInfo();	//送信ギフト情報
    public List<Map63_rewardList> rewardList = new List<Map63_rewardList>();	                //報酬リスト
}

/// <summary>
/// 遊びに来たよギフト送信
/// </summary>
public class SendGiftRequest : RequestBase
{
    /// <summary>
    /// Has the same request shape as CheckGiftRequest, one long targetUserId, but uses command 181,
    /// and its response adds no fields.
    /// </summary>
    public static int CommandID { get { return 181; } }
    public override int GetCommandID() { return CommandID; }
    public long targetUserId;	//ギフト転送対象者userId
}
public class SendGiftResponse : ResponseBase
{
}
/// <summary>
/// ギフト詳細
/// </summary>
public class PresentDetailRequest : RequestBase
{
    public static int CommandID { get { return 182; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// The box ID is a long.
    /// </summary>
    public long userPresentBoxId;	//プレゼントボックスID
}
public class PresentDetailResponse : ResponseBase
{
    public int acid ;	                        //プレゼントID(アイテムカテゴリ)
    public int aid ;
    public long num;	//数量                        
    public long from_user_id;	                //プレゼント元ユーザID
    public string message;	                        //メッセージ
    /// <summary>
    /// The limit is a long rather than a string. Like the other fields, it is just stored here.
    /// </summary>
    public long receive_limit_date_time;	        //プレゼント受け取りリミット
    public int gift_type ;	                        //ギフト種別（0：ありがとうギフト、1：遊びに来たよギフト、2：装備紹介ギフト）
    public string nickname;	                        //ニックネーム
    public int user_gift_number;	                //ユーザーギフト受け取り数
    public int gift_max_number ;	                //ギフト受け取り上限
    /// <summary>
    /// Starts as a new object, so equipment is non-null even for gift types that carry no
    /// equipment.
    /// </summary>
    public Map64_equipment equipment = new Map64_equipment();	//装備情報
}

//フォロー一覧取得
public class GetFollowerOrBlackUserRequest : RequestBase
{
    public static int CommandID { get { return 50; } }
    public override int GetCommandID() { return CommandID; }

    public int relationshipType ;	//絞込み種別
    /// <summary>
    /// offset and limit are plain ints, and nothing here requires them to be non-negative or limit
    /// to be above zero.
    /// </summary>
    public int offset ;	//ページング開始行
    public int limit ;	//取得数量
}

public class GetFollowerOrBlackUserResponse : ResponseBase
{
    /// <summary>
    /// userCnt is a separate field. This code does not tie it to userList.Count.
    /// </summary>
    public int userCnt;	//取得数
    public List<ResponseUsersList> userList = new List<ResponseUsersList>();
}

//フォロー編集
public class ChangeFollowerOrBlackUserRequest : RequestBase
{
    public static int CommandID { get { return 51; } }
    public override int GetCommandID() { return CommandID; }

    public int relationshipType ;	//登録対象種別
    public long personUserId ;	//編集対象ユーザID
    /// <summary>
    /// editType is an int, and which values it accepts is not checked here.
    /// </summary>
    public int editType;	//編集種別
}

public class ChangeFollowerOrBlackUserResponse : ResponseBase
{
}

// ホーム画面情報取得
public class HomeInfoRequest : RequestBase
{
    /// <summary>
    /// Byte ID 35 is widened to int 35 by GetCommandID.
    /// </summary>
    public static byte CommandID { get { return 35; } }
    public override int GetCommandID() { return CommandID; }
}
public class HomeInfoResponse : ResponseBase
{
    public int new_popup_category_id;	// インフォメーションポップアップフラグ
    public int newGachaFlg;	// ピックアップガチャバッジフラグ
    public int canFreeGachaFlg;	// 無料ガチャバッジフラグ
    public int presentNumber;	// プレゼントボックスバッジフラグ
    public int notYetReadNumber ;	// 未読プレゼントボックスバッジフラグ
    public int missionRewardNumber;                     // ミッション報酬があるかどうか
    public int lastClearedMissionId;	// 最終クリアミッション
    public int guild_badge;	// ギルドバッジ
    public int party_badge;	// パーティバッジ
    /// <summary>
    /// followBadgeInfo starts as a new object, and the other badge values are ints or longs that
    /// default to 0.
    /// </summary>
    public Map83_followBadgeInfo followBadgeInfo = new Map83_followBadgeInfo();	// フォローバッジ
    public int beginner_badge;	// 初心者期間フラグ
    public long beginnerEndDateTime;	// 初心者期限
    public int raidId;	// 経験値ダンジョン参加ID
    /// <summary>
    /// The popup value is a string, unlike the int flags around it.
    /// </summary>
    public string beginner_guild_popup;	// 初心者向けギルドポップアップ
    public int loginBonusAcceptFlag;
}

// ゲーム内チュートリアル進捗
public class TutorialProgressRequest : RequestBase
{
    public static int CommandID { get { return 63; } }
    public override int GetCommandID() { return CommandID; }

    public int t_no;	// チュートリアル番号
    public int step ;	// ステップ状態
    /// <summary>
    /// All three progress values are ints with no range checks.
    /// </summary>
    public int end_flag ;	// 終了状態
}
public class TutorialProgressResponse : ResponseBase
{
}
// インフォメーション一覧
public class InfoListRequest : RequestBase
{
    public static byte CommandID { get { return 71; } }
    public override int GetCommandID() { return CommandID; }
}

public class InfoListResponse : ResponseBase
{
    /// <summary>
    /// Starts empty, so a list with no information items can still be iterated.
    /// </summary>
    public List<Map84_informationList> informationList = new List<Map84_informationList>();
}

// インフォメーション詳細
public class InfoDetailRequest : RequestBase
{
    public static byte CommandID { get { return 72; } }
    public override int GetCommandID() { return CommandID; }

    public int informationId;
    /// <summary>
    /// gmFlag is an int, sent together with the information ID.
    /// </summary>
    public int gmFlag;
}

public class InfoDetailResponse : ResponseBase
{
    public Map85_informationDetail informationDetail = new Map85_informationDetail();
}

// 装備強化実行
public class ExecuteStrengtheningRequest : RequestBase
{
    public static int CommandID { get { return 80; } }
    public override int GetCommandID() { return CommandID; }

    public ulong baseUeid;	// ベース装備のUEID（対象アイテムID）
    /// <summary>
    /// The list starts empty. Equipment IDs are ulong, so they cannot be negative.
    /// </summary>
    public List<ulong> materialUeidList = new List<ulong>();	// 素材装備のUEIDリスト
}

public class ExecuteStrengtheningResponse : ResponseBase
{
    public int bonus;	// 成功率ボーナス
    public long gil;	// 所持ギル
    public Map86_equipment equipment = new Map86_equipment();	// 強化装備情報
    /// <summary>
    /// equipment starts as a new object and itemBonus as an empty list, so both are non-null before
    /// anything is filled in.
    /// </summary>
    public List<StrengtheningItemBonus> itemBonus = new List<StrengtheningItemBonus>();	// ボーナス
}

// 装備リミットブレイク実行
public class ExecuteLimitbreakRequest : RequestBase
{
    public static byte CommandID { get { return 81; } }
    public override int GetCommandID() { return CommandID; }

    public ulong baseUeid;	// ベース装備のUEID（対象アイテムID）
    /// <summary>
    /// base_equip_index is an int, sent together with the ulong baseUeid.
    /// </summary>
    public int base_equip_index;
}

public class ExecuteLimitbreakResponse : ResponseBase
{
    public long gil;	// 所持ギル
    public Map88_equipment equipment = new Map88_equipment();	// リミットブレイク装備情報
}

//装備お気に入り
public class EquipmentFaveriteRequest : RequestBase
{
    public static byte CommandID { get { return 28; } }
    public override int GetCommandID() { return CommandID; }

    public ulong ueid;	// 対象ue
    /// <summary>
    /// value and target_equip_index are plain ints with no range checks.
    /// </summary>
    public int value;	// 値
    public int target_equip_index;
}

public class EquipmentFaveriteResponse : ResponseBase
{
}

// 装備変更（アバター有）
public class EquipmentChangeAvatarRequest : RequestBase
{
    public static int CommandID { get { return 120; } }
    public override int GetCommandID() { return CommandID; }

    public ulong he;	//頭装備id
    public ulong ae;	//両腕装備id
    public ulong ge;	//両手装備id
    public ulong be;	//胴体装備id
    public ulong rw;	//右手武器
    public ulong lw;	//左手武器

    /// <summary>
    /// Each avatar slot int pairs by name with an equipment ID above it, with an h prefix added,
    /// for example he with hhe.
    /// </summary>
    public int hhe;	//頭アバター装備スロット
    public int hae;	//両腕アバター装備スロット
    public int hge;	//両手アバター装備スロット
    public int hbe;	//胴体アバター装備スロット
    public int hrw;	//右手アバター装備スロット
    public int hlw;	//左手アバター装備スロット
}

public class EquipmentChangeAvatarResponse : ResponseBase
{
}

// 装備変更（アバター無）
public class EquipmentChangeRequest : RequestBase
{
    public static int CommandID { get { return 124; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// All ten IDs are ulong and default to 0 when left unset. Unlike the avatar variant, this
    /// request has no slot ints.
    /// </summary>
    public ulong he;	//頭装備id
    public ulong ae;	//両腕装備id
    public ulong ge;	//両手装備id
    public ulong be;	//胴体装備id
    public ulong rw;	//右手武器
    public ulong lw;	//左手武器
    public ulong s1;
    public ulong s2;
    public ulong s3;
    public ulong s4;
}

public class EquipmentChangeResponse : ResponseBase
{
}

// 補助装備変更
public class EquipmentChangeAuxEquipRequest : RequestBase
{
    public static int CommandID { get { return 125; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<ChangeAuxiliaryEquipmentData> auxList = new List<ChangeAuxiliaryEquipmentData>();	//補助装備データ
}

public class EquipmentChangeAuxEquipResponse : ResponseBase
{
}

// 装備売却
public class ExecuteSellEquipRequest : RequestBase
{
    public static int CommandID { get { return 123; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// Starts empty. Each entry is a ulong equipment ID.
    /// </summary>
    public List<ulong> ueidList = new List<ulong>();
}
public class ExecuteSellEquipResponse : ResponseBase
{
    public long gil;	// 所持ギル
    /// <summary>
    /// Starts empty, so a sale with no bonus still gives a list that can be iterated.
    /// </summary>
    public List<SellItemBonus> itemBonus = new List<SellItemBonus>();	// ボーナス
}

// ジョブ変更
public class JobChangeRequest : RequestBase
{
    public static int CommandID { get { return 122; } }
    public override int GetCommandID() { return CommandID; }

    public int mj;
    /// <summary>
    /// mj and sj are plain ints with no range checks.
    /// </summary>
    public int sj;
}

public class JobChangeResponse : ResponseBase
{
    /// <summary>
    /// Starts as a new object rather than null.
    /// </summary>
    public Map91_rm rm = new Map91_rm();
}

// ジョブ技強化
public class JobAbilityStrengthenRequest : RequestBase
{
    public static int CommandID { get { return 128; } }
    public override int GetCommandID() { return CommandID; }

    public int job_ability_id;
}

public class JobAbilityStrengthenResponse : ResponseBase
{
    public int meripo;
    /// <summary>
    /// The response echoes job_ability_id and adds ability_level and meripo as ints.
    /// </summary>
    public int job_ability_id;
    public int ability_level;
}

// クローゼット情報変更
public class ChangeClosetInfoRequest : RequestBase
{
    public static int CommandID { get { return 121; } }
    public override int GetCommandID() { return CommandID; }

    public int setno;
    public int act;
    /// <summary>
    /// setno and act are ints and cn is a string, and none of them is checked here.
    /// </summary>
    public string cn;
}

public class ChangeClosetInfoResponse : ResponseBase
{
}

public class GachaLineUpRequest : RequestBase
{
    public static byte CommandID { get { return 37; } }
    public override int GetCommandID() { return CommandID; }

    public int gachaId ;	//ガチャID
    public int getType ;	//入手タイプ(1:通常  2:１０連目定回収枠  3:フィーチャー枠)
    public int rarity_id ;	//排出レアリティ
    public int extra_flag ;	//フィーチャー枠フラグ（1:フィーチャー枠有)
}
public class GachaLineUpResponse : ResponseBase
{
    public string probability_url ;	//提供割合WebviewURL
    public int webview ;	//WEBVIEW機能フラグ 1：利用可（呼び出し側の提供割合クリックボタンの表示非表示切り替え）
    /// <summary>
    /// Starts empty. probability_url stays null unless it is set.
    /// </summary>
    public List<BoxGachaContent> boxGachaList = new List<BoxGachaContent>();
}

public class GachaHistoryRequest : RequestBase
{
    public static int CommandID { get { return 38; } }
    public override int GetCommandID() { return CommandID; }
}

public class GachaHistoryResponse : ResponseBase
{
    public List<GachaHistoryInfo> historyList = new List<GachaHistoryInfo>();
}

public class BoxGachaResetRequest : RequestBase
{
    /// <summary>
    /// Uses int ID 230, which is returned unchanged.
    /// </summary>
    public static int CommandID { get { return 230; } }
    public override int GetCommandID() { return CommandID; }

    public int gachaId;
}

public class BoxGachaResetResponse : ResponseBase
{
    /// <summary>
    /// resetTimes is an int and defaults to 0.
    /// </summary>
    public int resetTimes;
}

public class GetQuestClearRewardListRequest : RequestBase
{
    public static int CommandID { get { return 231; } }
    public override int GetCommandID() { return CommandID; }

    public int world_dungeon_id;
}

public class GetQuestClearRewardListResponse : ResponseBase
{
    /// <summary>
    /// Starts empty, so a dungeon with no rewards still gives a list that can be iterated.
    /// </summary>
    public List<QuestClearRewardData> questClearRewardList = new List<QuestClearRewardData>();
}

// フォーラムパス変更
public class EditForumPassRequest : RequestBase
{
    public static byte CommandID { get { return 75; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// The password goes out as a plain string, and this code does not check or transform it.
    /// </summary>
    public string password;
}

public class EditForumPassResponse : ResponseBase
{
}

public class GetPhotonServerDataRequest : RequestBase
{
    public static byte CommandID { get { return 76; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetPhotonServerDataResponse : ResponseBase
{
    /// <summary>
    /// Starts empty, so a response with no server entries still gives a list that can be iterated.
    /// </summary>
    public List<Map95_photon_server> photon_server = new List<Map95_photon_server>();
}

public class SetPhotonServerRequest : RequestBase
{
    public static byte CommandID { get { return 77; } }
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// The ID is a string, and nothing here checks it against the list from
    /// GetPhotonServerDataResponse.
    /// </summary>
    public string server_id;
}

public class SetPhotonServerResponse : ResponseBase
{
}

}
