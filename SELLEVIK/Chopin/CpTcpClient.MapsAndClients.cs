/*
 * Holds plain field-only data classes and two request clients that talk to the server through the
 * VenusClient owned by the scene's CpWebApiHandler. CpClientBase finds that handler once and
 * caches it in a static field that every client shares. Each client's DoRequest builds a request
 * and registers itself as a resolver. It sends the request and raises the connection-error
 * detection flag. VenusClient then hands it state changes and replies. A reply with the client's
 * command id clears the flag and calls the callback once, with the typed response or with null,
 * and Destruct must run afterwards to unregister the client.
 */
using System;
using System.Collections.Generic;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Network;
using UniLua;

/// <summary>
/// Map表示インナークラス
/// </summary>
namespace SELLEVIK.Chopin
{
    #region map表示用インナークラス定義

    /// <summary>
    /// Holds only an int pair named ci and ei. The same pair recurs in several of the small classes
    /// below, but each is a separate type, so values must be copied field by field between them.
    /// </summary>
    public class Map27_be {
        public int ci;
        public int ei;
    }

    /// <summary>
    /// Each slot object is created along with the instance, so on a fresh object a read such as
    /// info.be.ci gives 0 rather than throwing on null.
    /// </summary>
    public class Map22_equipment_info {
        public Map22_rw rw = new Map22_rw();
        public Map23_lw lw = new Map23_lw();
        public Map24_he he = new Map24_he();
        public Map25_ae ae = new Map25_ae();
        public Map26_ge ge = new Map26_ge();
        public Map27_be be = new Map27_be();
    }

    /// <summary>
    /// user_id and last_login_date are long, while the other numeric fields are int. equipment_info
    /// is built eagerly, so nested reads need no null check unless the field is replaced with null.
    /// </summary>
    public class Map22_userList {
        public long user_id;
        public int total_pow;
        public string user_name;
        public int user_rank;
        public int main_job_id;
        public int main_job_lv;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
        public long last_login_date;
        public int user_exp;
        public bool is_online;
        public string room;
        public bool is_follow;
        public bool is_blacklist;
        public Map22_equipment_info equipment_info = new Map22_equipment_info();
    }

    public class Map30_it {
        public int value__;
    }

    /// <summary>
    /// Mixes bool fields (id, f) with int and long fields. The nested it object is created with the
    /// instance, so it is never null on a fresh object.
    /// </summary>
    public class Map30_equipmentStatusInfo {
        public int ci;
        public int ei;
        public bool id;
        public long ts;
        public int ch;
        public bool f;
        public int e;
        public int lb;
        public int ec;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int pm;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
        public Map30_it it = new Map30_it();
    }

    /// <summary>
    /// These six classes repeat the ci/ei pair of Map27_be under distinct type names. They are not
    /// interchangeable with the Map2x classes even though their fields match.
    /// </summary>
    public class Map32_rw {
        public int ci;
        public int ei;
    }

    public class Map33_lw {
        public int ci;
        public int ei;
    }

    public class Map34_he {
        public int ci;
        public int ei;
    }

    public class Map35_ae {
        public int ci;
        public int ei;
    }

    public class Map36_ge {
        public int ci;
        public int ei;
    }

    public class Map37_be {
        public int ci;
        public int ei;
    }

    /// <summary>
    /// Like Map22_equipment_info, every slot is allocated up front, so a new instance already holds
    /// six zeroed slot objects.
    /// </summary>
    public class Map32_equipment_info {
        public Map32_rw rw = new Map32_rw();
        public Map33_lw lw = new Map33_lw();
        public Map34_he he = new Map34_he();
        public Map35_ae ae = new Map35_ae();
        public Map36_ge ge = new Map36_ge();
        public Map37_be be = new Map37_be();
    }

    /// <summary>
    /// Has the same field set as Map22_userList, yet nothing in this code converts between the two
    /// types.
    /// </summary>
    public class Map32_userList {
        public long user_id;
        public int total_pow;
        public string user_name;
        public int user_rank;
        public int main_job_id;
        public int main_job_lv;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
        public long last_login_date;
        public int user_exp;
        public bool is_online;
        public string room;
        public bool is_follow;
        public bool is_blacklist;
        public Map32_equipment_info equipment_info = new Map32_equipment_info();
    }

    public class Map40_rw {
        public int ci;
        public int ei;
    }

    public class Map41_lw {
        public int ci;
        public int ei;
    }

