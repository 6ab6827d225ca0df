/*
 * Snapshots an Animator's enabled flag and culling mode so they can be changed for a while and put
 * back later. The constructor and Save copy the values from the component, and Restore writes the
 * copies back. Enable and both Optimize overloads change the live component without touching the
 * snapshot. Every method does nothing when the Animator is null.
 */
using UnityEngine;

namespace CpManagedData.Animation.ComponentSettings
{
	[System.Serializable] public class AnimatorSetting
	{
        public Animator         _animator       = null;
        public bool             _enabled        = false;
        public AnimatorCullingMode _animCullingMode = AnimatorCullingMode.AlwaysAnimate;

		/// <summary>
		/// A null animator leaves the defaults of false and AlwaysAnimate in place, and every later
		/// call on this instance does nothing.
		/// </summary>
		public AnimatorSetting(Animator animator)
		{
            _animator = animator;
			if(_animator != null)
			{
                _enabled = animator.enabled;
                _animCullingMode = animator.cullingMode;
			}
		}
		
		public void Save()
		{
            if(_animator != null)
			{
                _enabled = _animator.enabled;
                _animCullingMode = _animator.cullingMode;
			}
		}
		
		public void Restore()
		{
            if(_animator != null)
			{
                _animator.enabled = _enabled;
                _animator.cullingMode = _animCullingMode;
			}
		}
		
		public void Enable(bool enable)
		{
            if(_animator != null)
			{
                _animator.enabled = enable;
			}
		}

        public void Optimize()
        {
            if(_animator != null)
            {
                _animator.cullingMode = AnimatorCullingMode.CullCompletely;
            }
        }

        public void Optimize(AnimatorCullingMode cullingMode)
        {
            if(_animator != null)
            {
                _animator.cullingMode = cullingMode;
            }
        }
	}
}
