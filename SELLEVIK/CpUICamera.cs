/*
 * Holds a UI camera reference, set in the inspector or through UICamera.
 */
using UnityEngine;

public class CpUICamera : MonoBehaviour {
	[SerializeField]
	private Camera ui_camera_;

	/// <summary>
	/// UIカメラ
	/// </summary>
	public Camera UICamera
	{
		set{ ui_camera_ = value; }
		get{ return ui_camera_; }
	}

}