    public class Map42_he {
        public int ci;
        public int ei;
    }

    public class Map43_ae {
        public int ci;
        public int ei;
    }

    public class Map44_ge {
        public int ci;
        public int ei;
    }

    public class Map45_be {
        public int ci;
        public int ei;
    }

    /// <summary>
    /// Another eagerly built six-slot holder, with slot types of its own.
    /// </summary>
    public class Map40_equipment_info {
        public Map40_rw rw = new Map40_rw();
        public Map41_lw lw = new Map41_lw();
        public Map42_he he = new Map42_he();
        public Map43_ae ae = new Map43_ae();
        public Map44_ge ge = new Map44_ge();
        public Map45_be be = new Map45_be();
    }

    /// <summary>
    /// Stores open_date_time and close_date_time as long values, whereas several later classes keep
    /// their date fields as strings. already_read and gm_flag are ints, not bools.
    /// </summary>
    public class Map48_informationList {
        public int information_id;
        public string title;
        public string category_title;
        public string category_title_color;
        public int os_type;
        public int sort_weight;
        public long open_date_time;
        public long close_date_time;
        public string sprite_name;
        public int already_read;
        public int gm_flag;
    }

    /// <summary>
    /// Also keeps dates as long and already_read as an int. It carries an information_id field with
    /// the same name and type as the one in Map48_informationList.
    /// </summary>
    public class Map49_informationDetail {
        public int information_detail_id;
        public int information_id;
        public string information_detail;
        public string link_btn_label;
        public string link;
        public int information_type;
        public string title;
        public string category_title;
        public int already_read;
        public string category_title_color;
        public long open_date_time;
        public long close_date_time;
    }

    /// <summary>
    /// Map50_base_equip, Map51_base_equip and Map52_result_equip declare identical fields in the
    /// same order. is_new is their only bool.
    /// </summary>
    public class Map50_base_equip {
        public int ci;
        public int ei;
        public int e;
        public int lb;
        public bool is_new;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pm;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
    }

    public class Map51_base_equip {
        public int ci;
        public int ei;
        public int e;
        public int lb;
        public bool is_new;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pm;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
    }

    public class Map52_result_equip {
        public int ci;
        public int ei;
        public int e;
        public int lb;
        public bool is_new;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pm;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
    }

    /// <summary>
    /// Carries ei and the a1 to a5 ints without the other stat fields used in the larger equipment
    /// classes.
    /// </summary>
    public class Map53_eList {
        public int ei;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
    }

    /// <summary>
    /// probability is a single-precision float, so values read into it keep only about seven
    /// significant digits.
    /// </summary>
    public class Map54_pList {
        public int rarity_id;
        public float probability;
    }

    public class Map55_history {
        public int ei;
        public int gachaThemeId;
        public string gachaThemeName;
        public long time;
    }

    public class Map56_purchaseDetailList {
        public int purchase_detail_id;
        public int purchase_id;
        public int asset_category_id;
        public int asset_id;
        public int pay_number;
        public int free_number;
    }

    /// <summary>
    /// purchaseDetailList starts as an empty list, so a new instance can be iterated without a null
    /// check. product_id is a string, while purchase_id is an int.
    /// </summary>
    public class Map56_purchaseList {
        public int purchase_id;
        public int product_type;
        public string product_title;
        public string title_color;
        public string product_id;
        public int tier_ver;
        public int tier;
        public int priority;
        public int display_type;
        public int limit_count;
        public string description;
        public string image_path;
        public string thumbnail_path;
        public List<Map56_purchaseDetailList> purchaseDetailList = new List<Map56_purchaseDetailList>();
    }

    public class Map58_photon_server {
        public int no;
        public string name;
        public string server_id;
        public int connection_number;
    }

    public class Map59_equipment {
        public int ei;
        public int e;
        public int lb;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pm;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
    }

    /// <summary>
    /// is_new is an int here but a bool in the other equipment classes. equipment is always
    /// allocated, so its being non-null says nothing about whether it was filled.
    /// </summary>
    public class Map59_dropList {
        public int type;
        public int acid;
        public int num;
        public int aid;
        public int is_new;
        public Map59_equipment equipment = new Map59_equipment();
    }

    public class Map61_reward {
        public int acid;
        public int num;
        public int aid;
    }

    /// <summary>
    /// reward starts as an empty list rather than null.
    /// </summary>
    public class Map61_stamp_detail {
        public int stamp_no;
        public int achieve_times;
        public int pressed;
        public List<Map61_reward> reward = new List<Map61_reward>();
    }

