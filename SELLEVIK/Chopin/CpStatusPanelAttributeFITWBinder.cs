/*
 * Displays fire, wind, ice and thunder attribute values as before and after pairs on a status
 * panel. Each element has three Text fields, bound by CpPrefabVariable names and assigned in the
 * inspector: a before value, an arrow and an after value. The Set methods write both numbers but
 * never change visibility. ShowAfterParameter and HideAfterParameter switch the arrow and after
 * text on or off for all four elements together, so a caller can show only the before values by
 * hiding the after half.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// セーブデータの動的な画面出力オーバーライド
	/// </summary>
	public class CpStatusPanelAttributeFITWBinder : CpStatusPanelAttributeBinder
	{
		//火
		[CpPrefabVariable("com_attribute_chart_a_1fire_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_fire_before_ = null;
		/// <summary>
		/// The arrow Text never has its text set here; only its GameObject is activated or
		/// deactivated.
		/// </summary>
		[CpPrefabVariable("com_attribute_chart_a_1fire_txt_arrow_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_fire_arrow_ = null;
		[CpPrefabVariable("com_attribute_chart_a_1fire_txt_after_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_fire_after_ = null;
		//風
		[CpPrefabVariable("com_attribute_chart_a_3wind_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_wind_before_ = null;
		[CpPrefabVariable("com_attribute_chart_a_3wind_txt_arrow_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_wind_arrow_ = null;
		[CpPrefabVariable("com_attribute_chart_a_3wind_txt_after_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_wind_after_ = null;
		//氷
		[CpPrefabVariable("com_attribute_chart_a_2ice_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_ice_before_ = null;
		[CpPrefabVariable("com_attribute_chart_a_2ice_txt_arrow_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_ice_arrow_ = null;
		[CpPrefabVariable("com_attribute_chart_a_2ice_txt_after_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_ice_after_ = null;
		//雷
		[CpPrefabVariable("com_attribute_chart_a_4thunder_txt_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_thunder_before_ = null;
		[CpPrefabVariable("com_attribute_chart_a_4thunder_txt_arrow_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_thunder_arrow_ = null;
		[CpPrefabVariable("com_attribute_chart_a_4thunder_txt_after_var")]
		[Tooltip("TIPS STRING")]
		[SerializeField] Text text_thunder_after_ = null;

		/// <summary>
		/// Both Text fields must be assigned; values are written with int.ToString, so 5 and 12
		/// appear as "5" and "12".
		/// </summary>
		public void SetFireValue(int before, int after){
			//変更前
			text_fire_before_.text = before.ToString();
			//変更後
			text_fire_after_.text = after.ToString();
		}

		public void SetWindValue(int before, int after){
			//変更前
			text_wind_before_.text = before.ToString();
			//変更後
			text_wind_after_.text = after.ToString();
		}

		public void SetIceValue(int before, int after){
			//変更前
			text_ice_before_.text = before.ToString();
			//変更後
			text_ice_after_.text = after.ToString();
		}

		public void SetThunderValue(int before, int after){
			//変更前
			text_thunder_before_.text = before.ToString();
			//変更後
			text_thunder_after_.text = after.ToString();
		}

        //変更後活性化
		public override void ShowAfterParameter() {
			// Activates only the arrow and after-value objects; the before values are left as they
			// are.
			text_fire_arrow_.gameObject.SetActive(true);
			text_fire_after_.gameObject.SetActive(true);
			text_wind_arrow_.gameObject.SetActive(true);
			text_wind_after_.gameObject.SetActive(true);
			text_ice_arrow_.gameObject.SetActive(true);
			text_ice_after_.gameObject.SetActive(true);
			text_thunder_arrow_.gameObject.SetActive(true);
			text_thunder_after_.gameObject.SetActive(true);
		}

        //変更後非活性化
        public override void HideAfterParameter()
        {
			// Hides the arrows and after values while the before values stay visible; any after
			// text already written is kept for the next show.
			text_fire_arrow_.gameObject.SetActive(false);
			text_fire_after_.gameObject.SetActive(false);
			text_wind_arrow_.gameObject.SetActive(false);
			text_wind_after_.gameObject.SetActive(false);
			text_ice_arrow_.gameObject.SetActive(false);
			text_ice_after_.gameObject.SetActive(false);
			text_thunder_arrow_.gameObject.SetActive(false);
			text_thunder_after_.gameObject.SetActive(false);
        }
    }
}
