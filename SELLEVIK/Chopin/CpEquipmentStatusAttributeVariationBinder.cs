/*
 * Shows, for each of six elemental attributes, a before value, an after value and a signed
 * difference on a UI panel. Each public Set method only picks the three Text labels for its
 * attribute and passes them, with the two numbers, to ModifyText. ModifyText writes both values
 * and builds the difference label with an arrow and a colour for the direction. Any of the
 * serialized Text references may be left unassigned, and the matching label is then skipped. Calls
 * are independent and may come in any order or be repeated, since each call overwrites the labels
 * it touches.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SELLEVIK.Chopin
{
	public class CpEquipmentStatusAttributeVariationBinder : CpStatusPanelBinderBase
	{
		[CpPrefabVariable("equ5021b_parameter_attribute_01_fire_txt_02_before_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_fire_before_;
		[CpPrefabVariable("equ5021b_parameter_attribute_01_fire_txt_03_after_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_fire_after_;
		[CpPrefabVariable("equ5021b_parameter_attribute_01_fire_txt_04_difference_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_fire_diff_;

		[CpPrefabVariable("equ5021b_parameter_attribute_02_wind_txt_02_before_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_wind_before_;
		[CpPrefabVariable("equ5021b_parameter_attribute_02_wind_txt_03_after_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_wind_after_;
		[CpPrefabVariable("equ5021b_parameter_attribute_02_wind_txt_04_difference_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_wind_diff_;

		[CpPrefabVariable("equ5021b_parameter_attribute_03_ice_txt_02_before_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_ice_before_;
		[CpPrefabVariable("equ5021b_parameter_attribute_03_ice_txt_03_after_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_ice_after_;
		[CpPrefabVariable("equ5021b_parameter_attribute_03_ice_txt_04_difference_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_ice_diff_;

		[CpPrefabVariable("equ5021b_parameter_attribute_04_thunder_txt_02_before_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_thunder_before_;
		[CpPrefabVariable("equ5021b_parameter_attribute_04_thunder_txt_03_after_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_thunder_after_;
		[CpPrefabVariable("equ5021b_parameter_attribute_04_thunder_txt_difference_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_thunder_diff_;

		[CpPrefabVariable("equ5021b_parameter_attribute_05_light_txt_02_before_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_light_before_;
		[CpPrefabVariable("equ5021b_parameter_attribute_05_light_txt_03_after_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_light_after_;
		[CpPrefabVariable("equ5021b_parameter_attribute_05_light_txt_04_difference_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_light_diff_;

		[CpPrefabVariable("equ5021b_parameter_attribute_06_dark_txt_02_before_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_dark_before_;
		[CpPrefabVariable("equ5021b_parameter_attribute_06_dark_txt_03_after_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_dark_after_;
		[CpPrefabVariable("equ5021b_parameter_attribute_06_dark_txt_04_difference_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_dark_diff_;

		/// <summary>
		/// Channels are written as 0–255 values over 255 because Color takes floats from 0 to 1,
		/// and alpha defaults to 1. Being protected and not marked SerializeField, these fields are
		/// not serialized by Unity, so the initializers always apply.
		/// </summary>
		protected Color color_up_ = new Color(94f/255f, 255f/255f, 248f/255f);
		protected Color color_down_ = new Color(255f/255f, 135f/255f, 135f/255f);

		/// <summary>
		/// Fire and the five setters below differ only in which label trio they pass.
		/// </summary>
		public void SetFireValue(int from, int to)
		{
			ModifyText(text_fire_before_, text_fire_after_, text_fire_diff_, from, to);
		}

		public void SetWindValue(int from, int to)
		{
			ModifyText(text_wind_before_, text_wind_after_, text_wind_diff_, from, to);
		}


		public void SetIceValue(int from, int to)
		{
			ModifyText(text_ice_before_, text_ice_after_, text_ice_diff_, from, to);
		}

		public void SetThunderValue(int from, int to)
		{
			ModifyText(text_thunder_before_, text_thunder_after_, text_thunder_diff_, from, to);
		}

		public void SetLightValue(int from, int to)
		{
			ModifyText(text_light_before_, text_light_after_, text_light_diff_, from, to);
		}

		public void SetDarkValue(int from, int to)
		{
			ModifyText(text_dark_before_, text_dark_after_, text_dark_diff_, from, to);
		}
		/// <summary>
		/// Each label is handled on its own, so a panel can omit any of the three, and the
		/// difference is computed only when its label exists.
		/// </summary>
		private void ModifyText(Text text_from, Text text_to, Text text_up, int from, int to)
		{
			if (null != text_from)
			{
				text_from.text = from.ToString();
			}
			if (null != text_to)
			{
				text_to.text = to.ToString();
			}
			if(null != text_up)
			{
				// The difference is after minus before, so a drop is negative and keeps its minus
				// sign in the label, next to the down arrow.
				int up = to - from;
				string text = string.Empty;
				if (up > 0)
				{
					text = "(↑";
					// Every branch sets a colour as well as the prefix, so a reused label never
					// keeps the colour from the previous call.
					text_up.color = color_up_;
				}
				else if (up < 0)
				{
					text = "(↓";
					text_up.color = color_down_;
				}
				else
				{
					// With no change, a full-width space takes the arrow's place and the text is
					// white.
					text = "(　";
					text_up.color = Color.white;
				}

				text += string.Format("{0, 3}", up);
				text += ")";
				text_up.text = text;
			}
		}

	}
}
