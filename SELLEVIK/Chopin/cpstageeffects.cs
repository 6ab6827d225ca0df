/*
 * Plays one of several full-screen stage effect animations and reports when they open and close.
 * initialize instantiates the prefabs onto a canvas and keeps each one's Animator. SetAction shows
 * the chosen effect and fires its "Open" trigger. Exec, called every frame by the owner, watches
 * the animator state, lets a single finished touch close the effect through Skip, and invokes the
 * callbacks. Once the "CloseEnd" state is reached, the effect is hidden and Exec idles until the
 * next SetAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    public class CpStageEffects : MonoBehaviour {
        public enum StageEffectsType : int
        {
            StageEffectsNone            = -1,
            StageEffectsStart           = 0,
            StageEffectsClear           = 1,
            StageEffectsFailed          = 2,
        }

        AnimatorStateInfo animation_info_;
        Action on_animationend;
        Action on_open_animationend;
        
        /// <summary>
        /// Listed in enum order, so Start, Clear and Failed sit at positions 0, 1 and 2.
        /// </summary>
        [SerializeField]
        private List<GameObject> ui_prefab_list_ = new List<GameObject>(3);
        private List<GameObject> ui_list_        = new List<GameObject>(3);
        private List<Animator>   animator_list_  = new List<Animator>(3);

        private int             action_id_       = -1;
        private bool            is_animation_    = false;
        private bool            is_close_        = false;
        public Action           OnAnimationEnd {
            get { return on_animationend; }
            set { on_animationend   = value; }
        }
        public Action           OnOpenAnimationEnd {
            get { return on_open_animationend; }
            set { on_open_animationend  = value; }
        }
        /// <summary>
        /// Setting this directly changes which list entry Skip and Exec use.
        /// </summary>
        public int              EffectType {
            get { return action_id_; }
            set { action_id_     = value; }
        }

        public void initialize(CpCanvas canvas){
            // Null prefabs are skipped with no placeholder, so any effect after a null entry moves
            // down one index and SetAction would open the wrong one.
            for (int i = 0; i < ui_prefab_list_.Count; ++i) {
                if (ui_prefab_list_[i] != null) {
                    GameObject ui   = GameObject.Instantiate(ui_prefab_list_[i]);
                    ui_list_.Add(ui);
                    canvas.AddUI(ui);
                    Animator animator = ui.GetComponent<Animator>();
                    animator_list_.Add(animator);
                }
            }
            canvas.ReorderUI();
        }
        /// <summary>
        /// Destroys each instanced UI through its Animator's GameObject.
        /// </summary>
        void OnDestroy(){
            for (int i = 0; i < animator_list_.Count; ++i) {
                UnityEngine.Object.Destroy(animator_list_[i].gameObject);
            }
            animator_list_.Clear();  
        }
        // 指定したアクション起動
        public void SetAction (StageEffectsType type)
        {
            // The enum value is used as the list index, so StageEffectsNone (-1) or a missing
            // entry throws.
            action_id_ = (int)type;
            ui_list_[action_id_].SetActive (true);
            is_animation_  = true;
            animation_info_ = animator_list_ [action_id_].GetCurrentAnimatorStateInfo (0);
            animator_list_[action_id_].SetTrigger ("Open");

            is_close_   = false;
        }

        // スルー
        public void Skip ()
        {
            if (action_id_ < 0) { return; }
            animation_info_ = animator_list_ [action_id_].GetCurrentAnimatorStateInfo (0);
            // Closing is allowed only from the Idle state and only once per SetAction; is_close_
            // stops repeat taps from firing the trigger again.
            if (animation_info_.fullPathHash == Animator.StringToHash ("Base Layer.Idle") && !is_close_)
            {
                animator_list_ [action_id_].SetTrigger ("Close");
                is_close_   = true;
            }
        }
        // フレーム更新
        public void Exec ()
        {
            if (action_id_ < 0) { return; }
            // アニメーションが再生されているなら
            if (is_animation_)
            {
                // A single touch that has just ended counts as a tap to close.
                if(Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended) {
                    Skip ();
                }
                // 開始アニメーションの終了時
                animation_info_ = animator_list_ [action_id_].GetCurrentAnimatorStateInfo (0);
                // This fires on every Exec call while the animator stays in Idle, not just once,
                // so the callback must tolerate repeats.
                if (animation_info_.fullPathHash == Animator.StringToHash ("Base Layer.Idle"))
                {
                    if(on_open_animationend != null) {
                        on_open_animationend();
                    }
                }
                
                if (animation_info_.fullPathHash == Animator.StringToHash ("Base Layer.CloseEnd"))
                {
                    ui_list_ [action_id_].SetActive (false);
                    // Clearing is_animation_ stops all later Exec work, while action_id_ keeps its
                    // value.
                    is_animation_ = false;
                    if(on_animationend != null) {
                        on_animationend();
                    }
                }
            }
        }
    }
}