    /// <summary>
    /// open_date_time and close_date_time are strings here, not the long values used by the
    /// information classes.
    /// </summary>
    public class OpenedWorldAreaList {
        public int world_area_id;
        public int world_id;
        public int area_id;
        public int category_type;
        public int event_type;
        public string area_name;
        public int progres_id;
        public int day_of_week;
        public int attribute;
        public string prefab_name;
        public string banner_prefab_name;
        public int locator;
        public string open_date_time;
        public string close_date_time;
    }

    public class Map65_gacha_m {
        public int gacha_id;
        public string name;
        public int equipment_group_id;
        public int job_id;
        public string open_date_time;
        public string close_date_time;
        public int gacha_page_id;
        public int display_order;
        public int play_type;
        public int spent_type;
        public string notes;
        public int delete_flg;
        public int back_open;
        public int gacha_banner_id;
        public string panel_bg_image_path;
        public string panel_front_image_path;
        public string panel_chara_image_path;
        public string link_url;
        public int model_enable;
        public int main_weapon_id;
        public int shield_equip_id;
        public int head_equip_id;
        public int armor_equip_id;
        public int boots_equip_id;
        public int gantlet_equip_id;
        public int npc_id;
        public string thumb_path;
        public string thumb_text;
    }

    public class Map66_gacha_theme_m {
        public int gacha_theme_id;
        public int gacha_id;
        public string name;
        public string description;
        public int lot_times;
        public int asset_category_id;
        public int asset_id;
        public int asset_price;
        public int apology_rarity;
        public int play_mode;
        public int can_play_times;
        public string valid_open_time;
        public string valid_close_time;
        public int delete_flg;
        public string button_path;
    }

    public class Map67_gacha_page_m {
        public int gacha_page_id;
        public string name;
        public int display_order;
        public string description;
        public string image_path;
        public int delete_flg;
        public int back_open;
        public string bg_model_path;
    }

    public class Map68_gacha_pickup_m {
        public int gacha_id;
        public int equipment_id;
        public int grant_type;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
    }

    /// <summary>
    /// Groups four lists that all start empty, so a fresh instance reports Count 0 for each.
    /// </summary>
    public class Map65_gachaList {
        public List<Map65_gacha_m> gacha_m = new List<Map65_gacha_m>();
        public List<Map66_gacha_theme_m> gacha_theme_m = new List<Map66_gacha_theme_m>();
        public List<Map67_gacha_page_m> gacha_page_m = new List<Map67_gacha_page_m>();
        public List<Map68_gacha_pickup_m> gacha_pickup_m = new List<Map68_gacha_pickup_m>();
    }

    /// <summary>
    /// Holds the same fields as Map75_equipment plus ci, with is_new and f as bools and ts as a
    /// long.
    /// </summary>
    public class RecievedExchangeItemEquipInfo {
        public int ci;
        public int ei;
        public int ec;
        public bool f;
        public int e;
        public int lb;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pm;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
        public bool is_new;
        public long ts;
    }

    public class Map74_bannerList {
        public int banner_home_id;
        public string name;
        public int os_type;
        public int display_order;
        public int banner_indication_type;
        public int action_type;
        public int banner_indication_id;
        public int action_id;
        public string scene_name;
        public string scene_param1;
        public string img_path;
        public string open_date_time;
        public string close_date_time;
    }

    public class Map75_equipment {
        public int ei;
        public int ec;
        public bool f;
        public int e;
        public int lb;
        public int ph;
        public int ps;
        public int pi;
        public int pv;
        public int pm;
        public int pa;
        public int pt;
        public int pd;
        public int pc;
        public int a1;
        public int a2;
        public int a3;
        public int a4;
        public int a5;
        public bool is_new;
        public long ts;
    }

    /// <summary>
    /// equipment is created with the entry, so it is present even when no equipment data has been
    /// set.
    /// </summary>
    public class Map75_reward_list {
        public int acid;
        public int num;
        public int aid;
        public Map75_equipment equipment = new Map75_equipment();
    }

