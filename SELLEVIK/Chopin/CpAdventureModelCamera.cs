/*
 * Drives camera animation clips through the Animation component on the same object, fetching that
 * component anew in every method. AddAnimationClip copies a clip from Resources under "Animation/"
 * only when the name is not yet registered, and PlayAnimation ignores unknown names and queues
 * known ones behind whatever is playing.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin 
{
    [CpLuaClass]
	public class CpAdventureModelCamera : MonoBehaviour
    {
        public void PlayAnimation( string animation_name )
        {
            if ( GetComponent<Animation>().GetClip( animation_name ) == null ) return;

            // カメラアニメーション再生
            GetComponent<Animation>().PlayQueued( animation_name );
        }

        // カメラアニメーション追加呼び出し
        public void AddAnimationClip( string animation_name )
        {
            if ( GetComponent<Animation>().GetClip( animation_name ) == null )
            {
                var clip = Instantiate( Resources.Load( "Animation/" + animation_name ) ) as AnimationClip;

                GetComponent<Animation>().AddClip( clip, animation_name );
            }
        }

        public void Play()
        {
            GetComponent<Animation>().Play();
        }

        public void Stop()
        {
            GetComponent<Animation>().Stop();
        }

        public bool IsAnimation()
        {
            return GetComponent<Animation>().isPlaying;
        }
    }
}
