/*
 * Drives a blacksmith menu screen. Five buttons each raise MenuCallbackEvent with their
 * MENU_BTN_TYPE value. Two lock overlays, for awakening evolution and limit break, can be shown,
 * frozen, or played open by a coroutine that reports back through a callback. An optional speech
 * balloon is created on demand from a template. SetUp must run first, because it wires the button
 * listeners and hides both overlays; the lock and unlock calls then show the overlays again. Close
 * stops any running unlock coroutine, so its callback is not invoked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;  

namespace SELLEVIK.Chopin
{
    public class CpBlacksmithMenu : CpApplicationAnimatorUIBase
    {
        #region Unity(Inspector) SERIALIZED

        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Button btn_mixup_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Button btn_limitbreak_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Button btn_sellout_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Button btn_ability_list_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private Transform mogu_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Button btn_materia_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private Animator lock_animator;
        // 覚醒進化解禁ランク.
        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Text lock_evo_rank_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private Animator lb_lock_animator;
        // リミットブレイク解禁ランク.
        [Tooltip("TIPS STRING")]
        [SerializeField] private UnityEngine.UI.Text lock_lb_rank_var;

        [Tooltip("TIPS STRING")]
        [SerializeField] private CpMogBalloon mog_balloon_base_;

        [Tooltip("TIPS STRING")]
        [SerializeField] private Transform mog_balloon_area_var;
        #endregion
        #region priave field
        /// <summary>
        /// Clone of mog_balloon_base_, created by the first SetUp that receives a non-empty message
        /// list and reused by later calls; null until then.
        /// </summary>
        private CpMogBalloon mog_balloon_;
        #endregion

        #region private enum type
        /// <summary>
        /// One value per menu button; the click handlers pass the matching value to
        /// MenuCallbackEvent subscribers.
        /// </summary>
        public enum MENU_BTN_TYPE : int
        {
            MIX_UP = 0,
            LIMIT_BREAK = 1,
            EQUIP_SELL = 2,
            MATERIA = 3,
            ABILITY_LIST = 4
        }
        #endregion

        #region private enum type
        /// <summary> メニューボタン押下時のイベント </summary>
        public event Action<MENU_BTN_TYPE> MenuCallbackEvent;
        #endregion

        #region public flled
        public Transform MoguLocator { get { return mogu_var; } }
        #endregion

        #region Base Member Functions
        /// <summary> 終了処理 </summary>
        public override void Close()
        {
            // Stopping coroutines ends any UnlockingAnimation still waiting, so its completion
            // callback never runs once the menu is closed.
            StopAllCoroutines();
            base.Close();
        }

        protected override void OnDestroy()
        {
            // Removes the same handlers that SetUp adds before the base teardown runs.
            btn_mixup_var.onClick.RemoveListener(OnClickMixUp);
            btn_limitbreak_var.onClick.RemoveListener(OnClickLimitBreak);
            btn_sellout_var.onClick.RemoveListener(OnClickSellOut);
            btn_materia_var.onClick.RemoveListener(OnClickMateria);
            btn_ability_list_var.onClick.RemoveListener(OnClickAbilityList);
            base.OnDestroy();
        }
        #endregion

        #region Public Memeber Function

        /// <summary> setup </summary>
        /// <param name="unlock_evo_rank">覚醒進化解禁ランク</param>
        public void SetUp(int unlock_evo_rank, List<string> mog_balloon_list = null)
        {
            //ボタンのロック表示を非表示にする
            lock_animator.gameObject.SetActive(false);
            // Both overlays and both rank labels start hidden, whatever state they had before;
            // EvolutionLocked or LimitbreakLocked must be called afterwards to show them. Only the
            // evolution label gets text here: a rank of 5 yields "Rank5", with no space.
            lock_evo_rank_var.gameObject.SetActive(false);
            lb_lock_animator.gameObject.SetActive(false);
            lock_lb_rank_var.gameObject.SetActive(false);

            lock_evo_rank_var.text = "Rank" + unlock_evo_rank;

            // Each handler is removed before it is added, so repeated SetUp calls leave exactly
            // one subscription per button; UnityEvent.RemoveListener ignores a handler that is not
            // registered.
            btn_mixup_var.onClick.RemoveListener(OnClickMixUp);
            btn_limitbreak_var.onClick.RemoveListener(OnClickLimitBreak);
            btn_sellout_var.onClick.RemoveListener(OnClickSellOut);
            btn_materia_var.onClick.RemoveListener(OnClickMateria);
            btn_ability_list_var.onClick.RemoveListener(OnClickAbilityList);

            btn_mixup_var.onClick.AddListener(OnClickMixUp);
            btn_limitbreak_var.onClick.AddListener(OnClickLimitBreak);
            btn_sellout_var.onClick.AddListener(OnClickSellOut);
            btn_materia_var.onClick.AddListener(OnClickMateria);
            btn_ability_list_var.onClick.AddListener(OnClickAbilityList);

            // A null or empty list closes a balloon that already exists instead of opening it.
            if (mog_balloon_list != null && mog_balloon_list.Count > 0)
            {
                if (mog_balloon_ == null)
                {
                    // The worldPositionStays argument of false makes the clone take its layout
                    // from mog_balloon_area_var; its anchored position is then zeroed so it sits
                    // at the area's anchor.
                    mog_balloon_ = Instantiate(mog_balloon_base_);
                    mog_balloon_.GetComponent<RectTransform>().SetParent(mog_balloon_area_var, false);
                    mog_balloon_.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }
                // The second argument is the time in seconds each message stays shown before the
                // balloon rotates to the next one.
                mog_balloon_.SetUp(mog_balloon_list, 3);
                mog_balloon_.Open();
            }
            else
            {
                if (mog_balloon_ != null)
                {
                    mog_balloon_.Close();
                }
            }
        }

        /// <summary> ロック状態の設定 </summary>
        /// <param name="locked">ロック状態にする.</param>
        public void LimitbreakLocked(bool locked)
        {
            // The overlay and its rank label follow locked, and the button is disabled while
            // locked; the evolution counterpart changes no button.
            lb_lock_animator.gameObject.SetActive(locked);
            lock_lb_rank_var.gameObject.SetActive(locked);
            btn_limitbreak_var.interactable = !locked;

            // ロックならアニメーションをとめる.
            if (locked)
            {
                // Starting "idle" at normalized time 1 puts layer 0 at the end of that state, so
                // the overlay shows its final pose instead of animating in.
                lb_lock_animator.Play("idle", 0, 1f);
            }
        }

        /// <summary> リミットブレイクが解禁された時の演出 </summary>
        /// <param name="callback">終了したら呼び出され処理.</param>
        public void UnlockLimitbreak(Action callback)
        {
            // The locked display is forced first so that "open" plays over a visible overlay. The
            // limit-break button stays non-interactable after the animation until
            // LimitbreakLocked(false) is called.
            LimitbreakLocked(locked: true);
            StartCoroutine(UnlockingAnimation(lb_lock_animator, callback));
        }

        /// <summary> ロック状態の設定 </summary>
        /// <param name="locked">ロック状態にする.</param>
        public void EvolutionLocked(bool locked)
        {
            lock_animator.gameObject.SetActive(locked);
            lock_evo_rank_var.gameObject.SetActive(locked);

            // ロックならアニメーションをとめる.
            if (locked)
            {
                lock_animator.Play("idle", 0, 1f);
            }
        }

        /// <summary> 覚醒進化が解禁された時の演出 </summary>
        /// <param name="callback">終了したら呼び出され処理.</param>
        public void UnlockEvolution(Action callback)
        {
            // Same sequence as UnlockLimitbreak, using the evolution overlay animator.
            EvolutionLocked(locked: true);
            StartCoroutine(UnlockingAnimation(lock_animator, callback));
        }
        #endregion

        #region private Memeber Function
        /// <summary> 開放演出 </summary>
        /// <param name="animator">Animator.</param>
        /// <param name="callback">終了したら呼び出され処理.</param>
        private IEnumerator UnlockingAnimation( Animator animator, Action callback)
        {
            // A single WaitForEndOfFrame instance is reused for every iteration of the wait loop.
            var wait = new WaitForEndOfFrame();
            // Restarts the "open" state on layer 0 from its beginning.
            animator.Play("open",0,0f);
            // Waits until layer 0 reports "open" and its normalized time reaches 1. The state-name
            // check keeps a lingering previous state, still reported before Play takes effect,
            // from ending the wait early.
            while (!(
                (animator.GetCurrentAnimatorStateInfo(0).IsName("open")
                && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            ))
            {
                yield return wait;
            }

            // The callback is optional; a null callback just ends the coroutine.
            if (callback != null)
            {
                callback.Invoke();
            }
        }

        private void OnClickMixUp()
        {
            // With no subscriber the click is ignored; the other four handlers follow the same
            // pattern with their own enum value.
            if (MenuCallbackEvent != null)
            {
                MenuCallbackEvent.Invoke(MENU_BTN_TYPE.MIX_UP);
            }
        }

        private void OnClickLimitBreak()
        {
            if (MenuCallbackEvent != null)
            {
                MenuCallbackEvent.Invoke(MENU_BTN_TYPE.LIMIT_BREAK);
            }
        }

        private void OnClickSellOut()
        {
            if (MenuCallbackEvent != null)
            {
                MenuCallbackEvent.Invoke(MENU_BTN_TYPE.EQUIP_SELL);
            }
        }

        private void OnClickAbilityList()
        {
            if (MenuCallbackEvent != null)
            {
                MenuCallbackEvent.Invoke(MENU_BTN_TYPE.ABILITY_LIST);
            }
        }

        private void OnClickMateria()
        {
            if (MenuCallbackEvent != null)
            {
                MenuCallbackEvent.Invoke(MENU_BTN_TYPE.MATERIA);
            }
        }
        #endregion
    }
}