    /// <summary>
    /// Position, scale and rotation are six separate floats. reward_list starts empty.
    /// </summary>
    public class Map75_enemyPickup {
        public int enemy_pickup_id;
        public int world_dungeon_id;
        public string title;
        public string quest_title;
        public string description;
        public int enemy_character_id;
        public int display_type;
        public float pickup_enemy_model_pos_x;
        public float pickup_enemy_model_pos_y;
        public float pickup_enemy_model_pos_z;
        public float pickup_enemy_model_scale;
        public float pickup_enemy_model_rotate_x;
        public float pickup_enemy_model_rotate_y;
        public float pickup_enemy_model_rotate_z;
        public string thumbnail_img_path;
        public string reward_img_path;
        public string reward_img_description;
        public List<Map75_reward_list> reward_list = new List<Map75_reward_list>();
    }
    
    public class Map78_eventEnemyList {
        public int event_enemy_id;
        public string event_title;
        public int event_type;
        public int world_dungeon_id;
        public int enemy_character_id;
        public float magnification;
        public int priority;
        public string open_date_time;
        public string close_date_time;
    }
    
    /// <summary>
    /// RankingInfo, EventRankingInfo, Map82_top_user and Map83_myself share one field layout.
    /// user_id is an int in them, unlike the long user_id of the user list classes.
    /// </summary>
    public class RankingInfo {
        public int user_id;
        public string nickname;
        public int score;
        public int rank;
        public int jobId;
    }
    
    public class SegmentInfo {
        public int ranking_segment_id;
        public string description;
    }
    
    public class EventRankingInfo {
        public int user_id;
        public string nickname;
        public int score;
        public int rank;
        public int jobId;
    }
    
    public class Map82_top_user {
        public int user_id;
        public string nickname;
        public int score;
        public int rank;
        public int jobId;
    }
    
    public class Map83_myself {
        public int user_id;
        public string nickname;
        public int score;
        public int rank;
        public int jobId;
    }
    
    public class DungeonInfo {
        public int dungeon_id;
        public string dungeon_name;
    }

    public class DaylyUserDataInfo {
        public int user_mission_id;
        public int mission_id;
        public string mission_date;
        public int user_mission_number;
        public int end_status;
        public string start_date_time;
        public string end_date_time;
    }
    
    public class DaylyMissionRewardListInfo {
        public int mission_reward_id;
        public int mission_id;
        public int asset_category_id;
        public int asset_id;
        public int asset_number;
        public int equipment_grant_ability_id;
    }
    
    /// <summary>
    /// numberOfrewardList is stored on its own beside rewardList. Nothing in this code keeps it
    /// equal to rewardList.Count. userData and rewardList are allocated up front.
    /// </summary>
    public class DaylyMissionListInfo {
        public int mission_id;
        public string title;
        public string description;
        public int reward_type;
        public string reward_text;
        public int mission_group;
        public int mission_type;
        public int target_id;
        public int mission_number;
        public int display_order;
        public string mission_thumb_path;
        public string open_date_time;
        public string close_date_time;
        public int numberOfrewardList;
        public DaylyUserDataInfo userData = new DaylyUserDataInfo();
        public List<DaylyMissionRewardListInfo> rewardList = new List<DaylyMissionRewardListInfo>();
    }

    public class ExtUserDataInfo {
        public int user_mission_id;
        public int mission_id;
        public string mission_date;
        public int user_mission_number;
        public int end_status;
        public string start_date_time;
        public string end_date_time;
    }
    
    public class ExtMissionRewardListInfo {
        public int mission_reward_id;
        public int mission_id;
        public int asset_category_id;
        public int asset_id;
        public int asset_number;
        public int equipment_grant_ability_id;
    }
    
    /// <summary>
    /// Has the same layout as DaylyMissionListInfo, but under separate types for the mission, its
    /// user data and its rewards.
    /// </summary>
    public class ExtMissionListInfo {
        public int mission_id;
        public string title;
        public string description;
        public int reward_type;
        public string reward_text;
        public int mission_group;
        public int mission_type;
        public int target_id;
        public int mission_number;
        public int display_order;
        public string mission_thumb_path;
        public string open_date_time;
        public string close_date_time;
        public int numberOfrewardList;
        public ExtUserDataInfo userData = new ExtUserDataInfo();
        public List<ExtMissionRewardListInfo> rewardList = new List<ExtMissionRewardListInfo>();
    }
    
    public class Map93_reportKind {
        public int report_kind_id;
        public string name;
    }

    public class SkipTutorialEventFlagInfo {
        public int i;
        public uint v;
    }
    #endregion

/// <summary>
/// TCPにて使用するレスポンスリゾルバとクライアントクラス
/// </summary>

public class CpClientBase
{
    /// <summary>
    /// Static, so one cached handler serves every client instance and subclass. Its type derives
    /// from UnityEngine.Object, so Unity's overloaded == reports a destroyed handler as null and
    /// the next access searches again.
    /// </summary>
    private static CpWebApiHandler web_handler_ = null;

