/*
 * Hands other code three RectTransforms set in the Inspector: the full pop-up area and the A and B
 * attribute panels. Callers use them to place attribute views.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin{
	/// <summary>
	/// 属性ビューの位置決め
	/// </summary>
	public class CpAttributeViewLocator : MonoBehaviour {
		[SerializeField] private RectTransform transform_pop_full_;

		[SerializeField] private RectTransform transform_attribute_panel_a_; //Aパネル
		[SerializeField] private RectTransform transform_attribute_panel_b_; //Bパネル

		public RectTransform TransformPopFull{
			get{ return transform_pop_full_; }
		}
		public RectTransform TransformAttributePanelA{
			get{ return transform_attribute_panel_a_; }
		}
		public RectTransform TransformAttributePanelB{
			get{ return transform_attribute_panel_b_; }
		}
	}
}
