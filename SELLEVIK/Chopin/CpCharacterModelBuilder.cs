/*
 * Holds the parts of a Unity character model (body, hair, eyes, armor, weapons) and reloads them
 * through adapters plugged in by write-only properties. The constructor creates the part lists,
 * sets every equipment id to 0, and looks up named bone transforms and bear-arms locators under
 * the character object. RequestReload compares the incoming building information with the current
 * avatar and equipment ids. It sets a flag for each model or palette that must change, queues the
 * matching adapters in a fixed order, and then starts execution. Colors, materials and the located
 * transforms are kept here and exposed through properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Each kind of part has its own list, transform or adapter field. A reload touches only the
	/// parts whose flags are raised, so the other lists keep their models between requests.
	/// </summary>
	public class CpCharacterModelBuilder : CpModelBuilder
	{
		/// <summary>
		/// Values count up from None = 0, so RightParts is 1 and LeftBootsOptionParts is 6.
		/// </summary>
		public enum AttachPoint
		{
			None = 0,
			RightParts,
			LeftParts,
			RightGauntletOptionParts,
			LeftGauntletOptionParts,
			RightBootsOptionParts,
			LeftBootsOptionParts,
		}

		/// <summary>
		/// Numbered from None = 0: Surface is 1, Hair is 2 and Eye is 3.
		/// </summary>
		public enum PaletteId
		{
			None = 0,
			Surface,
			Hair,
			Eye,
		}

		/// <summary>
		/// Unlike the other two enums this one starts at 1, not 0. Head is therefore 2, Face 3 and
		/// EyeBrows 14, and no member has the value 0.
		/// </summary>
		public enum TribeDetailType
		{
			None = 1,
			Head,
			Face,
			Ear,
			HairFront,
			HairRear,
			HairTop,
			Beard,
			Eye,
			RabbitEar,
			Tattoo,
			Tail,
			HairSkin,
			EyeBrows,
		}

		/// <summary>
		/// Every list except list_remove_targets_ is created in the constructor with capacity
		/// kDefaultModeiListSize. The public properties return these same list objects, so callers
		/// that change them change this builder's lists.
		/// </summary>
		private List<CpModel> list_tribe_model_;
		private List<CpModel> list_hair_front_model_;
		private List<CpModel> list_hair_top_model_;
		private List<CpModel> list_hair_rear_model_;
		private List<CpModel> list_beard_model_;
		private List<CpModel> list_eye_beard_model_;
		private List<CpModel> list_face_model_;
		private List<CpModel> list_ear_model_;
		private List<CpModel> list_rabbit_ear_model_;
		private List<CpModel> list_eye_model_;
		private List<CpModel> list_tattoo_model_;
		private List<CpModel> list_tail_model_;
		private List<CpModel> list_head_model_;
		private List<CpModel> list_armor_model_;
		private List<CpModel> list_gauntlet_model_;
		private List<CpModel> list_boots_model_;
		private List<CpModel> list_weaponL_model_;
		private List<CpModel> list_weaponR_model_;
		/// <summary>
		/// This list is created with the default List capacity, unlike the part lists.
		/// </summary>
		private List<CpModel> list_remove_targets_;

		/// <summary>
		/// Filled by name lookups in the constructor. The weapon and wrist fields on each side are
		/// looked up with the same locator name, so they receive the same lookup result.
		/// </summary>
		private Transform trans_weapon_left_;
		private Transform trans_weapon_right_;
		private Transform trans_equip_head_;
		private Transform trans_ankle_left_;
		private Transform trans_ankle_right_;
		private Transform trans_knee_left_;
		private Transform trans_knee_right_;
		private Transform trans_wrist_left_;
		private Transform trans_wrist_right_;
		private Transform trans_elbow_left_;
		private Transform trans_elbow_right_;
		private Transform trans_tribe_head_;
		private Transform trans_tribe_tail_;

		/// <summary>
		/// A reload sets these cached materials to null when the tribe, gender, hair type, eye
		/// type, gauntlet or boots changes. Public setters let other code store new ones.
		/// </summary>
		private Material material_hair_;
		private Material material_surface_;
		private Material material_gauntlet_;
		private Material material_boots_;

		/// <summary>
		/// Each adapter is queued by RequestReloadImpl_ only when its flag is raised and the field
		/// is not null. An adapter that was never set is skipped with no error, even when its part
		/// changed.
		/// </summary>
		private CpCharacterModelBuilderAdapter_LoadModel adapter_tribe_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_hair_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_eye_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_armor_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_head_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_gauntlet_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_boots_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_weapon_model_;
		private CpCharacterModelBuilderAdapter_LoadModel adapter_shield_model_;

		private CpCharacterModelBuilderAdapter_LoadPalette adapter_load_surface_palette_;
		private CpCharacterModelBuilderAdapter_LoadPalette adapter_load_hair_palette_;
		private CpCharacterModelBuilderAdapter_LoadPalette adapter_load_eye_palette_;

		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_tribe_palette_;
		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_hair_palette_;
		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_eye_palette_;
		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_armor_palette_;
		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_head_palette_;
		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_gauntlet_palette_;
		private CpCharacterModelBuilderAdapter_AttachPalette adapter_attach_boots_palette_;
		/// <summary>
		/// The visual adapter is queued after all the palette attachers when the tribe, gender,
		/// hair type, armor or head changes.
		/// </summary>
		private CpCharacterModelBuilderAdapter adapter_attach_visual_;
		/// <summary>
		/// This adapter is queued whenever the request carries a non-empty DesignedMotionPath,
		/// whatever else has changed.
		/// </summary>
		private CpCharacterModelBuilderAdapter_LoadMotionController adapter_load_motion_controller_;

		/// <summary>
		/// Surface and hair colors start as white and eye colors as black. They stay that way until
		/// the matching Set...Color method is called.
		/// </summary>
		Color main_surface_color_ = Color.white;
		Color sub_surface_color_ = Color.white;

		Color main_hair_color_ = Color.white;
		Color sub_hair_color_ = Color.white;

		Color main_eye_color_ = Color.black;
		Color sub_eye_color_ = Color.black;

		public List<CpModel> TribeModelList { get { return list_tribe_model_; } }
		public List<CpModel> HairFrontModelList { get { return list_hair_front_model_; } }
		public List<CpModel> HairTopModelList { get { return list_hair_top_model_; } }
		public List<CpModel> HairRearModelList { get { return list_hair_rear_model_; } }
		/// <summary>
		/// This is the only list with a public setter, so a caller can swap in a different list
		/// object.
		/// </summary>
		public List<CpModel> HairSkinModelList { get; set; }
		public List<CpModel> BeardModelList { get { return list_beard_model_; } }
		public List<CpModel> EyeBeardModelList { get { return list_eye_beard_model_; } }
		public List<CpModel> FaceModelList { get { return list_face_model_; } }
		public List<CpModel> EarModelList { get { return list_ear_model_; } }
		public List<CpModel> RabbitEarModelList { get { return list_rabbit_ear_model_; } }
		public List<CpModel> EyeModelList { get { return list_eye_model_; } }
		public List<CpModel> TattooModelList { get { return list_tattoo_model_; } }
		public List<CpModel> TailModelList { get { return list_tail_model_; } }
		public List<CpModel> HeadModelList { get { return list_head_model_; } }
		public List<CpModel> ArmorModelList { get { return list_armor_model_; } }
		public List<CpModel> GauntletModelList { get { return list_gauntlet_model_; } }
		public List<CpModel> BootsModelList { get { return list_boots_model_; } }
		public List<CpModel> LeftWeaponModelList { get { return list_weaponL_model_; } }
		public List<CpModel> RightWeaponModelList { get { return list_weaponR_model_; } }

		public List<CpModel> RemoveTargetsList { get { return list_remove_targets_; } }

		public Color MainSurfaceColor { get { return main_surface_color_; } }
		public Color SubSurfaceColor { get { return sub_surface_color_; } }
		public Color MainHairColor { get { return main_hair_color_; } }
		public Color SubHairColor { get { return sub_hair_color_; } }
		public Color MainEyeColor { get { return main_eye_color_; } }
		public Color SubEyeColor { get { return sub_eye_color_; } }

		public Transform TransformWeaponLeft { get { return trans_weapon_left_; } }
		public Transform TransformWeaponRight { get { return trans_weapon_right_; } }
		public Transform TransformEquipmentHead { get { return trans_equip_head_; } }
		public Transform TransformAnkleLeft { get { return trans_ankle_left_; } }
		public Transform TransformAnkleRight { get { return trans_ankle_right_; } }
		public Transform TransformKneeLeft { get { return trans_knee_left_; } }
		public Transform TransformKneeRight { get { return trans_knee_right_; } }
		public Transform TransformWristLeft { get { return trans_wrist_left_; } }
		public Transform TransformWristRight { get { return trans_wrist_right_; } }
		public Transform TransformElbowLeft { get { return trans_elbow_left_; } }
		public Transform TransformElbowRight { get { return trans_elbow_right_; } }
		public Transform TransformTribeHead { get { return trans_tribe_head_; } }
		public Transform TransformTribeTail { get { return trans_tribe_tail_; } }

		public Material MaterialHair { get { return material_hair_; } set { material_hair_ = value; } }
		public Material MaterialSurface { get { return material_surface_; } set { material_surface_ = value; } }
		public Material MaterialGauntlet { get { return material_gauntlet_; } set { material_gauntlet_ = value; } }
		public Material MaterialBoots { get { return material_boots_; } set { material_boots_ = value; } }

		/// <summary>
		/// These properties only have setters. The adapters can be assigned or replaced from
		/// outside, but not read back.
		/// </summary>
		public CpCharacterModelBuilderAdapter_LoadModel TribeModelLoader { set { adapter_tribe_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel HairModelLoader { set { adapter_hair_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel EyeModelLoader { set { adapter_eye_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel ArmorModelLoader { set { adapter_armor_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel HeadModelLoader { set { adapter_head_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel GauntletModelLoader { set { adapter_gauntlet_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel BootsModelLoader { set { adapter_boots_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel MainWeaponModelLoader { set { adapter_weapon_model_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadModel ShieldModelLoader { set { adapter_shield_model_ = value; } }

		public CpCharacterModelBuilderAdapter_LoadPalette SurfacePaletteLoader { set { adapter_load_surface_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadPalette HairPaletteLoader { set { adapter_load_hair_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_LoadPalette EyePaletteLoader { set { adapter_load_eye_palette_ = value; } }

		public CpCharacterModelBuilderAdapter_AttachPalette TribePaletteAttacher { set { adapter_attach_tribe_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_AttachPalette HairPaletteAttacher { set { adapter_attach_hair_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_AttachPalette EyePaletteAttacher { set { adapter_attach_eye_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_AttachPalette ArmorPaletteAttacher { set { adapter_attach_armor_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_AttachPalette HeadPaletteAttacher { set { adapter_attach_head_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_AttachPalette GauntletPaletteAttacher { set { adapter_attach_gauntlet_palette_ = value; } }
		public CpCharacterModelBuilderAdapter_AttachPalette BootsPaletteAttacher { set { adapter_attach_boots_palette_ = value; } }
		public CpCharacterModelBuilderAdapter VisualAttacher { set { adapter_attach_visual_ = value; } }

		public CpCharacterModelBuilderAdapter_LoadMotionController MotionControllerAdapter { set { adapter_load_motion_controller_ = value; } }

		/// <summary>
		/// The base constructor runs before this body with the same arguments, so character_ is
		/// already available for the transform lookups below.
		/// </summary>
		public CpCharacterModelBuilder(CpMasterData master_data, CpModelManager model_manager, string name, string root_bone, int idx = -1, RuntimeAnimatorController controller = null, float scale_rate = 1.0f)
			: base(master_data, model_manager, name, root_bone, idx, controller, scale_rate)
		{
			// Stores master data, model manager and index again in the fields, after passing the
			// same values to the base constructor.
			master_data_ = master_data;
			model_manager_ = model_manager;

			// No request is running yet, so the first RequestReload call is not refused by the
			// is_requesting_ check.
			is_requesting_ = false;

			builder_index_ = idx;

			list_tribe_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_hair_front_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_hair_top_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_hair_rear_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			HairSkinModelList = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_beard_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_eye_beard_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_face_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_ear_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_rabbit_ear_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_eye_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_tattoo_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_tail_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);

			list_weaponL_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_weaponR_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_head_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_armor_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_gauntlet_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_boots_model_ = new List<CpModel>(CpModelBuilder.kDefaultModeiListSize);
			list_remove_targets_ = new List<CpModel>();

			// Collects the adapters that one reload queues, in the order RequestReloadImpl_
			// enqueues them.
			request_queue_ = new Queue<CpCharacterModelBuilderAdapter>(CpModelBuilder.kDefaultQueueSize);
			building_information_ = new CpModelBuildingInfomationAvatar();

			// All ids start at 0, so the first reload compares against 0. For example, an incoming
			// ArmorEquipmentId of 5 differs from 0 and queues the armor, gauntlet and boots models
			// and palettes. An id of 0 queues nothing for that slot.
			EquipmentIdInfo.HeadEquipmentId = 0;
			EquipmentIdInfo.ArmorEquipmentId = 0;
			EquipmentIdInfo.GauntletEquipmentId = 0;
			EquipmentIdInfo.BootsEquipmentId = 0;
			EquipmentIdInfo.ShieldEquipmentId = 0;
			EquipmentIdInfo.MainWeaponEquipmentId = 0;

			// Weapons on both sides use the wrist locators rather than separate weapon bones.
			trans_weapon_left_ = CpUtility.FindTransform(character_.transform, "Wrist_L");
			trans_weapon_right_ = CpUtility.FindTransform(character_.transform, "Wrist_R");
			trans_elbow_left_ = CpUtility.FindTransform(character_.transform, "Elbow_L");
			trans_elbow_right_ = CpUtility.FindTransform(character_.transform, "Elbow_R");
			trans_equip_head_ = CpUtility.FindTransform(character_.transform, "HeadGear_M");
			trans_wrist_left_ = CpUtility.FindTransform(character_.transform, "Wrist_L");
			trans_wrist_right_ = CpUtility.FindTransform(character_.transform, "Wrist_R");
			trans_knee_left_ = CpUtility.FindTransform(character_.transform, "Knee_L");
			trans_knee_right_ = CpUtility.FindTransform(character_.transform, "Knee_R");
			trans_ankle_left_ = CpUtility.FindTransform(character_.transform, "Ankle_L");
			trans_ankle_right_ = CpUtility.FindTransform(character_.transform, "Ankle_R");

			// Tribe head and tail locators are looked up separately from the equipment head
			// locator HeadGear_M.
			trans_tribe_head_ = CpUtility.FindTransform(character_.transform, "Head_Attach");
			trans_tribe_tail_ = CpUtility.FindTransform(character_.transform, "Tail_Attach");

			// Maps each bear-arms position id from CpEquipmentBuilder to the transform found under
			// its locator name. Dictionary.Add throws on a repeated key, so the position list must
			// hold each id only once.
			dict_bear_arms_ = new Dictionary<int, Transform>();
			List<int> position_id_list = CpEquipmentBuilder.Instance.GetBearArmsAttachPositionList();
			// j caches the count so it is read once; the list is not changed inside the loop.
			for(int i = 0, j = position_id_list.Count; i < j; i ++)
			{
				string locator_name = CpEquipmentBuilder.Instance.GetBearArmsAttachPositionLocatorName(position_id_list[i]);
				Transform trans = CpUtility.FindTransform(character_.transform, locator_name);
				dict_bear_arms_.Add(position_id_list[i], trans);
			}
		}

		/// <summary>
		/// Forwards to RequestReloadImpl_ and returns its result: false if refused, true once the
		/// queue has been started.
		/// </summary>
		public override bool RequestReload(CpModelBuildingInfomation build_info, object user_data = null, ICpCharacterModelBuilderListener listener = null)
		{
			return RequestReloadImpl_(build_info, user_data, listener);
		}

		/// <summary>
		/// The method first raises flags by comparing old and new values, then enqueues adapters in
		/// flag order, then imports the new info and runs. A single field change can raise several
		/// flags, and each adapter is still enqueued at most once per call.
		/// </summary>
		protected override bool RequestReloadImpl_(CpModelBuildingInfomation build_info, object user_data = null, ICpCharacterModelBuilderListener listener = null)
		{
			// A reload is refused, returning false, while an earlier request is still running or
			// when there is no character object. user_data and listener are stored after this
			// check, so a refused call leaves the values held from the running request.
			if (is_requesting_ || character_ == null) return false;

			user_data_ = user_data;
			listener_ = listener;

			// Each flag stands for one adapter. Several changes below can set the same flag, and
			// it is still read only once when enqueueing.
			bool update_tribe_model = false;
			bool update_hair_model = false;
			bool update_eye_model = false;
			bool update_armor_model = false;
			bool update_head_model = false;
			bool update_gauntlet_model = false;
			bool update_boots_model = false;
			bool update_shield_model = false;
			bool update_weapon_model = false;

			bool update_surface_palette = false;
			bool update_hair_palette = false;
			bool update_eye_palette = false;

			bool attach_tribe_palette = false;
			bool attach_hair_palette = false;
			bool attach_eye_palette = false;
			bool attach_armor_palette = false;
			bool attach_head_palette = false;
			bool attach_gauntlet_palette = false;
			bool attach_boots_palette = false;

			bool visual_attacher_reloading = false;

			// A tribe change raises every model, load-palette and tribe/hair/eye attach flag,
			// including shield and weapon, and clears all four cached materials. Armor, head,
			// gauntlet and boots attach flags come only from the equipment and surface checks
			// further down.
			if (AvatarInfo.Tribe != build_info.AvatarInfo.Tribe)
			{
				// Full Model Reload
				update_tribe_model = true;
				update_hair_model = true;
				update_eye_model = true;
				update_armor_model = true;
				update_head_model = true;
				update_gauntlet_model = true;
				update_boots_model = true;
				update_shield_model = true;
				update_weapon_model = true;

				// Full Material Reload
				update_surface_palette = true;
				update_hair_palette = true;
				update_eye_palette = true;

				attach_tribe_palette = true;
				attach_hair_palette = true;
				attach_eye_palette = true;

				visual_attacher_reloading = true;

				material_hair_ = null;
				material_surface_ = null;
				material_gauntlet_ = null;
				material_boots_ = null;
			}

			// A gender change does the same as a tribe change except for shield and weapon. It
			// also sets ArmorEquipmentId to -2. That makes the armor check below differ for any
			// incoming id other than -2, which also raises the armor, gauntlet and boots
			// attach-palette flags. Example: old and new armor id both 7, gender changed; -2 != 7,
			// so those attachers are queued.
			if (AvatarInfo.Gender != build_info.AvatarInfo.Gender)
			{
				update_tribe_model = true;
				update_hair_model = true;
				update_eye_model = true;
				update_armor_model = true;
				update_head_model = true;
				update_gauntlet_model = true;
				update_boots_model = true;

				update_surface_palette = true;
				update_hair_palette = true;
				update_eye_palette = true;

				attach_tribe_palette = true;
				attach_hair_palette = true;
				attach_eye_palette = true;

				visual_attacher_reloading = true;

				material_hair_ = null;
				material_surface_ = null;
				material_gauntlet_ = null;
				material_boots_ = null;

				EquipmentIdInfo.ArmorEquipmentId = -2;
			}

			// A hair type change reloads only the hair model, reattaches the hair palette, reloads
			// the visual adapter and clears the cached hair material.
			if (AvatarInfo.HairType != build_info.AvatarInfo.HairType)
			{
				update_hair_model = true;
				attach_hair_palette = true;

				visual_attacher_reloading = true;

				material_hair_ = null;
			}

			// An eye type change reloads the eye model and eye palette attachment, and clears the
			// cached surface material.
			if (AvatarInfo.EyeType != build_info.AvatarInfo.EyeType)
			{
				update_eye_model = true;
				attach_eye_palette = true;

				material_surface_ = null;
			}

			// A surface palette change reloads the surface palette and reattaches it to the tribe
			// and to every armor piece except the head.
			if (AvatarInfo.SurfacePalette != build_info.AvatarInfo.SurfacePalette)
			{
				update_surface_palette = true;
				attach_armor_palette = true;
				attach_gauntlet_palette = true;
				attach_boots_palette = true;
				attach_tribe_palette = true;
			}

			// The hair palette is reattached to the tribe model as well as to the hair.
			if (AvatarInfo.HairPalette != build_info.AvatarInfo.HairPalette)
			{
				update_hair_palette = true;
				attach_tribe_palette = true;
				attach_hair_palette = true;
			}

			if (AvatarInfo.EyePalette != build_info.AvatarInfo.EyePalette)
			{
				update_eye_palette = true;
				attach_eye_palette = true;
			}

			// Armor drives gauntlet and boots too, so changing only the armor id also reloads
			// those two models and their palettes.
			if (EquipmentIdInfo.ArmorEquipmentId != build_info.EquipmentIdInfo.ArmorEquipmentId)
			{
				update_armor_model = true;
				update_gauntlet_model = true;
				update_boots_model = true;
				visual_attacher_reloading = true;

				attach_armor_palette = true;
				attach_gauntlet_palette = true;
				attach_boots_palette = true;
			}

			if(EquipmentIdInfo.HeadEquipmentId != build_info.EquipmentIdInfo.HeadEquipmentId)
			{
				update_head_model = true;
				attach_head_palette = true;
				visual_attacher_reloading = true;
			}

			// Gauntlet and boots ids can also change on their own. In that case only that part's
			// model and palette are reloaded and its cached material is cleared.
			if (EquipmentIdInfo.GauntletEquipmentId != build_info.EquipmentIdInfo.GauntletEquipmentId)
			{
				update_gauntlet_model = true;
				attach_gauntlet_palette = true;
				material_gauntlet_ = null;
			}

			if (EquipmentIdInfo.BootsEquipmentId != build_info.EquipmentIdInfo.BootsEquipmentId)
			{
				update_boots_model = true;
				attach_boots_palette = true;
				material_boots_ = null;
			}

			// Shield and main weapon changes only reload their models; no palette attach flag or
			// material is touched.
			if (EquipmentIdInfo.ShieldEquipmentId != build_info.EquipmentIdInfo.ShieldEquipmentId)
			{
				update_shield_model = true;
			}

			if (EquipmentIdInfo.MainWeaponEquipmentId != build_info.EquipmentIdInfo.MainWeaponEquipmentId)
			{
				update_weapon_model = true;
			}

			// Palette loaders are queued first, then models, then palette attachers, then the
			// visual adapter and the motion controller. Because Queue is first-in first-out,
			// adapters are taken out in that order. Each adapter receives the current
			// LowDetailMode just before it is enqueued.
			if (update_surface_palette == true && adapter_load_surface_palette_ != null)
			{
				adapter_load_surface_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_load_surface_palette_);
			}

			if (update_hair_palette == true && adapter_load_hair_palette_ != null)
			{
				adapter_load_hair_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_load_hair_palette_);
			}

			if (update_eye_palette == true && adapter_load_eye_palette_ != null)
			{
				adapter_load_eye_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_load_eye_palette_);
			}

			// Model loaders follow a fixed order: tribe, hair, eye, armor, head, gauntlet, boots,
			// shield, weapon.
			if (update_tribe_model == true && adapter_tribe_model_ != null)
			{
				adapter_tribe_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_tribe_model_);
			}

			if (update_hair_model == true && adapter_hair_model_ != null)
			{
				adapter_hair_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_hair_model_);
			}

			if (update_eye_model == true && adapter_eye_model_ != null)
			{
				adapter_eye_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_eye_model_);
			}

			if (update_armor_model == true && adapter_armor_model_ != null)
			{
				adapter_armor_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_armor_model_);
			}

			if (update_head_model == true && adapter_head_model_ != null)
			{
				adapter_head_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_head_model_);
			}

			if(update_gauntlet_model == true && adapter_gauntlet_model_ != null)
			{
				adapter_gauntlet_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_gauntlet_model_);
			}

			if (update_boots_model == true && adapter_boots_model_ != null)
			{
				adapter_boots_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_boots_model_);
			}

			if(update_shield_model == true && adapter_shield_model_ != null)
			{
				adapter_shield_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_shield_model_);
			}

			if(update_weapon_model == true && adapter_weapon_model_ != null)
			{
				adapter_weapon_model_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_weapon_model_);
			}

			// The attach adapters are queued after every model loader, so within the queue they
			// come after any model load this request added.
			if (attach_tribe_palette == true && adapter_attach_tribe_palette_ != null)
			{
				adapter_attach_tribe_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_tribe_palette_);
			}

			if (attach_hair_palette == true && adapter_attach_hair_palette_ != null)
			{
				adapter_attach_hair_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_hair_palette_);
			}

			if (attach_eye_palette == true && adapter_attach_eye_palette_ != null)
			{
				adapter_attach_eye_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_eye_palette_);
			}

			if (attach_armor_palette == true && adapter_attach_armor_palette_ != null)
			{
				adapter_attach_armor_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_armor_palette_);
			}

			if(attach_head_palette == true && adapter_attach_head_palette_ != null)
			{
				adapter_attach_head_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_head_palette_);
			}

			if (attach_gauntlet_palette == true && adapter_attach_gauntlet_palette_ != null)
			{
				adapter_attach_gauntlet_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_gauntlet_palette_);
			}

			if (attach_boots_palette == true && adapter_attach_boots_palette_ != null)
			{
				adapter_attach_boots_palette_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_boots_palette_);
			}

			if(visual_attacher_reloading == true && adapter_attach_visual_ != null)
			{
				adapter_attach_visual_.LowDetailMode = LowDetailMode;
				request_queue_.Enqueue(adapter_attach_visual_);
			}

			// This adapter is not given LowDetailMode, unlike every other adapter queued here.
			if(!string.IsNullOrEmpty(build_info.DesignedMotionPath) && adapter_load_motion_controller_ != null)
			{
				request_queue_.Enqueue(adapter_load_motion_controller_);
			}

			// Import runs only after every comparison above has read the current AvatarInfo and
			// EquipmentIdInfo. is_requesting_ is set before ExecuteImpl, so any reload requested
			// while this one is running is refused. The method returns true even when no flag was
			// raised and nothing was queued.
			building_information_.Import(build_info);
			is_requesting_ = true;
			ExecuteImpl();

			return true;
		}

		/// <summary>
		/// Only stores the two colors; nothing is reloaded or reapplied here. The MainSurfaceColor
		/// and SubSurfaceColor properties return them.
		/// </summary>
		public void SetSurfaceColor(Color main_color, Color sub_color)
		{
			main_surface_color_ = main_color;
			sub_surface_color_ = sub_color;
		}

		/// <summary>
		/// Stores hair colors for the MainHairColor and SubHairColor properties; no reload is
		/// queued.
		/// </summary>
		public void SetHairColor(Color main_color, Color sub_color)
		{
			main_hair_color_ = main_color;
			sub_hair_color_ = sub_color;
		}

		/// <summary>
		/// Stores eye colors for the MainEyeColor and SubEyeColor properties; no reload is queued.
		/// </summary>
		public void SetEyeColor(Color main_color, Color sub_color)
		{
			main_eye_color_ = main_color;
			sub_eye_color_ = sub_color;
		}

		/// <summary>
		/// Looks up the transform stored for a bear-arms position id at construction. For an id
		/// that is not in the map, it falls back to the right weapon transform, which is the
		/// Wrist_R lookup.
		/// </summary>
		public Transform GetBearArmsTransformAtAttachPoint(int attach_point)
		{
			if(dict_bear_arms_.ContainsKey(attach_point))
			{
				return dict_bear_arms_[attach_point];
			}

			return trans_weapon_right_;
		}

	}
}
