/*
 * Holds the serialized UI references for one ability list row (two ability blocks, four equipment
 * images and a grey overlay) and exposes one setter per element. CpAbilityListCell.Layout calls
 * every setter each time a row is laid out, and its icon callbacks call the icon setters again
 * when sprites arrive. No setter checks its field for null, so every reference must be assigned in
 * the prefab before Layout runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



namespace SELLEVIK.Chopin
{
	// ====================== 定義クラス ======================// 

	public class CpAbilityListCellBinder : CpStatusPanelBinderBase
	{		
		//Ability1
		[CpPrefabVariable("cap_cell_abi_1_root_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		RectTransform trans_ability1_root_ = null;
		/// <summary>
		/// Layout sets this to the controller's null sprite first, then the loaded icon may replace
		/// it through OnComplete_Ability1Icon.
		/// </summary>
		[CpPrefabVariable("cap_cell_abi_1_icon_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Image image_ability1_icon_ = null;
		[CpPrefabVariable("cap_cell_abi_1_txt_lv_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Text text_ability1_level_ = null;
		[CpPrefabVariable("cap_cell_abi_1_txt_name_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Text text_ability1_name_ = null;
		[CpPrefabVariable("cap_cell_abi_1_txt_cont_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Text text_ability1_description_ = null;

		//Ability2
		[CpPrefabVariable("cap_cell_abi_2_root_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		RectTransform trans_ability2_root_ = null;
		[CpPrefabVariable("cap_cell_abi_2_icon_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Image image_ability2_icon_ = null;
		[CpPrefabVariable("cap_cell_abi_2_txt_lv_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Text text_ability2_level_ = null;
		[CpPrefabVariable("cap_cell_abi_2_txt_name_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Text text_ability2_name_ = null;
		[CpPrefabVariable("cap_cell_abi_2_txt_cont_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Text text_ability2_description_ = null;

		//Equip
		[CpPrefabVariable("cap_cell_eq_bg_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Image image_equip_bg_icon_ = null;
		/// <summary>
		/// Starts as the null sprite on each Layout and is replaced only when the thumbnail
		/// callback passes the serial and activeSelf checks.
		/// </summary>
		[CpPrefabVariable("cap_cell_eq_icon_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Image image_equip_icon_ = null;
		/// <summary>
		/// Shows the null sprite when the row's Attribute is negative.
		/// </summary>
		[CpPrefabVariable("cap_cell_eq_att_icon_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Image image_equip_attribute_ = null;
		/// <summary>
		/// Its sprite is taken from the position icon list at EquipPosition, or is the null sprite
		/// when that is negative.
		/// </summary>
		[CpPrefabVariable("cap_cell_eq_badge_var")]
		[Tooltip("TIPS STRING")][SerializeField]
		Image image_equip_position_ = null;

		/// <summary>
		/// Overlay that greys out a cell whose slot holds no equipment.
		/// </summary>
		[CpPrefabVariable("black")]
		[Tooltip("TIPS STRING")][SerializeField]
		GameObject black_panele_ = null;
		
		// ====================== アクセサメソッド ======================// 
		public void SetEquipBGIcon( Sprite spr )
		{
			// The sprite comes from the position background list, chosen by the same EquipPosition
			// as the badge.
			image_equip_bg_icon_.sprite = spr;
		}
		public void SetEquipmentIcon( Sprite spr )
		{
			// Called up to twice per layout, first with the null sprite and later with the
			// thumbnail, so the last call wins.
			image_equip_icon_.sprite = spr;
		}
		public void SetEquipAttributeIcon( Sprite spr )
		{
			image_equip_attribute_.sprite = spr;
		}
		public void SetEquipPositionIcon( Sprite spr )
		{
			image_equip_position_.sprite = spr;
		}

		/// <summary>
		/// Toggles the whole ability-1 block. Its icon and text are still written while it is
		/// hidden.
		/// </summary>
		public void SetAbility1( bool state )
		{
			trans_ability1_root_.gameObject.SetActive( state );
		}
		public void SetAbility1Icon( Sprite spr )
		{
			image_ability1_icon_.sprite = spr;
		}
		public void SetAbility1Level( string text )
		{
			text_ability1_level_.text = text;
		}
		public void SetAbility1Name( string text )
		{
			text_ability1_name_.text = text;
		}
		public void SetAbility1Description( string text )
		{
			text_ability1_description_.text = text;
		}

		public void SetAbility2( bool state )
		{
			// Layout passes true only when AbilityId2 is above 0, so an id of 0 or less hides this
			// block.
			trans_ability2_root_.gameObject.SetActive( state );
		}
		public void SetAbility2Icon( Sprite spr )
		{
			image_ability2_icon_.sprite = spr;
		}
		public void SetAbility2Level( string text )
		{
			// The level is a string from the row data and is shown without formatting.
			text_ability2_level_.text = text;
		}
		public void SetAbility2Name( string text )
		{
			text_ability2_name_.text = text;
		}
		public void SetAbility2Description( string text )
		{
			text_ability2_description_.text = text;
		}
		/// <summary>
		/// true shows the black overlay, so passing IsInValidCell directly greys out empty slots.
		/// </summary>
		public void SetCellEnableState( bool state )
		{
			black_panele_.SetActive(state);
		}
	}
}
