/*
 * Maps numeric text ids to display strings for a locale, and maps sort-type enums to the text keys
 * that label them. SetLocale picks the searcher held in searcher_, Initialize then has it copy
 * every row of a master table into a dictionary, and each GetText overload reads that dictionary,
 * with a missing id giving an empty string. The calls must come in that order: before SetLocale,
 * searcher_ is null and Initialize or GetText throws NullReferenceException. The sort-label
 * helpers build their key maps lazily on first use and then go through GetText.
 */
namespace SELLEVIK.Chopin
{
    using System.Collections.Generic;

    public static class TextTablePeer
    {
        /// <summary>
        /// Each member's value is the TextId of a row in the text table, so a KEY and the int
        /// overload of GetText reach the same entry. Values are explicit, so declaration order does
        /// not matter (the 70200 to 70403 members come after the 95000 block), and gaps such as
        /// 40041 or 51021 are ids with no named member.
        /// </summary>
        public enum KEY
        {
            /// <summary>
            /// Zero is the starting value in the sort-label helpers before TryGetValue fills in the
            /// real key.
            /// </summary>
            INVALID = 0,
            SYSTEM_10000 = 10000,
            SYSTEM_10001 = 10001,
            SYSTEM_10002 = 10002,
            SYSTEM_10003 = 10003,
            SYSTEM_10004 = 10004,
            SYSTEM_10005 = 10005,
            SYSTEM_10006 = 10006,
            SYSTEM_10007 = 10007,
            SYSTEM_10008 = 10008,
            SYSTEM_10009 = 10009,
            SYSTEM_10010 = 10010,
            SYSTEM_10011 = 10011,
            SYSTEM_10012 = 10012,
            SYSTEM_10013 = 10013,
            SYSTEM_10014 = 10014,
            SYSTEM_10015 = 10015,
            SYSTEM_10016 = 10016,
            SYSTEM_10017 = 10017,
            SYSTEM_10018 = 10018,
            SYSTEM_10019 = 10019,
            SYSTEM_10020 = 10020,
            SYSTEM_10021 = 10021,
            SYSTEM_10022 = 10022,
            SYSTEM_TIME_LEFT = 10023,
            SYSTEM_DATE_TIME_DAY = 10024,
            SYSTEM_DATE_TIME_HOUR = 10025,
            SYSTEM_DATE_TIME_MINUTE = 10026,
            SYSTEM_DATE_TIME_SECOND = 10027,
            SYSTEM_BUTTON_LABEL_DECISION = 10028,
            SYSTEM_BUTTON_LABEL_UPDATE = 10029,
            SYSTEM_LOADING = 10030,
            SYSTEM_UNACQUIRED = 10031,
            SYSTEM_ACQUIRED = 10032,
            SYSTEM_DATA_TAKE_OVER_TITLE = 10033,
            SYSTEM_DATA_TAKE_OVER_BODY = 10034,
            SYSTEM_DATA_TAKE_OVER_BUTTON = 10035,
            SYSTEM_DATA_TAKE_OVER_NEWLY_BUTTON = 10036,
            COMMON_20000 = 20000,
            COMMON_20001 = 20001,
            COMMON_20002 = 20002,
            COMMON_20003 = 20003,
            COMMON_20004 = 20004,
            COMMON_20005 = 20005,
            COMMON_20006 = 20006,
            REWARD_EXCHANGE_20007 = 20007,
            REWARD_EXCHANGE_20008 = 20008,
            REWARD_EXCHANGE_20009 = 20009,
            REWARD_EXCHANGE_20010 = 20010,
            REWARD_EXCHANGE_20011 = 20011,
            REWARD_EXCHANGE_20012 = 20012,
            REWARD_EXCHANGE_20013 = 20013,
            EQUIPMENT_EXCHANGE_21500 = 21500,
            EQUIPMENT_EXCHANGE_21501 = 21501,
            QUEST_23000 = 23000,
            STAMINA_RECOVERY_23001 = 23001,
            STAMINA_RECOVERY_23002 = 23002,
            STAMINA_RECOVERY_23003 = 23003,
            STAMINA_RECOVERY_23004 = 23004,
            COMMON_23005 = 23005,
            QUEST_23006 = 23006,
            QUEST_23007 = 23007,
            QUEST_23008 = 23008,
            STAMINA_RECOVERY_23009 = 23009,
            EQUIPMENT_STRENGTHEN_23010 = 23010,
            EQUIPMENT_STRENGTHEN_23011 = 23011,
            COMMON_23012 = 23012,
            COMMON_23013 = 23013,
            COMMON_23014 = 23014,
            COMMON_23015 = 23015,
            COMMON_23016 = 23016,
            COMMON_23017 = 23017,
            COMMON_23018 = 23018,
            COMMON_23019 = 23019,
            COMMON_23020 = 23020,
            COMMON_23021 = 23021,
            COMMON_23022 = 23022,
            COMMON_23023 = 23023,
            COMMON_23024 = 23024,
            COMMON_23025 = 23025,
            COMMON_23026 = 23026,
            COMMON_23027 = 23027,
            COMMON_23028 = 23028,
            COMMON_23029 = 23029,
            QUEST_DETAIL_ENTER_BTN = 23030,
            QUEST_DETAIL_MEMBERS_ENTER_BTN = 23031,
            QUEST_DETAIL_FAITH_ENTER_BTN = 23032,
            QUEST_DETAIL_RETIRE_BTN = 23033,
            QUEST_DETAIL_EXIT_BTN = 23034,
            QUEST_DETAIL_ROOM_NAME = 23035,
            QUEST_UNLOCK_SUBJOB_TITLE = 23036,
            QUEST_UNLOCK_SUBJOB_TEXT = 23037,
            QUEST_UNLOCK_AUXEQUIP_BTN_LABEL = 23038,
            QUEST_UNLOCK_FAITH_ENTER_LABEL = 23039,
            AUTO_SETTING_POP_LABEL1 = 23040,
            AUTO_SETTING_POP_LABEL2 = 23041,
            AUTO_SETTING_POP_LABEL3 = 23042,
            AUTO_SETTING_POP_LABEL4 = 23043,
            AUTO_SETTING_POP_LABEL5 = 23044,
            AUTO_SETTING_POP_LABEL6 = 23045,
            AUTO_SETTING_POP_LABEL7 = 23046,
            AUTO_SETTING_POP_LABEL8 = 23047,
            AUTO_SETTING_POP_LABEL9 = 23048,
            AUTO_SETTING_POP_LABEL10 = 23049,
            QUEST_DETAIL_LOSE_TIME_LIMIT = 23050,
            QUEST_DETAIL_LOSE_RAID_TIME_LIMIT = 23051,
            QUEST_DETAIL_LOSE_COUNT = 23052,
            QUEST_DETAIL_LOSE_FIELD_COUNT = 23053,
            QUEST_BREAK_CHECK_TITLE = 23054,
            QUEST_BREAK_CHECK_BODY = 23055,
            QUEST_TELEPO_NOT_TELEPO = 23056,
            QUEST_RAID_LIST_TITLE = 23100,
            QUEST_RAID_LIST_NO_LIST_TEXT = 23101,
            QUEST_RAID_LIST_NOTICE_TEXT = 23102,
            QUEST_RAID_SORT_TITLE = 23103,
            QUEST_RAID_RELEASE_TEXT = 23104,
            QUEST_RAID_RELEASE_OK_LABEL = 23105,
            QUEST_RAID_RELEASE_NO_LABEL = 23106,
            QUEST_RAID_HISTORY_TITLE = 23107,
            QUEST_RAID_HISTORY_NO_LIST_TEXT = 23108,
            QUEST_RAID_HISTORY_NOTICE_TEXT = 23109,
            QUEST_RAID_SORT_TYPE_TIME_LEFT = 23110,
            QUEST_RAID_SORT_TYPE_PARTICIPATED = 23111,
            QUEST_RAID_SORT_TYPE_HIGH_RAID_LEVEL = 23112,
            QUEST_RAID_SORT_TYPE_LOWER_RAID_LEVEL = 23113,
            QUEST_RAID_LIST_ELAPSED_TIME = 23114,
            BATTLE_RESULT_CLAN_BONUS = 23115,
            BATTLE_RESULT_GROUP_BONUS = 23116,
            QUEST_RAID_LIST_TIME_OUT = 23117,
            JEM_SOLD_OUT = 23118,
            ASSET_NAME_40000 = 40000,
            ASSET_NAME_40001 = 40001,
            SORT_EQUIPPED = 40002,
            SORT_GET_DATE = 40003,
            SORT_LEVEL = 40004,
            SORT_RARITY = 40005,
            GAME_40006 = 40006,
            GAME_40007 = 40007,
            GAME_40008 = 40008,
            ASSET_NAME_MATERIA = 40009,
            ASSET_NAME_MATERIA_EXCHANGE = 40010,
            ASSET_NAME_FAITH_LIMITBREAK = 40011,
            ASSET_NAME_40028 = 40028,
            ASSET_NAME_40029 = 40029,
            ASSET_NAME_40030 = 40030,
            GAME_40031 = 40031,
            GAME_40032 = 40032,
            GAME_40033 = 40033,
            GAME_40034 = 40034,
            SORT_CRI = 40035,
            SORT_INT = 40036,
            SORT_HIT = 40037,
            SORT_STR = 40038,
            SORT_MND = 40039,
            SORT_DODGE = 40040,
            SORT_HP = 40042,
            SORT_VIT = 40043,
            SORT_AGI = 40044,
            SORT_FIRE = 40045,
            SORT_WIND = 40046,
            SORT_THUNDER = 40047,
            SORT_ICE = 40048,
            SORT_LIGHT = 40049,
            SORT_DARK = 40050,
            GAME_40051 = 40051,
            GAME_40052 = 40052,
            GAME_40053 = 40053,
            GAME_40054 = 40054,
            GAME_40055 = 40055,
            GAME_40056 = 40056,
            GAME_40057 = 40057,
            GAME_40058 = 40058,
            GAME_40059 = 40059,
            GAME_40060 = 40060,
            GAME_40061 = 40061,
            GAME_40062 = 40062,
            GAME_40063 = 40063,
            GAME_40064 = 40064,
            SORT_RECORD_DATE = 40065,
            SORT_RESET_DATE = 40066,
            SORT_MAX_LEVEL = 40067,
            SORT_IL = 40068,
            SORT_DEADLINE = 40069,
            EQUIPMENT_SET_NAME_ERORR_TITLE_40070 = 40070,
            EQUIPMENT_SET_NAME_ERORR_DETAIL_40071 = 40071,
            GAME_40072 = 40072,
            GAME_40073 = 40073,
            GAME_40074 = 40074,
            CLOSET_40075 = 40075,
            CLOSET_40076 = 40076,
            CLOSET_40077 = 40077,
            CLOSET_40078 = 40078,
            CLOSET_40079 = 40079,
            CLOSET_40080 = 40080,
            CLOSET_40081 = 40081,
            CLOSET_40082 = 40082,
            SORT_SETTED_FAITH = 40083,
            ITEM_LIST_NO_ITEM = 40084,
            AUTOMODE_SETTING = 40085,
            ITEM_DETAIL_TITLE = 40086,
            EQUIPMENT_DETAIL_TITLE = 40087,
            CLOSET_CELL_TITLE = 40088,
            RAID_EMERGENCE_OK = 40089,
            RAID_EMERGENCE_CANCEL = 40090,
            RAID_DETAIL_TITLE1 = 40091,
            RAID_DETAIL_TITLE2 = 40092,
            RAID_DETAIL_TITLE3 = 40093,
            RAID_DETAIL_TITLE4 = 40094,
            RAID_DETAIL_TITLE5 = 40095,
            RAID_DETAIL_TITLE6 = 40096,
            CHAT_50000 = 50000,
            GACHA_51000 = 51000,
            GACHA_51001 = 51001,
            GACHA_51002 = 51002,
            GACHA_51003 = 51003,
            GACHA_51004 = 51004,
            GACHA_51005 = 51005,
            GACHA_51006 = 51006,
            GACHA_51007 = 51007,
            GACHA_51008 = 51008,
            GACHA_51009 = 51009,
            GACHA_51010 = 51010,
            GACHA_51011 = 51011,
            GACHA_51012 = 51012,
            GACHA_51013 = 51013,
            GACHA_51014 = 51014,
            GACHA_51015 = 51015,
            GACHA_51016 = 51016,
            GACHA_51017 = 51017,
            GACHA_51018 = 51018,
            GACHA_51019 = 51019,
            GACHA_51020 = 51020,
            GACHA_51023 = 51023,
            GACHA_51024 = 51024,
            GACHA_51025 = 51025,
            GACHA_51026 = 51026,
            GACHA_51027 = 51027,
            LOGIN_BONUS_52000 = 52000,
            LOGIN_BONUS_52001 = 52001,
            PRESENT_BOX_TITLE = 53000,
            PRESENT_BOX_NO_ITEM = 53001,
            PRESENT_BOX_NOTICE = 53002,
            QUEST_60000 = 60000,
            QUEST_60001 = 60001,
            QUEST_60002 = 60002,
            QUEST_60003 = 60003,
            HAPPY_POWER_60004 = 60004,
            HAPPY_POWER_60005 = 60005,
            QUEST_60006 = 60006,
            QUEST_60007 = 60007,
            QUEST_60008 = 60008,
            QUEST_60009 = 60009,
            OTHER_CAMPAIGN = 70000,
            OTHER_SERIAL_CODE = 70001,
            OTHER_FRIEND_INVITE = 70002,
            OTHER_LOGIN_BONUS = 70003,
            OTHER_FORUM = 70004,
            OTHER_FAMITSU_SITE = 70005,
            OTHER_SUPPORT = 70006,
            OTHER_FORUM_USERID = 70007,
            OTHER_CONTACT = 70008,
            OTHER_GM_POLICY = 70009,
            OTHER_LINE = 70010,
            OTHER_COMMUNICATION = 70011,
            OTHER_FOLLOW_LIST = 70012,
            OTHER_USER_SEARCH = 70013,
            OTHER_BLACK_LIST = 70014,
            OTHER_SCOUT = 70015,
            OTHER_HELP = 70016,
            OTHER_OPTION_AND_SETTING = 70017,
            OTHER_OPTION = 70018,
            OTHER_OMAKASE = 70019,
            OTHER_USER_INFO = 70020,
            OTHER_USERID_CHECK = 70021,
            OTHER_GEM_POSSESSION = 70022,
            OTHER_GACHA_HISTORY = 70023,
            OTHER_DATA_BACKUP = 70024,
            OTHER_FORUM_PASSWORD_EDIT = 70025,
            OTHER_LEGAL_NOTICE = 70026,
            OTHER_AGREEMENT = 70027,
            OTHER_COPYRIGHT = 70028,
            OTHER_CREDIT = 70029,
            OTHER_PRIVACY_POLICY = 70030,
            OTHER_APP_QUIT = 70031,
            OTHER_RAID_HISTORY = 70032,
            USER_SEARCH_70100 = 70100,
            USER_SEARCH_70101 = 70101,
            USER_SEARCH_70102 = 70102,
            USER_SEARCH_70103 = 70103,
            USER_SEARCH_70104 = 70104,
            FAITH_SET_DEFAULT_NAME = 80000,
            FAITH_ITEM_NAME = 80001,
            FAITH_LEARN_LEVEL = 80002,
            FAITH_LIMIT_BREAK_CONFIRM = 80003,
            FAITH_TITLE_SETUP = 80004,
            FAITH_TITLE_SELECT = 80005,
            FAITH_TITLE_LIMIT_BREAK = 80006,
            FAITH_DETAIL_NOTICE = 80007,
            FAITH_TITLE_COLLECTION = 80008,
            PARTY_90000 = 90000,
            PARTY_90001 = 90001,
            PARTY_90002 = 90002,
            PARTY_90003 = 90003,
            PARTY_90004 = 90004,
            PARTY_90005 = 90005,
            PARTY_90010 = 90010,
            PARTY_90011 = 90011,
            PARTY_90012 = 90012,
            PARTY_90013 = 90013,
            PARTY_90014 = 90014,
            PARTY_90015 = 90015,
            PARTY_90016 = 90016,
            PARTY_90017 = 90017,
            PARTY_90018 = 90018,
            PARTY_90019 = 90019,
            PARTY_90020 = 90020,
            PARTY_INVITE_POP_BODY = 90021,
            PARTY_INVITE_POP_TITLE = 90022,
            GUILD_95000 = 95000,
            GUILD_95001 = 95001,
            GUILD_95002 = 95002,
            GUILD_95003 = 95003,
            GUILD_95004 = 95004,
            GUILD_95005 = 95005,
            GUILD_95006 = 95006,
            GUILD_95007 = 95007,
            GUILD_95008 = 95008,
            GUILD_95009 = 95009,
            GUILD_95010 = 95010,
            GUILD_95011 = 95011,
            GUILD_95012 = 95012,
            GUILD_95013 = 95013,
            GUILD_95014 = 95014,
            GUILD_95015 = 95015,
            GUILD_95016 = 95016,
            GUILD_95017 = 95017,
            GUILD_95018 = 95018,
            GUILD_95019 = 95019,
            GUILD_95020 = 95020,
            GUILD_95021 = 95021,
            GUILD_95022 = 95022,
            GUILD_95023 = 95023,
            GUILD_95024 = 95024,
            GUILD_95025 = 95025,
            GUILD_95026 = 95026,
            GUILD_95027 = 95027,
            GUILD_95028 = 95028,
            GUILD_95029 = 95029,
            GUILD_95030 = 95030,
            JEM_PURCHASE_RETRY_TRANSACTION_CHECK = 70200,
            JEM_PURCHASE_AMOUNT_ADULT = 70201,
            JEM_PURCHASE_AMOUNT_MINOR = 70202,
            JEM_PURCHASE_CONFIRM_MINOR_TITLE = 70203,
            JEM_PURCHASE_CONFIRM_MINOR_TEXT = 70204,
            JEM_PURCHASE_COMPLETE_TEXT = 70205,
            SET_USER_NAME_COMPLETE = 70300,
            SET_USER_NAME_CONFIRM_TITLE = 70301,
            SET_USER_NAME_CONFIRM_FREE_TEXT = 70302,
            SET_USER_NAME_CONFIRM_TEXT = 70303,
            SET_USER_NAME_CONFIRM_OK_LABEL = 70304,
            SET_USER_NAME_EMPTY_NAME = 70305,
            SET_USER_NAME_TITLE_INIT = 70306,
            SET_USER_NAME_TITLE_CHANGE = 70307,
            SHOP_ITEM_BUY_TITLE = 70400,
            SHOP_ITEM_BUY_TEXT = 70401,
            SHOP_ITEM_BUY_COMPLETE_TEXT = 70402,
            SHOP_ITEM_BUY_LIMIT_OVER = 70403,
        }

