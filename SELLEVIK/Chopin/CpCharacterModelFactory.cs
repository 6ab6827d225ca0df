/*
 * Chooses and builds the model builder for a requested usage, ready for RequestReload.
 * CreateCharacterModelBuilder finds the scene's CpModelManager once and caches it in a static
 * field. It passes that manager and the static master data to the builder constructor that
 * BuilderType selects. The nested builder classes differ only in which loader and palette-attacher
 * adapters their constructors assign, choosing full or low-detail variants for each part.
 * MasterData should be set before the first create call, since every builder receives whatever
 * value the static field holds at that moment.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Holds only static state; the public constructor does nothing, and all creation goes through
	/// the static methods.
	/// </summary>
	public class CpCharacterModelFactory
	{
		/// <summary>
		/// Selects the builder in CreateCharacterModelBuilder; Invalid, Max and any value without a
		/// case there make it return null.
		/// </summary>
		public enum BuilderType
		{
			Invalid,
			Equipment,
			Field,
			Battle,
			Adventure,
			AdventureLow,
			Monster,
			Home,
			Max,
		};

		/// <summary>
		/// Found with FindObjectOfType on the first create call and reused afterwards. It is
		/// searched again only while it compares equal to null: when the first search found no
		/// CpModelManager, or once the cached manager has been destroyed, since destroyed Unity
		/// objects compare equal to null.
		/// </summary>
		private static CpModelManager		model_manager_;
		/// <summary>
		/// Null until the MasterData setter runs; passed unchanged to every builder created
		/// afterwards.
		/// </summary>
		private static CpMasterData 		master_data_;

		public CpCharacterModelFactory(
		)
		{
		}

		/// <summary>
		/// Convenience overload that passes -1 as the index, the same value CpModelBuilder uses as
		/// builder_index_ when no index is given.
		/// </summary>
		public static CpModelBuilder CreateCharacterModelBuilder(BuilderType build_type, string object_name, string root_bone_name, RuntimeAnimatorController controller, float scale_rate = 1.0f)
		{
			return CreateCharacterModelBuilder(build_type, object_name, root_bone_name, -1, controller, scale_rate);
		}

		/// <summary>
		/// Returns a newly constructed builder on every call; only the model manager is cached. The
		/// result is typed as CpModelBuilder, so callers cast it to reach character-specific
		/// members.
		/// </summary>
		public static CpModelBuilder CreateCharacterModelBuilder(BuilderType build_type, string object_name, string root_bone_name, int idx, RuntimeAnimatorController controller, float scale_rate = 1.0f)
		{
			if (null == model_manager_)
			{
				model_manager_ = GameObject.FindObjectOfType<CpModelManager>();
			}

			switch(build_type)
			{
			case BuilderType.Equipment:
				CpCharacterModelBuilder builder_equip = new CpCharacterModelBuilder_Equipment(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
				// Only the Equipment and Home cases add this component. Adventure and Battle
				// builders share the Equipment adapters but get no idle-motion player. In both
				// cases Builder is assigned before BindAnimationCallback runs.
				CpCharacterIdeleMotionPlayer ctrl_equip = builder_equip.Character.gameObject.AddComponent<CpCharacterIdeleMotionPlayer>();
				ctrl_equip.Builder = builder_equip;
				ctrl_equip.BindAnimationCallback();
				return builder_equip;

			case BuilderType.Field:
				// When the FIELD_CHARAMODEL_HIGH restriction is active, a Field request gets the
				// full-detail Home builder instead of the low-detail Field one. It comes without
				// the idle-motion player that the Home case adds.
				if(RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FIELD_CHARAMODEL_HIGH)) {
					return new CpCharacterModelBuilder_Home(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
				}
				return new CpCharacterModelBuilder_Field(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
			case BuilderType.Battle:
				return new CpCharacterModelBuilder_Battle(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
			case BuilderType.Adventure:
				return new CpCharacterModelBuilder_Adventure(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
			case BuilderType.AdventureLow:
				return new CpCharacterModelBuilder_Adventure_Low(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
			case BuilderType.Monster:
				// Monster builders receive the same master data and model manager but create their
				// own queue and single load adapter.
				return new CpMonsterModelBuilder(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
			case BuilderType.Home:
				CpCharacterModelBuilder builder_home = new CpCharacterModelBuilder_Home(master_data_, model_manager_, object_name, root_bone_name, idx, controller, scale_rate);
				CpCharacterIdeleMotionPlayer ctrl_home = builder_home.Character.gameObject.AddComponent<CpCharacterIdeleMotionPlayer>();
				ctrl_home.Builder = builder_home;
				ctrl_home.BindAnimationCallback();
				return builder_home;
			}
			// Reached for Invalid, Max and out-of-range values, so callers must check the result
			// for null.
			return null;
		}

		/// <summary>
		/// Write-only. The value is read only when a builder is created, so builders made earlier
		/// keep the master data they were given.
		/// </summary>
		public static CpMasterData MasterData
		{
			set
			{
				master_data_ = value;
			}
		}
		
		// Material共通化するか否か
		private static readonly bool kMaterialSharedSetting = true;

		#region 冒険・装備着せ替え Character.Adventure

		/// <summary>
		/// Adds nothing to the Equipment builder, so Adventure models use the same full-detail part
		/// loaders, palettes and motion controller adapter. Only its default scale_rate of 1.0
		/// differs from Equipment's 0.1, and that matters only when it is constructed directly.
		/// </summary>
		class CpCharacterModelBuilder_Adventure : CpCharacterModelBuilder_Equipment
		{
			public CpCharacterModelBuilder_Adventure
			(
				CpMasterData master_data,
				CpModelManager model_manager,
				string name,
				string root_bone,
				int idx,
				RuntimeAnimatorController controller = null,
				float scale_rate = 1.0f
			)
				: base (master_data, model_manager, name, root_bone, idx, controller, scale_rate)
			{
			}
		}

		#endregion

		#region ローポリ冒険・装備着せ替え Character.AdventureLow

		/// <summary>
		/// Starts from the Equipment setup and then overwrites it. The base constructor runs first
		/// and assigns the full-detail adapters, and this constructor replaces the part loaders and
		/// the tribe, hair, gauntlet and boots attachers with low-detail ones.
		/// </summary>
		class CpCharacterModelBuilder_Adventure_Low : CpCharacterModelBuilder_Equipment
		{
			/// <summary>
			/// MotionControllerAdapter is not reassigned here, so the Equipment motion controller
			/// adapter stays. That is the only difference from the Field builder's otherwise
			/// identical adapter set.
			/// </summary>
			public CpCharacterModelBuilder_Adventure_Low
			(
				CpMasterData master_data,
				CpModelManager model_manager,
				string name,
				string root_bone,
				int idx,
				RuntimeAnimatorController controller = null,
				float scale_rate = 1.0f
			)
				: base (master_data, model_manager, name, root_bone, idx, controller, scale_rate)
			{
				// Low-detail loaders for every part; the shield and weapon ones take no flag,
				// unlike their full-detail counterparts.
				TribeModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowTribeModel(this);
				HairModelLoader			= new CpCharacterModelBuilderAdapter_LoadLowHairModel(this);
				EyeModelLoader 			= new CpCharacterModelBuilderAdapter_LoadLowEyeModel(this);
				ArmorModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowEquipArmorModel(this);
				HeadModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowEquipHeadModel(this);
				GauntletModelLoader 	= new CpCharacterModelBuilderAdapter_LoadLowEquipGauntletModel(this);
				BootsModelLoader		= new CpCharacterModelBuilderAdapter_LoadLowEquipBootsModel(this);
				ShieldModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowEquipShieldModel(this);
				MainWeaponModelLoader	= new CpCharacterModelBuilderAdapter_LoadLowEquipWeaponModel(this);

				// Every builder in this file uses these same three palette loader classes; only
				// the model loaders and some attachers have low-detail variants.
				SurfacePaletteLoader	= new CpCharacterModelBuilderAdapter_LoadSurfacePalette(this);
				HairPaletteLoader		= new CpCharacterModelBuilderAdapter_LoadHairPalette(this);
				EyePaletteLoader		= new CpCharacterModelBuilderAdapter_LoadEyePalette(this);

				// The low-detail tribe, hair, gauntlet and boots attachers receive
				// kMaterialSharedSetting, which is true. The eye, armor and head attachers are the
				// full-detail classes without that flag.
				TribePaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachLowTribePalette(this, CpCharacterModelFactory.kMaterialSharedSetting);
				HairPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachLowHairPalette(this, CpCharacterModelFactory.kMaterialSharedSetting);
				EyePaletteAttacher 		= new CpCharacterModelBuilderAdapter_AttachEyePalette(this);
				ArmorPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachArmorPalette(this);
				HeadPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachHeadPalette(this);
				GauntletPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachLowGauntletPalette(this, CpCharacterModelFactory.kMaterialSharedSetting);
				BootsPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachLowBootsPalette(this, CpCharacterModelFactory.kMaterialSharedSetting);

				VisualAttacher 			= new CpCharacterModelBuilderAdapter_AttachVisual(this);
			}
		}

		#endregion

		#region 戦闘・装備着せ替え Character.Battle

		/// <summary>
		/// Adds nothing to the Equipment builder; Battle models use the Equipment adapters
		/// unchanged.
		/// </summary>
		class CpCharacterModelBuilder_Battle : CpCharacterModelBuilder_Equipment
		{
			public CpCharacterModelBuilder_Battle
			(
				CpMasterData master_data,
				CpModelManager model_manager,
				string name,
				string root_bone,
				int idx,
				RuntimeAnimatorController controller = null,
				float scale_rate = 1.0f
			)
				: base (master_data, model_manager, name, root_bone, idx, controller, scale_rate)
			{
			}
		}

		#endregion

		#region 装備着せ替え Character.Equipment

		/// <summary>
		/// Full-detail builder used directly and as the base of the Adventure, Adventure_Low and
		/// Battle builders. Changes to this adapter set reach all three unless a subclass
		/// overwrites the field.
		/// </summary>
		class CpCharacterModelBuilder_Equipment : CpCharacterModelBuilder
		{
			/// <summary>
			/// Its scale_rate default is 0.1, while every other builder here defaults to 1.0. The
			/// factory always passes scale_rate explicitly, so the default matters only for direct
			/// construction.
			/// </summary>
			public CpCharacterModelBuilder_Equipment
			(
				CpMasterData master_data,
				CpModelManager model_manager,
				string name,
				string root_bone,
				int idx,
				RuntimeAnimatorController controller = null,
				float scale_rate = 0.1f
			)
				: base (master_data, model_manager, name, root_bone, idx, controller, scale_rate)
			{
				TribeModelLoader 		= new CpCharacterModelBuilderAdapter_LoadTribeModel(this);
				HairModelLoader			= new CpCharacterModelBuilderAdapter_LoadHairModel(this);
				EyeModelLoader 			= new CpCharacterModelBuilderAdapter_LoadEyeModel(this);
				ArmorModelLoader 		= new CpCharacterModelBuilderAdapter_LoadEquipArmorModel(this);
				HeadModelLoader 		= new CpCharacterModelBuilderAdapter_LoadEquipHeadModel(this);
				GauntletModelLoader 	= new CpCharacterModelBuilderAdapter_LoadEquipGauntletModel(this);
				BootsModelLoader		= new CpCharacterModelBuilderAdapter_LoadEquipBootsModel(this);
				// Shield and weapon loaders get false here and true in the Home builder; that flag
				// is the only loader difference between the two.
				ShieldModelLoader 		= new CpCharacterModelBuilderAdapter_LoadEquipShieldModel(this, false);
				MainWeaponModelLoader	= new CpCharacterModelBuilderAdapter_LoadEquipWeaponModel(this, false);

				SurfacePaletteLoader	= new CpCharacterModelBuilderAdapter_LoadSurfacePalette(this);
				HairPaletteLoader		= new CpCharacterModelBuilderAdapter_LoadHairPalette(this);
				EyePaletteLoader		= new CpCharacterModelBuilderAdapter_LoadEyePalette(this);

				TribePaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachTribePalette(this);
				HairPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachHairPalette(this);
				EyePaletteAttacher 		= new CpCharacterModelBuilderAdapter_AttachEyePalette(this);
				ArmorPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachArmorPalette(this);
				HeadPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachHeadPalette(this);
				GauntletPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachGauntletPalette(this);
				BootsPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachBootsPalette(this);

				VisualAttacher 			= new CpCharacterModelBuilderAdapter_AttachVisual(this);
				// Only this builder and the subclasses inheriting it assign a motion controller
				// adapter. CpModelBuilder tracks that adapter's URIs separately and unloads them
				// through the resource manager.
				MotionControllerAdapter	= new CpCharacterModelBuilderAdapter_LoadMotionController(this);
			}
		}

		#endregion

		#region フィールド Character.Field

		/// <summary>
		/// Low-detail builder derived directly from CpCharacterModelBuilder. It assigns the same
		/// adapters as Adventure_Low, except that it never sets the motion controller adapter.
		/// </summary>
		class CpCharacterModelBuilder_Field : CpCharacterModelBuilder
		{
			public CpCharacterModelBuilder_Field
			(
				CpMasterData master_data,
				CpModelManager model_manager,
				string name,
				string root_bone,
				int idx,
				RuntimeAnimatorController controller = null,
				float scale_rate = 1.0f
			)
				: base (master_data, model_manager, name, root_bone, idx, controller, scale_rate)
			{
				TribeModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowTribeModel(this);
				HairModelLoader			= new CpCharacterModelBuilderAdapter_LoadLowHairModel(this);
				EyeModelLoader 			= new CpCharacterModelBuilderAdapter_LoadLowEyeModel(this);
				ArmorModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowEquipArmorModel(this);
				HeadModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowEquipHeadModel(this);
				GauntletModelLoader 	= new CpCharacterModelBuilderAdapter_LoadLowEquipGauntletModel(this);
				BootsModelLoader		= new CpCharacterModelBuilderAdapter_LoadLowEquipBootsModel(this);
				ShieldModelLoader 		= new CpCharacterModelBuilderAdapter_LoadLowEquipShieldModel(this);
				MainWeaponModelLoader	= new CpCharacterModelBuilderAdapter_LoadLowEquipWeaponModel(this);

				SurfacePaletteLoader	= new CpCharacterModelBuilderAdapter_LoadSurfacePalette(this);
				HairPaletteLoader		= new CpCharacterModelBuilderAdapter_LoadHairPalette(this);
				EyePaletteLoader		= new CpCharacterModelBuilderAdapter_LoadEyePalette(this);

				TribePaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachLowTribePalette(this, CpCharacterModelFactory.kMaterialSharedSetting);
				HairPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachLowHairPalette(this, CpCharacterModelFactory.kMaterialSharedSetting);
				EyePaletteAttacher 		= new CpCharacterModelBuilderAdapter_AttachEyePalette(this);
				ArmorPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachArmorPalette(this);
				HeadPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachHeadPalette(this);
				GauntletPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachLowGauntletPalette(this, CpCharacterModelFactory.kMaterialSharedSetting);
				BootsPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachLowBootsPalette(this, CpCharacterModelFactory.kMaterialSharedSetting);

				VisualAttacher 			= new CpCharacterModelBuilderAdapter_AttachVisual(this);
			}
		}

		#endregion

		#region ホーム Character.Home

		/// <summary>
		/// Full-detail builder matching Equipment, except that its shield and weapon loaders get
		/// true and no motion controller adapter is assigned. The factory also returns it for Field
		/// when the high-detail restriction is active.
		/// </summary>
		class CpCharacterModelBuilder_Home : CpCharacterModelBuilder
		{
			public CpCharacterModelBuilder_Home
			(
				CpMasterData master_data,
				CpModelManager model_manager,
				string name,
				string root_bone,
				int idx,
				RuntimeAnimatorController controller = null,
				float scale_rate = 1.0f
			)
				: base (master_data, model_manager, name, root_bone, idx, controller, scale_rate)
			{
				TribeModelLoader 		= new CpCharacterModelBuilderAdapter_LoadTribeModel(this);
				HairModelLoader			= new CpCharacterModelBuilderAdapter_LoadHairModel(this);
				EyeModelLoader 			= new CpCharacterModelBuilderAdapter_LoadEyeModel(this);
				ArmorModelLoader 		= new CpCharacterModelBuilderAdapter_LoadEquipArmorModel(this);
				HeadModelLoader 		= new CpCharacterModelBuilderAdapter_LoadEquipHeadModel(this);
				GauntletModelLoader 	= new CpCharacterModelBuilderAdapter_LoadEquipGauntletModel(this);
				BootsModelLoader		= new CpCharacterModelBuilderAdapter_LoadEquipBootsModel(this);
				ShieldModelLoader 		= new CpCharacterModelBuilderAdapter_LoadEquipShieldModel(this, true);
				MainWeaponModelLoader	= new CpCharacterModelBuilderAdapter_LoadEquipWeaponModel(this, true);

				SurfacePaletteLoader	= new CpCharacterModelBuilderAdapter_LoadSurfacePalette(this);
				HairPaletteLoader		= new CpCharacterModelBuilderAdapter_LoadHairPalette(this);
				EyePaletteLoader		= new CpCharacterModelBuilderAdapter_LoadEyePalette(this);

				TribePaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachTribePalette(this);
				HairPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachHairPalette(this);
				EyePaletteAttacher 		= new CpCharacterModelBuilderAdapter_AttachEyePalette(this);
				ArmorPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachArmorPalette(this);
				HeadPaletteAttacher 	= new CpCharacterModelBuilderAdapter_AttachHeadPalette(this);
				GauntletPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachGauntletPalette(this);
				BootsPaletteAttacher	= new CpCharacterModelBuilderAdapter_AttachBootsPalette(this);

				VisualAttacher 			= new CpCharacterModelBuilderAdapter_AttachVisual(this);
			}
		}

		#endregion

	}
}
