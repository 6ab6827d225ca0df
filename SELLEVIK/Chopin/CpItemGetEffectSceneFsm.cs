/*
 * Plays an item-get effect on the player character through a three-state scene machine. Initialize
 * creates the effect once, stores the character's current animator controller, build info and
 * equipment in the Before* properties, then rebuilds the character with one piece from the
 * equipment table and the item-get animator. A successful build sets up the effect and moves to
 * Execute, which fades the scene in. Finalize rebuilds the character from the stored Before*
 * values and pops the scene, so it depends on Initialize having filled them in. A failed build in
 * Initialize pops the scene at once.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;
namespace SELLEVIK.Chopin
{
	public class CpItemGetEffectSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Only GOTO_EXEC and Finished have transitions in InitStateTableImpl_; Back is not
		/// registered.
		/// </summary>
		private enum StateEvent
		{
			Finished,
			Back,
			GOTO_EXEC
		}
		protected class Execute : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpItemGetEffectSceneFsm scene;
			/// <summary>
			/// Execute sends no event itself; Finalize is reached only when Finished is sent to the
			/// state machine.
			/// </summary>
			public override void Enter()
			{
				scene = (base.Owner as CpItemGetEffectSceneFsm);
				scene.FadeIn(null, false);
			}
			public override void Exit()
			{
			}
		}
		protected class Finalize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpCharacterModelBuilderListener
		{
			private CpItemGetEffectSceneFsm scene;
			public override void Enter()
			{
				scene = (base.Owner as CpItemGetEffectSceneFsm);
				BeforeModelLoad();
			}
			/// <summary>
			/// Uses the same UseCharacterIndex as Initialize, so the character that was changed is
			/// the one restored; user_data is null because neither handler reads it.
			/// </summary>
			private void BeforeModelLoad()
			{
				CpModelBuilder model_builder = CpCharacterModelContainer.Instance.ListContainer[CpGachaSceneFsm.UseCharacterIndex];
				model_builder.RequestReload(scene.BeforeModelBuildingInfomation, null, this);
				model_builder.Character.SetAnimatorController(scene.BeforeRuntimeAnimatorController);
			}
			/// <summary>
			/// Success and failure both pop the scene, so the scene ends even if the restore build
			/// fails.
			/// </summary>
			public void OnComplete_CharacterModelBuild(object user_data)
			{
				scene.FinishScene();
			}
			public void OnFaild_CharacterModelBuild(object user_data)
			{
				scene.FinishScene();
			}
			public override void Exit()
			{
			}
		}
		protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpCharacterModelBuilderListener
		{
			private CpItemGetEffectSceneFsm scene;
			public override void Enter()
			{
				scene = (base.Owner as CpItemGetEffectSceneFsm);
				// The effect is instantiated only on the first entry and reused afterwards;
				// SetParent with worldPositionStays false, then unit scale and zero position,
				// places it at the locator's origin.
				if (scene.ItemGetEffect == null)
				{
					scene.ItemGetEffect = Object.Instantiate<CpItemGetEffect>(scene.ItemGetEffectBase);
					scene.ItemGetEffect.transform.SetParent(scene.EffectLocator.transform, false);
					scene.ItemGetEffect.transform.localScale = Vector3.one;
					scene.ItemGetEffect.transform.localPosition = Vector3.zero;
				}
				// Looks up the equipment record by primary key 79 and shows only that piece on the
				// character.
				EquipmentTable.EquipmentData equipment_data = EquipmentTablePeer.GetByPk(79);
				CharacterChangeEquip(equipment_data);
			}
			private void DefaultCharacterEquip()
			{
				CpModelBuilder model_builder = CpCharacterModelContainer.Instance.ListContainer[CpGachaSceneFsm.UseCharacterIndex];
				model_builder.RequestReload(scene.BeforeModelBuildingInfomation, model_builder, this);
				model_builder.Character.SetAnimatorController(scene.BeforeRuntimeAnimatorController);
			}
			private void CharacterChangeEquip(EquipmentTable.EquipmentData edata)
			{
				CpModelBuilder model_builder = CpCharacterModelContainer.Instance.ListContainer[CpGachaSceneFsm.UseCharacterIndex];
				// The snapshot is taken before RequestReload replaces the model, so Finalize can
				// bring back the earlier look and animator.
				scene.BeforeRuntimeAnimatorController = model_builder.Character.ActiveAnimator.runtimeAnimatorController;
				scene.BeforeModelBuildingInfomation = model_builder.BuildingInformation;
				scene.BeforeEquipmentIdInfo = scene.BeforeModelBuildingInfomation.EquipmentIdInfo;
				// The new build info copies the seven avatar appearance fields from the snapshot
				// and sets the main weapon to zero, so no earlier weapon is carried over.
				CpModelBuildingInfomation build_info = new CpModelBuildingInfomationAvatar();
				build_info.EquipmentIdInfo.MainWeaponEquipmentId = 0;
				build_info.AvatarInfo.Tribe = scene.BeforeModelBuildingInfomation.AvatarInfo.Tribe;
				build_info.AvatarInfo.HairType = scene.BeforeModelBuildingInfomation.AvatarInfo.HairType;
				build_info.AvatarInfo.EyeType = scene.BeforeModelBuildingInfomation.AvatarInfo.EyeType;
				build_info.AvatarInfo.SurfacePalette = scene.BeforeModelBuildingInfomation.AvatarInfo.SurfacePalette;
				build_info.AvatarInfo.HairPalette = scene.BeforeModelBuildingInfomation.AvatarInfo.HairPalette;
				build_info.AvatarInfo.EyePalette = scene.BeforeModelBuildingInfomation.AvatarInfo.EyePalette;
				build_info.AvatarInfo.Gender = scene.BeforeModelBuildingInfomation.AvatarInfo.Gender;
				CpEquipmentIdInfo equipment_id_info = new CpEquipmentIdInfo();
				// Sends the item's id to the slot for its position: head, body, leg and hand go to
				// their armor slots, and the four weapon categories all go to the main weapon. Any
				// other position leaves equipment_id_info empty.
				switch (edata.EquipmentPosition)
				{
				case (int)EnumDefine.EQUIPMENT_POS.HEAD:
					equipment_id_info.HeadEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.BODY:
					equipment_id_info.ArmorEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.LEG:
					equipment_id_info.BootsEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.HAND:
					equipment_id_info.GauntletEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.ONE_HANDED_SWORD:
					equipment_id_info.MainWeaponEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.TWO_HANDED_SWORD:
					equipment_id_info.MainWeaponEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.TWO_HANDED:
					equipment_id_info.MainWeaponEquipmentId = edata.EquipmentId;
					break;
				case (int)EnumDefine.EQUIPMENT_POS.DUAL_SWORD_FLOW:
					equipment_id_info.MainWeaponEquipmentId = edata.EquipmentId;
					break;
				}
				build_info.EquipmentIdInfo.Import(equipment_id_info);
				// The builder is passed as user_data so OnComplete_CharacterModelBuild can cast it
				// back and hand it to the effect; the cast requires its runtime type to be
				// CpCharacterModelBuilder.
				model_builder.RequestReload(build_info, model_builder, this);
				model_builder.Character.SetAnimatorController(scene.AnimationControllerBase);
			}
			public void OnComplete_CharacterModelBuild(object user_data)
			{
				// Setup runs before the GOTO_EXEC transition, so the effect is prepared before
				// Execute fades the scene in.
				scene.ItemGetEffect.Setup((CpCharacterModelBuilder)user_data, null);
				Fsm.SendEvent((int)StateEvent.GOTO_EXEC);
			}
			public void OnFaild_CharacterModelBuild(object user_data)
			{
				// A failed build pops the scene straight from Initialize, skipping both Execute
				// and Finalize.
				scene.FinishScene();
			}
			public override void Exit()
			{
			}
		}
		[SerializeField]
		private GameObject effect_locator_;
		[SerializeField]
		private RuntimeAnimatorController itemget_animation_controller_prefab_;
		[SerializeField]
		private CpItemGetEffect effect_base_;
		/// <summary>
		/// Filled in on the first Initialize and kept, so a later entry reuses the same instance.
		/// </summary>
		private CpItemGetEffect effect_;
		/// <summary>
		/// These three values are written in Initialize and read by Finalize; no other code in this
		/// scene changes them.
		/// </summary>
		private RuntimeAnimatorController before_anim_cnt_;
		private CpModelBuildingInfomation before_build_info_;
		private CpEquipmentIdInfo before_equip_id_info_;
		public GameObject EffectLocator
		{
			get
			{
				return effect_locator_;
			}
		}
		public RuntimeAnimatorController AnimationControllerBase
		{
			get
			{
				return itemget_animation_controller_prefab_;
			}
		}
		public CpItemGetEffect ItemGetEffectBase
		{
			get
			{
				return effect_base_;
			}
		}
		public CpItemGetEffect ItemGetEffect
		{
			get
			{
				return effect_;
			}
			set
			{
				effect_ = value;
			}
		}
		public RuntimeAnimatorController BeforeRuntimeAnimatorController
		{
			get
			{
				return before_anim_cnt_;
			}
			set
			{
				before_anim_cnt_ = value;
			}
		}
		public CpModelBuildingInfomation BeforeModelBuildingInfomation
		{
			get
			{
				return before_build_info_;
			}
			set
			{
				before_build_info_ = value;
			}
		}
		public CpEquipmentIdInfo BeforeEquipmentIdInfo
		{
			get
			{
				return before_equip_id_info_;
			}
			set
			{
				before_equip_id_info_ = value;
			}
		}
		/// <summary>
		/// Initialize moves to Execute on GOTO_EXEC, and Execute moves to Finalize on Finished;
		/// Finalize has no outgoing transition and ends the scene with PopScene.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<CpItemGetEffectSceneFsm.Initialize, CpItemGetEffectSceneFsm.Execute>((int)StateEvent.GOTO_EXEC);
			state_machine_.AddTransition<CpItemGetEffectSceneFsm.Execute, CpItemGetEffectSceneFsm.Finalize>((int)StateEvent.Finished);
			state_machine_.SetStartState<CpItemGetEffectSceneFsm.Initialize>();
		}
		protected override float GetCanvasDepth()
		{
			return 5f;
		}
		/// <summary>
		/// Called from both build handlers in Finalize and from the failure handler in Initialize.
		/// </summary>
		public void FinishScene()
		{
			PopScene();
		}
	}
}
