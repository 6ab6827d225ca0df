using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// ヒットテストから無視するButton
	/// </summary>
	public class CpUIIgnoreHit : Button, ICanvasRaycastFilter {
		/// <summary>
		/// レイキャスト判定は常に無効とする
		/// </summary>
		/// <param name="sp">Sp.</param>
		/// <param name="eventCamera">Event camera.</param>
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
			// Returning false makes the raycaster skip this button, so presses go to whatever lies
			// underneath it.
			return false;
		}
	}
}
