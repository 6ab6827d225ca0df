/*
 * Extends IEventSystemHandler so ExecuteEvents can deliver the animator, its state info and the
 * layer on termination.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アニメーター終了通知を受け取るインターフェース
    /// </summary>
    public interface IAnimatorTerminationReceiver : IEventSystemHandler
    {
        void OnAnimatorTermination(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }
}
