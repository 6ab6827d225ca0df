/*
 * Drives one field character through two strategy contexts. context_ holds the main action (idle,
 * idle-ex or move). context_ex_ holds an overriding action (level up); while it has a strategy,
 * Exec runs only that one and Move is refused. When the main strategy finishes, Exec falls back to
 * Idle if the last Move asked for it. For the owning object, Initialize creates a small pool of
 * target-marker icons and a hidden level-up effect, and ChangeActiveIcon rotates through the
 * markers. Trigger contact with objects tagged "EnemySymbol" raises OnHitTrigger with the symbol's
 * ID and then returns the character to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    public class CpFieldAIBase : MonoBehaviour
    {
        /// <summary>
        /// Instantiated EFFECT_TARGET_MAX times in Initialize, and only when is_mine_ is set.
        /// </summary>
        [SerializeField]
        private GameObject effect_target_pos_icon_prefab_ = null;
        /// <summary>
        /// Instantiated once in Initialize, and only when is_mine_ is set.
        /// </summary>
        [SerializeField]
        private GameObject effect_level_up_prefab_ = null;

        // 敵が飛んでくるポイントのエフェクトの最大数
        private const int EFFECT_TARGET_MAX = 2;
        // タマゴ移動時の移動速度の初期値
        private const int DEFAULT_MOVE_SPEED = 6;
        // 待機の時間特に指定しない場合に指定
        public const int IDLE_WAIT_NON_LIMIT = -1;

        protected int id_ = -1;

        protected SELLEVIK.Chopin.Graphic.CpCharacter character_;
        protected Animator animator_;

        /// <summary>
        /// Main action strategy; Exec runs it only while context_ex_ has no strategy.
        /// </summary>
        protected Context context_ = new Context();
        /// <summary>
        /// Override strategy; it is null when idle, and its presence makes Move return early.
        /// </summary>
        protected Context context_ex_ = new Context();

        /// <summary>
        /// Set by each Move; when the main strategy reports it has finished, Exec switches to Idle
        /// only if this is true.
        /// </summary>
        protected bool next_action_idle_ = false;

        /// <summary>
        /// Keeps every created marker GameObject so OnDestroy can destroy them, since they are
        /// parented to the scene FSM rather than to this object.
        /// </summary>
        private Queue<GameObject> effect_object_list_ = new Queue<GameObject>();

        // エフェクトの管理をするQueue
        private Queue<Animator> effect_target_pos_icon_animation_list_ = new Queue<Animator>(EFFECT_TARGET_MAX);

        /// <summary>
        /// Child of this transform and kept inactive; it is handed to AI_LevelUp in LevelUp.
        /// </summary>
        private GameObject effect_levelup_ = null;

        // 自分のオブジェか
        private bool is_mine_ = false;

        /// <summary>
        /// True only between Move and the next Idle/IdleEX, and lets OnTriggerEnter report hits
        /// when IsAuto is false.
        /// </summary>
        protected bool do_hit_ = false;

        /// <summary>
        /// Last trigger name passed through StartMotion, forwarded to the next AI_Move.
        /// </summary>
        private string pre_motion_name_ = System.String.Empty;

        // 移動スピード
        public int MoveSpeed { get; set; }

        /// <summary>
        /// Marker most recently opened by ChangeActiveIcon; it stays null until the first Move on
        /// an owned object.
        /// </summary>
        private Animator old_effect_target_pos_icon_ = null;


        /// <summary>
        /// Receives the ID of the touched symbol's CpFieldSymbolAI.
        /// </summary>
        public event Action<int> OnHitTrigger;

        public CpFieldAIBase() { }

        #region 生成するキャラクター情報
        public bool IsMine
        {
            get
            {
                return is_mine_;
            }

            set
            {
                is_mine_ = value;
            }
        }

        public int ID
        {
            get
            {
                return id_;
            }

            set
            {
                id_ = value;
            }
        }

        public Vector3 SpawnPosition { get; set; }

        public Vector3 StartPosition { get; set; }

        public Vector3 TargetPosition { get; set; }

        public Animator Animator
        {
            get
            {
                return animator_;
            }
            set
            {
                // The value must not be null, because Rebind is called on it straight away to
                // reset the animator's state.
                animator_ = value;
                animator_.Rebind();
            }
        }

        // 自動移動しているかどうか
        public bool IsAuto { get; set; }

        public Vector3 Rotation { get { return transform.localEulerAngles; } }

        #endregion

        void OnDestroy()
        {
            // Markers live under the FSM transform, so they are not destroyed with this object and
            // must be destroyed here.
            while (0 < effect_object_list_.Count)
            {
                Destroy(effect_object_list_.Dequeue());
            }
            effect_target_pos_icon_animation_list_.Clear();
        }

        void Start()
        {
            // Runs before Initialize, so any MoveSpeed set before Start is overwritten with
            // DEFAULT_MOVE_SPEED.
            MoveSpeed = DEFAULT_MOVE_SPEED;
            Initialize();
        }

        protected virtual void Initialize()
        {
            context_.Strategy = new AI_Idle();
            context_ex_.Strategy = null;
            do_hit_ = false;

            // 先に生成しておく。
            GameObject go = null;
            // Used only as the markers' parent, so an owned object with a marker prefab needs a
            // CpFieldSceneFsm in the scene.
            CpFieldSceneFsm fsm = FindObjectOfType<CpFieldSceneFsm>();

            if (is_mine_)
            {
                if (effect_target_pos_icon_prefab_ != null)
                {
                    for (int i = 0; i < EFFECT_TARGET_MAX; i++)
                    {
                        go = Instantiate(effect_target_pos_icon_prefab_);
                        effect_object_list_.Enqueue(go);
                        effect_target_pos_icon_animation_list_.Enqueue(go.GetComponentInChildren<Animator>());
                        // Parenting to the FSM keeps a marker at its world target instead of
                        // following the character.
                        go.transform.SetParent(fsm.transform);
                    }
                }

                if (effect_level_up_prefab_ != null)
                {
                    effect_levelup_ = Instantiate(effect_level_up_prefab_);
                    effect_levelup_.transform.SetParent(transform);
                    effect_levelup_.transform.position = new Vector3(0.0f, 0.1f, 0.0f);
                    effect_levelup_.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Replaces the main strategy and hands it the animator and wait; the default -1 is
        /// IDLE_WAIT_NON_LIMIT. Clearing do_hit_ stops entry hits unless IsAuto is set.
        /// </summary>
        public virtual void Idle(float wait = IDLE_WAIT_NON_LIMIT)
        {
            context_.Strategy = new AI_Idle();
            object[] param = { animator_, wait };
            context_.Init(param);
            do_hit_ = false;

            ChangeActiveIcon(false, Vector3.zero, true);
        }

        /// <summary>
        /// Same as Idle but with AI_IdleEX and a wait the caller must supply.
        /// </summary>
        public virtual void IdleEX(float wait)
        {
            context_.Strategy = new AI_IdleEX();
            object[] param = { animator_, wait };
            context_.Init(param);
            do_hit_ = false;

            ChangeActiveIcon(false, Vector3.zero, true);
        }


        /// <summary>
        /// 移動処理
        /// is_playerは接触判定する場合にtrueにしてください。
        /// </summary>
        /// <param name="transform">インスタン</param>
        /// <param name="move_type">1:通常、2:上へジャンプ</param>
        public void Move(Transform transform, Vector3 target_pos, bool next_idle, int move_type = 1,
            bool is_player = false, CpFieldAIBase ai = null)
        {
            // While a level-up override runs, the request is dropped entirely: no target is stored
            // and no marker is shown.
            if (context_ex_.isStrategy())
            {
                return;
            }


            next_action_idle_ = next_idle;
            TargetPosition = target_pos;
            context_.Strategy = new AI_Move();
            // Positional arguments for AI_Move; MoveSpeed and pre_motion_name_ are read at call
            // time, so later changes don't affect a move already started.
            object[] param = { transform, animator_, target_pos , move_type, is_player, MoveSpeed, pre_motion_name_ };
            context_.Init(param);
            do_hit_ = true;

            // Opens a marker at the destination and closes the previous one.
            ChangeActiveIcon(true, target_pos, false);
        }

        public void LevelUp(Transform transform)
        {
            // Takes over Exec until its strategy finishes; the main context keeps its strategy but
            // is not advanced meanwhile.
            context_ex_.Strategy = new AI_LevelUp();
            object[] param = { transform, animator_, effect_levelup_, 5.0f };
            context_ex_.Init(param);
        }
        #region エフェクト処理

        /// <summary>
        /// 動いた後のローラー後エフェクトのアイコン表示
        /// </summary>
        protected void ChangeActiveIcon(bool flg, Vector3 target_pos, bool is_end)
        {
            // Non-owned objects have an empty marker pool, so returning here also avoids calling
            // Dequeue on an empty queue.
            if (!is_mine_)
            {
                return;
            }

            Animator animator = null;
            AnimatorStateInfo state;

            // モンスターアイコン 
            if (flg)
            {
                // 古いエフェクトのアイコンがあれば 
                if (old_effect_target_pos_icon_ != null)
                {
                    state = old_effect_target_pos_icon_.GetCurrentAnimatorStateInfo(0);

                    // A marker that is not in Base Layer.CursorEnd gets "close"; one already there
                    // gets "end".
                    if (state.fullPathHash != Animator.StringToHash("Base Layer.CursorEnd"))
                    {
                        old_effect_target_pos_icon_.SetTrigger("close");

                    }
                    else
                    {
                        old_effect_target_pos_icon_.SetTrigger("end");
                    }
                }

                // Take from the head and put back at the tail. With markers A,B: the first Move
                // opens A (queue B,A); the second closes A and opens B (queue A,B).
                animator = effect_target_pos_icon_animation_list_.Dequeue();
                animator.SetTrigger("open");
                if (!animator.gameObject.activeSelf)
                {
                    animator.gameObject.SetActive(true);
                }

                old_effect_target_pos_icon_ = animator;
                effect_target_pos_icon_animation_list_.Enqueue(animator);
                // Raised 0.1 above the target point.
                animator.transform.position = target_pos + new Vector3(0.0f, 0.1f, 0.0f);
                return;
            }


            if (old_effect_target_pos_icon_ != null)
            {
                state = old_effect_target_pos_icon_.GetCurrentAnimatorStateInfo(0);

                if (!old_effect_target_pos_icon_.gameObject.activeSelf)
                {
                    old_effect_target_pos_icon_.gameObject.SetActive(flg);
                }

                // Same close/end choice as in the flg branch, applied to the last opened marker.
                if (state.fullPathHash != Animator.StringToHash("Base Layer.CursorEnd"))
                {
                    old_effect_target_pos_icon_.SetTrigger("close");

                }
                else
                {
                    old_effect_target_pos_icon_.SetTrigger("end");
                }

            }
        }
        /// <summary>
        /// Closes the last opened marker and the marker at the pool's head. Peek needs a filled
        /// pool, which exists only for an owned object whose prefab was set.
        /// </summary>
        public void HideTargetPointEffect()
        {
            Animator animator = null;
            if (old_effect_target_pos_icon_ != null)
            {

                if (old_effect_target_pos_icon_.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.CursorEnd"))
                {
                    old_effect_target_pos_icon_.SetTrigger("close");

                }
                else
                {
                    old_effect_target_pos_icon_.SetTrigger("end");
                }
            }
            // With two markers this is the one not opened most recently, for example A when the
            // queue is A,B after B opened.
            animator = effect_target_pos_icon_animation_list_.Peek();

            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.CursorEnd"))
            {
                animator.SetTrigger("close");

            }
            else
            {
                animator.SetTrigger("end");
            }
        }
        #endregion 



        /// <summary>
        /// Call once per update; the override always wins over the main context.
        /// </summary>
        public virtual void Exec()
        {
            if (context_ex_.isStrategy())
            {
                if (!context_ex_.Exec())
                {
                    // Clearing the override lets the next Exec resume the main context, and lets
                    // Move work again.
                    context_ex_.Strategy = null;
                }
            }
            else if (!context_.Exec())
            {
                // If next_action_idle_ is false, the finished strategy stays in place and keeps
                // being executed.
                if (next_action_idle_)
                {
                    Idle(IDLE_WAIT_NON_LIMIT);
                }
            }
        }

        /// <summary>
        /// Reports a hit only when there are listeners and the character is moving (do_hit_) or
        /// IsAuto is set.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "EnemySymbol")
            {
                if (OnHitTrigger != null)
                {
                    if ((do_hit_ || IsAuto))
                    {
                        CpSymbolData symbolData = other.GetComponent<CpSymbolData>();
                        if (symbolData != null)
                        {
                            CpFieldSymbolAI data = symbolData.AiComponent;

                            // Symbols that are respawning or waiting to respawn are ignored, and
                            // the character does not go idle.
                            if (data.GetActionType == CpFieldSymbolAI.ActionType.ActionRespawn ||
                                data.GetActionType == CpFieldSymbolAI.ActionType.ActionRespawnWait)
                            {
                                return;
                            }

                            OnHitTrigger(data.ID);
                        }
                        // Also reached when the collider has no CpSymbolData, so the move stops
                        // without an event being raised.
                        Idle(-1.0f);
                    }
                }
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (other.tag == "EnemySymbol")
            {
                if (OnHitTrigger != null)
                {
                    // Unlike entry, staying in contact reports hits only under IsAuto, so a manual
                    // move hits only on entry.
                    if (IsAuto)
                    {
                        CpSymbolData symbolData = other.GetComponent<CpSymbolData>();
                        if (symbolData != null)
                        {
                            CpFieldSymbolAI data = symbolData.AiComponent;

                            if (data.GetActionType == CpFieldSymbolAI.ActionType.ActionRespawn ||
                                data.GetActionType == CpFieldSymbolAI.ActionType.ActionRespawnWait)
                            {
                                return;
                            }

                            OnHitTrigger(data.ID);
                        }
                        Idle(-1.0f);
                    }
                }
            }
        }


        /// <summary>
        /// モーションのトリガー起動
        /// </summary>
        public void StartMotion(string name)
        {
            // 歩くモーション中は動かさない
            if (context_.StrategyType() == typeof(AI_Idle))
            {
                // "Stop" is set before the new trigger, and the motion starts only while the main
                // strategy is AI_Idle.
                StopMotion();
                animator_.SetTrigger(name);
                pre_motion_name_ = name;
            }
        }

        /// <summary>
        /// モーションを止める
        /// </summary>
        public void StopMotion()
        {
            animator_.SetTrigger("Stop");
        }

        /// <summary>
        /// 稼働中のStrategyを返す
        /// </summary>
        public Strategy State()
        {
            // Returns only the main strategy; a running level-up override is not reflected here.
            return context_.Strategy;
        }
    }

}