        /// <summary>
        /// Chooses the searcher that all later loads and lookups use. Every locale string, null
        /// included, falls to the default branch, so any value installs a new JaJp. Replacing
        /// searcher_ does not clear the texts, because JaJp keeps them in a static field that only
        /// its Initialize resets.
        /// </summary>
        public static void SetLocale(string locale)
        {
            switch (locale)
            {
                default:
                    searcher_ = new JaJp();
                    break;
            }
        }

        /// <summary>
        /// Loads texts through the current searcher, so SetLocale must have run first; calling it
        /// again rebuilds the cache from the given table.
        /// </summary>
        public static void Initialize(CpMasterTable table)
        {
            searcher_.Initialize(table);
        }

        /// <summary>
        /// Returns the cached text for key, or string.Empty when no row with that id was loaded.
        /// </summary>
        public static string GetText(KEY key)
        {
            return searcher_.Search(key);
        }

        /// <summary>
        /// Lookup by the text id of the row.
        /// </summary>
        public static string GetText(int text_id)
        {
            // The cast does not check that text_id is a declared KEY member, so any TextId present
            // in the loaded table is found, named or not; GetText(40041), for example, returns a
            // loaded row with that id even though KEY has no member for it.
            return GetText((KEY)text_id);
        }

        /// <summary>
        /// Looks up the text and fills its composite-format placeholders from args with
        /// string.Format; a text "{0}/{1}" with args 3 and 10 gives "3/10". A missing key gives an
        /// empty format string and so an empty result, and a placeholder index at or beyond
        /// args.Length throws FormatException.
        /// </summary>
        public static string GetText(KEY key, params object[] args)
        {
            return string.Format(GetText(key), args);
        }

