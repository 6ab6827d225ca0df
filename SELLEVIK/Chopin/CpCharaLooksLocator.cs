/*
 * Holds inspector-assigned transforms for a character, a camera rotation pivot and a camera, plus
 * a field of view (25 by default) and a tween component, and exposes them as read-only properties.
 * MoveTo sets up that tween component as a local-space move to a given position and plays it. The
 * listener callbacks are empty.
 */
using UnityEngine;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpCharaLooksLocator : MonoBehaviour, ICpGalsalorTweenListener
    {
        [SerializeField]
        private Transform locator_character_;

        [SerializeField]
        private Transform locator_camera_rotation_;

        [SerializeField]
        private Transform locator_camera_;

        [SerializeField]
        private CpGalsalorTween tween_;

        [SerializeField]
        private float camera_fov_ = 25f;

        public Transform LocatorCharacter { get { return locator_character_; } }
        public Transform LocatorCameraRotation { get { return locator_camera_rotation_; } }
        public Transform LocatorCamera { get { return locator_camera_; } }
        public float CameraFov { get { return camera_fov_; } }
        public CpGalsalorTween Tween { get { return tween_; } }

        public void MoveTo(Vector3 target_position)
        {
            var tween = new CpGalsalorTweenMoveTo();
            tween.IsLocal = true;
            tween.End = target_position;

            // Quart-out easing over 0.25 seconds; ease, duration and move are all assigned before
            // Play, so each call overwrites whatever the previous call left on the tween
            // component.
            tween_.Ease = new CpEaseQuartOut();
            tween_.DurationTime = 0.25f;
            tween_.Tween = tween;
            tween_.Play();
        }

        #region CpGalsalorTween コールバック

        /// <summary>
        /// These four callbacks only satisfy the listener interface and do nothing.
        /// </summary>
        public void OnTweenComplete(CpGalsalorTween context)
        {
        }

        public void OnTweenPause(CpGalsalorTween context)
        {
        }

        public void OnTweenStart(CpGalsalorTween context)
        {
        }

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
        }

        #endregion
    }
}