    /// <summary>
    /// Returns null while no CpWebApiHandler exists. Each such access repeats the scene search
    /// until one is found.
    /// </summary>
    protected CpVenusClient VenusClient
    {
        get
        {
            if (web_handler_ == null)
            {
                // Searching the scene is costly, which is why a found handler is kept in the
                // static field.
                web_handler_ = UnityEngine.Object.FindObjectOfType<CpWebApiHandler>();
            }
            if (web_handler_ != null)
            {
                return web_handler_.VenusClient;
            }
            return null;
        }
    }

    /// <summary>
    /// Only raises IsDetectConnectError on the VenusClient and does no counting here. VenusClient
    /// is dereferenced without a null check, so a missing handler throws NullReferenceException.
    /// </summary>
    protected void BeginTimeoutCount(float timeout_sec = 5.0f)
    {
        VenusClient.IsDetectConnectError = true;
    }

    /// <summary>
    /// Lowers the same flag and has the same need for a handler to be present.
    /// </summary>
    protected void EndTimeoutCount()
    {
        VenusClient.IsDetectConnectError = false;
    }

    /// <summary>
    /// The base version does nothing. The two clients below override it to report null to a pending
    /// callback.
    /// </summary>
    protected virtual void OnTimeout()
    {
        // 必要なものだけオーバーライドする
    }

    /// <summary>
    /// Clears the detection flag first, then unregisters the resolver so no further replies or
    /// state changes are routed to it. Both are skipped when no handler is present in the
    /// scene.
    /// </summary>
    public virtual void Destruct(ICpWebApiResponseResolver resolver)
    {
        if (VenusClient != null)
        {
            EndTimeoutCount();
            VenusClient.RemoveResolver(resolver);
        }
    }
}

/// <summary>
/// Handles one request at a time: callback_ and request_obj_ hold the latest DoRequest call only. A
/// second call before the reply arrives replaces both, and the first callback is then never
/// invoked.
/// </summary>
public class CpAddJoinedUsersClient : CpClientBase, ICpWebApiResponseResolver
{
    /// <summary>
    /// Set to null after every delivery, so a given callback fires at most once even if further
    /// matching replies arrive.
    /// </summary>
    private Action<AddJoinedUsersResponse> callback_ = null;
    private AddJoinedUsersRequest request_obj_ = null;
    /// <summary>
    /// One id both sends the request and matches replies in OnResponse.
    /// </summary>
    private byte command_id_ = AddJoinedUsersRequest.CommandID;


    /// <summary>
    /// Needs a handler in the scene, because VenusClient is used without a null check. When the
    /// client is not ready, callback is called synchronously with null before DoRequest returns.
    /// </summary>
    public void DoRequest(List<long> user_ids, Action<AddJoinedUsersResponse> callback) {
        callback_ = callback;

        request_obj_ = new AddJoinedUsersRequest();
        // A new command key is fetched for each call. A resend from OnStateChanged reuses the same
        // request object, so it carries the same key.
        request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
        request_obj_.userIdList = user_ids;

        if (VenusClient.IsReady)
        {
            // Registering before sending means the reply cannot arrive while this client is still
            // unregistered.
            VenusClient.AddResolver(this);
            VenusClient.Request<AddJoinedUsersResponse>(command_id_, request_obj_);
        }
        else {
            // On this path no resolver is added and no flag is raised, so Destruct is still safe
            // but has nothing to undo except the flag reset.
            callback_ = null;
            callback(null);
            return;
        }
        
        // Reached only when the request was sent, so the detection flag goes up after sending.
        BeginTimeoutCount();
    }
    
    /// <summary>
    /// Reports null and then drops the callback, so a reply arriving later finds callback_ null and
    /// calls nothing.
    /// </summary>
    protected override void OnTimeout()
    {
        if (callback_ != null)
        {
            callback_(null);
            callback_ = null;
        }
    }
    
    /// <summary>
    /// Always returns false, so the state change is never reported as consumed. On Connected the
    /// stored request is sent again, which covers a request that was lost while the connection was
    /// down.
    /// </summary>
    public bool OnStateChanged(CpWebApiPeerState state)
    {
        // request_obj_ is non-null here in practice, because the client is registered only in
        // DoRequest after request_obj_ is built.
        switch (state)
        {
            case CpWebApiPeerState.Connecting:
                break;

            case CpWebApiPeerState.Disconnected:
                break;

            case CpWebApiPeerState.Connected:
                VenusClient.Request<AddJoinedUsersResponse>(command_id_, request_obj_);
                break;
        }

        return false;
    }


