/*
 * Caches small user profiles and fetches missing ones from the server, one at a time, through a
 * state machine. Request either answers straight from the cache or records the listener under the
 * user id in request_list_. While the machine is Idle, Update moves it to InquiryState, which
 * picks one pending id at random and calls the client. The reply is stored in the cache, the cache
 * is trimmed, and every listener waiting on that id is notified before the machine returns to
 * Idle. Both dictionaries are created in Awake, so Request and the cache lookups depend on Awake
 * having run.
 */
using EventId = System.Int32;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpSimpleUserInfoLiteFsm : CpStateMachineBehaviourBase
    {
        /// <summary>
        /// Cache size at which Collect starts trimming down to this many entries.
        /// </summary>
        static readonly int kCachableCount = 100;
        //--------------------------------------------
        // nested class
        //--------------------------------------------

        public class UserInfoLite
        {
            private long user_id_;
            private int total_pow_;
            private string user_name_;
            private int user_exp_;
            private int main_job_id_;
            private int sub_job_id_;
            private long last_login_date_;
            private bool is_online_;
            private int user_rank_;

            public UserInfoLite(UserDetailLiteResponse response)
            {
                // Only the first list entry is read. InquiryState builds this only after checking
                // that the list is non-empty and that its first id is the one it asked for.
                user_id_ = response.userList[0].user_id;
                total_pow_ = response.userList[0].total_pow;
                user_name_ = response.userList[0].user_name;
                user_exp_ = response.userList[0].user_exp;
                main_job_id_ = response.userList[0].main_job_id;
                sub_job_id_ = response.userList[0].sub_job_id;
                last_login_date_ = response.userList[0].last_login_date;
                // Online when the ONLINE bit is set in condition_status.
                is_online_ = (0 != (response.userList[0].condition_status & (int)FollowerInfo.CONDITION_BIT.ONLINE)) ? true : false;
                user_rank_ = response.userList[0].user_rank;
            }

            public UserInfoLite(FollowerInfo info)
            {
                user_id_ = info.UserId;
                total_pow_ = info.TotalPow;
                user_name_ = info.UserName;
                // Follower data supplies no exp or online state here, so these are fixed at 0 and
                // false.
                user_exp_ = 0;
                main_job_id_ = info.MainJobId;
                sub_job_id_ = info.SubJobId;
                last_login_date_ = info.LastLoginDate;
                is_online_ = false;
                user_rank_ = info.UserRank;
            }

            public long UserId { get { return user_id_; } }
            public string UserName { get { return user_name_; } }
            public int UserRank { get { return user_rank_; } }
            public int UserExp { get { return user_exp_; } }
            public int TotalPow { get { return total_pow_; } }
            public int MainJobId { get { return main_job_id_; } }
            public int SubJobId { get { return sub_job_id_; } }
            public long LastLoginDate { get { return last_login_date_; } }
            public bool IsOnline { get { return is_online_; } }

            /// <summary>
            /// Only name, rank, total power and main job are compared. Changes to exp, sub job,
            /// login date or online state count as equal.
            /// </summary>
            public bool IsEqualsToChatInfo(UserInfoLite lhs)
            {
                if (UserName != lhs.UserName) { return false; }
                if (UserRank != lhs.UserRank) { return false; }
                if (TotalPow != lhs.TotalPow) { return false; }
                if (MainJobId != lhs.MainJobId) { return false; }
                return true;
            }
        }

        protected class UserInfoCache
        {
            private long lastaccess_unixtime_seconds_;
            private UserInfoLite user_info_;

            private UserInfoCache() { }

            public UserInfoCache(UserInfoLite uil)
            {
                user_info_ = uil;
                // Stamped with the current UTC seconds; Collect ranks entries by this value.
                lastaccess_unixtime_seconds_ = CpGlobalTime.getUtcNowTimeSec();
            }

            public UserInfoCache(UserInfoLite uil, long t)
            {
                user_info_ = uil;
                lastaccess_unixtime_seconds_ = t;
            }

            public UserInfoLite UserInfo { get { return user_info_; } }
            public long LastAccessUnixtimeSeconds { get { return lastaccess_unixtime_seconds_; } }

            /// <summary>
            /// Returns true and replaces the stored info only when IsEqualsToChatInfo finds a
            /// difference. The last-access time is left unchanged either way.
            /// </summary>
            public bool ImportFollowInfo(FollowerInfo info)
            {
                UserInfoLite uil = new UserInfoLite(info);
                if (!user_info_.IsEqualsToChatInfo(uil))
                {
                    user_info_ = uil;
                    return true;
                }
                return false;
            }

            public void UpdateLastAccess()
            {
                lastaccess_unixtime_seconds_ = CpGlobalTime.getUtcNowTimeSec();
            }
        }

        protected class UserInfoLiteRequest
        {
            private ICpSimpleUserInfoLiteListener listener_;
            private object user_data_;
            private UserInfoLiteRequest() { }

            public UserInfoLiteRequest(ICpSimpleUserInfoLiteListener listener, object user_data)
            {
                listener_ = listener;
                user_data_ = user_data;
            }

            public ICpSimpleUserInfoLiteListener Listener { get { return listener_; } }
            private object UserData { get { return user_data_; } }
        }

        //------------------------------------------------

        protected enum StateEvent
        {
            Finished,
        }

        protected class IdleState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {

        }

        protected class InitState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            public override void Enter()
            {
                CpSimpleUserInfoLiteFsm fsm = Owner as CpSimpleUserInfoLiteFsm;
                fsm.SetupEnvironment();

                // Setup completes synchronously, so Init moves straight on to Idle.
                Fsm.SendEvent((EventId)StateEvent.Finished);
            }
        }

        protected class InquiryState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            private CpSimpleUserInfoLiteFsm simple_userinfo_lite_fsm_;
            private long inquery_user_id_;

            public override void Enter()
            {
                simple_userinfo_lite_fsm_ = Owner as CpSimpleUserInfoLiteFsm;
                if (0 < simple_userinfo_lite_fsm_.InqueryInfo.Count)
                {
                    // Random.Range with int arguments excludes the max, giving an index from 0 to
                    // Count-1. Dictionary order is unspecified, so the pick is effectively
                    // arbitrary.
                    int index = UnityEngine.Random.Range(0, simple_userinfo_lite_fsm_.InqueryInfo.Count);
                    inquery_user_id_ = simple_userinfo_lite_fsm_.InqueryInfo.ElementAt(index).Key;

                    // The state stays in Inquiry until OnResnponceApi runs. Because Update only
                    // triggers from Idle, at most one fetch is in flight.
                    simple_userinfo_lite_fsm_.UserDetailLiteClient.DoRequest(inquery_user_id_, OnResnponceApi);
                }
                else
                {
                    // Nothing pending, so the machine goes back to Idle.
                    Fsm.SendEvent((EventId)StateEvent.Finished);
                }
            }

            public override void Exit()
            {
            }

            private void OnResnponceApi(UserDetailLiteResponse result)
            {
                // A null reply, a non-success result, an empty list, or a mismatched id each fail
                // every listener waiting on the asked id.
                if (result == null || result.result != (int)ApiResult.SUCCESS)
                {
                    // 失敗処理(とりあえず)
                    simple_userinfo_lite_fsm_.RequestCallback_Failed(inquery_user_id_);
                }
                else if (0 < result.userList.Count && inquery_user_id_ == result.userList[0].user_id)
                {
                    // 正しいリクエスト
                    UserInfoLite uil = new UserInfoLite(result);

                    // キャッシュ追加
                    simple_userinfo_lite_fsm_.AddUserInfo(uil.UserId, uil);
                    // キャッシュの数調整
                    simple_userinfo_lite_fsm_.Collect();

                    // リクエストリストに積んでるもの全てにデータ渡す
                    simple_userinfo_lite_fsm_.RequestCallback_Success(uil.UserId);
                }
                else
                {
                    // 失敗処理(とりあえず)
                    simple_userinfo_lite_fsm_.RequestCallback_Failed(inquery_user_id_);
                }

                // Back to Idle; if more ids are pending, the next Update starts another inquiry.
                Fsm.SendEvent((EventId)StateEvent.Finished);
            }
        }

        // ==== 最低限の情報キャッシュ置きます
        private CpUserDetailLiteClient user_detail_lite_client_;
        /// <summary>
        /// Pending listeners per user id, cleared for an id once its fetch succeeds or fails.
        /// </summary>
        private Dictionary<long, List<UserInfoLiteRequest>> request_list_;
        /// <summary>
        /// Cached profiles per user id, each with a last-access time used for trimming.
        /// </summary>
        private Dictionary<long, UserInfoCache> cached_list_;

        //--------------------------------------------

        public CpSimpleUserInfoLiteFsm()
        {
        }

        /// <summary>
        /// ユーザリスト要求
        /// </summary>
        /// <param name="user_id"></param>
        /// <param name="listener"></param>
        /// <param name="user_data"></param>
        public void Request(long user_id, ICpSimpleUserInfoLiteListener listener, object user_data, bool use_cache = true)
        {
            // ローカルキャッシュ探査
            // ※ あると探査しきれない場合もあり

            // 存在していれば
            if (cached_list_.ContainsKey(user_id))
            {
                // With use_cache the listener is answered synchronously and the entry's access
                // time is refreshed. Without it the entry is dropped, so a fresh fetch is queued
                // below.
                if (use_cache)
                {
                    listener.OnSuccessedReceiveSimpleUserInfoLite(cached_list_[user_id].UserInfo);
                    cached_list_[user_id].UpdateLastAccess();
                    return;
                }
                else
                {
                    cached_list_.Remove(user_id);
                }
            }

            // リクエストが引っかかっていれば積む
            if (request_list_.ContainsKey(user_id))
            {
                // A listener already waiting on this id is not added twice, and the user_data from
                // its first call is kept.
                var result = request_list_[user_id].Find(x => x.Listener == listener);
                if (null == result)
                {
                    request_list_[user_id].Add(new UserInfoLiteRequest(listener, user_data));
                }
            }
            else
            {
                // The first request for an id creates its list, which makes the id pending for
                // Update.
                request_list_.Add(user_id, new List<UserInfoLiteRequest> { new UserInfoLiteRequest(listener, user_data) });
            }
        }

        // Updateの中でユーザ情報を更新した際に反映する
        public bool UpdateCachedInfo(FollowerInfo info)
        {
            // Only existing cache entries are refreshed; a follower not yet cached is not added.
            if (null != info && cached_list_.ContainsKey(info.UserId))
            {
                return cached_list_[info.UserId].ImportFollowInfo(info);
            }

            return false;
        }

        /// <summary>
        /// ローカルキャッシュ取得
        /// 存在しない場合は　null
        /// </summary>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public UserInfoLite GetCachedInfo(long user_id)
        {
            // Returns null when the id has no cached entry, and does not refresh the access time.
            if (cached_list_.ContainsKey(user_id))
            {
                return cached_list_[user_id].UserInfo;
            }

            return null;
        }

        // キャッシュの数調整
        protected void Collect()
        {
            // キャッシュの化石化防止のために
            // 外側から触れるタイミングで掃除する
            if (kCachableCount <= cached_list_.Count)
            {
                // ソート
                List<KeyValuePair<long, UserInfoCache>> kVals = sortByValue(cached_list_);

                // 古いデータを削る（新しい順にソートしてるので）
                for (int i = kVals.Count, kMax = kCachableCount; kMax < i; ++kMax)
                {
                    // kVals is sorted newest first, so indices from kCachableCount upward are the
                    // oldest. Example: with 103 entries, indices 100, 101 and 102 are removed,
                    // leaving 100. With exactly 100 entries the loop does not run.
                    cached_list_.Remove(kVals[kMax].Key);
                }
            }
        }

        // ユーザ情報の取得時にアップデートする
        protected void AddUserInfo(long user_id, UserInfoLite uil)
        {
            // Replacing the entry also resets its access time to now.
            if (cached_list_.ContainsKey(user_id))
            {
                cached_list_[user_id] = new UserInfoCache(uil);
            }
            else
            {
                cached_list_.Add(user_id, new UserInfoCache(uil));
            }
        }

        // ディクショナリのソート関数
        /// <summary>
        /// 値でソート(System.Collections.Generic.Dictionaryのエレメントをlistにして返す)
        /// 最終アクセス時刻の新しい順
        /// </summary>
        /// <param name="dict">ソートするDictionary</param>
        /// <returns>List[KeyValuePair[Key, Value]]</returns>
        static private List<KeyValuePair<long, UserInfoCache>> sortByValue(Dictionary<long, UserInfoCache> dict)
        {
            // Dictionaryの要素をリストへ格納
            List<KeyValuePair<long, UserInfoCache>> list = new List<KeyValuePair<long, UserInfoCache>>(dict);
            // 並び替え
            list.Sort((lhs, rhs) =>
            {
                // A descending sort by access time. Example: rhs 200 and lhs 100 give +100, so lhs
                // sorts after rhs and newer entries come first.
                return (int)(rhs.Value.LastAccessUnixtimeSeconds - lhs.Value.LastAccessUnixtimeSeconds);
            });

            return list;
        }

        // Apiリクエスト用処理分け
        protected void RequestCallback_Success(long user_id)
        {
            // The entry was added just before this call, so the indexer does not throw.
            UserInfoLite uil = cached_list_[user_id].UserInfo;

            // リクエストが引っかかっていれば一斉に返す
            if (request_list_.ContainsKey(user_id))
            {
                // Every waiting listener receives the same UserInfoLite object. The id is then
                // removed, so a later Request for it starts a new fetch unless it is served from
                // the cache.
                List<UserInfoLiteRequest> llr = request_list_[user_id];
                for (int i = llr.Count, max = 0; max < i; ++max)
                {
                    llr[max].Listener.OnSuccessedReceiveSimpleUserInfoLite(uil);
                }

                // リクエストリスト削除
                // データ帰ってきたら一気に処理してるので
                request_list_.Remove(user_id);
            }
        }

        // Apiリクエスト用処理分け
        protected void RequestCallback_Failed(long user_id)
        {
            // リクエストが引っかかっていれば一斉に返す
            if (request_list_.ContainsKey(user_id))
            {
                // Failure path: each waiting listener is told, and the id is dropped so it can be
                // requested again.
                List<UserInfoLiteRequest> llr = request_list_[user_id];
                for (int i = llr.Count, max = 0; max < i; ++max)
                {
                    llr[max].Listener.OnFailedReceiveSimpleUserInfoLite();
                }

                // リクエストリスト削除
                // データ帰ってきたら一気に処理してるので
                request_list_.Remove(user_id);
            }
        }

        // 各種環境構築
        protected override bool SetupEnvironment()
        {
            // The client is created once and reused across inquiries.
            if(null == user_detail_lite_client_) {
                user_detail_lite_client_ = new CpUserDetailLiteClient();
            }
            return true;
        }

        //==============================================================================
        // MonoBehaviour
        //==============================================================================
        protected override void Awake()
        {
            base.Awake();
            request_list_ = new Dictionary<long, List<UserInfoLiteRequest>>();
            cached_list_ = new Dictionary<long, UserInfoCache>();
        }

        protected override void Update()
        {
            base.Update();

            // リクエストが入ってきたらループ内にIDt突っ込んで取りに行く
            if ((0 < request_list_.Count) && (typeof(IdleState) == state_machine_.CurrentStateType))
            {
                // While a fetch is in flight the machine is in Inquiry, so new requests only
                // accumulate until it returns to Idle.
                state_machine_.SendEvent((EventId)StateEvent.Finished);
            }
        }
        //==============================================================================
        // プロパティ
        //==============================================================================
        protected CpUserDetailLiteClient UserDetailLiteClient { get { return user_detail_lite_client_; } }
        /// <summary>
        /// Exposes the live pending-request dictionary to InquiryState, which picks ids from it.
        /// </summary>
        protected Dictionary<long, List<UserInfoLiteRequest>> InqueryInfo { get { return request_list_; } }

        protected override void InitStateTable()
        {
            // Init goes to Idle, and Idle and Inquiry alternate. A single Finished event drives
            // every transition.
            state_machine_.AddTransition<InitState, IdleState>((EventId)StateEvent.Finished);
            state_machine_.AddTransition<IdleState, InquiryState>((EventId)StateEvent.Finished);
            state_machine_.AddTransition<InquiryState, IdleState>((EventId)StateEvent.Finished);

            state_machine_.SetStartState<InitState>();
        }
    }
}
