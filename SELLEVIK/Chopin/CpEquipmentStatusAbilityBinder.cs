/*
 * Holds paired before and after labels and images for an ability comparison view, bound through
 * serialized fields that carry prefab variable names. Each setter writes one kind of value into
 * both sides, or into one side for the icon sets. The setters only assign, so every field has to
 * be bound before they are called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpEquipmentStatusAbilityBinder : CpStatusPanelBinderBase
	{
		/// <summary>
		/// Fields whose prefab names contain ability1 feed the before side, and those with ability2
		/// feed the after side.
		/// </summary>
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability1_txt_lv_var" )]
		[Tooltip( "TIPS STRING" )]
		private Text text_level_before_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability2_txt_lv_var" )]
		[Tooltip( "TIPS STRING" )]
		private Text text_level_after_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability1_name_txt_var" )]
		[Tooltip( "TIPS STRING" )]
		private Text text_name_before_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability2_name_txt_var" )]
		[Tooltip( "TIPS STRING" )]
		private Text text_name_after_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability1_icon_var" )]
		[Tooltip( "TIPS STRING" )]
		private Image image_icon_before_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability2_icon_var" )]
		[Tooltip( "TIPS STRING" )]
		private Image image_icon_after_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability1_icon_abigenre01_var" )]
		[Tooltip( "TIPS STRING" )]
		private Image image_genre01_before_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability2_icon_abigenre01_var" )]
		[Tooltip( "TIPS STRING" )]
		private Image image_genre01_after_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability1_icon_abigenre02_var" )]
		[Tooltip( "TIPS STRING" )]
		private Image image_genre02_before_ = null;
		[SerializeField]
		[CpPrefabVariable( "equ5021c_ability2_icon_abigenre02_var" )]
		[Tooltip( "TIPS STRING" )]
		private Image image_genre02_after_ = null;

		/// <summary>
		/// Both level labels are written in one call, so the before and after levels change
		/// together.
		/// </summary>
		public void SetLevel( string before, string after )
        {
			text_level_before_.text = before;
			text_level_after_.text = after;
		}

		public void SetName( string before, string after )
        {
			text_name_before_.text = before;
			text_name_after_.text = after;
		}

		/// <summary>
		/// A full icon set is the main icon plus two genre icons. Before and after are set
		/// separately, so one side can be updated alone.
		/// </summary>
		public void SetAbilityIconBefore( Sprite spr_icon, Sprite spr_ability_genre01, Sprite spr_ability_genre02 )
        {
			image_icon_before_.sprite = spr_icon;
			image_genre01_before_.sprite = spr_ability_genre01;
			image_genre02_before_.sprite = spr_ability_genre02;
		}
		public void SetAbilityIconAfter( Sprite spr_icon, Sprite spr_ability_genre01, Sprite spr_ability_genre02 )
		{
			image_icon_after_.sprite = spr_icon;
			image_genre01_after_.sprite = spr_ability_genre01;
			image_genre02_after_.sprite = spr_ability_genre02;
		}
	}
}
