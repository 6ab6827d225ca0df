/*
 * Drives character animations through Animator bool parameters. An action id becomes a parameter
 * named "AdvAction_" followed by the id, and the weapon states use fixed names. Each new start
 * first cancels the previous action by setting its bool false and stopping every coroutine;
 * ActionExec then sets the new bool and may launch a wait coroutine. The waits poll IsAnime once
 * per frame. ActionWait cancels the action when it ends, ListActionWait moves on to the next
 * queued id, and WeaponWait falls back to the weapon idle name.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
public class CpAdventureCharacterMotionController : MonoBehaviour
{
    static private readonly string action_trigger_str_ = "AdvAction_";
    static private readonly string action_state_str_idle_ = "Idle";
    static private readonly string action_state_str_weapon_idle_ = "AdvWeaponIdle";
    static private readonly string action_state_str_weapon_attack_ = "AdvWeaponAttack";

    /// <summary>
    /// Clip names on layer 0 that currentAnimationIsLoop counts as looping, so ActionWait keeps
    /// waiting while any of them plays.
    /// </summary>
    static private readonly List<string> loop_action_clip_list_ = new List<string>(new string[]{   "EM_16_Walk" ,
                                                                                                "EM_11_Run" ,
                                                                                                "EM_20_Idle_OneHand_Sword",
                                                                                                "EM_21_Idle",
                                                                                                "EM_22_Idle",
                                                                                                "EM_23_Idle",
                                                                                                "EM_24_Idle"});


    private delegate IEnumerator ActionCoroutineDelegate();

    private Animator animator_;
    private bool is_playing_action_;
    /// <summary>
    /// A countdown that IsAnime lowers on each non-looping poll. After a start it reports "still
    /// playing" for 29 polls before it checks normalizedTime, which gives the Animator time to move
    /// into the new state.
    /// </summary>
    private int start_wait_counter_;
    private List<int> action_id_list_;
    private string current_action_name_ = string.Empty;

    public bool IsPlayingAction { get { return is_playing_action_; } }

    void Awake()
    {
        animator_ = gameObject.GetComponent<Animator>();
    }

    public void Action( int action_id, bool isCompleteIdle = true)
    {
        // Clears any queued list, so a single action replaces a running list.
        action_id_list_ = null;
        if ( current_action_name_ != string.Empty )
        {
            CancelAction();
        }

        current_action_name_ = action_trigger_str_ + action_id;
        // An id of zero or below leaves no action playing: the previous one is already cancelled
        // and the name is cleared.
        if (action_id <= 0) {
            current_action_name_ = string.Empty;
            return;
        }
        // With isCompleteIdle, ActionWait cancels the action once it ends; otherwise no wait runs
        // and the bool stays true until something cancels it.
        if (isCompleteIdle == true)
        {
            ActionExec(ActionWait);
        }
        else {
            ActionExec();
        }
    }

    private void ActionExec(ActionCoroutineDelegate call = null)
    {
        // With no Animator or an inactive object, nothing is set and is_playing_action_ stays
        // false, although current_action_name_ already holds the new name.
        if (null == animator_ || GameObjectExtensions.GetActive(gameObject) == false)
        {
            return;
        }

        is_playing_action_ = true;
        animator_.SetBool(current_action_name_, true);
        start_wait_counter_ = 30;

        if (null != call)
        {
            StartCoroutine(call());
        }
    }

    public void WeaponIdle()
    {
        action_id_list_ = null;
        if (current_action_name_ != string.Empty)
        {
            CancelAction();
        }

        current_action_name_ = action_state_str_weapon_idle_;
        ActionExec();
    }

    public void WeaponAttack()
    {
        action_id_list_ = null;
        // CancelAction is not called here, so a previously set bool, such as weapon idle, stays
        // true while the attack bool is raised.
        current_action_name_ = action_state_str_weapon_attack_;
        ActionExec(WeaponWait);
    }

    public void ListAction(List<int> action_id_list)
    {
        action_id_list_ = action_id_list;
        ListActionExec();
    }

    private void ListActionExec()
    {
        if (current_action_name_ != string.Empty)
        {
            CancelAction();
        }

        // The list needs at least one id. It is kept by reference, so removing the first id here
        // also shortens the list the caller passed in.
        current_action_name_ = action_trigger_str_ + action_id_list_[0];
        action_id_list_.RemoveAt(0);

        // For example, [3,5] plays AdvAction_3 with ListActionWait, and then AdvAction_5 with
        // ActionWait, which cancels it at the end.
        if (action_id_list_.Count <= 0)
        {
            ActionExec(ActionWait);
        }
        else {
            ActionExec(ListActionWait);
        }
    }

    public void CancelAction()
    {
        if (current_action_name_ != string.Empty &&  animator_ != null && GameObjectExtensions.GetActive(gameObject))
        {
            animator_.SetBool(current_action_name_, false);
        }
        StopCoroutine("ActionWait");
        StopCoroutine("ListActionWait");
        // Stopping every coroutine on this behaviour ends any pending wait, so a cancelled action
        // never moves a list on or resets later.
        StopAllCoroutines();

        current_action_name_ = string.Empty;
        is_playing_action_ = false;
    }

    private IEnumerator ListActionWait()
    {
        while (IsAnime(current_action_name_))
        {
            yield return null;
        }

        if (null != action_id_list_ && action_id_list_.Count > 0)
        {
            ListActionExec();
        }
    }

    private IEnumerator WeaponWait()
    {
        while (IsAnime(current_action_name_))
        {
            yield return null;
        }

        if (null != animator_ && GameObjectExtensions.GetActive(this.gameObject))
        {
            // The attack bool is cleared and the name becomes weapon idle without setting its
            // bool; is_playing_action_ stays true.
            animator_.SetBool(current_action_name_, false);
            current_action_name_ = action_state_str_weapon_idle_;
        }
    }

    private IEnumerator ActionWait()
    {
        // Because of ||, IsAnime and its countdown run only while the current clip is not counted
        // as looping.
        while (currentAnimationIsLoop() || IsAnime(current_action_name_))
        {
            yield return null;
        }

        if (current_action_name_ != string.Empty)
        {
            CancelAction();
        }
    }

    private bool currentAnimationIsLoop()
    {
        // Idle and weapon idle count as looping by name alone, so ActionWait never ends while
        // either of them is the current name.
        if (current_action_name_ == action_state_str_idle_ || current_action_name_ == action_state_str_weapon_idle_) {
            return true;
        }


        if ( null == animator_ || GameObjectExtensions.GetActive(gameObject) == false)
        {
            return false;
        }

        AnimatorStateInfo c_info = animator_.GetCurrentAnimatorStateInfo(0);
        // A state with no clip on layer 0 counts as looping, so waits go on.
        if (animator_.GetCurrentAnimatorClipInfo(0).Length <= 0)
        {
            return true;
        }
        AnimationClip c_clip = animator_.GetCurrentAnimatorClipInfo(0)[0].clip;
        if (c_info.IsName(action_state_str_idle_))
        {
            return true;
        }
        foreach (string loop_name in loop_action_clip_list_)
        {
            if (c_clip.name == loop_name)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsAnime(string name) {

        if (null == animator_ || GameObjectExtensions.GetActive(gameObject) == false)
        {
            return false;
        }

        AnimatorStateInfo info = animator_.GetCurrentAnimatorStateInfo(0);
        // A looping state always counts as still playing, whatever its time.
        if (info.loop)
        {
            return true;
        }

        start_wait_counter_--;
        if (start_wait_counter_ > 0)
        {
            return true;
        }

        // Otherwise the state counts as playing until normalizedTime reaches 1, the end of one
        // pass; 0.8 gives true and 1.0 gives false.
        bool isNextEnd = info.normalizedTime < 1.0f;
        return isNextEnd;
    }

    public void SetSpeed(float speed)
    {
        if (null != animator_)
        {
            animator_.speed = speed;
        }
    }
}
}
