/*
 * Sets a configured Animator bool parameter to true whenever the animator enters the state this
 * behaviour is attached to.
 */
using UnityEngine;

namespace SELLEVIK.Chopin{
    public class AnimatorBoolManipulator : StateMachineBehaviour {

        /// <summary>
        /// ブールの名前
        /// </summary>
        [SerializeField]
        public string BoolName;

        /// <summary>
        /// アニメーションを開始時にブールにtrueを入れる
        /// </summary>
	    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	    {
            // This only sets the bool to true; nothing here resets it when the state exits.
            animator.SetBool(BoolName, true);
	    }
    }
}