    public bool OnResponse(CpWebApiCommand command)
    {
        
        // Treats a null command as not handled instead of throwing.
        if (command == null)
        {
            return false;
        }
        
        // Matches on command id alone, not on the command key. Any reply with this id is taken by
        // this client while it is registered.
        if (command.Id == command_id_)
        {
            // The flag is lowered for both success and error replies, before the callback runs.
            EndTimeoutCount();

            // Any non-zero code, such as 5, leads to callback(null). Callers then get the same
            // null as for a not-ready client or a timeout.
            if (command.ErrorCode != 0)
            {
                if (callback_ != null)
                {
                    callback_(null);
                }
                callback_ = null;
                return true;
            }

            if (callback_ != null)
            {
                // A direct cast: a Parameter of another type throws InvalidCastException, and a
                // null Parameter reaches the callback as null.
                callback_((AddJoinedUsersResponse)command.Parameter);
            }
            // The client stays registered after completing, and only Destruct removes it.
            callback_ = null;
            
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Clears the callback before unregistering, so nothing reaches the caller during or after
    /// teardown. The base Destruct skips both steps when no handler exists.
    /// </summary>
    public void Destruct()
    {
        callback_ = null;
        Destruct(this);        
    }
}


/// <summary>
/// Follows the same request, reply and teardown flow as CpAddJoinedUsersClient, for the campaign
/// code command.
/// </summary>
public class CpCampaignCodeClient : CpClientBase, ICpWebApiResponseResolver
{
    private Action<CampaignCodeResponse> callback_ = null;
    private CampaignCodeRequest request_obj_ = null;
    private byte command_id_ = CampaignCodeRequest.CommandID;


    /// <summary>
    /// data must be non-null, because CampaignId is read from it directly. inputed_code is sent
    /// unchanged as serialCode.
    /// </summary>
    public void DoRequest(CampaignTable.CampaignData data, string inputed_code, Action<CampaignCodeResponse> callback) {
        callback_ = callback;

        request_obj_ = new CampaignCodeRequest();
        request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
        request_obj_.campaignId = data.CampaignId;
        request_obj_.serialCode = inputed_code;

        if (VenusClient.IsReady)
        {
            // Here the detection flag is raised before registering and sending, whereas the
            // joined-users client raises it after sending.
            BeginTimeoutCount();
            VenusClient.AddResolver(this);
            VenusClient.Request<CampaignCodeResponse>(command_id_, request_obj_);
        }
        else {
            // The caller gets null synchronously, and no resolver or flag is left behind.
            callback_ = null;
            callback(null);
            return;
        }
    }
    
    protected override void OnTimeout()
    {
        if (callback_ != null)
        {
            callback_(null);
            callback_ = null;
        }
    }
    
    /// <summary>
    /// On Connected, resends the stored request with its original command key. It always returns
    /// false.
    /// </summary>
    public bool OnStateChanged(CpWebApiPeerState state)
    {
        switch (state)
        {
            case CpWebApiPeerState.Connecting:
                break;

            case CpWebApiPeerState.Disconnected:
                break;

            case CpWebApiPeerState.Connected:
                VenusClient.Request<CampaignCodeResponse>(command_id_, request_obj_);
                break;
        }

        return false;
    }


    public bool OnResponse(CpWebApiCommand command)
    {
        
        if (command == null)
        {
            return false;
        }
        
        // A matching id lowers the flag and delivers once. Error replies deliver null.
        if (command.Id == command_id_)
        {
            EndTimeoutCount();

            if (command.ErrorCode != 0)
            {
                if (callback_ != null)
                {
                    callback_(null);
                }
                callback_ = null;
                return true;
            }

            if (callback_ != null)
            {
                // The cast throws if Parameter is not a CampaignCodeResponse, and a null Parameter
                // is passed through as null.
                callback_((CampaignCodeResponse)command.Parameter);
            }
            callback_ = null;
            
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Drops the callback first and then unregisters through the base Destruct, which does nothing
    /// when no handler exists.
    /// </summary>
    public void Destruct()
    {
        callback_ = null;
        Destruct(this);        
    }
}
}
