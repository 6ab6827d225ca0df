/*
 * Plays a level-up effect at the character's position and then waits wait_ seconds. Exec returns
 * true until the wait has elapsed, and forever when wait_ is negative.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レベルアップ演出を行う
    /// </summary>
    public class AI_LevelUp : Strategy
    {
        protected Transform 	  transform_;
		protected GameObject	  ef_level_up_;
        protected float 		  time_ = -1.0f;
        protected float 		  wait_ = -1.0f;


        public AI_LevelUp() { }


        /// <summary>
        /// Expects data[0] Transform, [1] Animator, [2] effect GameObject or null, and [3] boxed
        /// float wait.
        /// </summary>
        public override void Init(object[] data)
        {
            transform_	= data[0] as Transform;
            animator_ 	= data[1] as Animator;
			ef_level_up_= data[2] as GameObject;
            wait_ 		= (float)data[3];
            time_ 		= 0.0f;

            ExecAnimation("Move", AnimationTransitionType.TransitionBool, false);
			// レベルアップエフェクト 再生処理
			if( null != ef_level_up_)
			{
				ef_level_up_.SetActive(true);

				ef_level_up_.transform.position= transform_.transform.position;

				// The effect needs a child named LevelUp that carries an Animator. Every
				// ParticleSystem under the effect is then played.
				Animator		ef_level_up_animator= ef_level_up_.GetComponent<Transform>().Find("LevelUp").GetComponent<Animator>();
				ef_level_up_animator.SetTrigger("LevelUp");
				ParticleSystem[]	ef_level_up_particle	= ef_level_up_.GetComponentsInChildren<ParticleSystem>();  

				foreach(ParticleSystem particle in ef_level_up_particle)
				{
					particle.Play();
				}
			}
        }

        public override bool Exec()
        {
            if (wait_ < 0.0f) { return true; }
            else if (wait_ > time_)
            {
                time_ += Time.deltaTime;
                return true;
            }
            return false;
        }
    }
}
