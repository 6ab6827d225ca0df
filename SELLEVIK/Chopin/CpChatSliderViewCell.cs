/*
 * Adds a CpChatSliderViewCell at runtime and sets its inherited center_position_ before returning
 * it, and exposes a RectTransform assigned in the inspector.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
	public class CpChatSliderViewCell : CpAutoAdjusterTableViewCell {

		[SerializeField]
		private RectTransform self_transform_;

		public static CpChatSliderViewCell AddComponentTo(GameObject target, Vector3 center_position) {
			var cell = target.AddComponent<CpChatSliderViewCell>();
			cell.center_position_ = center_position;
			return cell;
		}

		public RectTransform SelfTransform { get { return this.self_transform_; } }

	}
}
