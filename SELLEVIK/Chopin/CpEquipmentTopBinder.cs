/*
 * Binds the top area of the equipment panel. It finds item icons, slot locator images and fade
 * targets under its transform by child name, then keys the icons and locator images by
 * CpEquipmentChangeSceneFsm.SelectPoint so callers can update a slot without knowing its object.
 * The rest of the class is setters: icon sprites, element marks, unused-looks sprites, per-slot
 * level badges and their colors, a guard collision toggle, and two read-only model-rotate binders.
 * Awake must have run before any point-based setter, because the two dictionaries start empty and
 * are filled only there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpEquipmentTopBinder : CpStatusPanelBinderBase
	{
		/// <summary>
		/// The ten icon properties are either filled by Traverse or assigned from outside before
		/// Awake. Awake tests only ItemIconHead to decide whether to search, so assigning some
		/// icons but not the head triggers a full search that overwrites them.
		/// </summary>
		public CpItemIcon ItemIconHead { get; set; }
		public CpItemIcon ItemIconArmor { get; set; }
		public CpItemIcon ItemIconGauntlet { get; set; }
		public CpItemIcon ItemIconBoots { get; set; }
		public CpItemIcon ItemIconLW { get; set; }
		public CpItemIcon ItemIconW1 { get; set; }
		public CpItemIcon ItemIconW2 { get; set; }
		public CpItemIcon ItemIconW3 { get; set; }
		public CpItemIcon ItemIconW4 { get; set; }
		public CpItemIcon ItemIconW5 { get; set; }

		/// <summary>
		/// Maps equipment points to icons. Awake fills it with Dictionary.Add, which throws on a
		/// repeated key, so the entries must be added exactly once per instance.
		/// </summary>
		private Dictionary<CpEquipmentChangeSceneFsm.SelectPoint, CpItemIcon> ItemIconPair = new Dictionary<CpEquipmentChangeSceneFsm.SelectPoint, CpItemIcon>();


		/// <summary>
		/// The six locator images are set only inside Traverse. If Awake skips Traverse they stay
		/// null, and ImagePair then holds null values for the Looks points.
		/// </summary>
		private Image unuse_image_head_;
		private Image unuse_image_armor_;
		private Image unuse_image_gauntlet_;
		private Image unuse_image_boots_;
		private Image unuse_image_weapon_;
		private Image unuse_image_shield_;
		/// <summary>
		/// Filled from the prefab variable, not by Traverse. Its only user is
		/// SetExtraWeaponBGSprite.
		/// </summary>
		[CpPrefabVariable("equ5011_btn_protector5"), Tooltip( "TIPS STRING" ), SerializeField]
		private Image image_extra_weapon_bg_icon_;
		/// <summary>
		/// Maps the six Looks points to the locator images, so SetUnusedLooksImage can replace the
		/// sprite shown in a slot with no equipped look.
		/// </summary>
		private Dictionary<CpEquipmentChangeSceneFsm.SelectPoint, Image> ImagePair = new Dictionary<CpEquipmentChangeSceneFsm.SelectPoint, Image>();

		/// <summary>
		/// SetEnableGuardCollision activates or deactivates this image's GameObject.
		/// </summary>
		[CpPrefabVariable("guard_collision_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Image image_guard_collision_;

		/// <summary>
		/// Each level badge has a root object to show or hide, a label text and a value text that
		/// are colored together. The w1 group serves the main weapon and the w2 to w5 groups serve
		/// sub weapons 1 to 4.
		/// </summary>
		[CpPrefabVariable("equ5011_w1_lv"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_main_weapon_level_root_;
		[CpPrefabVariable("equ5011_w1_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_main_weapon_label_;
		[CpPrefabVariable("equ5011_w1_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_main_weapon_level_;
		[CpPrefabVariable("equ5011_w2_lv"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_sub_weapon_1_level_root_;
		[CpPrefabVariable("equ5011_w2_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_1_label_;
		[CpPrefabVariable("equ5011_w2_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_1_level_;
		[CpPrefabVariable("equ5011_w3_lv"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_sub_weapon_2_level_root_;
		[CpPrefabVariable("equ5011_w3_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_2_label_;
		[CpPrefabVariable("equ5011_w3_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_2_level_;
		[CpPrefabVariable("equ5011_w4_lv"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_sub_weapon_3_level_root_;
		[CpPrefabVariable("equ5011_w4_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_3_label_;
		[CpPrefabVariable("equ5011_w4_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_3_level_;
		[CpPrefabVariable("equ5011_w5_lv"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_sub_weapon_4_level_root_;
		[CpPrefabVariable("equ5011_w5_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_4_label_;
		[CpPrefabVariable("equ5011_w5_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_sub_weapon_4_level_;

		/// <summary>
		/// The p1 to p5 groups serve head, armor, gauntlet, boots and shield, in that order.
		/// </summary>
		[CpPrefabVariable("equ5011_p1_lv_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_head_level_root_;
		[CpPrefabVariable("equ5011_p1_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_head_label_;
		[CpPrefabVariable("equ5011_p1_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_head_level_;
		[CpPrefabVariable("equ5011_p2_lv_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_armor_level_root_;
		[CpPrefabVariable("equ5011_p2_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_armor_label_;
		[CpPrefabVariable("equ5011_p2_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_armor_level_;
		[CpPrefabVariable("equ5011_p3_lv_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_gauntlet_level_root_;
		[CpPrefabVariable("equ5011_p3_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_gauntlet_label_;
		[CpPrefabVariable("equ5011_p3_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_gauntlet_level_;
		[CpPrefabVariable("equ5011_p4_lv_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_boots_level_root_;
		[CpPrefabVariable("equ5011_p4_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_boots_label_;
		[CpPrefabVariable("equ5011_p4_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_boots_level_;
		[CpPrefabVariable("equ5011_p5_lv_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private GameObject equip_shield_level_root_;
		[CpPrefabVariable("equ5011_p5_lv_label"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_shield_label_;
		[CpPrefabVariable("equ5011_p5_lv_txt_var"), Tooltip( "TIPS STRING" ), SerializeField]
		private Text text_equip_shield_level_;

		/// <summary>
		/// Must already be assigned when Traverse runs, because every fade-target match appends to
		/// its ImageList or TextList.
		/// </summary>
		[SerializeField]
		private CpAlphaAnimationBinder alpha_animation_binder_;

		/// <summary>
		/// These two binders are only exposed through the ModelRotateCollisionA and
		/// ModelRotateCollisionB getters at the end of the class.
		/// </summary>
		[SerializeField]
		private CpModelViewEventBinder image_model_rotate_collision_a_;
		[SerializeField]
		private CpModelViewEventBinder image_model_rotate_collision_b_;

		/// <summary>
		/// Walks every descendant depth-first and matches each child's name exactly. When several
		/// descendants share a name, an icon property keeps the last one visited, but fade lists
		/// gain an entry for every match. For example, each level group's "lv_label" child is added
		/// to TextList. If the expected component is missing, GetComponent returns null and that
		/// null is stored or added.
		/// </summary>
		private void Traverse(Transform t)
		{
			foreach (Transform child in t)
			{
				switch (child.name)
				{
					// 各装備ページの装備アイコン
					case "ItemIcon_Head":			ItemIconHead			= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_Armor":			ItemIconArmor			= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_Gauntlet":		ItemIconGauntlet		= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_Boots":			ItemIconBoots			= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_LW":				ItemIconLW				= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_w1":				ItemIconW1				= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_w2":				ItemIconW2				= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_w3":				ItemIconW3				= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_w4":				ItemIconW4				= child.GetComponent<CpItemIcon>(); break;
					case "ItemIcon_w5":				ItemIconW5				= child.GetComponent<CpItemIcon>(); break;
					// フェードアウト
					// protectorはベース/チェックの切り替えで配置されているため例外なくフェードアウトさせる（闇属性の場合はこちらが見える）
					case "item_image_var":			alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "attribute_icon_var":		alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_weapon1":		alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_weapon2":		alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_weapon3":		alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_weapon4":		alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_weapon5":		alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_protector1":	alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_protector2":	alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_protector3":	alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_protector4":	alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "equ5011_btn_protector5":	alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "lv_window":				alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "TextList":				alpha_animation_binder_.ImageList.Add(child.GetComponent<Image>()); break;
					case "lv_label":				alpha_animation_binder_.TextList.Add(child.GetComponent<Text>()); break;
					case "lv_txt_var":				alpha_animation_binder_.TextList.Add(child.GetComponent<Text>()); break;
					// Each locator image is kept in a field for ImagePair and also faded, so the
					// two uses refer to the same Image.
					case "ItemIconLocator_Head":
						unuse_image_head_ = child.GetComponent<Image>();
						alpha_animation_binder_.ImageList.Add(unuse_image_head_);
						break;
					case "ItemIconLocator_Armor":
						unuse_image_armor_ = child.GetComponent<Image>();
						alpha_animation_binder_.ImageList.Add(unuse_image_armor_);
						break;
					case "ItemIconLocator_Gauntlet":
						unuse_image_gauntlet_ = child.GetComponent<Image>();
						alpha_animation_binder_.ImageList.Add(unuse_image_gauntlet_);
						break;
					case "ItemIconLocator_Boots":
						unuse_image_boots_ = child.GetComponent<Image>();
						alpha_animation_binder_.ImageList.Add(unuse_image_boots_);
						break;
					case "ItemIconLocator_W1":
						unuse_image_weapon_ = child.GetComponent<Image>();
						alpha_animation_binder_.ImageList.Add(unuse_image_weapon_);
						break;
					// The LW locator feeds the shield field, which Awake maps to LooksExtraWeapon.
					case "ItemIconLocator_LW":
						unuse_image_shield_ = child.GetComponent<Image>();
						alpha_animation_binder_.ImageList.Add(unuse_image_shield_);
						break;
				}
				// Recursion runs for every child after the switch, whether or not it matched, so
				// targets nested under matched objects are still found.
				Traverse(child);
			}
		}

		void Awake()
		{
			// ItemIconHead serves as the sign that the icons were wired before Awake. Only when it
			// is null is the hierarchy searched.
			if (ItemIconHead == null) { Traverse(transform); }

			// フェードアウト対象を増やしたら修正のこと
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.EquipHead, ItemIconHead);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.EquipArmor, ItemIconArmor);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.EquipGauntlet, ItemIconGauntlet);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.EquipBoots, ItemIconBoots);
			// The LW icon is keyed as ExtraWeapon.
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.ExtraWeapon, ItemIconLW);
			// w1 is the main Weapon and w2 to w5 are shifted down by one, so SubWeapon2 resolves
			// to ItemIconW3.
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.Weapon, ItemIconW1);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.SubWeapon1, ItemIconW2);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.SubWeapon2, ItemIconW3);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.SubWeapon3, ItemIconW4);
			ItemIconPair.Add(CpEquipmentChangeSceneFsm.SelectPoint.SubWeapon4, ItemIconW5);
			// Only Looks points go into ImagePair, and only equipment points go into ItemIconPair,
			// so the two key sets do not overlap.
			ImagePair.Add(CpEquipmentChangeSceneFsm.SelectPoint.LooksHead, unuse_image_head_);
			ImagePair.Add(CpEquipmentChangeSceneFsm.SelectPoint.LooksArmor, unuse_image_armor_);
			ImagePair.Add(CpEquipmentChangeSceneFsm.SelectPoint.LooksGauntlet, unuse_image_gauntlet_);
			ImagePair.Add(CpEquipmentChangeSceneFsm.SelectPoint.LooksBoots, unuse_image_boots_);
			ImagePair.Add(CpEquipmentChangeSceneFsm.SelectPoint.LooksWeapon, unuse_image_weapon_);
			ImagePair.Add(CpEquipmentChangeSceneFsm.SelectPoint.LooksExtraWeapon, unuse_image_shield_);
		}

		/// <summary>
		/// Points missing from ItemIconPair, such as any Looks point, are ignored without error. A
		/// present key whose icon is null throws. The path is loaded under the EQUIP asset
		/// category.
		/// </summary>
		public void SetEquipIcon(CpEquipmentChangeSceneFsm.SelectPoint point, string path)
		{
			if (ItemIconPair.ContainsKey(point))
			{
				ItemIconPair[point].SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, path);
			}
		}
		/// <summary>
		/// Uses the same lookup as SetEquipIcon, so only the ten equipment points can change an
		/// element mark.
		/// </summary>
		public void SeElementIcon(CpEquipmentChangeSceneFsm.SelectPoint point, EnumDefine.Element element)
		{
			if (ItemIconPair.ContainsKey(point))
			{
				ItemIconPair[point].SetElement(element);
			}
		}
		/// <summary>
		/// Clears the icon at an equipment point. Other points do nothing.
		/// </summary>
		public void ResetEquipIcon(CpEquipmentChangeSceneFsm.SelectPoint point)
		{
			if (ItemIconPair.ContainsKey(point))
			{
				ItemIconPair[point].Reset();
			}
		}

		/// <summary>
		/// Only the six Looks points have entries, so every other point is a no-op. A null sprite
		/// is assigned as given.
		/// </summary>
		public void SetUnusedLooksImage(CpEquipmentChangeSceneFsm.SelectPoint point, Sprite sprite)
		{
			if (ImagePair.ContainsKey(point))
			{
				ImagePair[point].sprite = sprite;
			}
		}

		/// <summary>
		/// Sets the sprite without any null check on the image field.
		/// </summary>
		public void SetExtraWeaponBGSprite( Sprite spr )
		{
			image_extra_weapon_bg_icon_.sprite = spr;
		}

		/// <summary>
		/// A level of zero or below hides the whole badge and leaves the old text in place. For
		/// example, 12 shows "12", and 0 hides the badge, which still holds "12" if it is shown
		/// again.
		/// </summary>
		public void SetMainWeaponLevel( int level )
		{
			if (0 < level)
			{
				equip_main_weapon_level_root_.SetActive(true);
				text_equip_main_weapon_level_.text = level.ToString();
			}
			else
			{
				equip_main_weapon_level_root_.SetActive(false);
			}
		}

		/// <summary>
		/// Label and value take the same color so the badge reads as one unit. This works even
		/// while the badge is hidden.
		/// </summary>
		public void SetMainWeaponLevelColor( Color col )
		{
			text_equip_main_weapon_level_.color = col;
			text_equip_main_weapon_label_.color = col;
		}
		
		/// <summary>
		/// Follows the SetMainWeaponLevel rule for the w2 badge, which is the SubWeapon1 slot.
		/// </summary>
		public void SetSubWeapon1Level( int level )
		{
			if (0 < level)
			{
				equip_sub_weapon_1_level_root_.SetActive(true);
				text_equip_sub_weapon_1_level_.text = level.ToString();
			}
			else
			{
				equip_sub_weapon_1_level_root_.SetActive(false);
			}
		}

		/// <summary>
		/// Colors the w2 label and value together.
		/// </summary>
		public void SetSubWeapon1LevelColor( Color col )
		{
			text_equip_sub_weapon_1_level_.color = col;
			text_equip_sub_weapon_1_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same show-or-hide rule for the w3 badge.
		/// </summary>
		public void SetSubWeapon2Level( int level )
		{
			if (0 < level)
			{
				equip_sub_weapon_2_level_root_.SetActive(true);
				text_equip_sub_weapon_2_level_.text = level.ToString();
			}
			else
			{
				equip_sub_weapon_2_level_root_.SetActive(false);
			}
		}

		public void SetSubWeapon2LevelColor( Color col )
		{
			text_equip_sub_weapon_2_level_.color = col;
			text_equip_sub_weapon_2_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same rule for the w4 badge.
		/// </summary>
		public void SetSubWeapon3Level( int level )
		{
			if (0 < level)
			{
				equip_sub_weapon_3_level_root_.SetActive(true);
				text_equip_sub_weapon_3_level_.text = level.ToString();
			}
			else
			{
				equip_sub_weapon_3_level_root_.SetActive(false);
			}
		}

		public void SetSubWeapon3LevelColor( Color col )
		{
			text_equip_sub_weapon_3_level_.color = col;
			text_equip_sub_weapon_3_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same rule for the w5 badge, the last sub weapon.
		/// </summary>
		public void SetSubWeapon4Level( int level )
		{
			if (0 < level)
			{
				equip_sub_weapon_4_level_root_.SetActive(true);
				text_equip_sub_weapon_4_level_.text = level.ToString();
			}
			else
			{
				equip_sub_weapon_4_level_root_.SetActive(false);
			}
		}

		public void SetSubWeapon4LevelColor( Color col )
		{
			text_equip_sub_weapon_4_level_.color = col;
			text_equip_sub_weapon_4_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same positive-only rule for the p1 head badge.
		/// </summary>
		public void SetHeadEquipmentLevel( int level )
		{
			if (0 < level)
			{
				equip_head_level_root_.SetActive(true);
				text_equip_head_level_.text = level.ToString();
			}
			else
			{
				equip_head_level_root_.SetActive(false);
			}
		}

		public void SetHeadEquipmentLevelColor( Color col )
		{
			text_equip_head_level_.color = col;
			text_equip_head_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same rule for the p2 armor badge.
		/// </summary>
		public void SetArmorEquipmentLevel( int level )
		{
			if (0 < level)
			{
				equip_armor_level_root_.SetActive(true);
				text_equip_armor_level_.text = level.ToString();
			}
			else
			{
				equip_armor_level_root_.SetActive(false);
			}
		}

		public void SetArmorEquipmentLevelColor( Color col )
		{
			text_equip_armor_level_.color = col;
			text_equip_armor_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same rule for the p3 gauntlet badge.
		/// </summary>
		public void SetGauntletEquipmentLevel( int level )
		{
			if (0 < level)
			{
				equip_gauntlet_level_root_.SetActive(true);
				text_equip_gauntlet_level_.text = level.ToString();
			}
			else
			{
				equip_gauntlet_level_root_.SetActive(false);
			}
		}

		public void SetGauntletEquipmentLevelColor( Color col )
		{
			text_equip_gauntlet_level_.color = col;
			text_equip_gauntlet_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same rule for the p4 boots badge.
		/// </summary>
		public void SetBootsEquipmentLevel( int level )
		{
			if (0 < level)
			{
				equip_boots_level_root_.SetActive(true);
				text_equip_boots_level_.text = level.ToString();
			}
			else
			{
				equip_boots_level_root_.SetActive(false);
			}
		}

		public void SetBootsEquipmentLevelColor( Color col )
		{
			text_equip_boots_level_.color = col;
			text_equip_boots_label_.color = col;
		}
		
		/// <summary>
		/// Follows the same rule for the p5 shield badge.
		/// </summary>
		public void SetShieldEquipmentLevel( int level )
		{
			if (0 < level)
			{
				equip_shield_level_root_.SetActive(true);
				text_equip_shield_level_.text = level.ToString();
			}
			else
			{
				equip_shield_level_root_.SetActive(false);
			}
		}

		/// <summary>
		/// Colors the p5 label and value together, like the other color setters.
		/// </summary>
		public void SetShieldEquipmentLevelColor( Color col )
		{
			text_equip_shield_level_.color = col;
			text_equip_shield_label_.color = col;
		}

		/// <summary>
		/// Toggles the whole GameObject rather than Image.enabled, so any children of the guard
		/// image are shown or hidden with it.
		/// </summary>
		public void SetEnableGuardCollision( bool state )
		{
			image_guard_collision_.gameObject.SetActive( state );
		}

		/// <summary>
		/// Read-only access to the serialized binder. Nothing in this class replaces it.
		/// </summary>
		public CpModelViewEventBinder ModelRotateCollisionA
		{
			get { return image_model_rotate_collision_a_; }
		}

		public CpModelViewEventBinder ModelRotateCollisionB
		{
			get { return image_model_rotate_collision_b_; }
		}
	}
}
