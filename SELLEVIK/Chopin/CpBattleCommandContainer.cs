/*
 * Routes battle commands between game code and the network by integer command type.
 * InitliazeCommandClass registers one handler object per CommandType. Most Send methods look up
 * their handler by id and let it pack data and pass it to SendBattleCommand, which sends to the
 * server outside the tutorial and hands the bytes straight to the handler's AddCommand inside it.
 * Handlers such as CpBattleCommand_UseAbility turn received bytes into CommandData and either
 * queue them with AddCommand or park ability uses with AddAbilityCommand. UpdateCommandQueue and
 * UpdateAbilityCommand later pass that data to the matching handler's Run. Until
 * InitliazeCommandClass has run every lookup returns null, so the handler-based Send methods and
 * both update methods do nothing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;

//---------------------------------------------------------
// バトル中のコマンド関係
//---------------------------------------------------------
namespace SELLEVIK.Chopin
{

public class CpBattleCommandContainer : MonoBehaviour {
    /// <summary>
    /// These are initial capacities only; the queue and lists grow past them as needed.
    /// </summary>
    const int DEFAULT_COMMAND_CAPACITY = 64;
    const int DEFAULT_COMMAND_LISTSIZE = 16;
    const int DEFAULT_ABILITY_LISTSIZE = 16;

    // デフォルトのコマンド容量
    [UnityEngine.SerializeField]
    Queue<CommandData> command_queue_ = new Queue<CommandData>(DEFAULT_COMMAND_CAPACITY);

    // 記憶してるコンストラクタの数
    List<CommandBase> command_list_ = new List<CommandBase>(DEFAULT_COMMAND_LISTSIZE);

    // アビリティコマンド
    List<CpBattleCommand_UseAbility.RecieveData> ability_command_list_
        = new List<CpBattleCommand_UseAbility.RecieveData>(DEFAULT_ABILITY_LISTSIZE);
    
    //! バトルID
    int battle_id_;

    //! ビューID
    PhotonView photon_view_;

    // チュートリアルかどうか
    bool isTutorial;

    /// <summary>
    /// isTutorial is read once here from the scene's CpFieldSceneFsm. Before Start runs, or when no
    /// such object exists, it stays false, so SendBattleCommand and SendReadyBattle take the server
    /// path.
    /// </summary>
    private void Start()
    {
        var fsm = FindObjectOfType<CpFieldSceneFsm>();
        if (fsm != null)
        {
            isTutorial = fsm.IsTutorial;
        }
    }

    /// <summary>
    /// Battle id passed with every OpBattleCommand call in SendBattleCommand. Nothing here
    /// validates it, so it has to be set before commands are sent outside the tutorial.
    /// </summary>
    public int BattleID
    {
        set
        {
            this.battle_id_ = value;
        }

        get
        {
            return battle_id_;
        }
    }
    /// <summary>
    /// Write-only; SendCommand issues its RPC only after this has been set to a non-null view.
    /// </summary>
    public PhotonView PhotonView
    {
        set
        {
            this.photon_view_ = value;
        }
    }

    public bool IsTutorial
    {
        get
        {
            return isTutorial;
        }
    }
    /**
    * @brief 戦闘コマンド要素を追加
    */
    public void AddCommand(CommandData command)
    {
        AddCommand(command, false);
    }
    /// <summary>
    /// With onlyPost true the command is not queued and Run never sees it, but OnAddCommand
    /// listeners still receive it, so it acts purely as a notification.
    /// </summary>
    public void AddCommand(CommandData command,bool onlyPost)
    {
        if(!onlyPost)
        {
            command_queue_.Enqueue(command);
        }

        // Listeners hear about a queued command before any Run for it, because Run only happens
        // when UpdateCommandQueue drains the queue later.
        if (OnAddCommand != null)
        {
            OnAddCommand(command);
        }
    }

    /**
     * @brief アビリティコマンド
     */
    public void AddAbilityCommand(CommandData data)
    {
        // Only CpBattleCommand_UseAbility.RecieveData entries are kept; any other data is dropped
        // without notifying OnAddCommand.
        var ret = data as CpBattleCommand_UseAbility.RecieveData;
        if (ret == null) {
            return;
        }

        // Parked here rather than in command_queue_, so it runs only when UpdateAbilityCommand is
        // called with its player id and action count.
        ability_command_list_.Add(ret);
        if (OnAddCommand != null)
        {
            OnAddCommand(data);
        }
    }

    //! コマンドを店を場敵する
    public System.Action<CommandData> OnAddCommand;

    /*
     * @brief コマンドリストを更新する
     */
    public bool UpdateCommandQueue()
    {
        // Returns true only when the queue was already empty on entry. A call that drained
        // anything returns false, even if every entry was null or had no registered handler.
        if (command_queue_.Count == 0)
        {
            return true;
        }

        // Drains everything in enqueue order in one call, and Count is rechecked each pass, so
        // commands a Run enqueues are processed in the same call. Entries whose TypeID has no
        // handler are discarded, not requeued. For example, a queue of [DamageRequest, type 99]
        // runs the AddHP handler and drops the second entry.
        while(command_queue_.Count > 0) {
            var command = command_queue_.Dequeue();
            if (command == null) {
                continue;
            }

            var command_class = GetCommandInstance(command.TypeID);

            if(command_class == null) {
                continue;
            }
            command_class.Run(command);
        }

        return false;
    }

    /**
     * @brief アビリティコマンドを更新する
     */
    public void UpdateAbilityCommand(long id, int action_count)
    {
        if(ability_command_list_.Count == 0)
        {
            return;
        }

        // Find returns the first parked entry whose player id and action count both match. If
        // duplicates exist, only the oldest one runs per call.
        var recieve  = ability_command_list_.Find(
                x => x.Data.player_id_ == id && x.Data.action_count_ == action_count);

        if(recieve == null)
        {
            return;
        }

        var command_class = GetCommandInstance(recieve.TypeID);

        // When no handler is registered the entry stays parked, so a later call can retry it.
        if(command_class == null)
        {
            return;
        }

        command_class.Run(recieve);

        // The entry is removed only after Run returns; if Run throws, it stays in the list.
        ability_command_list_.Remove(recieve);
    }

    //! コマンドのキューをクリアする
    public void ClearQueue() { 
        // Drops pending queued and parked ability commands but keeps handler registrations, so the
        // container stays usable afterwards.
        command_queue_.Clear();
        ability_command_list_.Clear();
    }

    /// <summary>
    /// Sends data as a Photon RPC to all clients, including this one, through the assigned view.
    /// With no view it does nothing and reports nothing.
    /// </summary>
    public void SendCommand<T>(string method,T data) {
        if(this.photon_view_ != null) {
            photon_view_.RPC(method, PhotonTargets.All, data);
        }
    }

    //! コマンドのインスタンス化
    public void InitliazeCommandClass(CpBattleLuaSystem system)
    {
        // アビリティコマンド
        AddCommandClass(CommandType.UseAbility,new CpBattleCommand_UseAbility(system));

        // HPダメージ
        AddCommandClass(CommandType.DamageRequest, new CpBattleCommand_AddHP(system));

        // 敵対心・TP加算
        AddCommandClass(CommandType.AddHate, new CpBattleCommand_AddHate(system));
        // AddCommandClass ignores a second registration for an id. Calling InitliazeCommandClass
        // again therefore keeps the first handlers and their system, and the new instances are
        // discarded.
        AddCommandClass(CommandType.AddTP, new CpBattleCommand_AddTP(system));

        // 異常状態追加
        AddCommandClass(CommandType.AddAilmentRequest, new CpBattleCommand_AddStatus(system));

        // 異常状態終了
        AddCommandClass(CommandType.RemAilmentRequest, new CpBattleCommand_ClearStatus(system));

        // パラメータ要求
        AddCommandClass(CommandType.RequestBattleParam, new CpBattleCommand_RequestBattleParam(system));

        // パラメータ同期
        AddCommandClass(CommandType.SyncParam, new CpBattleCommand_SyncParam(system));

        // 結果同期
        AddCommandClass(CommandType.SyncResult, new CpBattleCommand_SyncResult(system));

        // 削除
        AddCommandClass(CommandType.Remove, new CpBattleCommand_Remove(system));
        
        // アビリティ結果
        AddCommandClass(CommandType.AbilityResult, new CpBattleCommand_AbilityResult(system));
        
        // ATB
        AddCommandClass(CommandType.ATBFull, new CpBattleCommand_ATBFull(system));

        // 最後のアビリティ
        AddCommandClass(CommandType.FinishAction, new CpBattleCommand_FinishAction(system));

        // ダメージ表示
        AddCommandClass(CommandType.ShowDamageRequest, new CpBattleCommand_ShowDamageRequest(system));

        // ドロップ
        AddCommandClass(CommandType.DropResult, new CpBattleCommand_TreasureRequest(system));

        // パーティに参加
        AddCommandClass(CommandType.EnterParty, new CpBattleCommand_EnterParty(system));

        // クライアントエラー
        AddCommandClass(CommandType.ClientError, new CpBattleCommand_ClientError(system));

        // ATB速度更新
        AddCommandClass(CommandType.UpdateATBSpeed, new CpBattleCommand_UpdateATBSpeed(system));

        // トータルパワーの更新
        AddCommandClass(CommandType.TotalPowerResponse, new CpBattleCommand_TotalPower(system));

        // アビリティ使用回数
        AddCommandClass(CommandType.UpdateAbilityUseCount, new CpBattleCommand_UpdateAbilityCount(system));

        // 行動中止
        AddCommandClass(CommandType.PreActionCancel, new CpBattleCommand_PreActionCancel(system));

        // キャラクターイベント開始
        AddCommandClass(CommandType.ExecBattleCharacterEvent, new CpBattleCommand_ExecBattleCharacterEvent(system));

        // キャラクターイベント終了
        AddCommandClass(CommandType.BattleCharacterEventFinish, new CpBattleCommand_BattleCharacterEventFinish(system));

        // システムエフェクト
        AddCommandClass(CommandType.SystemEffect, new CpBattleCommand_SystemEffect(system));
        
        // アビリティ使用TP
        AddCommandClass(CommandType.UpdateAbilityUseTp, new CpBattleCommand_UpdateAbilityUseTp(system));

        // アビリティ使用で再使用待機
        AddCommandClass(CommandType.UpdateRecastInfo, new CpBattleCommand_UpdateReCastTime(system));

        // 動的アビリティ実行
        AddCommandClass(CommandType.UpdateCastBar, new CpBattleCommand_UpdateCastSpeed(system));

        // キャスト開始
        AddCommandClass(CommandType.CastStart, new CpBattleCommand_CastStart(system));

        // 怒りゲージ開始
        AddCommandClass(CommandType.StartEnemyStatus, new CpBattleCommand_StartEnemyStatus(system));

        // バトルリジュメ
        AddCommandClass(CommandType.ResumeBattle, new CpBattleCommand_ResumeBattle(system));

        // WAVE開始同期
        AddCommandClass(CommandType.WaveSyncStart, new CpBattleCommand_WaveSyncStart(system));

        // WAVE開始
        AddCommandClass(CommandType.WaveStart, new CpBattleCommand_WaveStart(system));

        // スコアの更新
        AddCommandClass(CommandType.UpdateScore, new CpBattleCommand_UpdateScore(system));

        // タイマーを止める
        AddCommandClass(CommandType.StopTimer, new CpBattleCommand_EventScoreStopTimer(system));

        // オートモードのリクエスト
        AddCommandClass(CommandType.AutoMode, new CpBattleCommand_AutoBattleRequest(system));

        // 更新時のターゲットリクエスト
        AddCommandClass(CommandType.AutoTarget, new CpBattleCommand_AutoBattleTargetRequest(system));

        // イベントスコア要求
        AddCommandClass(CommandType.ScoreEventRequest, new CpBattleCommand_UIRequest(system));
    }

    /**
     * @brief アビリティを使う
     */
    public bool SendUseAbility(long actor,
        CpBattleLuaAbilityContainer.BattleLuaAbility ability,
            CpBattleCharaAccessor[] targets,
            int seed,int index)
    {
        // Returns false when no UseAbility handler is registered; otherwise the handler's own
        // checks decide the result.
        var target = GetCommandInstance<CpBattleCommand_UseAbility>(CommandType.UseAbility);
        if (target == null)
        {
            return false;
        }
        return target.Send(actor, ability,
            targets,
            seed, index );
    }

    /**
     * @brief 加算HP
     */
    public void SendAddHP(CpBattleCharaAccessor actor)
    {
        // Differs from SendAddHPWidthoutUI only in passing true instead of false to the handler's
        // Send.
        var target = GetCommandInstance<CpBattleCommand_AddHP>(CommandType.DamageRequest);
        if (target == null)
        {
            return;
        }
        target.Send(actor,true);
    }

    // UIなしのダメージ適応
    public void SendAddHPWidthoutUI(CpBattleCharaAccessor actor)
    {
        var target = GetCommandInstance<CpBattleCommand_AddHP>(CommandType.DamageRequest);
        if (target == null)
        {
            return;
        }
        target.Send(actor,false);
    }

    /**
     * @brief 敵対心の加算 ({ {From=, To=, Value=}, ... })
     */
    public void SendAddHate(SELLEVIK.Chopin.Script.CpLuaTable values)
    {
        // Like the other void Send wrappers, a missing handler makes this a silent no-op, with no
        // return value the caller could check.
        var target = GetCommandInstance<CpBattleCommand_AddHate>(CommandType.AddHate);
        if (target == null)
        {
            return;
        }
        target.Send(values);
    }

    /**
     * @brief TPの加算 ({ {ID=, Add=}, ... })
     */
    public void SendAddTP(SELLEVIK.Chopin.Script.CpLuaTable values)
    {
        var target = GetCommandInstance<CpBattleCommand_AddTP>(CommandType.AddTP);
        if (target == null)
        {
            return;
        }
        target.Send(values);
    }

    /**
     * @brief 異常状態の付与送信
     *CpBattleCharaAccessor actor
     */
    public void SendAddStatus(CpBattleCharaAccessor actor )
    {
        var target = GetCommandInstance<CpBattleCommand_AddStatus>(CommandType.AddAilmentRequest);
        if (target == null)
        {
            return;
        }
        target.Send(actor);
    }

    /**
     * @brief パーティに参加した
     */
    public void SendEnterParty(long player,int party)
    {
        var target = GetCommandInstance<CpBattleCommand_EnterParty>(CommandType.EnterParty);
        if (target == null)
        {
            return;
        }
        target.Send(player, party);
    }

    /**
     * @brief ステータス異常を削除
    */
    public void SendClearStatus(CpBattleCharaAccessor actor)
    {
        var target = GetCommandInstance<CpBattleCommand_ClearStatus>(CommandType.RemAilmentRequest);
        if (target == null)
        {
            return;
        }
        target.Send(actor);
    }

    /**
     * @brief パラメータ要求
     */
    public void SendRequestBattleParam(long playerid)
    {
        var target = GetCommandInstance<CpBattleCommand_RequestBattleParam>(CommandType.RequestBattleParam);
        if (target == null)
        {
            return;
        }
        target.Send(playerid);
    }

   
    /**
     * @brief バトルの準備が出来た
     */
    public void SendReadyBattle(int spawnid, long user_id, int waveindex)
    {
        // In the tutorial nothing is sent, and unlike SendBattleCommand nothing is handled locally
        // either.
        if (!isTutorial)
        {
            CpPhotonServerRequest.OpReadyBattle(spawnid, user_id, waveindex);
        }
    }

    /**
     * @brief 結果を送信する
     */
    public void SendSyncResult(CpBattleCommand_SyncResult.SendData result)
    {
        var target = GetCommandInstance<CpBattleCommand_SyncResult>(CommandType.SyncResult);
        if (target == null)
        {
            return;
        }
        target.Send(result);
    }

    /**
     * @brief 消します
     */
    public void SendRemove(long player)
    {
        var target = GetCommandInstance<CpBattleCommand_Remove>(CommandType.Remove);
        if (target == null)
        {
            return;
        }
        target.Send(player);
    }

    /**
     * @brief ATB最大値
     */
    public void SendATBFull(long player)
    {
        var target = GetCommandInstance<CpBattleCommand_ATBFull>(CommandType.ATBFull);
        if (target == null)
        {
            return;
        }
        target.Send(player);
    }
    /**
     * @brief アビリティ使用完了
     */
    public void SendFinishAction(CpBattleCharaAccessor target,int abilityid,int action_count,int slot_index = -1)

    {
        var function = GetCommandInstance<CpBattleCommand_FinishAction>(CommandType.FinishAction);
        if (function == null)
        {
            return;
        }
        function.Send(target, abilityid,action_count,slot_index);
    }

    /**
     * @brief クライアントエラーを送る
     */
    public void SendErrorClient(long user_id)
    {
        var function = GetCommandInstance<CpBattleCommand_ClientError>(CommandType.ClientError);
        if (function == null)
        {
            return;
        }
        function.Send(user_id);
    }

    /**
     * @brief キャラクターイベント終了
     */
    public void SendBattleCharacterEventFinish(long userid,int eventid)
    {
        var function = GetCommandInstance<CpBattleCommand_BattleCharacterEventFinish>(CommandType.BattleCharacterEventFinish);
        if (function != null)
        {
            function.Send(userid,eventid);
        }
    }

    /**
     * @brief 怒りを開始するコマンド
     */
    public void SendStartEnemyStatus()
    {
        var function = GetCommandInstance<CpBattleCommand_StartEnemyStatus>(CommandType.StartEnemyStatus);
        if (function != null)
        {
            function.Send();
        }
    }

    /**
     * @brief オートモードコマンド
     */
    public void SendAutoMode(long userid, bool enable, long targetid)
    {
        var function = GetCommandInstance<CpBattleCommand_AutoBattleRequest>(CpBattleCommandContainer.CommandType.AutoMode);
        if (function != null)
        {
            function.Send(userid, enable, targetid);
        }
    }

    /**
     * @brief ターゲット変更コマンド
     */
    public void SendAutoTarget(long userid, long targetid)
    {
        var function = GetCommandInstance<CpBattleCommand_AutoBattleTargetRequest>(CpBattleCommandContainer.CommandType.AutoTarget);
        if (function != null)
        {
            function.Send(userid, targetid);
        }
    }

    /**
     * @brief バトルコマンドを送る
     */
    public void SendBattleCommand(int type, byte[] data)
    {
        // Outside the tutorial the packed bytes go to the server tagged with battle_id_. In the
        // tutorial they go straight to the registered handler's AddCommand, so the handler unpacks
        // and queues or applies them locally without any network. An unknown type drops the data.
        if (!isTutorial)
        {
            CpPhotonServerRequest.OpBattleCommand(type, battle_id_, data);
        }
        else
        {
            var cls = GetCommandInstance(type);
            if (cls != null)
            {
                cls.AddCommand(data);
            }
        }
	}

    /**
     * @brief クラスを設定する
     */
    private void AddCommandClass(CommandType id, CommandBase com)
    {
        // Registers com under the enum's integer value. If a handler with that id is already
        // present the new one is ignored, so the first registration for an id wins and ids stay
        // unique in command_list_.
        int ID = (int) id;

        var instance = command_list_.Find(x => x.TypeID == ID);

        if(instance != null) {
            return;
        }

        // Setting TypeID and Container here overrides the container the CommandBase constructor
        // took from system.CommandContainer. Handlers use TypeID to tag the data they send or
        // unpack.
        com.TypeID = ID;
        com.Container = this;
        command_list_.Add(com);
    }

    //! GetCommandをラップしています
    T GetCommandInstance<T>(int ID) where T : CommandBase
    {
        // Returns null both when no handler has this id and when the registered handler is not a
        // T, so callers cannot tell the two cases apart.
        var command = GetCommandInstance(ID);
        return command as T;
    }

	/**
	 * @brief クラスを取得する
	 */
	public T GetCommandInstance<T>(CommandType id) where T : CommandBase
	{
        return GetCommandInstance<T>((int) id);
	}


    /**
	 * @brief コマンドのインスタンスを返す。
	 */
	public CommandBase GetCommandInstance(int id)
	{

		// Linear search over the registered handlers. Returns the one with a matching TypeID, or
		// null if there is none.
		return command_list_.Find(x => x.TypeID == id );
	}

    /**
     * @brief バトルコマンド
     */
    [CpLuaClass("BattleCommand")]
    public class BattleCommand
    {
        /// <summary>
        /// Starts with capacity 16 but grows freely. GetTargetList returns a copy, so changing that
        /// array does not touch this list.
        /// </summary>
        public List<long> target_list_ = new List<long>(16);

        public long[] GetTargetList()
        {
            return target_list_.ToArray();
        }
    }

    /**
     * @brief コマンドクラスの基底
     */
    public class CommandBase
    {
        protected CpBattleCommandContainer container_;
        /// <summary>
        /// -1 marks a handler that is not yet registered; AddCommandClass replaces it with the
        /// CommandType value.
        /// </summary>
        protected int type_id_ = -1;

        /// <summary>
        /// A null system is tolerated here and leaves container_ null until AddCommandClass assigns
        /// it.
        /// </summary>
        public CommandBase(CpBattleLuaSystem system)
        {
            if (system != null)
            {
                Container = system.CommandContainer;
            }
        }

        [CpLuaIgnoreBind]
        public int TypeID
        {
            get
            {
                return type_id_;
            }
            set
            {
                type_id_ = value;
            }
        }

        /// <summary>
        /// Write-only, so subclasses read container_ directly; AddCommandClass points it at the
        /// registering container.
        /// </summary>
        [CpLuaIgnoreBind]
        public CpBattleCommandContainer Container
        {
            set
            {
                container_ = value;
            }
        }

        /// <summary>
        /// Both hooks do nothing by default. SendBattleCommand's tutorial path delivers bytes to
        /// AddCommand, and UpdateCommandQueue and UpdateAbilityCommand call Run, so a handler that
        /// overrides neither ignores its input.
        /// </summary>
        public virtual void AddCommand(byte[] obj)
        {
        }

        public virtual void Run(CommandData data)
        {
        }
    }

    /**
     * @brief コマンドデータ
     */
    public class CommandData
    {
        /// <summary>
        /// Stays -1 unless a subclass sets it. Handlers are looked up by this value, so data left
        /// at -1 finds no handler and is dropped.
        /// </summary>
        protected int type_id_ = -1;

        public int TypeID
        {
            get
            {
                return type_id_;
            }
        }
    }

    /**
     * @brief データ付きのコマンドデータ
     */
    public class CommandBase<Type> : CommandData where Type : class
    {
        /// <summary>
        /// Despite sharing a name with the handler base class, this generic type is command data.
        /// It derives from CommandData, carries a payload of Type, and SetID supplies the TypeID
        /// that picks the handler.
        /// </summary>
        protected Type data_;

        public Type Data
        {
            get
            {
                return data_;
            }
            set
            {
                data_ = value;
            }
        }

        /// <summary>
        /// This is the only way to set TypeID on data; call it before queueing, or the data keeps
        /// -1.
        /// </summary>
        public void SetID(int id)
        {
            type_id_ = id;
        }
    }

    /**
     * @brief 戦闘のコマンドを定義する列挙データ
     */
    public enum CommandType:int {
        /// <summary>
        /// These integers are the ids stored in TypeID and sent with OpBattleCommand, so changing a
        /// value changes which handler a command reaches. Gaps such as 5, 8, 9, 11, 20, 21 and 39
        /// are simply unassigned.
        /// </summary>
        Invalid = -1,
        AddHate=0,          //! 未使用
        DamageRequest = 1,      //! HP計算要求
        AddAilmentRequest = 2,  //! 異常状態追加
        AddTP = 3,              //! 未使用
        RemAilmentRequest = 4,  //! 異常状態削除
        EnterParty = 6,         //! パーティに加入
        EnterStage = 7,         //! 未使用
        SyncParam = 10,          //! 平均値復帰
        SyncResult = 12,         //! 結果転送
        UseAbility = 13,         //! アビリティ使用
        Remove = 14,             //! 削除
        /// <summary>
        /// Values such as ReadyBattle, BattleResult, Retire, DEBUG_COMMAND and UpdateAbility are
        /// not registered by InitliazeCommandClass, so GetCommandInstance returns null for them in
        /// this container.
        /// </summary>
        ReadyBattle = 15,        //! バトル準備完了
        FinishAction = 16,       //! アビリティ使用完了
        RequestBattleParam = 17, //! バトルパラメーター要求
        ATBFull = 18,            //! ATB発動
        AbilityResult = 19,      //! アビリティ結果
        ShowDamageRequest = 22,  //! ダメージ表示要求
        DropResult = 23,         //! ドロップ処理
        BattleResult = 24,       //! バトルの結果
        Retire = 25,             //! リタイア
        ClientError = 26,        //! クライアントエラー
        UpdateATBSpeed = 27,     //! ATB速度更新
        TotalPowerResponse = 28, //! 総火力
        DEBUG_COMMAND = 29,      //! デバッグコマンド

        UpdateAbilityUseCount = 30,  //! アビリティ使用回数更新
        PreActionCancel = 31,        //! アタック宣言
        
        //! アタックを宣言したものの終了待ちを解除する
        ExecBattleCharacterEvent = 32,           //! キャラクターイベントの実行
        BattleCharacterEventFinish = 33,         //! キャラクターイベント終了

        SystemEffect = 34,                       //! システムエフェクト
        UpdateAbilityUseTp = 35,                 //! アビリティ使用TP更新

        //-------------------------------
        // 拡張分
        UpdateRecastInfo = 36,                   //! アビリティ再使用可能時間更新
        UpdateCastBar = 37,                      //! 動的アビリティの台地時間更新
        CastStart = 38,                          //! アビリティ開始可能

        StartEnemyStatus = 40,              //! 動的ステータスの開始

        //-------------------------------
        // ウェーブ拡張分
        ResumeBattle = 41,                  //! バトルの再開
        WaveSyncStart = 42,                 //! WAVE開始
        WaveStart = 43,                     //! 以後のウェーブ開始
        UpdateAbility = 44,                 //! 減少

        UpdateScore = 45,                   //! スコアアップデート
        StopTimer = 46,                     /* タイマーを止める */
        AutoMode        = 47,               /*! オートモード */
        AutoTarget      = 48,               /*! オート時のターゲット要求 */

        ScoreEventRequest = 49,             /* イベントスコア */

        /// <summary>
        /// Num follows ScoreEventRequest and so equals 50, one more than the largest id.
        /// </summary>
        Num
    }
}

/**
 *  @brief バトル起動に必要な設定値
 */
public class BattleStartInfomation
{
    public int GroupType;
    //! 使用アビリティIDと、解放スロット数
    public BattleAbilityData[] AbilityList;
}

/// <summary>
/// [Serializable] lets Unity serialize instances of this class, including its public int fields.
/// </summary>
[Serializable]
public class BattleAbilityData
{
    public int ability_command_id_;
    public int use_base_tp_;
    public int use_tp_;
    public int max_use_count_;
    public int use_count_;
    public int level_;
}

/**
 * @brief アビリティのリクエスト
 */
public class CpBattleCommand_AbilityRequest
{
    public class SendData
    {
        /// <summary>
        /// Every field starts at -1, so an unassigned field can be told apart from a real zero.
        /// </summary>
        public long actor_id_ = -1;
        public int ability_id_ = -1;
        public int index_ = -1;
        public int action_count_ = -1;
    }
}
}