        /// <summary>
        /// The searcher SetLocale installs for every locale; it reads its rows from a
        /// TextJaJpTable.
        /// </summary>
        class JaJp : ISearcher
        {
            /// <summary>
            /// Static, so it is shared by every JaJp instance and outlives SetLocale creating a new
            /// one; Initialize is the only place it is cleared.
            /// </summary>
            private static readonly Dictionary<KEY, string> text_cache_ = new Dictionary<KEY, string>();

            void ISearcher.Initialize(CpMasterTable table)
            {
                // A table that is null or not a TextJaJpTable is replaced by a new instance made
                // through Unity's ScriptableObject.CreateInstance, so the cache is filled from
                // that instance's rows instead of the code failing on the cast.
                var target = table as TextJaJpTable ??
                             UnityEngine.ScriptableObject.CreateInstance<TextJaJpTable>();
                // Clearing first makes a repeated Initialize replace the texts rather than add to
                // them; without it every Add of an id already loaded would throw.
                text_cache_.Clear();
                target.GetAllData.ForEach(data =>
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so two rows with
                    // the same TextId stop the load at the second one, with the earlier rows
                    // already cached. The cast accepts ids that have no KEY member.
                    text_cache_.Add((KEY)data.TextId, data.Text);
                });
                // Empties the table's own row list once it is copied, so a later Initialize with
                // the same table object finds no rows and leaves the cache empty.
                target.GetAllData.Clear();
                table = null;
            }

