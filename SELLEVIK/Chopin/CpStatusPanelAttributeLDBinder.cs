/*
 * Displays light and dark attribute values as before and after pairs, following the same pattern
 * as the four-element binder but with two elements. Each element has a before, an arrow and an
 * after Text bound by CpPrefabVariable names. The setters write the numbers, and the show and hide
 * overrides switch the arrow and after objects on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// セーブデータの動的な画面出力オーバーライド
	/// </summary>
	public class CpStatusPanelAttributeLDBinder : CpStatusPanelAttributeBinder
	{
		//光
		[CpPrefabVariable("com_attribute_chart_b_5light_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_light_before_ = null;
		[CpPrefabVariable("com_attribute_chart_b_5light_txt_arrow_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_light_arrow_ = null;
		[CpPrefabVariable("com_attribute_chart_b_5light_txt_after_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_light_after_ = null;
		//闇
		[CpPrefabVariable("com_attribute_chart_b_6dark_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_dark_before_ = null;
		[CpPrefabVariable("com_attribute_chart_b_6dark_txt_arrow_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_dark_arrow_ = null;
		[CpPrefabVariable("com_attribute_chart_b_6dark_txt_after_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_dark_after_ = null;

		/// <summary>
		/// Both texts must be assigned; each int is shown through ToString, so -3 appears as "-3".
		/// </summary>
		public void SetLightValue(int before, int after){
			//変更前
			text_light_before_.text = before.ToString();
			//変更後
			text_light_after_.text = after.ToString();
		}

		public void SetDarkValue(int before, int after){
			//変更前
			text_dark_before_.text = before.ToString();
			//変更後
			text_dark_after_.text = after.ToString();
		}

        //変更後活性化
		public override void ShowAfterParameter() {
			text_light_arrow_.gameObject.SetActive(true);
			text_light_after_.gameObject.SetActive(true);

			text_dark_arrow_.gameObject.SetActive(true);
			text_dark_after_.gameObject.SetActive(true);
		}

        //変更後非活性化
        public override void HideAfterParameter()
        {
			// Only the arrow and after objects are hidden; the before values stay shown.
			text_light_arrow_.gameObject.SetActive(false);
			text_light_after_.gameObject.SetActive(false);

			text_dark_arrow_.gameObject.SetActive(false);
			text_dark_after_.gameObject.SetActive(false);
        }
    }
}
