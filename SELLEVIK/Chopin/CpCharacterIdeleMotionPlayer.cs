/*
 * Drives a character's idle animation by reacting to named animation events and writing integer
 * parameters on the character's active Animator. The constructor registers eight event names, a
 * start and an end for each of the idle, head, tail and eye layers. Each name is wrapped in a
 * switchable callback that starts disabled. BindAnimationCallback hooks OnCallback_AnimationEvent
 * to the builder's character event source, and each incoming name runs only if its layer's Attach
 * method has enabled it. Start events write kNoTransitionMotionValue and end events write a random
 * 0–9, while is_dead_ (set by ToDead/ToAlive) overrides the eye layer's values. Builder must be
 * set before binding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクターアイドルモーションクラス.
    /// </summary>
    public class CpCharacterIdeleMotionPlayer : MonoBehaviour
    {
        /// <summary>
        /// Written at every start event, and at eye start while alive; 4 also lies inside the 0–9
        /// random range, so an end event can produce the same value.
        /// </summary>
        private const int kNoTransitionMotionValue = 4;
        /// <summary>
        /// Written to Int_Eye only by ToDead, once per change into the dead state.
        /// </summary>
        private const int kDeadTransitionMotionValue = -1;
        /// <summary>
        /// Initial capacity for callback_list_, which ends up holding eight entries after
        /// construction.
        /// </summary>
        private const int kDefaultCapacitySize = 16;
        /// <summary>
        /// Event names are matched as exact, case-sensitive dictionary keys against the names
        /// raised by the animation event source; a name that differs by any character is silently
        /// ignored.
        /// </summary>
        private const string kAnimationEventKey_IdleStart = "StartIdle";
        private const string kAnimationEventKey_IdleEnd = "EndIdle";
        private const string kAnimationEventKey_HeadStart = "StartHead";
        private const string kAnimationEventKey_HeadEnd = "EndHead";
        private const string kAnimationEventKey_TailStart = "StartTail";
        private const string kAnimationEventKey_TailEnd = "EndTail";
        private const string kAnimationEventKey_EyeStart = "StartEye";
        private const string kAnimationEventKey_EyeEnd = "EndEye";

        /// <summary>
        /// Changed only by ToDead and ToAlive; read only by the two eye callbacks.
        /// </summary>
        private bool is_dead_ = false;
        protected CpCharacterModelBuilder builder_ = null;
        /// <summary>
        /// Keys are fixed in the constructor; the Attach and Detach methods index it directly and
        /// rely on all eight keys being present.
        /// </summary>
        protected Dictionary<string, CallbackAnimationEvent> callback_list_ = null;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public CpCharacterIdeleMotionPlayer()
        {
            // Dictionary.Add throws on a duplicate key, so the eight event-name constants must
            // stay distinct.
            callback_list_ = new Dictionary<string, CallbackAnimationEvent>(kDefaultCapacitySize);
            callback_list_.Add(kAnimationEventKey_IdleStart, new CallbackAnimationEvent(OnCallback_StartIdleInt));
            callback_list_.Add(kAnimationEventKey_IdleEnd, new CallbackAnimationEvent(OnCallback_EndIdleInt));
            callback_list_.Add(kAnimationEventKey_HeadStart, new CallbackAnimationEvent(OnCallback_StartHeadInt));
            callback_list_.Add(kAnimationEventKey_HeadEnd, new CallbackAnimationEvent(OnCallback_EndHeadInt));
            callback_list_.Add(kAnimationEventKey_TailStart, new CallbackAnimationEvent(OnCallback_StartTailInt));
            callback_list_.Add(kAnimationEventKey_TailEnd, new CallbackAnimationEvent(OnCallback_EndTailInt));
            callback_list_.Add(kAnimationEventKey_EyeStart, new CallbackAnimationEvent(OnCallback_StartEyeInt));
            callback_list_.Add(kAnimationEventKey_EyeEnd, new CallbackAnimationEvent(OnCallback_EndEyeInt));
        }

        /// <summary>
        /// Pairs an Action with an enable flag so a layer's callbacks can be switched on and off
        /// without re-registering them; Execute does nothing while disabled.
        /// </summary>
        protected class CallbackAnimationEvent
        {
            private System.Action func_ = null;

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            private CallbackAnimationEvent() { }

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public CallbackAnimationEvent(System.Action f)
            {
                func_ = f;
                // Every callback starts disabled, so no layer reacts to events until its Attach
                // method runs.
                enable = false;
            }

            /// <summary>
            /// コールバック実行の可否を取得・設定します.
            /// </summary>
            public bool enable { get; set; }

            #region -------- Public メソッド --------

            /// <summary>
            /// コールバック実行処理.
            /// </summary>
            public void Execute()
            {
                if (enable)
                {
                    func_();
                }
            }

            #endregion    // Public メソッド
        }

        #region -------- プロパティ --------

        public CpCharacterModelBuilder Builder
        {
            // バインドするキャラモデルビルダーを取得・設定します.
            get{ return builder_; }
            // Assigning a new builder does not move an existing event subscription; unbind before
            // swapping so the -= reaches the builder that was bound.
            set{ builder_ = value; }
        }
        #endregion // プロパティ

        #region -------- Public メソッド --------

        /// <summary>
        /// コールバック処理をバインドします.
        /// </summary>
        public void BindAnimationCallback()
        {
            if (builder_ == null) return;
            // Each += adds another subscription, so binding twice makes every event run its
            // callback twice; UnbindAnimationCallback removes one subscription per call.
            builder_.Character.AnimeEvent.OnAnimationEventFunc += OnCallback_AnimationEvent;
        }

        /// <summary>
        /// コールバック処理の登録を解除します.
        /// </summary>
        public void UnbindAnimationCallback()
        {
            if (builder_ == null) return;
            // Removes from whichever builder is set now; if Builder changed since binding, the
            // original subscription stays on the old character.
            builder_.Character.AnimeEvent.OnAnimationEventFunc -= OnCallback_AnimationEvent;
        }

        /// <summary>
        /// アイドルモーションレイヤーをアタッチ.
        /// </summary>
        public void AttachIdleMotionLayer()
        {
            // レイヤーをアタッチ.
            callback_list_[kAnimationEventKey_IdleStart].enable = true;
            // Start and end of a layer are always switched together, so a layer never answers only
            // half of its pair.
            callback_list_[kAnimationEventKey_IdleEnd].enable = true;
        }

        /// <summary>
        /// 頭モーションレイヤーをアタッチ.
        /// </summary>
        public void AttachHeadMotionLayer()
        {
            // レイヤーをアタッチ.
            callback_list_[kAnimationEventKey_HeadStart].enable = true;
            callback_list_[kAnimationEventKey_HeadEnd].enable = true;
        }

        /// <summary>
        /// 尻尾モーションレイヤーをアタッチ.
        /// </summary>
        public void AttachTailMotionLayer()
        {
            // レイヤーをアタッチ.
            callback_list_[kAnimationEventKey_TailStart].enable = true;
            callback_list_[kAnimationEventKey_TailEnd].enable = true;
        }

        /// <summary>
        /// 目モーションレイヤーをアタッチ.
        /// </summary>
        public void AttachEyeMotionLayer()
        {
            // レイヤーをアタッチ.
            callback_list_[kAnimationEventKey_EyeStart].enable = true;
            callback_list_[kAnimationEventKey_EyeEnd].enable = true;
        }

        /// <summary>
        /// アイドルモーションレイヤーをデタッチ.
        /// </summary>
        public void DetachIdleMotionLayer()
        {
            // レイヤーをデタッチ.
            callback_list_[kAnimationEventKey_IdleStart].enable = false;
            callback_list_[kAnimationEventKey_IdleEnd].enable = false;
        }

        /// <summary>
        /// 頭モーションレイヤーをデタッチ.
        /// </summary>
        public void DetachHeadMotionLayer()
        {
            // レイヤーをデタッチ.
            callback_list_[kAnimationEventKey_HeadStart].enable = false;
            callback_list_[kAnimationEventKey_HeadEnd].enable = false;
        }

        /// <summary>
        /// 尻尾モーションレイヤーをデタッチ.
        /// </summary>
        public void DetachTailMotionLayer()
        {
            // レイヤーをデタッチ.
            callback_list_[kAnimationEventKey_TailStart].enable = false;
            callback_list_[kAnimationEventKey_TailEnd].enable = false;
        }

        /// <summary>
        /// 目モーションレイヤーをデタッチ.
        /// </summary>
        public void DetachEyeMotionLayer()
        {
            // レイヤーをデタッチ.
            callback_list_[kAnimationEventKey_EyeStart].enable = false;
            callback_list_[kAnimationEventKey_EyeEnd].enable = false;
        }

        /// <summary>
        /// アニメーションイベントのコールバック.
        /// </summary>
        void OnCallback_AnimationEvent(string event_name)
        {
            // Names with no entry, including events meant for other listeners, are ignored rather
            // than raising an exception.
            if (callback_list_.ContainsKey(event_name))
            {
                callback_list_[event_name].Execute();
            }
        }

        /// <summary>
        /// 開始を知らせるアイドルモーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_StartIdleInt()
        {
            // Every layer callback returns silently when no builder is set.
            if (builder_ == null) return;
            builder_.Character.ActiveAnimator.SetInteger("Int_Idle", kNoTransitionMotionValue);
        }

        /// <summary>
        /// 終了を知らせるアイドルモーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_EndIdleInt()
        {
            if (builder_ == null) return;
            // The int overload of Random.Range excludes its maximum, so transition_value is 0
            // through 9.
            int transition_value = UnityEngine.Random.Range(0, 10);
            builder_.Character.ActiveAnimator.SetInteger("Int_Idle", transition_value);
        }

        /// <summary>
        /// 開始を知らせる頭モーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_StartHeadInt()
        {
            if (builder_ == null) return;
            builder_.Character.ActiveAnimator.SetInteger("Int_Head", kNoTransitionMotionValue);
        }

        /// <summary>
        /// 終了を知らせる頭モーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_EndHeadInt()
        {
            if (builder_ == null) return;
            int transition_value = UnityEngine.Random.Range(0, 10);
            builder_.Character.ActiveAnimator.SetInteger("Int_Head", transition_value);
        }

        /// <summary>
        /// 開始を知らせる尻尾モーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_StartTailInt()
        {
            if (builder_ == null) return;
            builder_.Character.ActiveAnimator.SetInteger("Int_Tail", kNoTransitionMotionValue);
        }

        /// <summary>
        /// 終了を知らせる尻尾モーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_EndTailInt()
        {
            if (builder_ == null) return;
            int transition_value = UnityEngine.Random.Range(0, 10);
            builder_.Character.ActiveAnimator.SetInteger("Int_Tail", transition_value);
        }

        /// <summary>
        /// 開始を知らせる目モーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_StartEyeInt()
        {
            if (builder_ == null) return;
            int motion_value = kNoTransitionMotionValue;
            if (is_dead_)
            {
                // While dead, the eye start event writes -2 instead of kNoTransitionMotionValue.
                motion_value = -2;
            }

            builder_.Character.ActiveAnimator.SetInteger("Int_Eye", motion_value);
        }

        /// <summary>
        /// 終了を知らせる目モーションのアニメーションイベントコールバック.
        /// </summary>
        void OnCallback_EndEyeInt()
        {
            if (builder_ == null) return;
            // Defaults to -2 and is replaced by a random 0–9 only while alive, so a dead character
            // keeps writing -2 at every eye end event.
            int transition_value = -2;
            if (is_dead_ == false)
            {
                transition_value = UnityEngine.Random.Range(0, 10);
            }

            builder_.Character.ActiveAnimator.SetInteger("Int_Eye", transition_value);
        }

        /// <summary>
        /// 死んでいる状態へのTo処理.
        /// </summary>
        public void ToDead()
        {
            if (builder_ == null) return;
            // Repeated calls are no-ops, so -1 is written once per change into the dead state;
            // with no builder the flag is not changed either.
            if (is_dead_ == true) return;
            is_dead_ = true;
            builder_.Character.ActiveAnimator.SetInteger("Int_Eye", kDeadTransitionMotionValue);
        }

        /// <summary>
        /// 生きている状態へのTo処理.
        /// </summary>
        public void ToAlive()
        {
            if (builder_ == null) return;
            if (is_dead_ == false) return;
            is_dead_ = false;
            // Writes -3 when leaving the dead state; after that the eye events go back to 4 at
            // start and a random 0–9 at end.
            builder_.Character.ActiveAnimator.SetInteger("Int_Eye", -3);
        }

        #endregion    // Public メソッド
    }
}
