/*
 * Clears the animator's IsShow flag when the animator leaves the state this behaviour is attached
 * to; entering that state does nothing.
 */
using UnityEngine;

/// <summary>
/// オープンの状態
/// </summary>
public class CpBattleUIDamageNumber_OpenState : StateMachineBehaviour
{
    /// <summary>
    /// ステートに入る時のイベント
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    /// <summary>
    /// ステートから抜けるときのイベント
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("IsShow", false);
    }
}
