/*
 * Runs one field symbol as a state machine over timed strategies. Each frame, Exec advances the
 * strategy held in context_. When that strategy reports it is done, ChangeAction picks the next
 * state, installs its strategy and sends the new state through ExecRpc. While do_chase_end_ is
 * set, Exec also finds the nearest active PhotonView and starts or ends a chase, using
 * TargetRenge, ViewAngle and, for chain type 1, ChainRenge around the spawn point. The
 * EffectInBattle setter caches the animators and renderers for the battle and full-house effects,
 * so it must be assigned before the effect methods run.
 */
using UnityEngine;

using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// action_type_ labels the current state and context_ holds the strategy that runs it. Each
    /// state method sets both, and ChangeAction chooses the successor from the label alone, so a
    /// label that does not match the running strategy leads to the wrong next step.
    /// </summary>
    public class CpFieldSymbolAI : CpFieldAIBase 
    {
        /// <summary>
        /// The value is sent as the first element of every ExecRpc array, so listeners see these
        /// same labels.
        /// </summary>
        public enum ActionType
        {
            ActionIdle,
            ActionMove,
            ActionBattleIdle,
            ActionRespawnWait,
            ActionRespawn,
            ActionChase,
        }

        /// <summary>
        /// Kept as an int in move_type_. The values 1 to 6 match NORMAL to CHASE in
        /// SYMBOL_ACTION_TYPE number for number, so a table value in that range lines up directly.
        /// </summary>
        public enum MoveType
        {
            MoveNormal = 1,
            MoveNone,
            MoveHighSpeed,
            Talk,
            TalkAndMove,
            Chase,
        }

        // A symbol's action type in the encounter table: the move types, then the rescue targets.
        public enum SYMBOL_ACTION_TYPE
        {
            NORMAL = 1,
            NONE,
            HIGH_SPEED,
            TALK,
            TALK_AND_MOVE,
            CHASE,
            ESCORT,
            PROTECT,
        }

        // ChainType 1 tethers a chasing symbol to its spawn point.
        public enum ChainTypeEnum
        {
            None = 0,
            Chase = 1,
        }

        private ActionType                          action_type_;

        /// <summary>
        /// Set by Initialize from the scene. The first idle wait and every wander point draw from
        /// it, so a CpBattleLuaRandom must exist before Initialize runs, or the first draw throws.
        /// </summary>
        private CpBattleLuaRandom                   random_;

        /// <summary>
        /// Half-width of the square around StartPosition that TargetPoint draws from. With 4.0,
        /// points fall within 4 units of StartPosition on both x and z.
        /// </summary>
        [SerializeField] private float              limit_         = 4.0f;
        /// <summary>
        /// Seconds passed to Idle every time ChangeAction falls back to idle. The same value is
        /// sent as the third RPC element.
        /// </summary>
        [SerializeField] private float              wait_          = 5.0f;
        [SerializeField] private float              fade_time_     = 0.7f;
        /// <summary>
        /// fade_time_ feeds the AI_Respawn alpha ramp, and respawn_time_ feeds the second
        /// AI_RespawnWait in ChangeAction.
        /// </summary>
        [SerializeField] private float              respawn_time_  = 0.7f;

        /// <summary>
        /// Compared against MoveType values. MoveNone and Talk keep a tutorial symbol at its spawn,
        /// and Chase enables the chase-start scan in Exec.
        /// </summary>
        [SerializeField] private int                move_type_;

        /// <summary>
        /// Minimum distance for starting a chase. A player closer than 2.5 units does not trigger
        /// one in ChangeSpecialAction.
        /// </summary>
        private float                               limit_size     = 2.5f;
        /// <summary>
        /// Only Chase changes it, setting it to its is_myne argument. When it is false, Exec skips
        /// both the chase-start and chase-end checks, so this instance never decides a chase by
        /// itself.
        /// </summary>
        private bool                                do_chase_end_  = true;

        /// <summary>
        /// Sent with every start and end chase request, so the server can tell which symbol
        /// changed.
        /// </summary>
        public int                                  SpawnID { set; get; }
        public float                                RespawnTime        { set { respawn_time_ = value; } }
        public float                                MoveLimit          { set { limit_ = value; } }
        public float                                IdleWait           { set { wait_ = value; } get { return wait_; } }
        public float                                FadeTime           { set { fade_time_ = value; } }
        public int                                  Movetype           { set { move_type_ = value; } get { return move_type_; } }
        public int                                  ChainType { set; get; }
        /// <summary>
        /// Distance from SpawnPosition beyond which chain type 1 blocks new chases and skips end
        /// checks.
        /// </summary>
        public int                                  ChainRenge { set; get; }
        public int                                  TargetRenge { set; get; }
        /// <summary>
        /// Compared with Vector3.Angle, which is unsigned, so this is a half-angle. A value of 45
        /// gives a 90 degree cone ahead of the symbol.
        /// </summary>
        public int                                  ViewAngle { set; get; }

        /// <summary>
        /// Receives arrays of the form {ActionType, ID, extra}. The extra element is wait_ for idle
        /// or the target point for a move, and it is absent for respawn and battle idle.
        /// </summary>
        public System.Action<object[]>              ExecRpc;
        /// <summary>
        /// Invoked with ID when the respawn fade starts, not when it ends.
        /// </summary>
        public System.Action<int>                   OnFinishdFade;
        public System.Action<int>                   OnEventCallback;


        private CpAlphaValueSetUpper                alpha_value_setupper_;
        private CpShadowObject                      shadow_object_;
        public CpAlphaValueSetUpper                 AlphaValueSetUpper { get { return alpha_value_setupper_; } }
        
        public CpShadowObject                       ShadowObject { set { shadow_object_ = value; } get { return shadow_object_; } }

        public ActionType                           GetActionType { set { action_type_ = value; } get { return action_type_; } }

        private GameObject                          gobj_;

        public GameObject                           Gobj { set { gobj_ = value; } get { return gobj_; } }


        /// <summary>
        /// Only when true does ChangeAction wander, run the respawn sequence or move. When false,
        /// every finished strategy leads back to idle.
        /// </summary>
        private bool                                is_tutorial_ = false;
        public bool                                 IsTutorial
        {
            set { is_tutorial_ = value; }
            get { return is_tutorial_; }
        }

        private CpPhotonServerRequest.CpBattleSessionState session_state_;
        public CpPhotonServerRequest.CpBattleSessionState SessionState
        {
            set { session_state_ = value; }
            get { return session_state_; }
        }

        private long[] player_list_;
        public long[] PlayerList
        {
            set { player_list_ = value; }
            get { return player_list_; }
        }

        private GameObject effect_inbattle_;
        public GameObject EffectInBattle
        {
            get { return effect_inbattle_; }
            // Assumes gobj_ is already assigned and that the effect has a CpSizeFitter. If either
            // is missing, this throws.
            set
            {
                effect_inbattle_ = value;
                var size_fitter = effect_inbattle_.GetComponent<CpSizeFitter>();
                size_fitter.Setup(gobj_.transform);

                // 位置はbattle情報の下に配置
                if(gobj_.transform != null && gobj_.transform.parent != null)
                {
                    effect_inbattle_.transform.parent = gobj_.transform.parent.parent;
                }

                // Transform.Find with a plain name searches direct children only. InBattle and
                // FullHouse must therefore sit directly under the effect root, each with an
                // Animator. The four references cached below are what every effect method reads.
                var battle_eff = effect_inbattle_.transform.Find("InBattle");
                var full_eff = effect_inbattle_.transform.Find("FullHouse");

                effect_inbattle_animator_ = battle_eff.GetComponent<Animator>();
                effect_fullhouse_animator_ = full_eff.GetComponent<Animator>();

                meshrenderer_inbattle_ = battle_eff.GetComponentsInChildren<MeshRenderer>();
                meshrenderer_fullhouse_ = full_eff.GetComponentsInChildren<MeshRenderer>();
            }
        }

        private Animator effect_inbattle_animator_ = null;
        private Animator effect_fullhouse_animator_ = null;

        private MeshRenderer[] meshrenderer_inbattle_;
        private MeshRenderer[] meshrenderer_fullhouse_;

        /// <summary>
        /// Expects Gobj to be assigned first, since it reads components from gobj_.
        /// </summary>
        protected override void Initialize()
        {
            random_ = FindObjectOfType<CpBattleLuaRandom>();

            // A random first wait between 0.1 and 5 seconds gives each symbol its own moment to
            // leave its first idle.
            Idle(random_.GetRandomRangeFloat(0.1f, 5.0f));

            action_type_ = ActionType.ActionIdle;

            // The alpha component is added if absent, so alpha_value_setupper_ is non-null
            // afterwards. The strategies receive it through their init arrays.
            alpha_value_setupper_ = gobj_.GetComponent<CpAlphaValueSetUpper>();
            if (alpha_value_setupper_ == null)
            {
                alpha_value_setupper_ = gobj_.AddComponent<CpAlphaValueSetUpper>();
            }
        }

        public override void Exec()
        {
            // The nested strategies return false only when their wait has run out. This is where
            // ChangeAction advances the state machine when no chase is involved.
            if (!context_.Exec())
            {
                ChangeAction();
            }

            if (do_chase_end_)
            {
                // Idle and moving symbols of move type Chase look for a target to chase. A symbol
                // already chasing checks instead whether to give up. Other states do neither.
                if (action_type_ == ActionType.ActionMove ||
                    action_type_ == ActionType.ActionIdle)
                {
                    if (Movetype == (int)MoveType.Chase)
                    {
                        ChangeSpecialAction();
                    }
                }
                else if (action_type_ == ActionType.ActionChase)
                {
                    ChangeChaseAction();
                }
            }
        }

        /// <summary>
        /// Decides whether an ongoing chase ends. If the nearest view is within TargetRenge and
        /// inside ViewAngle, or no active view exists, nothing happens and the chase goes on.
        /// </summary>
        private void ChangeChaseAction()
        {
            // Starting at 10000 means views farther away are never picked. If none qualify, p
            // stays -1 and target stays null.
            float d = 10000.0f;
            int p = -1;
            Transform target = null;

            foreach (KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList)
            {
                if (pair.Value.gameObject.activeSelf)
                {
                    float f = Vector3.Distance(gobj_.transform.position, pair.Value.transform.position);
                    if (d > f)
                    {
                        d = f;
                        p = pair.Value.OwnerActorNr;
                        target = pair.Value.transform;
                    }
                }
            }

            // With chain type 1, a symbol farther from SpawnPosition than ChainRenge returns
            // before any end check, so the chase keeps running this frame. For example, with
            // ChainRenge 8, a symbol 9 units out keeps chasing.
            if (ChainType == 1)
            {
                float fdist = Vector3.Distance(gobj_.transform.position, SpawnPosition);
                if (fdist > ChainRenge)
                {
                    return;
                }
            }

            // The target is still near, so the chase ends only if it has left the view cone.
            if (d < TargetRenge)
            {
                // 視野角度外
                var forward = gobj_.transform.TransformDirection(Vector3.forward);
              
                var p1 = target != null ? target.position - gobj_.transform.position : Vector3.zero;
                var angle = Vector3.Angle(forward, p1);

                // 距離と角度
                if (angle > ViewAngle)
                {
                    // From ActionChase, both branches of ChangeAction end in idle with wait_. The
                    // end request then names the actor that was nearest.
                    ChangeAction();
                    CpPhotonServerRequest.OpEndChaseRequest(SpawnID, p);
                }
            }
            else if (p > 0) // かつ、プレイヤー番号登録ずみ
            {
                ChangeAction();
                CpPhotonServerRequest.OpEndChaseRequest(SpawnID, p);
            }
        }

        /// <summary>
        /// Starts a chase when the nearest active view lies inside the distance window and the view
        /// cone. An empty view list leaves target null and returns early.
        /// </summary>
        private void ChangeSpecialAction()
        {
            float d = 10000.0f;
            int p = -1;
            Transform target = null;
            
            foreach(KeyValuePair<int,PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList)
            {
                if (pair.Value.gameObject.activeSelf)
                {
                    float f = Vector3.Distance(gobj_.transform.position, pair.Value.transform.position);
                    if (d > f)
                    {
                        d = f;
                        p = pair.Value.OwnerActorNr;
                        target = pair.Value.transform;
                    }
                }
            }

            if(target == null)
            {
                return;
            }

            if (ChainType == 1)
            {
                float fdist = Vector3.Distance(gobj_.transform.position, SpawnPosition);
                if (fdist > ChainRenge)
                {
                    return;
                }
            }

            // With TargetRenge 10 and limit_size 2.5, a player 6 units away qualifies but one 2
            // units away does not. With ViewAngle 60, a player 40 degrees off forward is chased,
            // while one 70 degrees off is not.
            if (d < TargetRenge && d > limit_size)
            {
                // 視野角度内側
                var forward = gobj_.transform.TransformDirection(Vector3.forward);
                var p1 = target.position - gobj_.transform.position;
                var angle = Vector3.Angle(forward, p1);

                // 距離と角度
                if (angle < ViewAngle)
                {
                    // is_myne is passed as true, so this instance keeps running the chase-end
                    // checks. The chain limit is forwarded only for chain type 1.
                    Chase(gobj_.transform, target, false, move_type_, false, p, 0, true, ChainType == 1, SpawnPosition, ChainRenge);
                }
            }
        }

        /// <summary>
        /// Picks the next state after the current strategy finishes, then announces it through
        /// ExecRpc.
        /// </summary>
        private void ChangeAction()
        {
            if (!is_tutorial_)
            {
                Idle(wait_);
                action_type_ = ActionType.ActionIdle;
                var param = new object[] { action_type_, ID, wait_ };
                if (ExecRpc != null)
                {
                    ExecRpc(param);
                }
            }
            else if (action_type_ == ActionType.ActionIdle)
            {
                // ターゲット方向に移動
                if (move_type_ == (int)MoveType.MoveNone)
                {
                    return;
                }
                else if (move_type_ == (int)MoveType.Talk) // スポーンから動かない 
                {
                    return;
                }

                // If gobj_ is null, the point is zero and no move starts, but the state still
                // becomes ActionMove and the zero point is sent.
                var target_point = TargetPoint();
                if (gobj_ != null)
                {
                    // TargetPoint is drawn once, so the moved-to point and the point sent by RPC
                    // are the same.
                    Move(gobj_.transform, target_point, false, move_type_, false);
                }

                action_type_ = ActionType.ActionMove;

                var param = new object[] { action_type_, ID, target_point };
                if (ExecRpc != null)
                {
                    ExecRpc(param);
                }

            }
            else if (action_type_ == ActionType.ActionRespawnWait)
            {
                RespawnWait(respawn_time_);
                action_type_ = ActionType.ActionRespawn;
                var param = new object[] { action_type_, ID };
                if (ExecRpc != null)
                {
                    ExecRpc(param);
                }
            }
            else if (action_type_ == ActionType.ActionRespawn)
            {
                // リスポーン時間経過でフェード開始
                Respawn(fade_time_);
                // The ActionRespawn label set by Respawn is replaced at once. When AI_Respawn
                // finishes, ChangeAction sees idle and wanders again.
                action_type_ = ActionType.ActionIdle;
                if (OnFinishdFade != null)
                {
                    OnFinishdFade(ID);
                }
                
            }
            else  // 停止
            {
                Idle(wait_);
                action_type_ = ActionType.ActionIdle;
                var param = new object[] { action_type_, ID, wait_ };
                if (ExecRpc != null)
                {
                    ExecRpc(param);
                }
            }
        }

        /// <summary>
        /// 移動ポイント
        /// </summary>
        /// <returns></returns>
        private Vector3 TargetPoint()
        {
            if (gobj_ == null)
            {
                return Vector3.zero;
            }

            // With StartPosition (10,0,20), limit_ 4 and draws 1.5 and -3, the point is
            // (11.5,0,17).
            Vector3 pos = StartPosition + new Vector3(random_.GetRandomRangeFloat(-limit_, limit_), 0.0f, random_.GetRandomRangeFloat(-limit_, limit_));

            //　移動距離0.5の場合止まります
            float d = Vector2.Distance(new Vector2(gobj_.transform.position.x, gobj_.transform.position.z), new Vector2(pos.x, pos.z));
            // Only x and z count. A symbol at (11.6,y,17.2) is about 0.22 from that point, so it
            // gets its own position and does not move.
            if (d < 0.5f)
            {
                return gobj_.transform.position;
            }

            return pos;
        }

        /// <summary>
        /// Maps a 2D offset to world space around StartPosition, with x to x and y to z. For
        /// example, (1,2) gives StartPosition plus (1,0,2).
        /// </summary>
        public Vector3 TargetPoint(Vector2 val)
        {
            return StartPosition + new Vector3(val.x, 0.0f, val.y);
        }

        /// <summary>
        /// A null array throws. The arrays are filled only by the EffectInBattle setter.
        /// </summary>
        private void ChangeRender(MeshRenderer[] renderer,bool flg)
        {
            for (int i = 0; i < renderer.Length; i++)
            {
                renderer[i].enabled = flg;
            }
        }

        /// <summary>
        /// True puts both effects 0.1 above the symbol. False parks them at y -1000.
        /// </summary>
        public void Attach(bool flg)
        {
            if (flg)
            {
                effect_inbattle_.transform.position = gobj_.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
                // FullHouse is a child of the effect root, and it is also placed explicitly at the
                // same point.
                effect_fullhouse_animator_.transform.position = gobj_.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
            }
            else
            {
                effect_inbattle_.transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
                effect_fullhouse_animator_.transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
            }
        }

        /// <summary>
        /// Shows or hides both effect renderers, then holds the symbol in battle idle with the
        /// in-battle effect playing and full-house out. It announces the state through ExecRpc.
        /// </summary>
        public void SetBattleIdle(bool flg,bool efect_enable = true)
        {
            ChangeRender(meshrenderer_inbattle_, efect_enable);
            ChangeRender(meshrenderer_fullhouse_, efect_enable);

            // A negative wait makes AI_BattleIdle run until some other call replaces the strategy.
            BattleIdle(-1.0f);
            action_type_ = ActionType.ActionBattleIdle;

            effect_inbattle_.transform.position = gobj_.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
            effect_inbattle_animator_.SetBool("In", true);
            effect_inbattle_animator_.SetBool("Out", false);
            effect_fullhouse_animator_.SetBool("In", false);
            effect_fullhouse_animator_.SetBool("Out", true);

            var param = new object[] { action_type_, ID };
            if (ExecRpc != null)
            {
                ExecRpc(param);
            }
        }

        /// <summary>
        /// Like SetBattleIdle, but sends no RPC. It switches the effects by whether the party is
        /// full.
        /// </summary>
        public void PartyMax(bool flg, bool efect_enable = true)
        {
            BattleIdle(-1.0f);
            action_type_ = ActionType.ActionBattleIdle;
            effect_inbattle_.transform.position = gobj_.transform.position + new Vector3(0.0f, 0.1f, 0.0f);

            ChangeRender(meshrenderer_inbattle_, efect_enable);
            ChangeRender(meshrenderer_fullhouse_, efect_enable);

            // True swaps to the full-house effect. False returns to the in-battle effect.
            if (flg)
            {
                effect_inbattle_animator_.SetBool("Out", true);
                effect_fullhouse_animator_.SetBool("In", true);
                effect_inbattle_animator_.SetBool("In", false);
                effect_fullhouse_animator_.SetBool("Out", false);
            }
            else
            {
                effect_inbattle_animator_.SetBool("In", true);
                effect_fullhouse_animator_.SetBool("Out", true);
                effect_inbattle_animator_.SetBool("Out", false);
                effect_fullhouse_animator_.SetBool("In", false);
            }
        }

        /// <summary>
        /// 通合状態
        /// </summary>
        /// <param name="wait"></param>
        private void BattleIdle(float wait)
        {
            action_type_ = ActionType.ActionBattleIdle;
            context_.Strategy = new AI_BattleIdle();
            var param = new System.Object[] { animator_, wait };
            context_.Init(param);
        }



        /// <summary>
        /// Installs AI_FadeOut, then sets alpha to 1.0. That value holds only until the strategy's
        /// first ramp frame overwrites it.
        /// </summary>
        private void FadeOut(float wait)
        {
            context_.Strategy = new AI_FadeOut();
            var collider = gobj_.transform.GetComponent<CapsuleCollider>();
            var param = new System.Object[] { animator_, wait, collider, alpha_value_setupper_, shadow_object_ };
            context_.Init(param);

            SetAlphaValue(1.0f);
        }

        /// <summary>
        /// Sets alpha to 0.0 after installing AI_FadeIn. The strategy's ramp then raises it from
        /// near 0.
        /// </summary>
        private void FadeIn(float wait)
        {
            context_.Strategy = new AI_FadeIn();
            var collider = gobj_.transform.GetComponent<CapsuleCollider>();
            var param = new object[] { animator_, wait, collider , alpha_value_setupper_, shadow_object_ };
            context_.Init(param);

            SetAlphaValue(0.0f);
        }

        /// <summary>
        /// Sets its own label to ActionRespawnWait, and also sets alpha 1.0 so the wait starts from
        /// that value.
        /// </summary>
        private void RespawnWait(float wait)
        {
            action_type_ = ActionType.ActionRespawnWait;
            context_.Strategy = new AI_RespawnWait();
            var param = new System.Object[] { animator_, wait };
            context_.Init(param);

            SetAlphaValue(1.0f);
        }

        /// <summary>
        /// Hides both effect renderers while AI_Respawn ramps alpha.
        /// </summary>
        public void Respawn(float wait)
        {
            
            action_type_ = ActionType.ActionRespawn;
            context_.Strategy = new AI_Respawn();
            var collider = gobj_.transform.GetComponent<CapsuleCollider>();
            var param = new System.Object[] { animator_, wait, collider, alpha_value_setupper_, shadow_object_ };
            context_.Init(param);

            ChangeRender(meshrenderer_inbattle_, false);
            ChangeRender(meshrenderer_fullhouse_, false);
        }

        /// <summary>
        /// デバッグ動作停止状態
        /// </summary>
        /// <param name="wait"></param>
        public void RespawnTo(float wait)
        {
            context_.Strategy = new AI_RespawnTo();
            var collider = gobj_.transform.GetComponent<CapsuleCollider>();
            var param = new System.Object[] { animator_, wait, collider, alpha_value_setupper_, shadow_object_ };
            context_.Init(param);
        }


        /// <summary>
        /// Clears do_hit_ and switches the icon off. Chase sets both the other way.
        /// </summary>
        public override void Idle(float wait = IDLE_WAIT_NON_LIMIT)
        {
            action_type_ = ActionType.ActionIdle;
            context_.Strategy = new AI_Idle();
            var param = new System.Object[] { animator_, wait };
            context_.Init(param);

            do_hit_ = false;
            ChangeActiveIcon(false, Vector3.zero, true);
        }


        /// <summary>
        /// ElapsedTime does not affect this method.
        /// </summary>
        public void Chase(Transform transform, Transform target_transform, bool next_idle, int move_type , bool is_player,int target_num,int ElapsedTime, bool is_myne ,bool do_limit,Vector3 spawn_position,int limit)
        {
            // Ignored while context_ex_ holds a strategy, or while already chasing. The second
            // check keeps repeated calls from sending another start request.
            if (context_ex_.isStrategy())
            {
                return;
            }
      
            if (action_type_ == ActionType.ActionChase)
            {
                return;
            }

            action_type_ = ActionType.ActionChase;
            next_action_idle_ = next_idle;
            TargetPosition = target_transform.position;
            // Only positive actor numbers are reported to the server.
            if (target_num > 0)
            {
                CpPhotonServerRequest.OpStartChaseRequest(SpawnID, target_num);
            }
            do_chase_end_ = is_myne;
            context_.Strategy = new AI_Chase();
            // The values are passed positionally to AI_Chase, so their order here is what its Init
            // receives.
            var param = new object[] { transform, animator_ ,target_transform ,move_type ,is_player, MoveSpeed, target_num , do_limit ,spawn_position ,limit};
            context_.Init(param);

            do_hit_ = true;
            ChangeActiveIcon(true, target_transform.position, false);
        }

        /// <summary>
        /// Does nothing if the alpha component is absent.
        /// </summary>
        private void SetAlphaValue(float a_value)
        {
            if (alpha_value_setupper_ != null)
            {
                alpha_value_setupper_.SetAlpha(a_value);
            }
        }

        public void ShowEffect()
        {
            ChangeRender(meshrenderer_inbattle_, true);
            ChangeRender(meshrenderer_fullhouse_, true);
        }

        /// <summary>
        /// With is_init, it clears all In and Out flags and fires Init on both animators, so the
        /// effects return to their starting state.
        /// </summary>
        public void HideEffect(bool is_init = false)
        {
            ChangeRender(meshrenderer_inbattle_, false);
            ChangeRender(meshrenderer_fullhouse_, false);

            if(is_init)
            {
                // 初期化する
                effect_fullhouse_animator_.SetBool("In", false);
                effect_fullhouse_animator_.SetBool("Out", false);
                effect_inbattle_animator_.SetBool("In", false);
                effect_inbattle_animator_.SetBool("Out", false);
                effect_fullhouse_animator_.SetTrigger("Init");
                effect_inbattle_animator_.SetTrigger("Init");

            }
             
        }

        /// <summary>
        /// Stops the Move animation and waits. It finishes only for a non-negative wait.
        /// </summary>
        public class AI_BattleIdle : Strategy
        {
            protected float time_ = -1.0f;
            protected float wait_ = -1.0f;

            public override void Init(object[] data)
            {
                animator_ = data[0] as Animator;
                wait_ = (float)data[1];
                time_ = 0.0f;
                ExecAnimation("Move", Strategy.AnimationTransitionType.TransitionBool, false);
            }

            /// <summary>
            /// time_ grows only after the comparison, so the strategy finishes on the first call
            /// after time_ reaches wait_. A zero wait finishes on the first call. With 0.7 and
            /// 0.1-second frames, it takes about eight calls.
            /// </summary>
            public override bool Exec()
            {
                if (wait_ < 0.0f)
                {
                    return true;
                }

                if (wait_ > time_)
                {
                    time_ += Time.deltaTime;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Timed exactly like AI_BattleIdle. It differs only in the state that ChangeAction assigns
        /// around it.
        /// </summary>
        public class AI_RespawnWait : Strategy
        {
            protected float time_ = -1.0f;
            protected float wait_ = -1.0f;

            public override void Init(object[] data)
            {
                animator_ = data[0] as Animator;
                wait_ = (float)data[1];
                time_ = 0.0f;
                ExecAnimation("Move", Strategy.AnimationTransitionType.TransitionBool, false);
            }

            public override bool Exec()
            {
                if (wait_ < 0.0f)
                {
                    return true;
                }

                if (wait_ > time_)
                {
                    time_ += Time.deltaTime;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Ramps alpha from near 0 up to 1 over wait_ with the collider enabled. At the end, it
        /// sets alpha 1, hides the shadow and disables the collider.
        /// </summary>
        public class AI_Respawn : Strategy
        {
            protected CapsuleCollider collider_;
            protected CpAlphaValueSetUpper alpha_settupper_;
            protected CpShadowObject shadow_object_;
            protected float time_ = -1.0f;
            protected float wait_ = -1.0f;

            public override void Init(object[] data)
            {
                animator_ = data[0] as Animator;
                wait_ = (float)data[1];
                collider_ = data[2] as CapsuleCollider;
                alpha_settupper_ = data[3] as CpAlphaValueSetUpper;
                shadow_object_ = data[4] as CpShadowObject;
                time_ = 0.0f;
                ExecAnimation("Move", Strategy.AnimationTransitionType.TransitionBool, false);

                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
            }

            public override bool Exec()
            {
                if (wait_ < 0.0f)
                {
                    return true;
                }

                if (wait_ > time_)
                {
                    time_ += Time.deltaTime;
                    // rate runs from 1 down to 0. With wait 0.7 and time 0.14, rate is 0.8 and
                    // alpha 0.2. Once time passes wait, rate goes negative and alpha is clamped to
                    // 1.
                    float rate = (wait_ - time_) / wait_;
                    alpha_settupper_.SetAlpha(rate > 0.0f && rate < 1.0f ? 1.0f - rate : 1.0f);
                    return true;
                }

                alpha_settupper_.SetAlpha(1.0f);
                shadow_object_.gameObject.SetActive(false);
                if (collider_ != null)
                {
                    collider_.enabled = false;
                }
                return false;
            }
        }

        /// <summary>
        /// The opposite direction of AI_Respawn. Alpha falls from near 1 toward 0, and at the end
        /// alpha is 0, the shadow is shown and the collider stays enabled.
        /// </summary>
        public class AI_RespawnTo : Strategy
        {
            protected CapsuleCollider collider_;
            protected CpAlphaValueSetUpper alpha_settupper_;
            protected CpShadowObject shadow_object_;
            protected float time_ = -1.0f;
            protected float wait_ = -1.0f;

            public override void Init(object[] data)
            {
                animator_ = data[0] as Animator;
                wait_ = (float)data[1];
                collider_ = data[2] as CapsuleCollider;
                alpha_settupper_ = data[3] as CpAlphaValueSetUpper;
                shadow_object_ = data[4] as CpShadowObject;
                time_ = 0.0f;
                ExecAnimation("Move", Strategy.AnimationTransitionType.TransitionBool, false);

                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
            }

            public override bool Exec()
            {
                if (wait_ < 0.0f)
                {
                    return true;
                }

                if (wait_ > time_)
                {
                    time_ += Time.deltaTime;
                    // With wait 1.0 and time 0.25, rate and alpha are both 0.75. A rate outside 0
                    // to 1 gives alpha 1.
                    float rate = (wait_ - time_) / wait_;
                    if (alpha_settupper_ != null)
                    {
                        alpha_settupper_.SetAlpha(rate > 0.0f && rate < 1.0f ? rate : 1.0f);
                    }
                    return true;
                }

                if (alpha_settupper_ != null)
                {
                    alpha_settupper_.SetAlpha(0.0f);
                }
                shadow_object_.gameObject.SetActive(true);
                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
                return false;
            }
        }

        /// <summary>
        /// Ramps alpha up to 1 over wait_. At the end, it hides the shadow and keeps the collider
        /// enabled.
        /// </summary>
        public class AI_FadeOut : Strategy
        {
            protected CapsuleCollider collider_;
            protected CpAlphaValueSetUpper alpha_settupper_;
            protected CpShadowObject shadow_object_;
            protected float time_ = -1.0f;
            protected float wait_ = -1.0f;

            public override void Init(object[] data)
            {
                animator_ = data[0] as Animator;
                wait_ = (float)data[1];
                collider_ = data[2] as CapsuleCollider;
                alpha_settupper_ = data[3] as CpAlphaValueSetUpper;
                shadow_object_ = data[4] as CpShadowObject;
                time_ = 0.0f;
                ExecAnimation("Move", Strategy.AnimationTransitionType.TransitionBool, false);

                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
            }

            public override bool Exec()
            {
                if (wait_ < 0.0f)
                {
                    return true;
                }

                if (wait_ > time_)
                {
                    time_ += Time.deltaTime;
                    // rate equals time over wait. With wait 0.7 and time 0.35, alpha is 0.5. A
                    // rate outside 0 to 1 gives alpha 1.
                    float rate = 1.0f - (wait_ - time_) / wait_;
                    alpha_settupper_.SetAlpha(rate > 0.0f && rate < 1.0f ? rate : 1.0f);
                    return true;
                }

                alpha_settupper_.SetAlpha(1.0f);
                shadow_object_.gameObject.SetActive(false);
                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
                return false;
            }
        }

        /// <summary>
        /// The ramp and the finishing steps match AI_FadeOut.
        /// </summary>
        public class AI_FadeIn : Strategy
        {
            protected CapsuleCollider collider_;
            protected CpAlphaValueSetUpper alpha_settupper_;
            protected CpShadowObject shadow_object_;
            protected float time_ = -1.0f;
            protected float wait_ = -1.0f;

            public override void Init(object[] data)
            {
                animator_ = data[0] as Animator;
                wait_ = (float)data[1];
                collider_ = data[2] as CapsuleCollider;
                alpha_settupper_ = data[3] as CpAlphaValueSetUpper;
                time_ = 0.0f;
                ExecAnimation("Move", Strategy.AnimationTransitionType.TransitionBool, false);

                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
            }

            public override bool Exec()
            {
                if (wait_ < 0.0f)
                {
                    return true;
                }

                if (wait_ > time_)
                {
                    time_ += Time.deltaTime;
                    // With wait 0.7 and time 0.56, rate is 0.8.
                    float rate = 1.0f - (wait_ - time_) / wait_;
                    alpha_settupper_.SetAlpha(rate > 0.0f && rate < 1.0f ? rate : 1.0f);
                    return true;
                }

                alpha_settupper_.SetAlpha(1.0f);
                shadow_object_.gameObject.SetActive(false);
                if (collider_ != null)
                {
                    collider_.enabled = true;
                }
                return false;
            }
        }
    }
}
