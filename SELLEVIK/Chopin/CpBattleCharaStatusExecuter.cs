/*
 * Reacts to battle statuses being granted or removed on a character and reports whether the
 * character's active statuses allow updating. The constructor finds the battle system, party
 * container and target system in the scene, then builds the handler list and the
 * status-to-resistance links. AddStatus stores the request on the character's status and calls
 * OnTake, passing whether the status was absent beforehand. OnTake and OnRemove show or hide the
 * status's system effect from the ailment table and then pass the call to the handler registered
 * for that ID. Handlers reach back through parent_ to use the scene references held here, so those
 * references are set before any handler can run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    // ステータスにより状態を変化させる処理
    [SELLEVIK.Chopin.Script.CpLuaClass]
    public class CpBattleCharaStatusExecuter
    {
        /// <summary>
        /// Values start at 1 and rise by one, so KO is 1, DOWN 2 and COMWAIT 3; these ints are
        /// compared with status IDs and used as handler IDs, so inserting or reordering a member
        /// shifts every later ID; NUM is one past the last status.
        /// </summary>
        public enum EnumType : int
        {
            KO = 1,
            DOWN,
            COMWAIT,
            SP,
            SYSTEM5,
            SYSTEM6,
            SYSTEM7,
            SYSTEM8,
            SYSTEM9,
            SYSTEM10,
            ATKUP,
            ATKDOWN,
            VITUP,
            VITDOWN,
            INTUP,
            INTDOWN,
            MNDUP,
            MNDDOWN,
            AGIUP,
            AGIDOWN,
            HITUP,
            HITDOWN,
            DODGEUP,
            DODGEDOWN,
            CRIUP,
            CRIDOWN,
            FIREUP,
            FIREDOWN,
            ICEUP,
            ICEDOWN,
            WINDUP,
            WINDDOWN,
            THUNDERUP,
            THUNDERDOWN,
            LIGHTUP,
            LIGHTDOWN,
            DARKUP,
            DARKDOWN,
            POISONUP,
            POISONDOWN,
            BLINDUP,
            BLINDDOWN,
            SLOWUP,
            SLOWDOWN,
            PARALYSISUP,
            PARALYSISDOWN,
            SILENCEUP,
            SILENCEDOWN,
            MUTEUP,
            MUTEDOWN,
            CONFUSIONUP,
            CONFUSIONDOWN,
            SLEEPUP,
            SLEEPDOWN,
            PETRIFICATIONUP,
            PETRIFICATIONDOWN,
            STUNUP,
            STUNDOWN,
            POISON,
            PARALYSIS,
            SLEEP,
            SILENCE,
            MUTE,
            AUTOREGEN,
            AUTOTP,
            GETTPUP,
            GETTPDOWN,
            TPBOOST,
            TPSAVING,
            HATEUP,
            HATEDOWN,
            FIREBOOST,
            CUREBOOST,
            PROTECTBOOST,
            MAGICBOOST,
            PHYSICALBOOST,
            RECOVERYBOOST,
            ALLHIT,
            ALLCRI,
            BEASTKILLER,
            LIZARDKILLER,
            VERMINKILLER,
            PLANTOIDKILLER,
            AQUANSKILLER,
            AMORPHKILLER,
            BIRDKILLER,
            UNDEADKILLER,
            ARCANAKILLER,
            DRAGONKILLER,
            DEMONKILLER,
            ELEMENTALKILLER,
            BEASTMENKILLER,
            DEFAULTKILLER,
            FIREKILLER,
            ICEKILLER,
            WINDKILLER,
            THUNDERKILLER,
            LIGHTKILLER,
            DARKKILLER,
            JOBABUP,
            CHARGE,
            INVISIBLE,
            SIGNOFGODDES,
            PHALANX,
            SIGNOFELEMENTAL,
            MANAWALL,
            ATBRESET,
            COVERING,
            PERFECT_DODGE,
            FIRE_DAMAGEUP,
            ICE_DAMAGEUP,
            WIND_DAMAGEUP,
            THUNDER_DAMAGEUP,
            LIGHT_DAMAGEUP,
            DARK_DAMAGEUP,
            CRI_DAMAGEUP,
            LAST_RESORT,
            DARKNESS,
            DMGCUT_TP_ADD,
            DMGCUT_MAXTP_ADD,
            DMGCUT_NOWTP_ADD,
            ATTACK_DOUBLE,
            ATTACK_TRIPLE,
            GIL_UP,
            DROP_UP,
            DMGCUT_UP,
            HEALING_TP_DOWN,
            HEALING_HATE_UP,
            HEALING_HATE_DOWN,
            PHYSICAL_HATE_UP,
            PHYSICAL_HATE_DOWN,
            MAGICAL_HATE_UP,
            MAGICAL_HATE_DOWN,
            PHYSICAL_TP_DOWN,
            MAGICAL_TP_DOWN,
            BOOST_ENHANCING,
            KICK_ATTACK,
            TP_AUTOADD_UP,
            ALL_ATB_ADD,
            PHYSICAL_ATB_ADD,
            MAGICAL_ATB_ADD,
            HEALING_ATB_ADD,
            PHYSICAL_DOUBLE,
            MAGICAL_DOUBLE,
            HEALING_DOUBLE,
            FEINT_ENHANCING,
            ATTACK_ENHANCING,
            DREAD_SPIKES,
            DESPEREATE_BLOWS,
            ELEMENTAL_FAVOR_ENHANCING,
            DARKNESS_ENHANCING,
            ELEMENTAL_FAVOR,
            TRICK_ATTACK,
            NUM
        }

        /// <summary>
        /// Numbered from 1 in the same way (HP is 1, STR 2); status_link_ pairs an ailment with its
        /// RESIST_ value from this list.
        /// </summary>
        public enum ParamType : int
        {
            HP = 1,
            STR,
            INT,
            VIT,
            MND,
            AGI,
            HIT,
            DODGE,
            CRI,
            RESIST_FIRE,
            RESIST_ICE,
            RESIST_WIND,
            RESIST_THUNDER,
            RESIST_LIGHT,
            RESIST_DARK,
            RESIST_POISON,
            RESIST_BLIND,
            RESIST_SLOW,
            RESIST_PARALYSIS,
            RESIST_SILENCE,
            RESIST_MUTE,
            RESIST_CONFUSION,
            RESIST_SLEEP,
            RESIST_PETRIFICATION,
            RESIST_STUN,
            TP,
            NONE,
            NUM
        }

        // 計算したパラメーターの取得に必要
        private CpBattleLuaParamCalculator calculator_;

        // システム
        private CpBattleLuaSystem system_;

        // バトルUI
        private CpBattleUI battle_ui_;

        // 戦闘するパーティー
        private CpBattleLuaPartyContainer party_;

        // ターゲットシステム
        private CpBattleLuaTargetSystem target_system_;

        // 実行の設定
        private ExecSetting exec_setting_ = new ExecSetting();

        class ExecSetting
        {
            public float interval_time_ = 5.0f;          // インターバルの時間
            public float enemy_banishment_time_ = 1.0f;  // モデルが消える時間
            public int max_level_ = 10;                  // 倍率レベルの最大値
            public int add_level_ = 1;                   // 倍率レベルの増加量
        }

        // ステータスとパラメーターの紐づけ
        private List<LinkStatusToParam> status_link_ = new List<LinkStatusToParam>();

        /// <summary>
        /// Read-only pair of a status ID and a parameter ID, both -1 until the constructor sets
        /// them.
        /// </summary>
        class LinkStatusToParam
        {
            public LinkStatusToParam(int stid, int paid)
            {
                status_id_ = stid;
                param_id_ = paid;
            }

            public int StatusID
            {
                get { return status_id_; }
            }

            public int ParamID
            {
                get { return param_id_; }
            }

            int status_id_ = -1; //! テーブルに記述されているステータスID
            int param_id_ = -1;  //! テーブルに記述されているパラメータID
        }

        // 処理対象のステータスのリスト
        private List<IStatusExecuter> function_list_ = new List<IStatusExecuter>();

        // コンストラクタ
        public CpBattleCharaStatusExecuter(CpBattleLuaParamCalculator calc)
        {
            // The paralysis handler reads the ATB maximum through this calculator.
            calculator_ = calc;

            // 戦闘システムを取得
            system_ = UnityEngine.Object.FindObjectOfType<CpBattleLuaSystem>();
            // パーティの情報を取得
            party_ = UnityEngine.Object.FindObjectOfType<CpBattleLuaPartyContainer>();
            // ターゲットシステムを取得
            target_system_ = UnityEngine.Object.FindObjectOfType<CpBattleLuaTargetSystem>();

            // Must run before any call that uses GetExecuter, because lookups search only
            // function_list_; the handlers receive this object and use the system, party and
            // target references found just above, which are null when the scene has no such
            // object.
            SetUpExecuter();

            // Links each of POISON, PARALYSIS, SLEEP, SILENCE and MUTE to its matching resistance
            // parameter.
            CreateStatusToParamLink();
        }

        // バトルUIを取得
        [Script.CpLuaIgnoreBind]
        public CpBattleUI GetBattleUI()
        {
            // The UI is looked up once and cached; if the lookup finds nothing, the field stays
            // null and the next call searches again.
            if (battle_ui_ != null)
            {
                return battle_ui_;
            }
            battle_ui_ = UnityEngine.Object.FindObjectOfType<CpBattleUI>();

            return battle_ui_;
        }

        // 実行する
        [Script.CpLuaIgnoreBind]
        public bool ExecStatus(CpBattleCharaAccessor target, CpBattleCommandContainer container)
        {
            // Starts true and can only turn false: once a registered handler with IsUpdate false
            // is met, the check on ret stops later handlers from changing it; for example, a valid
            // KO (false) plus a valid ATBRESET (true) gives false in either order, and no statuses
            // at all gives true.
            bool ret = true;
            CpBattleCharaStatus status = target.GetStatus();
            CpBattleCharaStatus.Status[] statuses = status.GetStatusAll();
            IStatusExecuter info = null;

            for (int i = 0; i < statuses.Length; ++i)
            {
                // Statuses with no registered handler give null here and leave the result
                // unchanged.
                info = GetExecuter(statuses[i].ID);
                // ステータス無効なら処理をスキップ
                if (!statuses[i].IsValid())
                {
                    continue;
                }

                // 登録しているステータスの判定を行う
                if (info != null && ret)
                {
                    // 更新中のフラグがONなら
                    ret = info.IsUpdate;
                }
            }
            return ret;
        }

        // ステータスを付与した時
        [Script.CpLuaIgnoreBind]
        public void OnTake(CpBattleCharaAccessor target, int id, bool isfirst)
        {
            // 重複しないステータスならエフェクトを出す
            if (isfirst)
            {
                // The system effect is added only on the first application; a repeated application
                // skips it but still reaches the handler with isfirst false.
                SetSystemEffect(target, id, true);
            }
            IStatusExecuter info = GetExecuter(id);
            if (info != null)
            {
                info.OnTake(target, isfirst);
            }
        }

        // ステータスを削除した時
        [Script.CpLuaIgnoreBind]
        public void OnRemove(CpBattleCharaAccessor target, int id)
        {
            // Removal always hides the system effect, whether or not a handler is registered for
            // the ID.
            SetSystemEffect(target, id, false);
            IStatusExecuter info = GetExecuter(id);
            if (info != null)
            {
                info.OnRemove(target);
            }
        }

        //! システムエフェクトの生成・消去を行う
        [Script.CpLuaIgnoreBind]
        private void SetSystemEffect(CpBattleCharaAccessor target, int id, bool regist)
        {
            // The table's SystemEffectId is lowered by one before being passed on, so an ID of 3
            // registers or removes entry 2.
            StatusAilmentGroupTable.StatusAilmentGroupData ailment_data = CpAilmentTableAccessor.GetStatusAilmentGroupData(id);

            // ターゲットのセットが出来ていなければ帰る
            if (target.SystemEffect == null)
            {
                // A character without a system effect object gets no effect change, but the
                // handler call in OnTake or OnRemove still happens.
                return;
            }

            if (regist)
            {
                target.SystemEffect.Regist(ailment_data.SystemEffectId - 1);
            }
            else
            {
                target.SystemEffect.Remove(ailment_data.SystemEffectId - 1);
            }
        }

        // ステータスを追加
        public void AddStatus(CpBattleCharaAccessor target, CpBattleCharaStatus.BattleStatusRequest request)
        {
            // A null target, a missing status object or a null request each return at once without
            // adding a status or calling any handler.
            if (target == null)
            {
                return;
            }

            CpBattleCharaStatus status = target.GetStatus();
            if (status == null)
            {
                return;
            }

            if (request == null)
            {
                return;
            }

            // Must be read before AddStatus, because afterwards the status is always valid; a
            // status not yet present gives first true, and re-adding an active one gives false.
            bool first = (status.IsValid(request.GetID()) == false);

            // ステータス設定
            status.AddStatus(request);

            OnTake(target, request.GetID(), first);
        }

        // ステータスとパラメーターのリンクを追加
        private void CreateStatusToParamLink()
        {
            // Clearing first keeps repeated calls from adding duplicate links.
            status_link_.Clear();
            status_link_.Add(new LinkStatusToParam((int)EnumType.POISON, (int)ParamType.RESIST_POISON));
            status_link_.Add(new LinkStatusToParam((int)EnumType.PARALYSIS, (int)ParamType.RESIST_PARALYSIS));
            status_link_.Add(new LinkStatusToParam((int)EnumType.SLEEP, (int)ParamType.RESIST_SLEEP));
            status_link_.Add(new LinkStatusToParam((int)EnumType.SILENCE, (int)ParamType.RESIST_SILENCE));
            status_link_.Add(new LinkStatusToParam((int)EnumType.MUTE, (int)ParamType.RESIST_MUTE));
        }

        // 関数をセットアップする
        [Script.CpLuaIgnoreBind]
        private void SetUpExecuter()
        {
            // Registers KO, ATBRESET, COMWAIT, DOWN, PARALYSIS and SLEEP; only ATBRESET allows
            // updating, so any of the other five being valid makes ExecStatus return false, and
            // COMWAIT uses the base class, whose hooks do nothing. Statuses not listed get only
            // the system effect.
            function_list_.Clear();
            function_list_.Add(new StatusExecuter_KnockOut(false, (int)EnumType.KO, this));
            function_list_.Add(new StatusExecuter_ATBReset(true, (int)EnumType.ATBRESET, this));
            function_list_.Add(new IStatusExecuter(false, (int)EnumType.COMWAIT, this));
            function_list_.Add(new StatusExecuter_ATBReset(false, (int)EnumType.DOWN, this));
            function_list_.Add(new StatusExecuter_Paralysis(false, (int)EnumType.PARALYSIS, this));
            function_list_.Add(new StatusExecuter_ATBReset(false, (int)EnumType.SLEEP, this));
        }

        // 対象の関数を取得する
        [Script.CpLuaIgnoreBind]
        private IStatusExecuter GetExecuter(int id)
        {
            // Find returns the first handler with the ID, or null when none is registered, so a
            // second handler with the same ID would never be reached.
            return function_list_.Find(x => x.ID == id);
        }

        #region ステータス変化量取得インスタンス
        // 基本的な
        public class IStatusExecuter
        {
            // コンストラクタ
            public IStatusExecuter(bool flg, int id, CpBattleCharaStatusExecuter exe)
            {
                // The flag becomes IsUpdate, which ExecStatus reads; the three virtual hooks do
                // nothing unless a subclass overrides them.
                is_update_ = flg;
                id_ = id;
                parent_ = exe;
            }

            // 更新中かどうか
            public bool IsUpdate
            {
                get { return is_update_; }
            }

            // 対応するステータスID
            public int ID
            {
                get { return id_; }
            }

            protected CpBattleCharaStatusExecuter parent_ = null;   // 親
            private bool is_update_ = true;                         // 更新して良いかのフラグ
            private int id_ = -1;                                   // ステータスに対応したIDが入る

            public virtual void OnTake(CpBattleCharaAccessor target, bool isfirst) { }     // 取得時に行う処理
            public virtual void OnRemove(CpBattleCharaAccessor target) { }                 // 削除時に行う処理
            public virtual void OnInterval(CpBattleCharaAccessor target, CpBattleCharaStatus.Status current) { } // Interval経過後に行う処理
        }

        /// <summary>
        /// KO用　
        /// </summary>
        public class StatusExecuter_KnockOut : IStatusExecuter
        {
            // コンストラクタ
            public StatusExecuter_KnockOut(bool flg, int id, CpBattleCharaStatusExecuter exe) : base(flg, id, exe) { }

            // 取得時に行われる処理
            public override void OnTake(CpBattleCharaAccessor target, bool isfirst)
            {
                // Knock-out steps run only when the status is newly applied; stacking it again
                // does nothing here.
                if (!isfirst) { return; }
                // 戦闘に参加してるモブを倒した時
                if (parent_.system_ != null)
                {
                    parent_.system_.AddDeadEnemy(target);
                }

                // ATB値を０に設定する
                target.GetParameter().SetAtbValue(0.0f);

                // 敵のステータス管理UIを行う変数
                CpBattleUIEnemyStatusContainer enemy_ui = parent_.GetBattleUI().GetEnemyStatusContainer();
                CpBattleUIPlayerStatusContainer player_ui = parent_.GetBattleUI().GetPlayerStatusContainer();
                // 戦闘不能になった時の透過処理
                CpBattleCharaModelControl model_cond = target.GetModelControl();
                // Switching to the FadeAlpha material comes before the alpha tween; the callback
                // in OnRemove later switches the model back to Unlit.
                model_cond.ChangeMaterial(CpMaterialChanger.Mode.FadeAlpha);
                model_cond.Animate("Dead");
                model_cond.Alpha(1.0f, 1.0f);

                // バトルUIにキャラステータスがまだあるなら終了時に終わらせる
                if (enemy_ui != null)
                {
                    // Stops any ability name still shown for this character and closes its enemy
                    // status panel.
                    enemy_ui.FinishAbilityName(target.GetID());
                    enemy_ui.CloseSingle(target);
                }
                // パーティーリストの名前の色を変更
                parent_.party_.UpdatePlayerNameColor(parent_.system_.GetSelfID(), target, -1);

                if (player_ui != null)
                {
                    player_ui.FinishAbilityName(target.GetID());
                }

                // Passing true to GetPartyByID finds the party holding this character; the party's
                // ID is then used to refresh whether the current target is still valid.
                CpBattleLuaPartyContainer.BattleParty party = parent_.party_.GetPartyByID(target.GetID(), true);

                //　ターゲットシステムの現在のターゲットが有効か判定を更新
                if (parent_.target_system_ != null && party != null)
                {
                    parent_.target_system_.UpdateCurrentTragetEnable(party.GetID());
                }

                // オーナーのコマンドコントロールを強制的に終了
                if (parent_.system_ != null && target.GetID() == parent_.system_.GetSelfID())
                {
                    // Runs only when the knocked-out character is this client's own character, so
                    // the command menu is not left open for it.
                    CpBattleUICommandControl cmd = parent_.GetBattleUI().GetCommandControl();
                    if (cmd != null)
                    {
                        cmd.ForceClose();
                    }
                }

                // システムエフェクトのリセット
                if (target.SystemEffect != null)
                {
                    // Runs after the outer OnTake has already registered the KO system effect, so
                    // this reset clears that effect together with every other one on the
                    // character.
                    target.SystemEffect.Reset();
                }
            }

            // 消された時の処理
            public override void OnRemove(CpBattleCharaAccessor target)
            {
                // アニメーション
                target.GetModelControl().Animate("Revive");

                // モデルの見た目を元に戻す
                target.GetModelControl().Alpha(0.0f, 0.5f, new StatusExecuter_KnockOut.AlphaCallBack());

                // Reopens the enemy status panel closed on knock-out and then refreshes target
                // validity in the same way as OnTake.
                CpBattleUIEnemyStatusContainer enemy_ui = parent_.GetBattleUI().GetEnemyStatusContainer();
                if (enemy_ui != null)
                {
                    enemy_ui.OpenSingle(target);
                }
                CpBattleLuaPartyContainer.BattleParty party = parent_.party_.GetPartyByID(target.GetID(), true);
                //　ターゲットシステムの現在のターゲットが有効か判定を更新
                if (parent_.target_system_ != null && party != null)
                {
                    parent_.target_system_.UpdateCurrentTragetEnable(party.GetID());
                }
            }

            // カラー調整の終了時に呼ばれるイベント
            private class AlphaCallBack : CpBattleCharaModelControl.TweenCallBack
            {
                /// <summary>
                /// Called when the revive alpha tween ends; it restores the Unlit material and
                /// ignores a null model.
                /// </summary>
                public override void CallBack(CpBattleCharaModelControl model)
                {
                    if (model == null)
                    {
                        return;
                    }
                    model.ChangeMaterial(CpMaterialChanger.Mode.Unlit);
                }
            }
        }

        #region 状態異常に比例して発生するダメージや回復
        /// <summary>
        ///  麻痺
        /// </summary>
        public class StatusExecuter_Paralysis : IStatusExecuter
        {
            public StatusExecuter_Paralysis(bool flg, int id, CpBattleCharaStatusExecuter exe) : base(flg, id, exe) { }

            // 取得時に行われる処理
            public override void OnTake(CpBattleCharaAccessor target, bool isfirst)
            {
                // On every application, not only the first, an ATB at or above the maximum is set
                // 0.01 below it; for example, with a maximum of 100 and a value of 100, the ATB
                // becomes 99.99.
                float atb_value = target.GetParameter().GetAtbValue();
                float atb_max = parent_.calculator_.GetATBMax();
                if (atb_value >= atb_max)
                {
                    // ATB値をMax-0.01fに設定する
                    target.GetParameter().SetAtbValue(atb_max - 0.01f);
                }
            }
        }

        /// <summary>
        /// ATBリセット,ダウン,スリープ用
        /// ATBリセット、ダウン、スリープを付与した時にATBを0にする
        /// </summary>
        public class StatusExecuter_ATBReset : IStatusExecuter
        {
            // コンストラクタ
            public StatusExecuter_ATBReset(bool flg, int id, CpBattleCharaStatusExecuter exe) : base(flg, id, exe) { }

            // 取得時に行われる処理
            public override void OnTake(CpBattleCharaAccessor target, bool isfirst)
            {
                // ATB値を０に設定する
                target.GetParameter().SetAtbValue(0.0f);
            }
        }

        #endregion

        #endregion
    }
}