            /// <summary>
            /// TryGetValue keeps a missing id from throwing KeyNotFoundException; callers get
            /// string.Empty instead, which they cannot tell apart from a row whose text is empty.
            /// </summary>
            string ISearcher.Search(KEY ID)
            {
                string res;
                if (!text_cache_.TryGetValue(ID, out res))
                {
                    return string.Empty;
                }
                return res;
            }
        }

        /// <summary>
        /// Lets SetLocale swap the lookup implementation behind Initialize and GetText.
        /// </summary>
        private interface ISearcher
        {
            void Initialize(CpMasterTable table);
            string Search(KEY ID);
        }

        /// <summary>
        /// Null until the first read of SortTypeTextKeys builds it; afterwards the same dictionary
        /// is reused.
        /// </summary>
        private static Dictionary<SortAndFilterInfo.SORT_TYPE, KEY> sort_type_text_keys_ = null;

        /// <summary>
        /// Follows the same lazy rule, through RaidListSortTypeTextKeys.
        /// </summary>
        private static Dictionary<EnumDefine.QUEST_RAID_LIST_SORT_TYPE, KEY> raid_list_sort_type_text_keys_ = null;

        /// <summary>
        /// Maps each listed SORT_TYPE to its label key; a SORT_TYPE with no entry here has no
        /// label, and GetSortTypeText returns string.Empty for it.
        /// </summary>
        private static Dictionary<SortAndFilterInfo.SORT_TYPE, KEY> SortTypeTextKeys
        {
            get
            {
                // Returning the stored dictionary keeps later reads from rebuilding it.
                if (sort_type_text_keys_ != null) return sort_type_text_keys_;

                sort_type_text_keys_ = new Dictionary<SortAndFilterInfo.SORT_TYPE, KEY>(){
                    { SortAndFilterInfo.SORT_TYPE.LEVEL,        KEY.SORT_LEVEL          },
                    { SortAndFilterInfo.SORT_TYPE.RARITY,       KEY.SORT_RARITY         },
                    { SortAndFilterInfo.SORT_TYPE.MAX_LEVEL,    KEY.SORT_MAX_LEVEL      },
                    { SortAndFilterInfo.SORT_TYPE.EQUIPPED,     KEY.SORT_EQUIPPED       },
                    { SortAndFilterInfo.SORT_TYPE.GET_DATE,     KEY.SORT_GET_DATE       },
                    { SortAndFilterInfo.SORT_TYPE.HP,           KEY.SORT_HP             },
                    { SortAndFilterInfo.SORT_TYPE.STR,          KEY.SORT_STR            },
                    { SortAndFilterInfo.SORT_TYPE.INT,          KEY.SORT_INT            },
                    { SortAndFilterInfo.SORT_TYPE.VIT,          KEY.SORT_VIT            },
                    { SortAndFilterInfo.SORT_TYPE.MND,          KEY.SORT_MND            },
                    { SortAndFilterInfo.SORT_TYPE.AGI,          KEY.SORT_AGI            },
                    { SortAndFilterInfo.SORT_TYPE.HIT,          KEY.SORT_HIT            },
                    { SortAndFilterInfo.SORT_TYPE.DODGE,        KEY.SORT_DODGE          },
                    { SortAndFilterInfo.SORT_TYPE.CRI,          KEY.SORT_CRI            },
                    { SortAndFilterInfo.SORT_TYPE.FIRE,         KEY.SORT_FIRE           },
                    { SortAndFilterInfo.SORT_TYPE.WIND,         KEY.SORT_WIND           },
                    { SortAndFilterInfo.SORT_TYPE.THUNDER,      KEY.SORT_THUNDER        },
                    { SortAndFilterInfo.SORT_TYPE.ICE,          KEY.SORT_ICE            },
                    { SortAndFilterInfo.SORT_TYPE.LIGHT,        KEY.SORT_LIGHT          },
                    { SortAndFilterInfo.SORT_TYPE.DARK,         KEY.SORT_DARK           },
                    { SortAndFilterInfo.SORT_TYPE.IL,           KEY.SORT_IL             },
                    { SortAndFilterInfo.SORT_TYPE.RECORD_DATE,  KEY.SORT_RECORD_DATE    },
                    { SortAndFilterInfo.SORT_TYPE.RESET_DATE,   KEY.SORT_RESET_DATE     },
                    { SortAndFilterInfo.SORT_TYPE.DEADLINE,     KEY.SORT_DEADLINE       },
                    { SortAndFilterInfo.SORT_TYPE.SETTED_FAITH, KEY.SORT_SETTED_FAITH   },
                };
                return sort_type_text_keys_;
            }
        }

