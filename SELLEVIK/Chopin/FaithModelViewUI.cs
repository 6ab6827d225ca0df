/*
 * Binds its collision component at Awake and hands it out; calling GetModelViewEventBinder before
 * Awake throws, because components_ is created there.
 */
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin {

public class FaithModelViewUI : MonoBehaviour {


	#region UI操作用
	class Components:ITransformToClassBinder{
		public CpModelViewEventBinder collision;
	}
	Components components_;
	#endregion
	// Use this for initialization
	public void Awake () {
		components_ = new Components ();
		components_.Bind (transform);
	}
	
	public CpModelViewEventBinder GetModelViewEventBinder(){
		return components_.collision;
	}
}

}
