/*
 * Applies score updates received as packed bytes directly to the scene's CpFieldInfoItem, without
 * queueing. AddCommand unpacks SendData and dispatches on ScoreType through a table filled in the
 * constructor. Type 1 sets the time from Score, records the time score and starts the stopwatch;
 * type 2 sets the damage score.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
    /*
     * eScoreType
     * 1起動時間
     * 2総ダメージ
     */
    public class CpBattleCommand_UpdateScore :CpBattleCommandContainer.CommandBase {
        private CpFieldInfoItem field_info_item_;
        private Dictionary<int, Action<SendData> > ranking_function_ = new Dictionary<int, Action<SendData>>();
        public CpBattleCommand_UpdateScore(CpBattleLuaSystem system) : base(system) {
            ranking_function_.Add(1, UpdateBattleTime);
            ranking_function_.Add(2, UpdateTotalDamage);
        }

        public override void AddCommand(byte[] command) {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            var item = GetFieldInfoItem();
            if (item == null)
            {
                return;
            }

            // Unknown score types, and the case where no CpFieldInfoItem exists, are dropped
            // silently.
            if (!ranking_function_.ContainsKey(data.ScoreType)) {
                return;
            }
            ranking_function_[data.ScoreType](data);
        }

        CpFieldInfoItem GetFieldInfoItem() {
            if (field_info_item_ != null) {
                return field_info_item_;
            }

            // Cached after the first successful lookup; a failed lookup is retried on the next
            // call.
            field_info_item_ = UnityEngine.Object.FindObjectOfType<CpFieldInfoItem>();
            return field_info_item_;
        }
        void UpdateBattleTime(SendData data) {
            var item = GetFieldInfoItem();
            item.SetupMilliSecond(data.Score);
            item.SetTimeScore();
            item.StartStopwatch();
        }

        void UpdateTotalDamage(SendData data) {
            var item = GetFieldInfoItem();
            item.SetDamageScore(data.Score);
        }

        public class SendData {
            public int ScoreType;
            public long Score;
        }
    }
}
