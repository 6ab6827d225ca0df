/*
 * Camera action that plays one AnimationClip under the fixed name "CameraAnime" on this
 * GameObject's Animation and then removes itself. SetResource must come before Start, because
 * Start adds and plays the clip. While the action is enabled, each late update turns the transform
 * 180° about its own Y axis; once playback has stopped this happens one last time and then ends.
 * With auto finish on, OnUpdate calls Finish when playback stops, which raises OnExit and destroys
 * only this component. OnUpdate does not call the base version, so LookTransform has no effect
 * here.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCameraAction_AnimationClip : ICpBattleCameraAction
    {
        private AnimationClip clip_ = null;
        private Animation animation_ = null;

        private bool enable_lateupdate_ = true;


        public void SetResource(AnimationClip clip)
        {
            clip_ = clip;
        }

        public void Awake()
        {
            // Reuses an Animation already on the object, or adds one.
            animation_ = GetComponent<Animation>();
            if (animation_ == null)
            {
                animation_ = gameObject.AddComponent<Animation>();
            }
        }

        public void Start()
        {
            if (animation_ == null)
            {
                return;
            }

            animation_.AddClip(clip_, "CameraAnime");
            animation_.Play("CameraAnime");
        }

        public override void OnUpdate()
        {
            if (!animation_.isPlaying && auto_finish_)
            {
                Finish();
            }
        }

        /// <summary>回転のために LateUpdateを使用してもう一回追従させる</summary>
        public override void OnLateUpdate()
        {
            if (!enable_lateupdate_)
            {
                return;
            }

            if (!animation_.isPlaying)
            {
                enable_lateupdate_ = false;
            }

            Quaternion quat = transform.rotation * Quaternion.Euler(0.0f, 180.0f, 0.0f);
            transform.rotation = quat;
        }

        public override void Stop()
        {
            animation_.Stop();
            Finish();
        }

        public void OnDestroy()
        {
            clip_ = null;
            animation_ = null;
        }

        public void Finish()
        {
            ExitCallBack();
            GameObject.Destroy(this);
        }
    }
}
