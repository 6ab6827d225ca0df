using UnityEngine;

/// <summary>
/// ModelBuildTest のビューモード入力. 有効な間は ModelBuildTest の GUI が止まる.
/// ResetCamera でカメラを開始時の位置と向きに戻す.
/// </summary>
public class ModelBuildTest_Input : MonoBehaviour {
	private Vector3 start_position_;
	private Quaternion start_rotation_;

	void Start(){
		start_position_ = Camera.main.transform.position;
		start_rotation_ = Camera.main.transform.rotation;
	}

	public void ResetCamera(){
		Camera.main.transform.position = start_position_;
		Camera.main.transform.rotation = start_rotation_;
	}
}
