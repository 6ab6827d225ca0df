/*
 * On entering its animator state, reads the Animator's integer "Rank" and passes it to the
 * BeginnerIconItem on the same GameObject.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class BeginnerIconState : StateMachineBehaviour
    {
        // ステートに入ったとき
        public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            BeginnerIconItem item = animator.gameObject.GetComponent<BeginnerIconItem>();
            int ranknum = animator.GetInteger("Rank");
            item.SetRankIcon(ranknum);
        }
    }
}
