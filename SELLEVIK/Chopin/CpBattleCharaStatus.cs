/*
 * Tracks a character's active status effects, grouped by status ID. Each Status keeps a list of
 * StatusData entries sorted by remaining time, plus an interval clock. How a new entry combines
 * with existing ones depends on the overlap mode, read from the ailment group table when AddStatus
 * first meets the ID. Update ticks every Status each call, but expired entries stay until
 * something clears them. Removal is two-step: AddRemoveRequest queues at most one request per ID,
 * and ExecRemoveRequest applies the queue and returns the IDs it touched. Status objects are never
 * taken out of status_list_, only emptied. OnClearStatus fires whenever a clear leaves a Status
 * empty.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    public class CpBattleCharaStatus
    {
        /// <summary>
        /// How much a removal request clears; TIMEALL keeps the infinite entries.
        /// </summary>
        public enum RemoveType
        {
            /// <summary>
            /// VALUEONE removes the first entry whose value equals the request's value, and
            /// VALUEALL removes every such entry. ALL, and any value not listed here, falls through
            /// to ClearStatus in ExecRemoveRequest.
            /// </summary>
            VALUEONE = 1,
            ALL = 2,
            TIMEALL = 3,
            VALUEALL = 4,
        }

        public enum Id
        {
            Normal = 0,
        }

        /// <summary>
        /// Status IDs that the battle commands set and check (DEAD is CpBattleBadStatusConfig's Dead).
        /// </summary>
        public enum STATUS_ID
        {
            DEAD = CpBattleBadStatusConfig.BadStatusIndex.Dead,
            FIXED = 4,
        }

        public enum AilmentCategory
        {
            Charge = 5,
        }

        /// <summary>
        /// Kind of a status group: GOOD is a buff (StatusAilmentGroupData.Type 1).
        /// </summary>
        public enum AilmentKind
        {
            GOOD = 1,
            BAD = 2,
            ANOTHER = 3,
        }

        /// <summary>
        /// A queued removal. value_ matters only for VALUEONE and VALUEALL, and id_ stays -1 until
        /// AddRemoveRequest sets it.
        /// </summary>
        public class StatusRemoveRequest
        {
            public float value_ = 0;
            public int id_ = -1;
            public RemoveType remove_type_ = RemoveType.VALUEONE;
        }

        /// <summary>
        /// GetTime, GetHit and GetValue carry CpLuaIgnoreBind, while the setters and GetID do not.
        /// </summary>
        [CpLuaClass("BattleStatusRequest")]
        public class BattleStatusRequest
        {
            private int hit_ = 0;
            /// <summary>
            /// ステータスID
            /// </summary>
            private int id_ = -1;
            /// <summary>
            /// ステータスの継続時間
            /// </summary>
            private float time_ = -1;
            /// <summary>
            /// ステータスの値
            /// </summary>
            private float value_ = 0;

            /// <summary>
            /// Defaults: ID -1, time -1 and value 0. Status.Add treats a negative time as an
            /// infinite entry, so a request whose time is never set lasts until cleared.
            /// </summary>
            public BattleStatusRequest()
            {

            }

            public int GetID()
            {
                return id_;
            }

            [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
            public float GetTime()
            {
                return time_;
            }

            [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
            public int GetHit()
            {
                return hit_;
            }

            public void SetID(int id)
            {
                id_ = id;
            }

            public void SetTime(float time)
            {
                time_ = time;
            }

            public void SetHit(int hit)
            {
                hit_ = hit;
            }

            public void SetValue(float value)
            {
                value_ = value;
            }

            [SELLEVIK.Chopin.Script.CpLuaIgnoreBind]
            public float GetValue()
            {
                return value_;
            }

        }

        /// <summary>
        /// One stacked instance of a status. For a finite entry, time_ counts down, and a negative
        /// value means it has run out. delete_ is read by IsAllFinish and GetDeleteValList.
        /// </summary>
        public class StatusData
        {
            /// <summary>
            /// 無限か
            /// </summary>
            public bool isinf_ = false;
            /// <summary>
            /// 削除フラグ
            /// </summary>
            public bool delete_ = false;
            /// <summary>
            /// 残り時間
            /// </summary>
            public float time_ = -1;
            /// <summary>
            /// 値
            /// </summary>
            public float value_ = 0;

            public StatusData()
            {

            }

            public float GetValue()
            {
                return value_;
            }

            public float GetTime()
            {
                return time_;
            }

            /// <summary>
            /// 経過時間を更新する
            /// </summary>
            /// <param name="deltatime"></param>
            public void ExpendTime(float deltatime)
            {
                // Infinite entries never count down, so they stay active until a clear removes
                // them.
                if(isinf_)
                {
                    return;
                }

                // Once time has gone negative it stops changing. For example, 0.5 left with a
                // delta of 0.7 becomes -0.2 and stays there.
                if(time_ < 0)
                {
                    return;
                }

                time_ -= deltatime;
            }
        }

        /// <summary>
        /// datas is kept sorted by time_ in ascending order. Infinite entries have negative time,
        /// so they sort to the front, and the last entry is the one with the most time left.
        /// </summary>
        public class Status
        {
            private int id_ = 0;
            private System.Collections.Generic.List<StatusData> datas = new System.Collections.Generic.List<StatusData>();

#region INTERVALシステム
            /// <summary>
            /// Collects elapsed time while the status is active, and IsInterval spends it in fixed
            /// steps.
            /// </summary>
            private float interval_time_ = 0;
#endregion
            /// <summary>
            /// 重複の挙動 (Add: entries stack)
            /// </summary>
            private CpAilmentTableAccessor.OverlapMode overlap_ = CpAilmentTableAccessor.OverlapMode.Add;

            /// <summary>
            /// Without an overlap argument, the mode stays Add, so every Add call stacks a new
            /// entry.
            /// </summary>
            public Status(int id)
            {
                id_ = id;
            }

            public Status(int id, CpAilmentTableAccessor.OverlapMode overlap) : this(id)
            {
                overlap_ = overlap;
            }

            public int ID
            {
                get { return id_; }
            }

            /// <summary>
            /// アイコン表示するか
            /// </summary>
            /// <returns></returns>
            public bool IsIconShow()
            {
                // An ID with no group table row counts as hidden rather than throwing.
                var data = CpAilmentTableAccessor.GetStatusAilmentGroupData(id_);
                if(data == null)
                {
                    return false;
                }

                return data.IconShow == 1;
            }

            public bool Add(float time, float value = 0)
            {
                // None: an active status is not taken again. AddTime: the longest finite entry
                // runs on for the added time.
                if (IsValid() && overlap_ == CpAilmentTableAccessor.OverlapMode.None)
                {
                    return false;
                }
                if (IsValid() && overlap_ == CpAilmentTableAccessor.OverlapMode.AddTime)
                {
                    // Because of the ascending sort, the last entry has the most time left. For
                    // example, with entries of 3 s and 8 s, adding 5 s turns 8 into 13. If every
                    // entry is infinite, the last one is infinite too, so nothing is extended but
                    // true is still returned.
                    StatusData longest = datas[datas.Count - 1];
                    if (!longest.isinf_)
                    {
                        longest.time_ += time;
                    }
                    return true;
                }

                // Modes other than None and AddTime (Add, Multi and others) reach this point and
                // stack a separate entry.
                StatusData data = new StatusData();
                data.time_ = time;
                data.value_ = value;

                // Any negative time marks the entry infinite. The default -1 from
                // BattleStatusRequest is one such case.
                if (data.time_ < 0)
                {
                    data.isinf_ = true;
                }

                datas.Add(data);
                // The interval clock restarts only when the status goes from empty to one entry.
                // Stacking onto an active status keeps the clock running.
                if(datas.Count == 1)
                {
                    interval_time_ = 0;
                }
                
                // Sorting after each append keeps the longest entry last, which the AddTime branch
                // relies on.
                datas.Sort((a, b) => { return a.time_ < b.time_ ? -1 : 1; });
                return true;
            }

            /// <summary>
            /// クリアする
            /// </summary>
            public void Clear()
            {
                // Besides emptying the entries, this restarts the interval clock.
                datas.Clear();
                interval_time_ = 0;
            }

            /// <summary>
            /// クリアする
            /// </summary>
            /// <param name="containe_inf">無限を含めるか</param>
            public void Clear(bool containe_inf)
            {
                if(containe_inf)
                {
                    Clear();
                    return;
                }

                // Keeps only the infinite entries. The interval clock is left as it was, unlike in
                // the full Clear.
                datas.RemoveAll((x) => {
                    return x.isinf_ == false; } 
                );
            }

            /// <summary>
            /// 時間経過
            /// </summary>
            /// <param name="time"></param>
            public void Expend(float time)
            {
                // An empty status skips the tick, so its interval clock does not advance while
                // inactive.
                if(IsValid() == false)
                {
                    return;
                }

                for (int i = 0; i < datas.Count; i++ )
                {
                    // Ticks each entry, but expired entries are not removed. They stay with
                    // negative time until a clear removes them.
                    datas[i].ExpendTime(time);
                }
                // INTERVAL用の経過時間を加算
                interval_time_ += time;
            }
            /// <summary>
            /// 効果が存在するか
            /// </summary>
            /// <returns></returns>
            public bool IsValid()
            {
                return datas.Count > 0;
            }

            /// <summary>
            /// INTERVALが来たか
            /// </summary>
            /// <param name="interval"></param>
            public bool IsInterval(float interval)
            {
                bool isneed = false;

                // The interval is subtracted rather than the clock being zeroed, so leftover time
                // carries over. For example, with an interval of 1.0 and 1.3 accumulated, this
                // returns true and leaves 0.3. At most one interval is spent per call, so 2.5
                // accumulated needs two calls.
                if(interval_time_ >= interval)
                {
                    isneed = true;
                    interval_time_ -= interval;
                }

                return isneed;
            }

            /// <summary>
            /// 全有限の状態異常が終わっているかチェック
            /// </summary>
            /// <returns></returns>
            public bool IsAllFinish()
            {
                // Collects the finite entries that have run out and are not marked deleted. The
                // result is true only if every entry is one of these. An empty status gives true,
                // and any infinite or still-running entry gives false.
                var data = datas.FindAll((x) =>{  return x.time_ < 0 && x.isinf_ == false && x.delete_ == false; } );
                
                if(data.Count < datas.Count)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// ステータスに入っているデータをすべて取得する
            /// </summary>
            /// <returns></returns>
            public StatusData[] GetAllData()
            {
                // The array is new, but it holds the same StatusData objects, so changing an entry
                // through it changes the status.
                return datas.ToArray();
            }

            /// <summary>
            /// The entries' values: multiplied for Multi, summed otherwise (0 when empty).
            /// </summary>
            public float GetVal()
            {
                // Multi multiplies the values: for example, 1.5 and 2 give 3. An empty status
                // returns 0 rather than the product's starting value of 1.
                if (overlap_ == CpAilmentTableAccessor.OverlapMode.Multi)
                {
                    float ret = 1;
                    datas.ForEach(x => ret *= x.value_);
                    return datas.Count > 0 ? ret : 0;
                }
                float sum = 0;
                // In every other mode the values are added, and an empty status sums to 0.
                datas.ForEach(x => sum += x.value_);
                return sum;
            }

            /// <summary>
            /// Values of the finite entries that have run out or are marked deleted.
            /// </summary>
            public float[] GetDeleteValList()
            {
                // Picks entries flagged delete_, and finite entries whose time has gone negative,
                // and returns their values in list order.
                return datas.FindAll(x => x.delete_ || (x.time_ < 0 && x.isinf_ == false)).ConvertAll(x => x.value_).ToArray();
            }

            /// <summary>
            /// Removes the entries holding value, only the first when single.
            /// </summary>
            public void ClearValue(float value, bool single)
            {
                // Matching uses exact float equality, so the value must equal the stored one
                // exactly. When single is true, the loop stops after the first removal.
                int index = datas.FindIndex(x => x.value_ == value);
                while (index >= 0)
                {
                    datas.RemoveAt(index);
                    index = single ? -1 : datas.FindIndex(x => x.value_ == value);
                }
            }
        }

        /// <summary>
        /// ステータスリスト
        /// </summary>
        private System.Collections.Generic.List<Status> status_list_ = new System.Collections.Generic.List<Status>(8);

        /// <summary>
        /// 登録されている状態異常の削除リクエストリスト
        /// </summary>
        private System.Collections.Generic.List<StatusRemoveRequest> remove_request_ = new System.Collections.Generic.List<StatusRemoveRequest>();
        /// <summary>
        /// 作業用のID配列
        /// </summary>
        private System.Collections.Generic.List<int> work_id_list_ = new System.Collections.Generic.List<int>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CpBattleCharaStatus()
        {

        }

        /// <summary>
        /// リストを取得する
        /// </summary>
        /// <returns></returns>
        [CpLuaIgnoreBind]
        public System.Collections.Generic.List<Status> GetList()
        {
            // The live list is returned, so changes made by callers affect this status set
            // directly.
            return status_list_;
        }

        /// <summary>
        /// Called with the status ID and whether its group row shows an icon, after every
        /// successful add.
        /// </summary>
        public event System.Action<int, bool> OnAddStatus;
        /// <summary>
        /// Called with the status ID when a clear leaves that status with no entries.
        /// </summary>
        public event System.Action<int/*要素ID*/> OnClearStatus;
        /// <summary>
        /// ステータスの追加リクエストを発行する
        /// </summary>
        /// <param name="param">追加を行うステータスのリクエスト</param>
        /// <returns>追加できたか</returns>
        public bool AddStatus(BattleStatusRequest param)
        {
            if(param == null)
            {
                return false;
            }

            int id = param.GetID();
            // 既にあるかチェック
            var find_status = status_list_.Find((x) => {  return x.ID == id; } );
            if (find_status == null)
            {
                // The first request for an ID creates its Status, with the overlap mode taken from
                // the group table row. A row must exist for the ID because it is read without a
                // null check.
                find_status = new Status(id, (CpAilmentTableAccessor.OverlapMode)CpAilmentTableAccessor.GetStatusAilmentGroupData(id).StatusAilmentOverlapId);
                // The new Status is stored before Add runs, so it remains in the list even if Add
                // refuses the entry.
                status_list_.Add(find_status);
            }

            // Add refuses an entry only in None mode while the status is active. In that case no
            // event fires.
            if(find_status.Add(param.GetTime(), param.GetValue()) == false)
            {
                return false;
            }

            // Looks the group row up again to decide whether the icon shows.
            bool isshow = IsShowStatus(find_status.ID);
            if(OnAddStatus != null)
            {
                OnAddStatus(find_status.ID, isshow);
            }

            return true;
        }

        /// <summary>
        /// ステータスのクリアを行う
        /// </summary>
        /// <param name="id"></param>
        public void ClearStatus(int id)
        {
            // 持ってるか確認
            Status find_status = status_list_.Find((x) =>{  return x.ID == id; } );
            if(find_status != null)
            {
                // A full clear always leaves the status empty. The event therefore fires whenever
                // the ID exists and a handler is attached, even if the status was already empty.
                find_status.Clear();
                // 所持しているステータスがなくなっていたらイベントを呼ぶ
                if(find_status.IsValid() == false && OnClearStatus != null)
                {
                    OnClearStatus(find_status.ID);
                }
            }
        }

        /// <summary>
        /// Clears the timed entries of one status, keeping the infinite ones.
        /// </summary>
        public void ClearStatusHasTime(int id)
        {
            Status find_status = status_list_.Find((x) => { return x.ID == id; });
            if (find_status != null)
            {
                // Only timed entries go. If infinite ones remain, the status stays valid and no
                // clear event fires.
                find_status.Clear(false);
                if (find_status.IsValid() == false && OnClearStatus != null)
                {
                    OnClearStatus(find_status.ID);
                }
            }
        }

        /// <summary>
        /// Removes the first entry of the status that holds value.
        /// </summary>
        public void ClearValueStatusSingle(int id, float value)
        {
            ClearValueStatus(id, value, true);
        }

        /// <summary>
        /// Removes every entry of the status that holds value.
        /// </summary>
        public void ClearValueStatusAll(int id, float value)
        {
            ClearValueStatus(id, value, false);
        }

        private void ClearValueStatus(int id, float value, bool single)
        {
            Status find_status = status_list_.Find((x) => { return x.ID == id; });
            // Acts only on a status that currently has entries, so a value removal on an empty
            // status fires no event.
            if (find_status != null && find_status.IsValid())
            {
                find_status.ClearValue(value, single);
                if (find_status.IsValid() == false && OnClearStatus != null)
                {
                    OnClearStatus(find_status.ID);
                }
            }
        }

        /// <summary>
        /// The value of an active status (0 when it is not held).
        /// </summary>
        public double GetStatusValue(int id)
        {
            Status find_status = GetStatus(id);
            // The float from GetVal is widened to double. An ID never added gives 0, and so does
            // an emptied Multi status.
            return find_status != null ? find_status.GetVal() : 0;
        }

        /// <summary>
        /// ステータスのクリアを行う
        /// </summary>
        /// <param name="contain_inf">無限を含めるか</param>
        public void ResetStatus(bool contain_inf)
        {
            // Clears every known status. The clear event fires for each one left empty, including
            // those that were already empty.
            for (int i = 0; i < status_list_.Count; i++)
            {
                status_list_[i].Clear(contain_inf);
                // 所持しているステータスがなくなっていたらイベントを呼ぶ
                if (status_list_[i].IsValid() == false && OnClearStatus != null)
                {
                    OnClearStatus(status_list_[i].ID);
                }
            }
        }


        /// <summary>
        /// 更新処理
        /// /時間でステータスを減算させていっている
        /// </summary>
        public void Update(float time)
        {
            // Ticks each status by time. Expired entries are left for the clear and removal calls
            // to handle.
            for (int i = 0; i < status_list_.Count; i++)
            {
                status_list_[i].Expend(time);
            }
        }

        /// <summary>
        /// ステータスが有効　存在するかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsValid(int id)
        {
            Status find_status = status_list_.Find((x) => { return x.ID == id; } );

            // An ID that was never added has no Status object at all. That is different from one
            // that exists but is empty.
            if (find_status == null)
            {
                return false;
            }

            return find_status.IsValid();
        }

        /// <summary>
        /// ステータスの取得
        /// </summary>
        /// <returns></returns>
        public Status GetStatus(int id)
        {

            // Returns null for an ID never added. An emptied Status is still returned, because
            // entries are never taken out of the list.
            return status_list_.Find((x) => { return x.ID == id; });
        }

        /// <summary>
        /// ステータスの取得
        /// </summary>
        /// <returns></returns>
        public Status[] GetStatusAll()
        {
            // A snapshot array of the Status objects themselves.
            return status_list_.ToArray();
        }

        /// <summary>
        /// コンディション一覧を表示するか
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        public bool IsShowStatus(int groupid)
        {
            StatusAilmentGroupTable.StatusAilmentGroupData  data = CpAilmentTableAccessor.GetStatusAilmentGroupData(groupid);

            // The group row is read without a null check, so the ID must exist in the table.
            return data.IconShow == 1;
        }

        /// <summary>
        /// バフかどうか
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        public bool IsBuff(int groupid)
        {
            StatusAilmentGroupTable.StatusAilmentGroupData data = CpAilmentTableAccessor.GetStatusAilmentGroupData(groupid);

            // Type 1 is the buff kind, matching AilmentKind.GOOD.
            return data.Type == 1;
        }

        /// <summary>
        /// 状態異常の削除リクエストを追加する
        /// </summary>
        /// <param name="id"></param>
        public void AddRemoveRequest(int id)
        {
            // The short form queues a full clear of the status, with the value ignored.
            AddRemoveRequest(id, RemoveType.ALL, 0f);
        }

        public void AddRemoveRequest(int id, RemoveType remove_type, float value)
        {
            // 既に所持してある
            StatusRemoveRequest find_status = remove_request_.Find((x) =>  { return x.id_ == id; } );
            // A second request for an ID already queued is dropped, even with a different remove
            // type. The first request queued wins.
            if(find_status != null)
            {
                return;
            }

            StatusRemoveRequest request = new StatusRemoveRequest();
            request.id_ = id;
            request.remove_type_ = remove_type;
            request.value_ = value;
            
            remove_request_.Add(request);
        }

        /// <summary>
        /// 状態異常の削除を行う
        /// </summary>
        /// <returns></returns>削除した状態異常のID配列
        public int[] ExecRemoveRequest()
        {
            // The working list is reused between calls. The returned array is a fresh copy.
            work_id_list_.Clear();

            for (int i = 0; i < remove_request_.Count; i++)
            {
                if (remove_request_[i] == null)
                {
                    continue;
                }

                // 所持してない
                if(IsValid(remove_request_[i].id_) == false)
                {
                    // Requests for statuses with no entries are skipped. They are not reported in
                    // the result, and they are still discarded when the queue is cleared.
                    continue;
                }

                // Picks the clear by remove type. ALL and any other value ends in ClearStatus.
                if (remove_request_[i].remove_type_ == RemoveType.TIMEALL) ClearStatusHasTime(remove_request_[i].id_);
                else if (remove_request_[i].remove_type_ == RemoveType.VALUEONE) ClearValueStatusSingle(remove_request_[i].id_, remove_request_[i].value_);
                else if (remove_request_[i].remove_type_ == RemoveType.VALUEALL) ClearValueStatusAll(remove_request_[i].id_, remove_request_[i].value_);
                else ClearStatus(remove_request_[i].id_);


                // The ID is reported even when a value-based removal matched nothing, and the
                // check keeps each ID in the result once.
                if (work_id_list_.FindIndex((x) => { return  x == remove_request_[i].id_;} ) == -1)
                {
                    work_id_list_.Add(remove_request_[i].id_);
                }
            }

            // Every queued request is consumed, whether or not it was applied.
            remove_request_.Clear();

            return work_id_list_.ToArray();
        }
    }
}
