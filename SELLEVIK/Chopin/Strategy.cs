/*
 * Base for the AI behaviours. Init receives a positional object array whose layout each subclass
 * defines. Exec is called repeatedly, and in the subclasses shown it returns true while the
 * behaviour continues and false when it is done. ExecAnimation sets Animator parameters by name
 * for the subclasses.
 */
using System.Collections.Generic;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    public abstract class Strategy
    {
        public enum AnimationTransitionType
        {
            TransitionFloat,
            TransitionInt,
            TransitionBool,
            TransitionTrigger
        }

        protected Animator animator_;
        protected AnimatorControllerParameter[] parameters_;

        /// <summary>
        /// Names already found among the animator's parameters; only names that were found are
        /// added.
        /// </summary>
        protected Dictionary<string, bool> animation_states_ = new Dictionary<string, bool>();

        public abstract void Init(object[] data);

        public abstract bool Exec();


        /// <summary>
        /// Ignores names the animator lacks and does nothing for the Float and Int types. A cached
        /// name is applied on the first loop pass, so an animator with no parameters gets no calls
        /// at all.
        /// </summary>
        public void ExecAnimation(string name, AnimationTransitionType type, bool flg)
        {
            if (animator_ == null) return;


            if (parameters_ == null) parameters_ = animator_.parameters;
            for (int i = 0; i < parameters_.Length; i++)
            {
                if (animation_states_.ContainsKey(name))
                {
                    switch (type)
                    {
                        case AnimationTransitionType.TransitionBool:
                            animator_.SetBool(name, flg);
                            break;
                        case AnimationTransitionType.TransitionTrigger:
                            animator_.SetTrigger(name);
                            break;
                    }

                    return;
                }

                if (parameters_[i].name == name)
                {
                    animation_states_.Add(name, true);
                    switch (type)
                    {
                        case AnimationTransitionType.TransitionBool:
                            animator_.SetBool(name, flg);
                            break;
                        case AnimationTransitionType.TransitionTrigger:
                            animator_.SetTrigger(name);
                            break;
                    }
                }
            }
        }
    }
}
