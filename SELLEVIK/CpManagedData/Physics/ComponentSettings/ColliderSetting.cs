/*
 * Snapshots a Collider's enabled flag so it can be switched and put back. The constructor and Save
 * read the flag, Enable changes the live Collider, and Restore writes the saved flag back. Every
 * call does nothing when the Collider is null.
 */
using UnityEngine;

namespace CpManagedData.Physics.ComponentSettings
{
	[System.Serializable] public class ColliderSetting
	{
        private Collider _collider      = null;
        public  bool     _enableCollider = false;

		public ColliderSetting(Collider collider)
		{
            _collider = collider;
			if(_collider != null)
			{
                _enableCollider = _collider.enabled;
			}
		}
		
		public void Save()
		{
            if(_collider != null)
            {
                _enableCollider = _collider.enabled;
            }
		}
		
		public void Restore()
		{
            if(_collider != null)
		    {
                _collider.enabled = _enableCollider;
		    }
		}
		
        public void Enable(bool enable)
		{
            if(_collider != null)
			{
                _collider.enabled = enable;
			}
		}

        public void Optimize()
        {
            if(_collider != null)
            {
            }
        }
	}
}
