/*
 * Declares more request and response payloads, covering server time, scout URL and scouted users,
 * equipment detail, recommended and joined user lists, two-part save data, the login bonus popup,
 * forum credentials and quest info. Requests follow the same pattern throughout, with a static
 * CommandID that GetCommandID returns, and byte IDs widened to int. Responses extend ResponseBase
 * with plain public fields, and lists and nested objects start as new empty instances.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace SELLEVIK.Chopin {
/// <summary>
/// Adds no fields, so it carries only what ResponseBase defines.
/// </summary>
public class InitializeGameDataResponse : ResponseBase
{
}

/// <summary>
/// サーバ時刻取得
/// </summary>
public class GetServerTimeRequest : RequestBase
{
    /// <summary>
    /// Byte ID 5 is widened to int 5 by GetCommandID.
    /// </summary>
    public static byte CommandID { get { return 5; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetServerTimeResponse : ResponseBase
{
    /// <summary>
    /// A uint, so the time cannot be negative and can go up to 4,294,967,295.
    /// </summary>
    public uint serverTime;    // サーバ時刻
}

/// <summary>
/// ギフトスカウト用URL取得
/// </summary>
public class ScoutURLRequest : RequestBase
{
    /// <summary>
    /// コマンドID
    /// </summary>
    public static int CommandID { get { return 61; } }
    /// <summary>
    /// Returns int 61 unchanged. The ct and st fields below have the same names as fields in
    /// RegisterInviteRequest.
    /// </summary>
    public override int GetCommandID() { return CommandID; }

    /// <summary>
    /// 解析用データ01
    /// </summary>
    public int ct;
    /// <summary>
    /// 解析用データ04
    /// </summary>
    public int st;
}

public class ScoutURLResponse : ResponseBase
{
    public string url;    // URL
}

/// <summary>
///スカウト一覧取得画面
/// </summary>
public class GetScoutedUsersRequest : RequestBase
{
    /// <summary>
    /// コマンドID
    /// </summary>
    public static int CommandID { get { return 60; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetScoutedUsersResponse : ResponseBase
{
    /// <summary>
    /// Each count pairs with a maximum below it, for example user_normal_gift_count with
    /// normal_gift_max_number. Nothing here enforces that a count stays at or below its maximum.
    /// </summary>
    public int user_normal_gift_count;            //ありがとうギフト受取数
    public int user_scout_gift_count;             //装備紹介ギフト受取数
    public int normal_gift_max_number;            //ありがとうギフトの最大受取数
    public int scout_gift_max_number;             //装備紹介ギフトの最大受取数
    public int follow_number;                     //フォロワー数
    public int follow_max;                        //フォロー上限数
    public List<ResponseUsersList> userList = new List<ResponseUsersList>();            //ユーザ情報
}
/// <summary>
/// 装備詳細
/// 参照：66_統共_装備詳細情報取得API
/// </summary>
public class EquipmentDetailRequest : RequestBase
{
    // コマンドID
    public static int    CommandID {  get { return 24;  }  }
    /// <summary>
    /// Returns int 24. The userId is a long and ueid is a ulong, matching the ID types used
    /// elsewhere.
    /// </summary>
    public override int GetCommandID() { return  CommandID; }

    public long userId;	// ユーザID（入力値）
    public ulong ueid;	// УＥＩＤ（入力値）
}
public class EquipmentDetailResponse : ResponseBase
{
    /// <summary>
    /// Starts as a new object, so the detail is non-null before anything is filled in.
    /// </summary>
    public Map77_equipmentStatusInfo equipmentStatusInfo = new Map77_equipmentStatusInfo();	//装備詳細情報
}

//お気に入り一覧取得
public class ReccomendedUserListRequest : RequestBase
{
    public static int CommandID { get { return 52; } }
    public override int GetCommandID() { return CommandID; }
}

public class ReccomendedUserListResponse : ResponseBase
{
    /// <summary>
    /// Uses the same ResponseUsersList element type as GetFollowerOrBlackUserResponse and
    /// GetScoutedUsersResponse, and starts empty.
    /// </summary>
    public List<ResponseUsersList> userList = new List<ResponseUsersList>();
}

//参戦プレイヤー一覧取得
public class JoinedUserListRequest : RequestBase
{
    public static int CommandID { get { return 53; } }
    public override int GetCommandID() { return CommandID; }
}

public class JoinedUserListResponse : ResponseBase
{
    public List<ResponseUsersList> userList = new List<ResponseUsersList>();
}

//セーブ情報取得
public class GetSaveDataRequest : RequestBase
{
    public static int CommandID { get { return 22; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetSaveDataResponse : ResponseBase
{
    /// <summary>
    /// Each part of the save comes back as its own string, and nothing here parses any of them. A
    /// part left unset stays null.
    /// </summary>
    public string UserInfo;
    public string CharacterInfo;
    public string CharacterEquipment;
    public string CharacterAuxiliaryEquipment;
    public string CharacterAvatarEquipment;
    public string CharacterJobInfo;
    public string CharacterJobContainer;
    public string CharacterAbility;
    public string CharacterFaith;
    public string EquipmentContainer;
    public string AbilityContainer;
    public string QuestProgress;
    public string ItemContainer;
    public string FaithContainer;
    public string GameEventFlag;
    public string Guild;
    public string Party;
}

public class GetSaveData2Request : RequestBase
{
    /// <summary>
    /// Uses ID 23, one after GetSaveDataRequest. Its response carries the two closet parts that
    /// GetSaveDataResponse does not.
    /// </summary>
    public static int CommandID { get { return 23; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetSaveData2Response : ResponseBase
{
    public string ClosetContainer;
    public string ClosetFaithContainer;
}

// ホーム画面ログインボーナスボタン
public class LoginBonusPopupRequest : RequestBase
{
    public static int CommandID { get { return 29; } }
    public override int GetCommandID() { return CommandID; }
}

public class LoginBonusPopupResponse : ResponseBase
{
    /// <summary>
    /// Starts empty, so a popup with no bonuses still gives a list that can be iterated.
    /// </summary>
    public List<LBLElement> loginBonusList = new List<LBLElement>();
}

// フォーラムID取得
public class GetForumUserIdRequest : RequestBase
{
    public static int CommandID { get { return 70; } }
    public override int GetCommandID() { return CommandID; }
}

public class GetForumUserIdResponse : ResponseBase
{
    /// <summary>
    /// All three values are strings that stay null until they are set.
    /// </summary>
    public string inquiryCode;
    public string password;
    public string url;
}

public class GetQuestInfoRequest : RequestBase
{
    /// <summary>
    /// Byte ID 130 fits within 0 to 255 and is widened to int 130.
    /// </summary>
    public static byte CommandID { get { return 130; } }
    public override int GetCommandID() { return CommandID; }
}

}
