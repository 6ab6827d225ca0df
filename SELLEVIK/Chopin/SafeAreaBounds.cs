/*
 * Shrinks this object's RectTransform anchors to the safe area once, at Awake.
 * CpIOSUtility.GetSafeArea supplies the area in pixels, ApplySafeArea turns it into 0–1 screen
 * fractions, and then each existing anchor is clamped into that range.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
/// <summary>
/// SafeAreaから表示エリアを取得して
/// アタッチすることでセーフエリアでUIを表示することが可能
/// </summary>
public class SafeAreaBounds : MonoBehaviour {

	/// <summary>
	/// 初起動
	/// </summary>
	void Awake ()
	{
		// This runs only once. Later changes to the screen size or orientation are not reapplied.
		gameObject.TryGetComponent<RectTransform>((RectTransform rect_transform)=>
		{
			ApplySafeArea(rect_transform, CpIOSUtility.GetSafeArea());		
		});
	}

	/// <summary>
	/// Rectをセーフエリア値に補正する
	/// </summary>
	/// <param name="ui_rect_transform">Ui rect transform.</param>
	/// <param name="area">Area.</param>
	private void ApplySafeArea( RectTransform ui_rect_transform, Rect area )
	{
		// Android側でも取れるSafeArea取得
		Vector2 anchorMin = area.position;
		// For the screen size GetSafeArea corrects, the area spans from 34/812 to 1 − 44/812 of
		// the height, which gives anchors of about 0.042 to 0.946 in y.
		Vector2 anchorMax = area.position + area.size;

		// 端末サイズを取得してAndroidも同じ比率になるようにする
		anchorMin.x /= Screen.width;
		anchorMin.y /= Screen.height;
		anchorMax.x /= Screen.width;
		anchorMax.y /= Screen.height;

		// UIのピボット座標取得 + セットしてセーフエリアだけ表示するように変更
		ui_rect_transform.anchorMin = new Vector2( 
			Mathf.Clamp( ui_rect_transform.anchorMin.x, anchorMin.x, anchorMax.x ),
			Mathf.Clamp( ui_rect_transform.anchorMin.y, anchorMin.y, anchorMax.y )
		);

		// Clamping leaves anchors already inside the area alone and pulls those outside to its
		// edge. A full-stretch 0–1 anchor becomes 0.042–0.946 in y.
		ui_rect_transform.anchorMax = new Vector2( 
			Mathf.Clamp( ui_rect_transform.anchorMax.x, anchorMin.x, anchorMax.x ),
			Mathf.Clamp( ui_rect_transform.anchorMax.y, anchorMin.y, anchorMax.y )
		);
	}

}
}
