/*
 * Holds two RectTransforms set in the inspector, one for toggles and one for panels, so scene code
 * can parent UI under them; CpTribeSelectSceneFsm puts its flick panel under the panel locator.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 初期職選択画面の座標を定義をするロケーターのスクリプト
	/// </summary>
	public class CpTribeSelectLocator : MonoBehaviour
	{
		[SerializeField]
		private RectTransform transform_toggle_locator_ = null;

		[SerializeField]
		private RectTransform transform_panel_locator_ = null;

		public RectTransform TransformToggleLocator { get { return transform_toggle_locator_; } }
		public RectTransform TransformPanelLocator { get { return transform_panel_locator_; } }
	}
}
