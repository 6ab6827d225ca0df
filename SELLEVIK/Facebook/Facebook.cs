/*
 * Declares three delegate signatures and a two-value choice between adding new and returning null.
 */
using UnityEngine;

namespace Facebook{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	
	public enum IfNotExist{AddNew,ReturnNull}
}
