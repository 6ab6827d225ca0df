/*
 * Fills an equipment comparison panel with a thumbnail, a name label, a level label, and before,
 * after and difference labels for nine numeric stats. Each stat Set method passes its three labels
 * and the two values to ModifyText. ModifyText writes both numbers and an arrowed, coloured
 * difference, and it matches the helper in the attribute binder except for a wider number field.
 * The stat labels and the name label may be unassigned and are then skipped. The thumbnail image
 * and the level label are written without a check. Every call overwrites only what it touches, so
 * calls may come in any order.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SELLEVIK.Chopin
{
	public class CpEquipmentStatusParameterVariationBinder : CpStatusPanelBinderBase
	{
		[CpPrefabVariable("equ5021a_eq_name_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_name_;

		[CpPrefabVariable("equ5021a_lv_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_level_;

		[CpPrefabVariable("equ5021a_parameter1_hp_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_hp_from_;

		[CpPrefabVariable("equ5021a_parameter1_hp_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_hp_to_;

		[CpPrefabVariable("equ5021a_parameter1_hp_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_hp_up_;

		/// <summary>
		/// Here the difference label is declared before the new-value label. Declaration order has
		/// no effect, since the Set methods pair fields by name: the after1 fields get the new
		/// value and the after2 fields get the difference.
		/// </summary>
		[CpPrefabVariable("equ5021a_parameter8_dodge_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_dodge_from_;

		[CpPrefabVariable("equ5021a_parameter8_dodge_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_dodge_up_;

		[CpPrefabVariable("equ5021a_parameter8_dodge_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_dodge_to_;

		[CpPrefabVariable("equ5021a_parameter9_cri_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_cri_from_;

		[CpPrefabVariable("equ5021a_parameter9_cri_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_cri_to_;

		[CpPrefabVariable("equ5021a_parameter9_cri_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_cri_up_;

		[CpPrefabVariable("equ5021a_parameter2_str_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_str_from_;

		[CpPrefabVariable("equ5021a_parameter2_str_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_str_up_;

		[CpPrefabVariable("equ5021a_parameter2_str_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_str_to_;

		[CpPrefabVariable("equ5021a_parameter3_int_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_int_from_;

		[CpPrefabVariable("equ5021a_parameter3_int_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_int_to_;

		[CpPrefabVariable("equ5021a_parameter3_int_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_int_up_;

		[CpPrefabVariable("equ5021a_parameter4_vit_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_vit_from_;

		[CpPrefabVariable("equ5021a_parameter4_vit_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_vit_up_;

		[CpPrefabVariable("equ5021a_parameter4_vit_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_vit_to_;

		[CpPrefabVariable("equ5021a_parameter5_mnd_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_mnd_from_;

		[CpPrefabVariable("equ5021a_parameter5_mnd_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_mnd_to_;

		[CpPrefabVariable("equ5021a_parameter5_mnd_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_mnd_up_;

		[CpPrefabVariable("equ5021a_set_parameter6_agi_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_agi_from_;

		[CpPrefabVariable("equ5021a_set_parameter6_agi_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_agi_up_;

		[CpPrefabVariable("equ5021a_set_parameter6_agi_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_agi_to_;

		[CpPrefabVariable("equ5021a_set_parameter7_hit_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_hit_from_;

		[CpPrefabVariable("equ5021a_set_parameter7_hit_after1_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_hit_to_;

		[CpPrefabVariable("equ5021a_set_parameter7_hit_after2_txt_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Text text_hit_up_;

		[CpPrefabVariable("equ5021a_eqselectnow_icon_var")]
		[SerializeField][Tooltip("TIPS STRING")]
		private Image image_select_thumbnail_;

		/// <summary>
		/// These are the same direction colours as in the attribute binder. As protected fields
		/// that are not serialized, they cannot be changed in the Inspector and keep their initial
		/// values.
		/// </summary>
		protected Color color_up_ = new Color(94f/255f, 255f/255f, 248f/255f);
		protected Color color_down_ = new Color(255f/255f, 135f/255f, 135f/255f);

		/// <summary>
		/// Requires image_select_thumbnail_ to be assigned, because it is written without a null
		/// check.
		/// </summary>
		public void SetEquipmentThumbnail(Sprite spr)
		{
			image_select_thumbnail_.sprite = spr;
		}
		/// <summary>
		/// Writes only when the label is assigned, so panels without a name field can still call
		/// this.
		/// </summary>
		public void SetEquipmentName(string name)
		{
			if (null != text_name_)
			{
				text_name_.text = name;
			}
		}
		/// <summary>
		/// The level comes in already formatted and is shown as given. text_level_ must be
		/// assigned, since there is no null check.
		/// </summary>
		public void SetLevel(string value)
		{
			text_level_.text = value;
		}
		public void SetLimitBreakRank(int level)
		{
		}

		/// <summary>
		/// HP and the other eight stat setters differ only in which label trio they pass.
		/// </summary>
		public void SetHp(int from, int to)
		{
			ModifyText(text_hp_from_, text_hp_to_, text_hp_up_, from, to);
		}
		public void SetDodge(int from, int to)
		{
			ModifyText(text_dodge_from_, text_dodge_to_, text_dodge_up_, from, to);
		}
		public void SetCri(int from, int to)
		{
			ModifyText(text_cri_from_, text_cri_to_, text_cri_up_, from, to);
		}
		public void SetStr(int from, int to)
		{
			ModifyText(text_str_from_, text_str_to_, text_str_up_, from, to);
		}
		public void SetInt(int from, int to)
		{
			ModifyText(text_int_from_, text_int_to_, text_int_up_, from, to);
		}
		public void SetVit(int from, int to)
		{
			ModifyText(text_vit_from_, text_vit_to_, text_vit_up_, from, to);
		}
		public void SetMnd(int from, int to)
		{
			ModifyText(text_mnd_from_, text_mnd_to_, text_mnd_up_, from, to);
		}
		public void SetAgi(int from, int to)
		{
			ModifyText(text_agi_from_, text_agi_to_, text_agi_up_, from, to);
		}
		public void SetHit(int from, int to)
		{
			ModifyText(text_hit_from_, text_hit_to_, text_hit_up_, from, to);
		}
		/// <summary>
		/// Each of the three labels is optional and handled on its own. The difference is computed
		/// only when its label exists.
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
				// After minus before: a rise is positive and a drop is negative, and the minus
				// sign appears in the label.
				int up = to - from;
				string text = string.Empty;
				if (up > 0)
				{
					text = "(↑";
					// Each branch sets the colour along with the prefix, so a label reused for
					// other equipment never keeps the previous direction's colour.
					text_up.color = color_up_;
				}
				else if (up < 0)
				{
					text = "(↓";
					text_up.color = color_down_;
				}
				else
				{
					text = "(　";
					text_up.color = Color.white;
				}

				// Pads to at least five characters, two more than the attribute binder uses: from
				// 1200 to 1450 gives "(↑  250)", and from 80 to 75 gives "(↓   -5)". Wider numbers
				// are not truncated.
				text += string.Format("{0, 5}", up);
				text += ")";
				text_up.text = text;
			}
		}

	}
}
