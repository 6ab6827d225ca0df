/*
 * Plain data classes with public fields and no behavior, used for friend, recruitment and group
 * payloads. Nested objects and lists are created in field initializers, so a newly built
 * RecrutmentData or GroupSummary never holds a null memmberList or leader. User ID widths differ
 * between classes. The recruitment classes and both leader classes hold user IDs as int, while
 * GroupMember, GroupApplicant and GroupInvited use long, so moving IDs between them needs a
 * conversion.
 */
using System.Collections.Generic;
using MiniJSON;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Groups quest, progress, battle, area and dungeon IDs with the server, lobby, room and
    /// session strings for one user.
    /// </summary>
    public class Map148_whereabouts
    {
        public int quest_status_id;
        public int progress_id;
        public int world_area_id;
        public int world_dungeon_id;
        public string server;
        public string lobby;
        public string room;
        public int actor;
        public int battle_status_id;
        public string session;
    }

    public class Map149_questList
    {
        public int world_area_id;
        public int recruitNumber;
        public long close_date_time;
    }

    /// <summary>
    /// join_user_id is an int, unlike the long user_id of the group classes below.
    /// </summary>
    public class Map150_memmberList
    {
        public int member_no;
        public int recruit_job_id;
        public int join_user_id;
        public int join_job_id;
        public int total_pow;
        public string user_name;
        public int user_exp;
        public int user_rank;
        public int main_job_id;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
    }

    /// <summary>
    /// One recruitment entry together with its poster's profile fields.
    /// </summary>
    public class RecrutmentData
    {
        public int user_finder_id;
        public int user_id;
        public int world_dungeon_id;
        public string description;
        public int emptyNumber;
        public int remainTime;
        public int total_pow;
        public string user_name;
        public int user_exp;
        public int user_rank;
        public int main_job_id;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
        /// <summary>
        /// Starts as an empty list and is filled with Map150_memmberList entries.
        /// </summary>
        public List<Map150_memmberList> memmberList = new List<Map150_memmberList>();
    };

    public class Map152_leader
    {
        public int user_id;
        public string name;
    }

    public class GroupSummary
    {
        public int user_group_id;
        public string name;
        public int join;
        public int mood;
        public int category;
        public int rank;
        public int total_pow_ave;
        public int member_cnt;
        public int max_member_cnt;
        public string info;
        public int own_join_type;
        public int own_authority_level;
        public long create_time;
        /// <summary>
        /// leader starts as an empty Map152_leader, so reading leader.name on a fresh instance
        /// gives null instead of throwing.
        /// </summary>
        public Map152_leader leader = new Map152_leader();
    }

    public class Map154_rank_mission
    {
        public string title;
        public string description;
        public int molecule;
        public int denominator;
    }


    /// <summary>
    /// Has the same fields as Map152_leader but is a distinct type, so one cannot be assigned to
    /// the other without copying fields.
    /// </summary>
    public class Map155_leader
    {
        public int user_id;
        public string name;
    }

    /// <summary>
    /// Has every field of GroupApplicant and GroupInvited plus authority_level and
    /// last_message_time.
    /// </summary>
    public class GroupMember
    {
        public long user_id;
        public int total_pow;
        public string user_name;
        public int user_exp;
        public int user_rank;
        public int main_job_id;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
        public long last_login_date;
        public string room;
        public int condition_status;
        public int world_dungeon_id;
        public bool is_updated;
        public int authority_level;
        public long last_message_time;
    }

    /// <summary>
    /// Has the same fields as GroupInvited, field for field, yet is a separate type.
    /// </summary>
    public class GroupApplicant
    {
        public long user_id;
        public int total_pow;
        public string user_name;
        public int user_exp;
        public int user_rank;
        public int main_job_id;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
        public long last_login_date;
        public string room;
        public int condition_status;
        public int world_dungeon_id;
        public bool is_updated;
    }

    /// <summary>
    /// Shares GroupMember's fields except authority_level and last_message_time.
    /// </summary>
    public class GroupInvited
    {
        public long user_id;
        public int total_pow;
        public string user_name;
        public int user_exp;
        public int user_rank;
        public int main_job_id;
        public int main_job_exp;
        public int sub_job_id;
        public int sub_job_exp;
        public long last_login_date;
        public string room;
        public int condition_status;
        public int world_dungeon_id;
        public bool is_updated;
    }
}