        /// <summary>
        /// Covers four raid list sort types; any other value gets no label and
        /// GetRaidListSortTypeText returns string.Empty.
        /// </summary>
        private static Dictionary<EnumDefine.QUEST_RAID_LIST_SORT_TYPE, KEY> RaidListSortTypeTextKeys
        {
            get
            {
                if (raid_list_sort_type_text_keys_ != null) return raid_list_sort_type_text_keys_;

                raid_list_sort_type_text_keys_ = new Dictionary<EnumDefine.QUEST_RAID_LIST_SORT_TYPE, KEY>(){
                    { EnumDefine.QUEST_RAID_LIST_SORT_TYPE.TIME_LEFT,            KEY.QUEST_RAID_SORT_TYPE_TIME_LEFT             },
                    { EnumDefine.QUEST_RAID_LIST_SORT_TYPE.PARTICIPATED,  KEY.QUEST_RAID_SORT_TYPE_PARTICIPATED        },
                    { EnumDefine.QUEST_RAID_LIST_SORT_TYPE.HIGH_RAID_LEVEL,  KEY.QUEST_RAID_SORT_TYPE_HIGH_RAID_LEVEL       },
                    { EnumDefine.QUEST_RAID_LIST_SORT_TYPE.LOWER_RAID_LEVEL,     KEY.QUEST_RAID_SORT_TYPE_LOWER_RAID_LEVEL      },
                };
                return raid_list_sort_type_text_keys_;
            }
        }

        /// <summary>
        /// Turns a sort type into its label in two steps: SORT_TYPE.HP maps to KEY.SORT_HP (40042),
        /// which GetText then looks up in the cache. Both an unmapped sort type and a mapped key
        /// with no loaded row yield string.Empty.
        /// </summary>
        public static string GetSortTypeText(SortAndFilterInfo.SORT_TYPE sort_type)
        {
            KEY key = KEY.INVALID;

            if (!SortTypeTextKeys.TryGetValue(sort_type, out key))
            {
                return string.Empty;
            }

            return GetText(key);
        }

        /// <summary>
        /// Same two-step lookup for the raid list: TIME_LEFT maps to
        /// KEY.QUEST_RAID_SORT_TYPE_TIME_LEFT (23110), which GetText resolves; unmapped values
        /// return string.Empty.
        /// </summary>
        public static string GetRaidListSortTypeText(EnumDefine.QUEST_RAID_LIST_SORT_TYPE sort_type)
        {
            KEY key = KEY.INVALID;

            if (!RaidListSortTypeTextKeys.TryGetValue(sort_type, out key))
            {
                return string.Empty;
            }

            return GetText(key);
        }

        /// <summary>
        /// Null until SetLocale runs; every load and lookup goes through it.
        /// </summary>
        private static ISearcher searcher_;
    }
}
