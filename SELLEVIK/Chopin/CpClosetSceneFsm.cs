/*
 * Drives a Unity scene for saved character sets ("closets"): a paged list popup, a detail popup
 * that shows one set's equipment and abilities, and confirmation dialogs that send rename, reset,
 * register or equip requests to the server. Control starts in InitializeState, which builds the
 * list popup, the detail popup with its table view and the shared two-button dialog. It then hands
 * over to IdleState, where tapping a row stores SelectClosetIndex and opens DialogState.
 * DialogState is the hub for the four action states, which all read the selected entry through
 * that shared index. ForceSyncState can be entered from any state to reload the character model.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// CpClosetSceneFsm
	/// @brief キャラセット用シーンFsm
	/// </summary>
	public class CpClosetSceneFsm : CpSceneBaseWith3DModel {
		/// <summary>
		/// Gets the scene start parameter.
		/// </summary>
		/// <value>The scene start parameter.</value>
		public SceneStartParameter SceneStartParam { get; private set; }

		/// <summary>
		/// キャラセット詳細プレハブ参照.
		/// </summary>
		[SerializeField]
		protected GameObject prefab_closet_detail_;

		/// <summary>
		/// 汎用2ボタンプレハブ参照.
		/// </summary>
		[SerializeField]
		protected GameObject prefab_common_pops2_;

		/// <summary>
		/// TableViewプレハブ参照.
		/// </summary>
		[SerializeField]
		protected GameObject prefab_tableview_;

		/// <summary>
		/// TableViewCellプレハブ参照.
		/// </summary>
		[SerializeField]
		protected GameObject prefab_tableview_cell_;

		/// <summary>
		/// 詳細情報用TableViewCellプレハブ参照.
		/// </summary>
		[SerializeField]
		protected GameObject prefab_detail_cell_;

		/// <summary>
		/// 詳細情報用TableView内部CellプレハブSet参照.
		/// </summary>
		[SerializeField]
		protected GameObject prefab_detail_inner_cell_;
		[SerializeField]
		protected Sprite equip_thumbnail_none_icon_;
		[SerializeField] protected Sprite invalid_job_icon_;
		/// <summary>
		/// 装備属性なしアイコンの参照.
		/// </summary>
		[SerializeField]
		protected Sprite equip_attribute_none_icon_;

		/// <summary>
		/// The sprite lock.
		/// </summary>
		[SerializeField]
		protected Sprite sprite_lock_;

		/// <summary>
		/// Gets the sprite lock.
		/// </summary>
		/// <value>The sprite lock.</value>
		public Sprite SpriteLock { get { return sprite_lock_; } }

		/// <summary>
		/// The sprite invisible.
		/// </summary>
		[SerializeField]
		protected Sprite sprite_invisible_;

		/// <summary>
		/// Gets the sprite invisible.
		/// </summary>
		/// <value>The sprite invisible.</value>
		public Sprite SpriteInvisible { get { return sprite_invisible_; } }

		/// <summary>
		/// キャラセット詳細用のゲームオブジェクト.
		/// </summary>
		protected GameObject closet_detail_;

		/// <summary>
		/// Gets the closet detail.
		/// </summary>
		/// <value>The closet detail.</value>
		public GameObject ClosetDetail { get { return closet_detail_; } }

		protected GameObject yes_no_dialog_;
		/// <summary>
		/// キャラセット詳細情報のバインダ.
		/// </summary>
		protected CpClosetDetailBinder closet_detail_binder_;

		/// <summary>
		/// Gets the closet detail binder.
		/// </summary>
		/// <value>The closet detail binder.</value>
		public CpClosetDetailBinder ClosetDetailBinder { get { return closet_detail_binder_; } }

		/// <summary>
		/// キャラセット詳細用アニメーション.
		/// </summary>
		protected CpCharaSetDetailPopupAnimation closet_detail_animation_;

		/// <summary>
		/// Gets the closet detail animation.
		/// </summary>
		/// <value>The closet detail animation.</value>
		public CpCharaSetDetailPopupAnimation ClosetDetailAnimation { get { return closet_detail_animation_; } }

		/// <summary>
		/// 汎用2ボタン.
		/// </summary>
		protected CpCommonPopS2Btn common_pops2_script_;

		/// <summary>
		/// Gets the a common pop s2 script.
		/// </summary>
		/// <value>The a common pop s2 script.</value>
		public CpCommonPopS2Btn CommonPopS2Script { get { return common_pops2_script_; } }

		/// <summary>
		/// 選択キャラセットのインデックス.
		/// </summary>
		protected int select_closet_index_ = -1;

		/// <summary>
		/// Gets or sets the select closet index.
		/// </summary>
		/// <value>The select closet index.</value>
		public int SelectClosetIndex {
			// Starts at -1 and is set only by IdleState.OnTapCell to the absolute container index
			// of the tapped row. GetNowSelectedCloset and every action state index
			// ClosetContainer.List with it, so a row must be tapped before any detail state runs.
			get { return select_closet_index_; }
			set { select_closet_index_ = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is already sync.
		/// </summary>
		/// <value><c>true</c> if this instance is already sync; otherwise, <c>false</c>.</value>
		public bool IsAlreadySync { get; set; }

		/// <summary>
		/// キャラセット名.
		/// </summary>
		protected string closet_set_name_ = string.Empty;

		/// <summary>
		/// Gets or sets the name of the closet set.
		/// </summary>
		/// <value>The name of the closet set.</value>
		public string ClosetSetName {
			// RenameState writes the candidate name here before its request, and
			// RenameState.Request sends this value to the server. It is not a copy of the
			// container entry's name.
			get { return closet_set_name_; }
			set { closet_set_name_ = value; }
		}

		/// <summary>
		/// Gets or sets the closet detail view controller.
		/// </summary>
		/// <value>The closet detail view controller.</value>
		public CpClosetDetailViewController ClosetDetailViewController { get; set; }

		/// <summary>
		/// 汎用2ボタン.
		/// </summary>
		protected CpCommonPopS2Btn CommonPops2 { get { return common_pops2_script_; } }

		/// <summary>
		/// The list popup instantiated in InitializeState. Each way of leaving the scene closes it
		/// before PopScene, and OnDestroy destroys it.
		/// </summary>
		public ClosetPopup ClosetPopup { get; set; }

		/// <summary>
		/// Filled once in InitializeState with ClosetListCellMax cells. IdleState.UpdateListData
		/// reuses the same cells for whichever tab page is shown.
		/// </summary>
		public List<ClosetPopupCell> ClosetCellList { get; set; }

		/// <summary>
		/// Used by ForceSyncState to choose which entry of CpCharacterModelContainer to reload and
		/// then animate.
		/// </summary>
		public int IndexCharacter { get { return index_character_; } }

		/// <summary>
		/// Gets or sets message error.
		/// </summary>
		/// <value>The error message callback.</value>
		private Action ErrorMessageCallback { get; set; }

		/// <summary>
		/// Read from the constant table in InitializeState. It is both the number of list cells and
		/// the page size: tab id times this value gives the first container index of that tab.
		/// </summary>
		public int ClosetListCellMax { get; set; }

		/// <summary>
		/// Indexes list_bg_icon_, so the serialized sprite list must follow this order and hold at
		/// least seven entries (Head at 0 through Shield at 6).
		/// </summary>
		public enum EquipTypeBg {
			Head = 0,
			Armor,
			Gauntlet,
			Boots,
			Equip,
			Weapon,
			Shield
		}

		/// <summary>
		/// Decides which detail popup buttons may be interactable. The constructor enables all
		/// four, and UseEquippingOnly turns off everything except equipping.
		/// </summary>
		public class SceneStartParameter {
			public bool use_equipping_button_;
			public bool use_set_name_button_;
			public bool use_reset_button_;
			public bool use_regist_button_;

			/// <summary>
			/// Initializes a new instance of the <see cref="CpClosetSceneFsm+SceneStartParameter"/> class.
			/// </summary>
			public SceneStartParameter() {
				use_equipping_button_ = use_set_name_button_ = use_reset_button_ = use_regist_button_ = true;
				// A non-null default lets ForceSyncState call CompleteCallback without a null
				// check.
				CompleteCallback = CpChopinGameUtility.DummyFunction;
			}

			/// <summary>
			/// Gets or sets the complete callback.
			/// </summary>
			/// <value>The complete callback.</value>
			public Action CompleteCallback { get; set; }

			/// <summary>
			/// Uses the equipping only.
			/// </summary>
			public void UseEquippingOnly() {
				// Leaves use_equipping_button_ as it was (true after construction) and disables
				// the other three.
				use_set_name_button_ = use_reset_button_ = use_regist_button_ = false;
			}
		}

		/// <summary>
		/// Event ids, cast to int, for state_machine_. The same event leads to different targets
		/// depending on the current state. For example, Finished moves RenameState back to
		/// DialogState but moves ResetInfoState and ResistInfoState to IdleState.
		/// </summary>
		private enum StateEvent {
			Finished,
			Diarog,
			ChangeSetName,
			ResetInfo,
			ResistInfo,
			EquippingInfo,
			Back
		}

		/// <summary>
		/// Transitions form a hub around DialogState: Idle opens Dialog, and Dialog opens the
		/// Rename, Reset, Register and Equipping states. Back returns each of these to Dialog and
		/// returns Dialog to Idle. EquippingInfoState has no outgoing Finished transition because
		/// its success path pops the scene.
		/// </summary>
		protected override void InitStateTableImpl_() {
			state_machine_.AddTransition<InitializeState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<IdleState, DialogState>((int)StateEvent.Diarog);
			state_machine_.AddTransition<DialogState, IdleState>((int)StateEvent.Back);

			state_machine_.AddTransition<DialogState, RenameState>((int)StateEvent.ChangeSetName);
			// Rename returns to DialogState while the detail popup is still open, so
			// DialogState.Enter skips its rebuild and only rewires callbacks.
			state_machine_.AddTransition<RenameState, DialogState>((int)StateEvent.Finished);

			state_machine_.AddTransition<DialogState, ResetInfoState>((int)StateEvent.ResetInfo);
			state_machine_.AddTransition<ResetInfoState, DialogState>((int)StateEvent.Back);
			// Reset and register close the detail popup themselves before sending Finished, so
			// they return straight to the list.
			state_machine_.AddTransition<ResetInfoState, IdleState>((int)StateEvent.Finished);

			state_machine_.AddTransition<DialogState, ResistInfoState>( (int)StateEvent.ResistInfo );
			state_machine_.AddTransition<ResistInfoState, DialogState>( (int)StateEvent.Back );
			state_machine_.AddTransition<ResistInfoState, IdleState>( (int)StateEvent.Finished );

			state_machine_.AddTransition<DialogState, EquippingInfoState>((int)StateEvent.EquippingInfo);
			state_machine_.AddTransition<EquippingInfoState, DialogState>((int)StateEvent.Back);

			// ForceSyncState is entered from whatever state is active when the base scene raises
			// SetConditionReloadAfter.
			state_machine_.AddAnyTransition<ForceSyncState>((int)CpSceneBaseFsm.EventType.SetConditionReloadAfter);

			state_machine_.SetStartState<InitializeState>();
		}

		/// <summary>
		/// 現在選択しているキャラセット情報を取得.
		/// @return キャラセット情報
		/// </summary>
		protected CpClosetInfo GetNowSelectedCloset()
		{
			// Indexes the list directly with no range check, so SelectClosetIndex must already
			// hold a valid index.
			return GetGameMain().UserInfo.ClosetContainer.List[SelectClosetIndex];
		}

		private void OnClick_Help()
		{
			ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_AUXILIARY_EQUIPMENT_48, () => { });
		}

		/// <summary>
		/// Fills TotalPower for every closet entry so the list and detail views can show it. A
		/// CpCharaSaveFormat built from the current character serves as scratch space for all
		/// entries. Each valid entry overwrites that object's jobs, equipment, looks and auxiliary
		/// list, and the status calculator then yields the power. Fields not overwritten keep the
		/// current character's values.
		/// </summary>
		public void UpdateClosetViewableInfo() {
			CpGameMain game_main = GetGameMain();
			CpCharaSaveFormat cloned_info = new CpCharaSaveFormat(game_main.UserInfo.CurrentCharacter);
			foreach (var closet_info in game_main.UserInfo.ClosetContainer.List) {
				if (closet_info.IsValid()) {
					cloned_info.MainJobId.Value = closet_info.MainJobId;
					cloned_info.SubJobId.Value = closet_info.SubJobId;
					cloned_info.EquipmentInfo.MainWeaponId = closet_info.EquipmentInfo.MainWeaponId;
					cloned_info.EquipmentInfo.SubWeapon1Id = closet_info.EquipmentInfo.SubWeapon1Id;
					cloned_info.EquipmentInfo.SubWeapon2Id = closet_info.EquipmentInfo.SubWeapon2Id;
					cloned_info.EquipmentInfo.SubWeapon3Id = closet_info.EquipmentInfo.SubWeapon3Id;
					cloned_info.EquipmentInfo.SubWeapon4Id = closet_info.EquipmentInfo.SubWeapon4Id;
					cloned_info.EquipmentInfo.HeadId = closet_info.EquipmentInfo.HeadId;
					cloned_info.EquipmentInfo.ArmorId = closet_info.EquipmentInfo.ArmorId;
					cloned_info.EquipmentInfo.GauntletId = closet_info.EquipmentInfo.GauntletId;
					cloned_info.EquipmentInfo.BootsId = closet_info.EquipmentInfo.BootsId;
					cloned_info.EquipmentLooksInfo.HeadId = closet_info.EquipmentLooksInfo.HeadId;
					cloned_info.EquipmentLooksInfo.ArmorId = closet_info.EquipmentLooksInfo.ArmorId;
					cloned_info.EquipmentLooksInfo.GauntletId = closet_info.EquipmentLooksInfo.GauntletId;
					cloned_info.EquipmentLooksInfo.BootsId = closet_info.EquipmentLooksInfo.BootsId;
					cloned_info.EquipmentLooksInfo.MainWeaponId = closet_info.EquipmentLooksInfo.MainWeaponId;
					cloned_info.EquipmentLooksInfo.ShieldId = closet_info.EquipmentLooksInfo.ShieldId;
					cloned_info.EquipmentInfo.ShieldId = closet_info.EquipmentInfo.ShieldId;
					// The scratch object is reused for every entry, so without this clear the
					// auxiliary items of earlier entries would pile up and inflate later totals.
					cloned_info.EquipmentInfo.AuxiliaryEquipmentInfoList.Clear();
					for (int i = 0, max = closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList.Count; i < max; ++i) {
						cloned_info.EquipmentInfo.AuxiliaryEquipmentInfoList.Add(closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i]);
					}
					// Job parameters are recomputed from the newly assigned job ids before the
					// status calculation, which depends on them.
					cloned_info.CalculationJobParameter();
					closet_info.TotalPower = CpStatusCalculator.Instance.CalculateStatusParameter(cloned_info).TotalPower;
				} else {
					// Entries that fail IsValid are shown with a power of 0 instead of an old
					// value.
					closet_info.TotalPower = 0;
				}
			}
		}

		/// <summary>
		/// Passed as IconHeightBias to the auxiliary equipment cell in CreateClosetBlockInnerCell.
		/// </summary>
		private static readonly float kAuxEquipAdjustHeight = 8.0f;

		/// <summary>
		/// Looks up the user's equipment by id and appends a detail entry with its thumbnail path
		/// and element. The result of GetEquipment is used directly, so every id passed here must
		/// resolve in EquipmentContainer. spr_lock is the overlay sprite: SpriteNull, SpriteLock or
		/// SpriteInvisible.
		/// </summary>
		private void SetEquipmentCellData(CpClosetDetailViewCellBlockParam target, UInt64 user_equipment_id, Sprite bg, CpItemIcon.EQUIP_TYPE type, Sprite spr_lock) {
			var eqp = GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
			target.EquipmentList.Add(new CpClosetDetailViewCellBlockParam.CpClosetDetailEquipmentInfo(user_equipment_id, bg, EnumDefine.ASSET_CATEGORY.EQUIP, eqp.ThumbnailPath, type, eqp.Element, spr_lock));
		}

		/// <summary>
		/// The ability counterpart of SetEquipmentCellData. It passes EQUIP_TYPE.NON and
		/// Element.INVALID because ability entries have no equipment type or element.
		/// </summary>
		private void SetAbilityCellData(CpClosetDetailViewCellBlockParam target, UInt64 user_ability_id, EnumDefine.ASSET_CATEGORY asset_category, Sprite bg, Sprite spr_lock) {
			var eqp = GetGameMain().UserInfo.AbilityContainer.GetAbility(user_ability_id);
			target.EquipmentList.Add(new CpClosetDetailViewCellBlockParam.CpClosetDetailEquipmentInfo(user_ability_id,bg,asset_category,eqp.AbilityData.ThumbPath, CpItemIcon.EQUIP_TYPE.NON, EnumDefine.Element.INVALID ,spr_lock));
		}

		/// <summary>
		/// Rebuilds all five detail blocks from one closet entry, starting from an empty
		/// ListBlockParam so nothing from a previously viewed set remains. The blocks are filled in
		/// one order, but the order of the Add calls at the end decides their order in the list:
		/// command abilities, passive abilities, normal, avatar, auxiliary.
		/// </summary>
		public void CreateClosetBlockParam(CpClosetInfo closet_info) {
			ClosetDetailViewController.ListBlockParam.Clear();

			//通常装備情報.
			var normal_block_param = new CpClosetDetailViewCellBlockParam();
			normal_block_param.SetBlockTitle("通常装備");
			// The normal block always gets ten entries in this fixed order: main weapon, four sub
			// weapons, shield, head, armor, gauntlet, boots.
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.MainWeaponId, list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.MAIN_WEAPON, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.SubWeapon1Id, list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON1, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.SubWeapon2Id, list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON2, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.SubWeapon3Id, list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON3, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.SubWeapon4Id, list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON4, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.ShieldId, list_bg_icon_[(int)EquipTypeBg.Shield], CpItemIcon.EQUIP_TYPE.LEFT_WEAPON, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.HeadId, list_bg_icon_[(int)EquipTypeBg.Head], CpItemIcon.EQUIP_TYPE.HEAD, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.ArmorId, list_bg_icon_[(int)EquipTypeBg.Armor], CpItemIcon.EQUIP_TYPE.ARMOR, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.GauntletId, list_bg_icon_[(int)EquipTypeBg.Gauntlet], CpItemIcon.EQUIP_TYPE.GAUNTLET, this.SpriteNull);
			SetEquipmentCellData(normal_block_param, closet_info.EquipmentInfo.BootsId, list_bg_icon_[(int)EquipTypeBg.Boots], CpItemIcon.EQUIP_TYPE.BOOTS, this.SpriteNull);

			//アバター装備情報.
			var avatar_block_param = new CpClosetDetailViewCellBlockParam();
			avatar_block_param.SetBlockTitle("アバター装備");
			// Avatar entries get the SpriteInvisible overlay when the matching IsInvisible flag is
			// set, and SpriteNull otherwise.
			SetEquipmentCellData(avatar_block_param, closet_info.EquipmentLooksInfo.HeadId, list_bg_icon_[(int)EquipTypeBg.Head], CpItemIcon.EQUIP_TYPE.HEAD, closet_info.EquipmentLooksInfo.IsInvisibleHead ? this.SpriteInvisible : this.SpriteNull);
			SetEquipmentCellData(avatar_block_param, closet_info.EquipmentLooksInfo.ArmorId, list_bg_icon_[(int)EquipTypeBg.Armor], CpItemIcon.EQUIP_TYPE.ARMOR, closet_info.EquipmentLooksInfo.IsInvisibleArmor ? this.SpriteInvisible : this.SpriteNull);
			SetEquipmentCellData(avatar_block_param, closet_info.EquipmentLooksInfo.GauntletId, list_bg_icon_[(int)EquipTypeBg.Gauntlet], CpItemIcon.EQUIP_TYPE.GAUNTLET, closet_info.EquipmentLooksInfo.IsInvisibleGauntlet ? this.SpriteInvisible : this.SpriteNull);
			SetEquipmentCellData(avatar_block_param, closet_info.EquipmentLooksInfo.BootsId, list_bg_icon_[(int)EquipTypeBg.Boots], CpItemIcon.EQUIP_TYPE.BOOTS, closet_info.EquipmentLooksInfo.IsInvisibleBoots ? this.SpriteInvisible : this.SpriteNull);
			SetEquipmentCellData(avatar_block_param, closet_info.EquipmentLooksInfo.MainWeaponId, list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.MAIN_WEAPON, closet_info.EquipmentLooksInfo.IsInvisibleMainWeapon ? this.SpriteInvisible : this.SpriteNull);
			SetEquipmentCellData(avatar_block_param, closet_info.EquipmentLooksInfo.ShieldId, list_bg_icon_[(int)EquipTypeBg.Shield], CpItemIcon.EQUIP_TYPE.LEFT_WEAPON, closet_info.EquipmentLooksInfo.IsInvisibleShield ? this.SpriteInvisible : this.SpriteNull);

			//補助装備情報.
			var aux_equip_block_param = new CpClosetDetailViewCellBlockParam();
			aux_equip_block_param.SetBlockTitle("補助装備");
			// Entries past the equipable count are still listed but get the lock overlay. Example:
			// with a count of 3 and five stored items, indices 0 to 2 get SpriteNull and indices 3
			// and 4 get SpriteLock.
			int maxCount = GetGameMain().UserInfo.AuxiliaryEquipmentEquipableCount;
			for (int i = 0, max = closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList.Count; i < max; ++i) {
				if (i < maxCount) {
					SetEquipmentCellData(aux_equip_block_param, closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId, list_bg_icon_[(int)EquipTypeBg.Equip], CpItemIcon.EQUIP_TYPE.NON, this.SpriteNull);
				} else {
					SetEquipmentCellData(aux_equip_block_param, closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId, list_bg_icon_[(int)EquipTypeBg.Equip], CpItemIcon.EQUIP_TYPE.NON, this.SpriteLock);
				}
			}

			//コマンドアビリティ装備情報.
			var command_ability_block_param = new CpClosetDetailViewCellBlockParam();
			command_ability_block_param.SetBlockTitle("コマンドアビリティ");
			foreach (var ability_info in closet_info.CommandAbilityList) {
				// Command abilities take their background from the sprite manager by name instead
				// of from list_bg_icon_, unlike the passive block.
				SetAbilityCellData(command_ability_block_param, ability_info.UserAbilityId, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY, GetSpriteManager().GetSprite("ability_slot_bg"), this.SpriteNull);
			}

			//パッシブアビリティ装備情報.
			var passive_ability_block_param = new CpClosetDetailViewCellBlockParam();
			passive_ability_block_param.SetBlockTitle("パッシブアビリティ");
			foreach (var ability_info in closet_info.PassiveAbilityList) {
				SetAbilityCellData(passive_ability_block_param, ability_info.UserAbilityId, EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY, list_bg_icon_[(int)EquipTypeBg.Equip], this.SpriteNull);
			}
																	 
			// This Add order sets the block order inside ListBlockParam.
			ClosetDetailViewController.ListBlockParam.Add(command_ability_block_param);
			ClosetDetailViewController.ListBlockParam.Add(passive_ability_block_param);
			ClosetDetailViewController.ListBlockParam.Add(normal_block_param);
			ClosetDetailViewController.ListBlockParam.Add(avatar_block_param);
			ClosetDetailViewController.ListBlockParam.Add(aux_equip_block_param);
		}

		/// <summary>
		/// Must run after CreateClosetBlockParam, as in DialogState.SetupClosetDetailInfo, because
		/// it builds inner cells from the current block params. The cells for rows 0 to 4 are
		/// fetched with an as-cast, so each row must hold a CpClosetDetailViewCell.
		/// </summary>
		public void CreateClosetBlockInnerCell() {
			CpClosetDetailViewCell normal_cell = ClosetDetailViewController.CellForRowAtIndexPath(0) as CpClosetDetailViewCell;
			CpClosetDetailViewCell avatar_cell = ClosetDetailViewController.CellForRowAtIndexPath(1) as CpClosetDetailViewCell;
			CpClosetDetailViewCell auxequip_cell = ClosetDetailViewController.CellForRowAtIndexPath(2) as CpClosetDetailViewCell;
			CpClosetDetailViewCell command_ability_cell = ClosetDetailViewController.CellForRowAtIndexPath(3) as CpClosetDetailViewCell;
			CpClosetDetailViewCell passive_ability_cell = ClosetDetailViewController.CellForRowAtIndexPath(4) as CpClosetDetailViewCell;


			// Set before CreateInnerCell and AttachEquipmentThumbnail run on this cell.
			auxequip_cell.IconHeightBias = kAuxEquipAdjustHeight;

			// Inner cells are created for all five rows first, and thumbnails are attached
			// afterwards.
			normal_cell.CreateInnerCell();
			avatar_cell.CreateInnerCell();
			auxequip_cell.CreateInnerCell();
			command_ability_cell.CreateInnerCell();
			passive_ability_cell.CreateInnerCell();

			normal_cell.AttachEquipmentThumbnail();
			avatar_cell.AttachEquipmentThumbnail();
			auxequip_cell.AttachEquipmentThumbnail();
			command_ability_cell.AttachEquipmentThumbnail();
			passive_ability_cell.AttachEquipmentThumbnail();

			// The row-4 cell is disabled after its thumbnails are attached.
			passive_ability_cell.Disable();
			// Two more than the main job's available command count. Example: with 3 available
			// commands, the row-0 cell gets slot index images for 5 slots.
			var slot_count = GetGameMain().UserInfo.CurrentCharacter.MainJob.AvailableCommandCount() + 2;
			normal_cell.AttachSlotIndexImage(GetSpriteManager(), slot_count);
		}

		/// <summary>
		/// Run after the block contents change: it recounts visible contents and then relayouts the
		/// table, so cell positions match the new heights.
		/// </summary>
		public void ReLayoutClosetDetailBlock() {
			ClosetDetailViewController.GetVisibilityContentsCount(true);
			ClosetDetailViewController.TableView.ReLayout();
		}

		/// <summary>
		/// シーンで利用するPrefabの生成を行う.
		/// </summary>
		protected void CreatePrefabs()
		{
			// The closet dialog is created only when its prefab is assigned, and it is parented
			// under this scene object.
			if (null != prefab_closet_dialog_) {
				closet_dialog_ = Instantiate(prefab_closet_dialog_);
				closet_dialog_.transform.SetParent(transform);
			}
		}

		/// <summary>
		/// 装備選択TableViewの作成.
		/// </summary>
		/// <param name="trans">親Transform</param>
		protected void CreateDetaileTableView(RectTransform trans)
		{
			// Builds the detail table view inside trans and stores its controller in
			// ClosetDetailViewController for DialogState and the long-tap hooks.
			CreatePrefabs();

			var table_view_object = Instantiate(prefab_tableview_);
			var table_view_script = table_view_object.GetComponent<CpTableView>();
			var table_view_trans = table_view_object.GetComponent<RectTransform>();
			// worldPositionStays is false, so the table keeps its prefab local layout relative to
			// the detail root.
			table_view_trans.SetParent(trans, false);
			
			// The controller component is added at runtime and receives the outer and inner cell
			// prefabs.
			var controller = CpClosetDetailViewController.AddComponentTo(table_view_object, prefab_detail_cell_,prefab_detail_inner_cell_);
			ClosetDetailViewController = controller;

			// The table is sized from the parent rect before TableView.Setup runs.
			controller.TableView.AreaWidth  = trans.rect.width;
			controller.TableView.AreaHeight = trans.rect.height;

			controller.TableView.Setup();

			controller.Setup();
			table_view_script.ChangeViewMode(CpTableView.ViewMode.VerticalUpToDown, true);
			controller.GetVisibilityContentsCount(true);
		}

		public void ShowEquipmentDetailCall(CpEquipmentStatusInfo equipment_status_info, Action closed_callback, bool is_sleep = false) {
			// Forwards to the base detail display, adding a fixed true flag and the
			// "CharacterSet#Closet" tag.
			ShowEquipmentDetail(equipment_status_info, closed_callback, is_sleep, true, "CharacterSet#Closet");
		}

		/// <summary>
		/// Indexed by EquipTypeBg values cast to int.
		/// </summary>
		[SerializeField]
		protected List<Sprite> list_bg_icon_;
		private const int default_command_count = 1;

		[SerializeField]
		protected GameObject prefab_closet_dialog_;

		protected GameObject closet_dialog_;

		private int index_character_;

		/// <summary>
		/// Created the first time ShowErrorMessage runs and reused after that. OnDestroy destroys
		/// it.
		/// </summary>
		protected CpCommonPopS1Btn common_dialog_;

		/// <summary>
		/// オブジェクトの後始末を行う.
		/// </summary>
		protected override void OnDestroy() {
			//装備情報をキャラデータに再反映させ,パラメータの再計算.
			var chara_info = GetGameMain().UserInfo.CurrentCharacter;
			// The current character's status is recalculated before the scene's objects are torn
			// down. The detail popup, list popup, two-button dialog and error dialog are then
			// destroyed before the base cleanup runs.
			GetGameMain().UserInfo.CurrentCharacter.Status = CpStatusCalculator.Instance.CalculateStatusParameter(chara_info);
			if (null != closet_detail_) {
				Destroy(closet_detail_);
				closet_detail_ = null;
			}
			if (null != ClosetPopup) {
				Destroy(ClosetPopup);
				ClosetPopup = null;
			}
			if (null != CommonPopS2Script) {
				Destroy(CommonPopS2Script.gameObject);
			}
			if (null != common_dialog_) {
				Destroy(common_dialog_.gameObject);
			}
			base.OnDestroy();
		}

		/// <summary>
		/// 通信エラー時のポップアップを表示する
		/// </summary>
		/// <param name="callback"></param>
		protected void ShowErrorMessage( Action callback ) {
			// Callers pass their own Request method, so pressing OK on the network error popup
			// retries the same server call.
			ErrorMessageCallback = callback;
			if (null == common_dialog_) {
				common_dialog_ = Instantiate(GetCommonPopS1Btn());
				GetForeGroundCanvas().AddUI(common_dialog_.gameObject);
				GetForeGroundCanvas().ReorderUI();
				common_dialog_.SetUp(GetNetworkErrMsg(), "ＯＫ");
			}

			// Subscribed on every call and removed in HandleOnClickOkEvent, so each Open is paired
			// with one unsubscription.
			common_dialog_.OnClickOkEvent += HandleOnClickOkEvent;
			common_dialog_.Open();
		}

		/// <summary>
		/// ポップアップのOKボタンを押した時の挙動
		/// </summary>
		protected void HandleOnClickOkEvent() {
			// The handler is unsubscribed before closing. After the close finishes, the stored
			// callback runs once and is replaced with DummyFunction, so a later OK press cannot
			// repeat the retry.
			common_dialog_.OnClickOkEvent -= HandleOnClickOkEvent;
			common_dialog_.Close(() => {
				if (ErrorMessageCallback != null) {
					ErrorMessageCallback();
					ErrorMessageCallback = CpChopinGameUtility.DummyFunction;
				}
			});
		}

		/// <summary>
		/// 詳細シーン制御用ステート.
		/// </summary>
		protected class DialogState : CpSceneBaseFsm.StateBase {
			/// <summary>
			/// 未設定ジョブ名前.
			/// </summary>
			private const string INVALID_JOB_NAME = "job_0";

			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;


			/// <summary>
			/// Initializes a new instance of the <see cref="CpClosetSceneFsm+DialogState"/> class.
			/// </summary>
			public DialogState()
			{
			}

			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				// The detail binder is shared between entries, so its five callbacks are
				// reassigned to this state instance on every Enter.
				fsm_ = Owner as CpClosetSceneFsm;

				fsm_.closet_detail_binder_.ChangeNameCallback = OnClick_SetNameChange;
				fsm_.closet_detail_binder_.ResetCallback = OnClick_Reset;
				fsm_.closet_detail_binder_.RegisterCallback = OnClick_Resister;
				fsm_.closet_detail_binder_.EquippingCallback = OnClick_Equipping;
				fsm_.closet_detail_binder_.CloseCallback = OnClickClose;

				// The detail is rebuilt and opened only when it is not already open. Returning
				// from the action states with Back, or from RenameState with Finished, keeps the
				// open popup without rebuilding it. Scrolling is disabled during the open
				// animation and re-enabled in its completion callback.
				if (!fsm_.closet_detail_animation_.IsOpened) {
					SetupClosetDetailInfo();
					fsm_.ClosetDetailViewController.TableView.ScrollRectScript.enabled = false;
					fsm_.closet_detail_animation_.Open(() => {
						fsm_.ClosetDetailViewController.TableView.ScrollRectScript.enabled = true;
					});
				}
				// The Android back key acts like the close button while this state is active.
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			/// <summary>
			/// オブジェクトがステートから出た時に呼ばれる.
			/// </summary>
			public override void Exit()
			{
				// Clears the back-key handler so it cannot call into this state after it exits.
				fsm_.SetOnPressBackKeyCallback(null);
			}

			/// <summary>
			/// 閉じるボタンクリック時のコールバック.
			/// </summary>
			private void OnClickClose()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				// Back is sent only after the close animation finishes, so IdleState is entered
				// with the detail popup already closed.
				fsm_.closet_detail_animation_.Close(() => {
					this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Back);
				});
			}

			/// <summary>
			/// 詳細情報のセットアップを行う.
			/// </summary>
			private void SetupClosetDetailInfo()
			{
				// Builds the detail in order: block params, inner cells, relayout, then the header
				// texts. Inner cells need the params, and the relayout needs the cells.
				var closet_info = fsm_.GetNowSelectedCloset();
				fsm_.CreateClosetBlockParam(closet_info);

				fsm_.CreateClosetBlockInnerCell();

				fsm_.ReLayoutClosetDetailBlock();

				fsm_.ClosetDetailBinder.SetContainerName(closet_info.ClosetName, closet_info.IsValid());
				fsm_.ClosetDetailBinder.SetMainJobName(closet_info.MainJobName);
				fsm_.ClosetDetailBinder.SetSubJobName(closet_info.SubJobName);
				fsm_.ClosetDetailBinder.SetTotalPower(closet_info.TotalPower);
				// Like the list cells, the job table lookup is skipped for ids of zero or below.
				if (0 >= closet_info.MainJobId) {
					fsm_.ClosetDetailBinder.SetJobIcon(fsm_.GetSpriteManager().GetSprite(INVALID_JOB_NAME));
				} else {
					// The job icon loads asynchronously. An empty or null result falls back to the
					// placeholder job sprite.
					fsm_.LoadSprite(JobTablePeer.GetByPrimaryKey(closet_info.MainJobId).ThumbPath, (Sprite[] sprite_list) => {
						if (sprite_list != null && sprite_list.Length > 0) {
							fsm_.ClosetDetailBinder.SetJobIcon(sprite_list[0]);
						} else {
							fsm_.ClosetDetailBinder.SetJobIcon(fsm_.GetSpriteManager().GetSprite(INVALID_JOB_NAME));
						}
					});
				}
				// The argument order is name, equipping, reset, register. For an entry that fails
				// IsValid, equipping and reset are forced off, while name and register still
				// follow the start parameter.
				if (closet_info.IsValid()) {
					fsm_.ClosetDetailBinder.ChangeInteractableButton(fsm_.SceneStartParam.use_set_name_button_, fsm_.SceneStartParam.use_equipping_button_, fsm_.SceneStartParam.use_reset_button_, fsm_.SceneStartParam.use_regist_button_);
				} else {
					fsm_.ClosetDetailBinder.ChangeInteractableButton(fsm_.SceneStartParam.use_set_name_button_, false, false, fsm_.SceneStartParam.use_regist_button_);
				}
			}


			/// <summary>
			/// 名前変更ボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_SetNameChange()
			{
				// Each detail button plays the OK sound and sends one event, and the transition
				// table in InitStateTableImpl_ maps that event to its action state.
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.ChangeSetName);
			}

			/// <summary>
			/// リセットボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_Reset()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.ResetInfo);
			}

			/// <summary>
			/// 登録ボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_Resister()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.ResistInfo);
			}

			/// <summary>
			/// 装備反映ボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_Equipping()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.EquippingInfo);
			}
		}

		/// <summary>
		/// 装備情報反映時の処理用ステート.
		/// </summary>
		protected class EquippingInfoState : CpSceneBaseFsm.StateBase, ICpChangeClosetInfoClientListener {
			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;


			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				// Reuses the shared two-button dialog. The message is a text-table format filled
				// with the selected set's name. OK and cancel are subscribed here and removed in
				// Exit.
				fsm_ = Owner as CpClosetSceneFsm;

				fsm_.CommonPopS2Script.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40081), string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23023), fsm_.GetNowSelectedCloset().ClosetName), TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40082), "キャンセル", false);
				fsm_.CommonPopS2Script.OnClickOkEvent += OnClickOk;
				fsm_.CommonPopS2Script.OnClickCancelEvent += OnClickClose;
				fsm_.CommonPopS2Script.Open(() => { });
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			/// <summary>
			/// オブジェクトがステートから出た時に呼ばれる.
			/// </summary>
			public override void Exit()
			{
				// Unsubscribing stops the shared dialog from calling into this state after another
				// state sets it up again.
				fsm_.CommonPopS2Script.OnClickOkEvent -= OnClickOk;
				fsm_.CommonPopS2Script.OnClickCancelEvent -= OnClickClose;
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
			}

			/// <summary>
			/// OKボタンクリック時のコールバック.
			/// </summary>
			private void OnClickOk()
			{
				// The OK press only sends the request. All further work happens in
				// OnSucceeded_ChangeClosetInfo.
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Request();
			}

			/// <summary>
			/// リクエスト実行.
			/// </summary>
			private void Request()
			{
				// The back key is disabled while the request is pending, so the dialog cannot be
				// closed halfway through.
				var req_client = new CpChangeClosetInfoClient();
				req_client.RequsetEquipClosetInfo(fsm_.SelectClosetIndex, this);
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
			}

			/// <summary>
			/// リクエスト成功時のコールバック.
			/// </summary>
			/// <param name="response">レスポンス.</param>
			public void OnSucceeded_ChangeClosetInfo(ChangeClosetInfoResponse response) {
				// A non-zero result shows the error popup with Request as the retry. On success,
				// the selected set is applied to the current character: jobs, equipment slot by
				// slot, looks and invisibility flags, auxiliary items, a status recalculation,
				// then abilities by slot. After that, ApiRequest sends the ability layout to the
				// server.
				fsm_.GetCommonLoading().Hide();
				if (response.result != 0) {
					fsm_.ShowErrorMessage(Request);
					return;
				}

				//ダイアログ閉じる
				fsm_.CommonPopS2Script.Close( () => { });


				var game_main = fsm_.GetGameMain();
				var chara_info = game_main.UserInfo.CurrentCharacter;
				var closet_info = game_main.UserInfo.ClosetContainer.List[fsm_.SelectClosetIndex];
				// Passed as the first argument to every ChangeEquipment call below.
				var dummy_user_id = 0;
				chara_info.MainJobId.Value = closet_info.MainJobId;
				chara_info.SubJobId.Value = closet_info.SubJobId;

				// Each call gets the set's equipment id and the character's current id for the
				// slot. The lambda writes the id it receives back into that character slot.
				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.MainWeaponId,
															chara_info.EquipmentInfo.MainWeaponId,
														   (user_equipment_id) => { chara_info.EquipmentInfo.MainWeaponId = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.SubWeapon1Id,
															chara_info.EquipmentInfo.SubWeapon1Id,
															(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.SubWeapon2Id,
															chara_info.EquipmentInfo.SubWeapon2Id,
															(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.SubWeapon3Id,
															chara_info.EquipmentInfo.SubWeapon3Id,
															(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.SubWeapon4Id,
															chara_info.EquipmentInfo.SubWeapon4Id,
															(user_equipment_id) => { chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.ShieldId,
															chara_info.EquipmentInfo.ShieldId,
															(user_equipment_id) => { chara_info.EquipmentInfo.ShieldId = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.HeadId,
															chara_info.EquipmentInfo.HeadId,
															(user_equipment_id) => { chara_info.EquipmentInfo.HeadId = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.ArmorId,
															chara_info.EquipmentInfo.ArmorId,
															(user_equipment_id) => { chara_info.EquipmentInfo.ArmorId = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.GauntletId,
															chara_info.EquipmentInfo.GauntletId,
															(user_equipment_id) => { chara_info.EquipmentInfo.GauntletId = user_equipment_id; });

				CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
															closet_info.EquipmentInfo.BootsId,
															chara_info.EquipmentInfo.BootsId,
															(user_equipment_id) => { chara_info.EquipmentInfo.BootsId = user_equipment_id; });


				chara_info.EquipmentLooksInfo.HeadId                = closet_info.EquipmentLooksInfo.HeadId;
				chara_info.EquipmentLooksInfo.ArmorId               = closet_info.EquipmentLooksInfo.ArmorId;
				chara_info.EquipmentLooksInfo.GauntletId            = closet_info.EquipmentLooksInfo.GauntletId;
				chara_info.EquipmentLooksInfo.BootsId               = closet_info.EquipmentLooksInfo.BootsId;
				chara_info.EquipmentLooksInfo.MainWeaponId          = closet_info.EquipmentLooksInfo.MainWeaponId;
				chara_info.EquipmentLooksInfo.ShieldId              = closet_info.EquipmentLooksInfo.ShieldId;
				chara_info.EquipmentLooksInfo.IsInvisibleHead       = closet_info.EquipmentLooksInfo.IsInvisibleHead;
				chara_info.EquipmentLooksInfo.IsInvisibleArmor      = closet_info.EquipmentLooksInfo.IsInvisibleArmor;
				chara_info.EquipmentLooksInfo.IsInvisibleGauntlet   = closet_info.EquipmentLooksInfo.IsInvisibleGauntlet;
				chara_info.EquipmentLooksInfo.IsInvisibleBoots		= closet_info.EquipmentLooksInfo.IsInvisibleBoots;
				chara_info.EquipmentLooksInfo.IsInvisibleMainWeapon = closet_info.EquipmentLooksInfo.IsInvisibleMainWeapon;
				chara_info.EquipmentLooksInfo.IsInvisibleShield     = closet_info.EquipmentLooksInfo.IsInvisibleShield;

				// The character's auxiliary list is indexed with the same i, so it must have at
				// least as many entries as the set's list. The result is stored by the SlotId of
				// the character's entry.
				for (int i = 0, max = closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList.Count; i < max; ++i) {
					var aux_equipping_info = closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i];
					var chara_aux_equipment_info = chara_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i];
					CpEquipmentBuilder.Instance.ChangeEquipment(dummy_user_id,
																aux_equipping_info.UserEquipmentId,
																chara_aux_equipment_info.UserEquipmentId,
																(user_equipment_id) => { chara_info.EquipmentInfo.SetAuxiliaryEquipment(chara_aux_equipment_info.SlotId, user_equipment_id); });
				}

				// Status is recalculated after all equipment and looks are applied but before the
				// abilities are set.
				chara_info.CalculationJobParameter();
				game_main.UserInfo.CurrentCharacter.Status = CpStatusCalculator.Instance.CalculateStatusParameter(game_main.UserInfo.CurrentCharacter);

				// Abilities are written slot by slot with their SlotId. Slots not present in the
				// set keep their current ability.
				foreach (var info in closet_info.CommandAbilityList) {
					chara_info.AbilityContainer.SetCommandAbility(info.SlotId, info.UserAbilityId);
				}
				foreach (var info in closet_info.PassiveAbilityList) {
					chara_info.AbilityContainer.SetPassiveAbility(info.SlotId, info.UserAbilityId);
				}


				// Paired with the AbleDestroy call in ForceSyncState.ReLoadRoutine.
				fsm_.DontDestroy();

				ApiRequest();
			}
			/// <summary>
			/// 閉じるボタンクリック時のコールバック.
			/// </summary>
			private void OnClickClose() {
				// Does nothing unless the detail popup is open. Otherwise it closes the dialog and
				// returns to DialogState, which keeps the open detail without rebuilding.
				if (!fsm_.closet_detail_animation_.IsOpened) {
					return;
				}
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CommonPopS2Script.Close();

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Back);
			}

			private void ApiRequest() {
				var game_main = fsm_.GetGameMain();

				// Only command entries with SlotId below 100 are sent. All passive entries are
				// sent.
				var command_list = game_main.UserInfo.CurrentCharacter.AbilityContainer.CommandList.FindAll(e=> e.SlotId < 100);
				var passive_list = game_main.UserInfo.CurrentCharacter.AbilityContainer.PassiveList;

				// The first lambda fills the request lists. The response lambda closes the detail
				// popup, then the list popup, and only then pops the scene.
				GenericClient<SetEquipmentAbilityRequest, SetEquipmentAbilityResponse>.DoRequest(
					(request) => {
						command_list.ForEach(e => {
							request.commandList.Add(new CommandListData() { slot = e.SlotId, uaid = e.UserAbilityId});
						});
						passive_list.ForEach(e => {
							request.passiveList.Add(new PassiveListData() { slot = e.SlotId, uaid = e.UserAbilityId });
						});
					},
					(response) => {
						fsm_.ClosetDetailAnimation.Close(() => {
							//ダイアログ閉じる
							fsm_.ClosetPopup.Close(() => {
								fsm_.GetGameMain().PopScene();
							});
						});
					}, true);
			}
		}

		/// <summary>
		/// フォースシンク実行ステート
		/// </summary>
		protected class ForceSyncState : CpSceneBaseFsm.StateBase {
			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;


			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				// IsAlreadySync is never cleared in this class, so a reload runs at most once per
				// scene instance no matter how often the event arrives.
				fsm_ = Owner as CpClosetSceneFsm;

				if (fsm_.IsAlreadySync) {
					return;
				}
				fsm_.IsAlreadySync = true;

				fsm_.StartCoroutineCall(ReLoadRoutine());
			}

			/// <summary>
			/// Queues this character for an equipment change and requests a model reload. It polls
			/// at the end of each frame until the model and then the motion have loaded, applies
			/// the motion to the rebuilt model, and finally invokes the start parameter's
			/// completion callback.
			/// </summary>
			private System.Collections.IEnumerator ReLoadRoutine() {
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add( fsm_.IndexCharacter );
				CpCharacterModelContainer.Instance.RequestModelReload();
				while (!CpCharacterModelContainer.Instance.IsFinishedLoadModel()) {
					yield return new WaitForEndOfFrame();
				}
				fsm_.LoadCharacterMotion();
				while (!fsm_.IsFinishedLoadMotion()) {
					yield return new WaitForEndOfFrame();
				}
				// The container entry is cast with as, so it must be a CpCharacterModelBuilder for
				// the motion to be applied.
				fsm_.UpdateCharacterMotion(CpCharacterModelContainer.Instance.ListContainer[fsm_.IndexCharacter] as CpCharacterModelBuilder);
				fsm_.AbleDestroy();
				fsm_.SceneStartParam.CompleteCallback();
			}
		}

		/// <summary>
		/// 待機時の処理用ステート.
		/// </summary>
		protected class IdleState : CpSceneBaseFsm.StateBase {
			/// <summary>
			/// 未設定ジョブ名前.
			/// </summary>
			private const string INVALID_JOB_NAME = "job_0";

			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;

			/// <summary>
			/// The tab shown last. It is passed to SetupChangeTab on each Enter and updated by
			/// UpdateListData.
			/// </summary>
			private int current_tab_index_;

			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpClosetSceneFsm;

				// Installs UpdateListData as the tab-change handler, replacing the no-op handler
				// that InitializeState set up.
				fsm_.ClosetPopup.SetupChangeTab(UpdateListData, current_tab_index_);

				//Andoridのバックキー設定.
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			/// <summary>
			/// オブジェクトがステートから出た時に呼ばれる.
			/// </summary>
			public override void Exit()
			{
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
			}

			/// <summary>
			/// 戻るボタン（キャラセットのレコードをタッチした時）の挙動.
			/// </summary>
			private void OnClickClose()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				// The scene is popped only after the list popup's close animation completes.
				fsm_.ClosetPopup.Close(() => {
					fsm_.GetGameMain().PopScene();
				});
			}

			/// <summary>
			/// タブ切り替え時にしょりリスト情報を更新する.
			/// </summary>
			/// <param name="id">タブのID</param>
			/// <param name="obj">タブのオブジェクト</param>
			private void UpdateListData(int id, GameObject obj) {
				// The scroll resets to the top (normalized position 1) and the sound plays only
				// when the tab actually changes, so a refresh of the same tab keeps the scroll
				// position.
				if (current_tab_index_ != id) {
					fsm_.ClosetPopup.ScrollView.verticalNormalizedPosition = 1.0f;
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				}

				var closet_container = fsm_.GetGameMain().UserInfo.ClosetContainer;

				current_tab_index_ = id;
				// Maps the tab to a slice of the container. Example: with 10 cells per page, tab 2
				// shows indices 20 to 29 in cells 0 to 9. The container must hold at least (tab +
				// 1) times the cell count entries.
				int start_cell_index = id * fsm_.ClosetListCellMax;
				int end_cell_index = start_cell_index + fsm_.ClosetListCellMax;

				int i = 0;
				for (int idx = start_cell_index; idx < end_cell_index; ++idx) {
					var closet_info = closet_container.List[idx];
					var closet_cell = fsm_.ClosetCellList[i++];
					// The cell receives the absolute container index idx, so OnTapCell gets an
					// index into the whole list and not a position within the page.
					closet_cell.Setup(closet_info.MainJobId, idx, closet_info.ClosetName, closet_info.MainJobName, closet_info.TotalPower.ToString());
					closet_cell.Callback = OnTapCell;
					if (0 >= closet_info.MainJobId) {
						closet_cell.SetJobIcon(fsm_.GetSpriteManager().GetSprite(INVALID_JOB_NAME));
					} else {
						fsm_.LoadSprite(JobTablePeer.GetByPrimaryKey(closet_info.MainJobId).ThumbPath, (Sprite[] sprite_list) => {
							if (sprite_list != null && sprite_list.Length > 0) {
								closet_cell.SetJobIcon(sprite_list[0]);
							} else {
								closet_cell.SetJobIcon(fsm_.GetSpriteManager().GetSprite(INVALID_JOB_NAME));
							}
						});
					}
				}
			}

			/// <summary>
			/// キャラセットレコードタッチ時のコールバック.
			/// </summary>
			/// <param name="id">キャラセットのID</param>
			private void OnTapCell(int id) {
				// The index is stored before the event is sent, because DialogState.Enter reads it
				// at once through GetNowSelectedCloset.
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.SelectClosetIndex = id;
				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Diarog);
			}
		}

		/// <summary>
		/// シーンが開始した直後のステート.
		/// </summary>
		protected class InitializeState : CpSceneBaseFsm.StateBase {
			/// <summary>
			/// 未設定ジョブ名前.
			/// </summary>
			private const string INVALID_JOB_NAME = "job_0";

			private const int DEFAULT_TAB_INDEX = 0;

			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;

			/// <summary>
			/// ファンクションバインド辞書.
			/// </summary>
			protected Dictionary<string, Action> dict_bind_function_;

			/// <summary>
			/// 長押しから始まるファンクションバインド辞書.
			/// </summary>
			protected Dictionary<string, Action> dict_bind_longtap_function_;

			/// <summary>
			/// Prevents a second equipment or ability detail from opening while one is shown.
			/// ClosedDetailUI clears it when that detail closes.
			/// </summary>
			private bool is_show_details_;

			/// <summary>
			/// ステートマシーンに入った時の初期化処理.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpClosetSceneFsm;

				//開始パラメータ.
				fsm_.SceneStartParam = fsm_.StartParameter as CpClosetSceneFsm.SceneStartParameter ?? new CpClosetSceneFsm.SceneStartParameter();

				var game_main = fsm_.GetGameMain();

				// The cell count is read before UpdateClosetViewableInfo and the cell loop, which
				// both depend on current data.
				fsm_.ClosetCellList = new List<ClosetPopupCell>();
				fsm_.ClosetListCellMax = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CLOSET_LIST_CELL_MAX);

				// Powers are computed before the cells are built because each cell shows
				// TotalPower as text.
				fsm_.UpdateClosetViewableInfo();


				var closet_container = game_main.UserInfo.ClosetContainer;

				// The list popup and its button prefab load from Resources. The first page
				// (container indices 0 up to the cell count) is filled here directly, matching
				// DEFAULT_TAB_INDEX 0.
				fsm_.ClosetPopup = Instantiate(Resources.Load<ClosetPopup>("UI/Closet/CharaSetList5017"));
				var prefab_closet_button = Resources.Load<GameObject>("UI/Closet/csl_5905_list_btn");
				for (int i = 0; i < fsm_.ClosetListCellMax; ++i) {
					var button_cell = Create(prefab_closet_button, fsm_.ClosetPopup.Cell);
					var closet_cell = button_cell.AddComponent<ClosetPopupCell>();
					var closet_info = closet_container.List[i];
					fsm_.ClosetCellList.Add(closet_cell);
					closet_cell.Setup(closet_info.MainJobId, i, closet_info.ClosetName, closet_info.MainJobName, closet_info.TotalPower.ToString());
					if (0 >= closet_info.MainJobId) {
						closet_cell.SetJobIcon(fsm_.GetSpriteManager().GetSprite(INVALID_JOB_NAME));
					} else {
						fsm_.LoadSprite(JobTablePeer.GetByPrimaryKey(closet_info.MainJobId).ThumbPath, (Sprite[] sprite_list) => {
							if (sprite_list != null && sprite_list.Length > 0) {
								closet_cell.SetJobIcon(sprite_list[0]);
							} else {
								closet_cell.SetJobIcon(fsm_.GetSpriteManager().GetSprite(INVALID_JOB_NAME));
							}
						});
					}
				}
				// The first action is the close button, which closes the popup and pops the scene.
				// The second opens the closet help.
				fsm_.ClosetPopup.Setup(() => {
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					fsm_.ClosetPopup.Close(() => {
						game_main.PopScene();
					});
				}, () => {
					fsm_.ShowHelpDetail(HelpTablePeer.KEY.WHAT_IS_CLOSET_56, CpChopinGameUtility.DummyFunction);
				});
				fsm_.AddForeGroundCanvas(fsm_.ClosetPopup);
				// Finished, which moves to IdleState, is sent from the open-animation completion
				// callback together with re-enabling scrolling.
				fsm_.ClosetPopup.Open(() => {
					fsm_.ClosetPopup.EnableScrollRect(true);
					this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Finished);
				});


				// The detail popup and its table view are created here, so DialogState can assume
				// the binder, the animation and ClosetDetailViewController exist.
				CreateDetail();
				fsm_.ClosetDetailViewController.SetOnLongTapCell(OnLongTap);
				fsm_.ClosetDetailViewController.SetOnLongTapAbilityCell(OnLongTapToAbility);

				// Starts with a no-op tab handler on the default tab, which IdleState.Enter later
				// replaces with UpdateListData.
				fsm_.ClosetPopup.SetupChangeTab((int id, GameObject obj) => {}, DEFAULT_TAB_INDEX);
			}

			/// <summary>
			/// キャラセット詳細ポップアップの初期設定.
			/// </summary>
			private void CreateDetail()
			{
				// Instantiates the detail popup and caches its binder and animation components. It
				// is added to the foreground canvas and its table view is built under the binder's
				// root before it is hidden. The shared two-button dialog used by the action states
				// is created here as well.
				fsm_.closet_detail_ = Instantiate(Resources.Load<GameObject>("UI/Closet/CharaSetDetails5903"));
				fsm_.closet_detail_binder_ = fsm_.closet_detail_.GetComponent<CpClosetDetailBinder>();
				fsm_.closet_detail_animation_ = fsm_.closet_detail_.GetComponent<CpCharaSetDetailPopupAnimation>();
				fsm_.GetForeGroundCanvas().AddUI(fsm_.closet_detail_);
				fsm_.CreateDetaileTableView(fsm_.closet_detail_binder_.TransformTableViewRoot);
				fsm_.closet_detail_.SetActive(false);

				fsm_.common_pops2_script_ = fsm_.GetNewCommonPopS2Btn(string.Empty, string.Empty, "ＯＫ", "キャンセル", false);
				fsm_.GetForeGroundCanvas().AddUI(fsm_.common_pops2_script_.gameObject);
			}

			private void OnLongTap(UInt64 user_equipment_id) {
				ShowEquipmentDetail(user_equipment_id);
			}

			private void OnLongTapToAbility(EnumDefine.ASSET_CATEGORY asset , UInt64 user_ability_id ) {
				ShowAbilityDetail(asset, user_ability_id);
			}

			/// <summary>
			/// Id 0 is ignored, the is_show_details_ guard blocks a second detail, and ids that do
			/// not resolve in EquipmentContainer are ignored too.
			/// </summary>
			private void ShowEquipmentDetail(UInt64 user_equipment_id) {
				if (0 != user_equipment_id) {
					if (is_show_details_) {
						return;
					}
					var eqp = fsm_.GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
					if (null != eqp) {
						is_show_details_ = true;
						fsm_.ShowEquipmentDetailCall(eqp, ClosedDetailUI);
					}
				}
			}

			private void ShowAbilityDetail(EnumDefine.ASSET_CATEGORY asset, UInt64 user_ability_id) {
				if (is_show_details_) {
					return;
				}

				// As with equipment, an ability id of 0 or an id that does not resolve opens
				// nothing.
				if (0 != user_ability_id) {
					var param = fsm_.GetGameMain().UserInfo.AbilityContainer.GetAbility(user_ability_id);
					if (null != param) {
						is_show_details_ = true;
						fsm_.ShowAbilityDetail(param.AbilityId, asset, ClosedDetailUI);
					}
				}
			}

			private void ClosedDetailUI() {
				is_show_details_ = false;
			}

			private GameObject Create(GameObject base_object, Transform parent) {
				var button_cell = Instantiate(base_object);
				button_cell.transform.SetParent(parent);
				// SetParent with its default argument keeps world transforms and can change local
				// scale under a scaled canvas, so the scale is reset to one.
				button_cell.transform.localScale = Vector3.one;
				return button_cell;
			}


			/// <summary>
			/// 名前変更ボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_SetNameChange()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.ChangeSetName);
			}

			/// <summary>
			/// リセットボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_Reset()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.ResetInfo);
			}

			/// <summary>
			/// 登録ボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_Resister()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.ResistInfo);
			}

			/// <summary>
			/// 装備反映ボタンクリック時のコールバック.
			/// </summary>
			private void OnClick_Equipping()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.EquippingInfo);
			}
		}

		/// <summary>
		/// 名前変更時の処理ステート.
		/// </summary>
		protected class RenameState : CpSceneBaseFsm.StateBase, ICpChangeClosetInfoClientListener {
			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;

			/// <summary>
			/// キャラセット情報（キャッシュ用）.
			/// </summary>
			protected CpClosetInfo closet_info_;

			private TouchScreenKeyboard keyboard_;

			/// <summary>
			/// 前のキャラ名.
			/// </summary>
			private string prev_set_name_ = string.Empty;

			/// <summary>
			/// キーボード入力の変更後のキャラ名.
			/// </summary>
			private string set_name_ = string.Empty;

			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpClosetSceneFsm;

				// The entry is cached, and both the previous and the working name start as its
				// current name, which also prefills the keyboard.
				closet_info_ = fsm_.GetGameMain().UserInfo.ClosetContainer.List[fsm_.SelectClosetIndex];
				prev_set_name_ = set_name_ = closet_info_.ClosetName;
				StartUserInput();
			}

			/// <summary>
			/// オブジェクトがステートから出た時に呼ばれる.
			/// </summary>
			public override void Exit()
			{
				// Resolves the name in order: the typed name, else the previous name, else the
				// default name for the 1-based slot. Example: at index 2 with both empty,
				// GetDefaultSetName(3) is used. The result is written to the entry, ClosetSetName
				// and the binder header.
				var closet_info = fsm_.GetNowSelectedCloset();

				string set_name = string.IsNullOrEmpty(set_name_) ? prev_set_name_ : set_name_;
				if (string.IsNullOrEmpty(set_name)) {
					set_name = CpClosetInfo.GetDefaultSetName(fsm_.SelectClosetIndex + 1);
				}
				closet_info.ClosetName = set_name;
				fsm_.ClosetSetName = set_name;
				fsm_.ClosetDetailBinder.SetContainerName(set_name, closet_info_.IsValid());
				fsm_.DontDestroy();
			}

			/// <summary>
			/// キーボード入力の開始.
			/// </summary>
			private void StartUserInput() {
				bool multiLine_ = false;
				bool alert_ = false;
				bool hideInput_ = false;
				bool autocorrection_ = false;
				// Opens a single-line default keyboard with alert, hidden input and autocorrection
				// all off, prefilled with the current name.
				keyboard_ = TouchScreenKeyboard.Open(set_name_, TouchScreenKeyboardType.Default, multiLine_, alert_, hideInput_, autocorrection_);
				fsm_.StartCoroutineCall(DleayEnterDevice());
			}

			/// <summary>
			/// Polls the keyboard once per frame. If it reports done, the last copied text is kept.
			/// If it is hidden without done, the input counts as a cancel and the name is cleared.
			/// Otherwise the text is copied after each frame wait.
			/// </summary>
			System.Collections.IEnumerator DleayEnterDevice() {
				while (true) {
					if( keyboard_.done ) {
						break;
					}

					if (!TouchScreenKeyboard.visible) {
						set_name_ = string.Empty;
						break;
					}

					yield return new WaitForEndOfFrame();
					set_name_ = keyboard_.text;
				}
				fsm_.DontDestroy();

				// An empty name skips the server request and finishes at once, and Exit then falls
				// back to the previous or default name.
				if(string.IsNullOrEmpty(set_name_)) {
					//キーボードオフで不具合を事前に回避(キャンセル時)
					Next();
				} else {
					CheckSetNameLength(set_name_ );
				}
			}

			/// <summary>
			/// キャラセット名の長さチェックを行う.
			/// 規定の長さに文字数と全て空白判定を行う.
			/// </summary>
			/// <param name="set_name">校正をチェック済みのキャラ名称</param>
			protected void CheckSetNameLength(string set_name ) {
				int length = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EQUIPMENT_SET_NAME_LIMIT);
				int cnt    = set_name.Length;

				string str   = set_name;
				if(cnt > length){
					str   = set_name.Substring(0, length);
				}
				// spaceのチェック
				int spaceCnt = str.Length - str.Replace(" ", "").Length;
				// 全角spaceのチェック
				int ZspaceCnt = str.Length - str.Replace("　", "").Length;

				//全て空白であれば設定終了
				if (str.Length <= spaceCnt + ZspaceCnt)
				{
					set_name_ = string.Empty;
					Next();
					return;
				}
				// The untruncated name is kept here. Truncation to the limit happens only if the
				// user confirms in OnClick_Ok.
				set_name_  = set_name;

				// 文字数を規定の文字数以上であれば
				if (cnt > length){
					// Both handlers are subscribed for this dialog open, and each handler removes
					// both, so whichever button is pressed leaves no subscription behind.
					fsm_.CommonPops2.OnClickOkEvent     += OnClick_Ok;
					fsm_.CommonPops2.OnClickCancelEvent += OnClick_Cancel;
					fsm_.CommonPops2.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_SET_NAME_ERORR_TITLE_40070), string.Format(TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_SET_NAME_ERORR_DETAIL_40071), length), "ＯＫ","キャンセル", false);
					fsm_.CommonPops2.Open();
				} else {
					fsm_.ClosetSetName = set_name_;
					Request();
				}
			}

			/// <summary>
			/// 新しい名前でxボタンを押しダアログを閉じる（クライアント側の文字数制限を超えた場合）.
			/// </summary>
			private void OnClick_Ok() {
				fsm_.CommonPops2.OnClickOkEvent -= OnClick_Ok;
				fsm_.CommonPops2.OnClickCancelEvent -= OnClick_Cancel;
				fsm_.CommonPops2.Close(() => {
					//文字列のカットを行なう.
					set_name_ = set_name_.Substring(0, (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EQUIPMENT_SET_NAME_LIMIT));
					
					fsm_.ClosetSetName = set_name_;
					Request();
				});
			}

			private void OnClick_Cancel() {
				fsm_.CommonPops2.OnClickOkEvent -= OnClick_Ok;
				fsm_.CommonPops2.OnClickCancelEvent -= OnClick_Cancel;
				fsm_.CommonPops2.Close(() => {
					// Cancel reopens the keyboard and stays in RenameState, so the user can type a
					// shorter name.
					StartUserInput();
				});
			}

			/// <summary>
			/// サーバーへリクエストを送る.
			/// </summary>
			private void Request()
			{
				var req_client = new CpChangeClosetInfoClient();
				// Sends ClosetSetName, which CheckSetNameLength or OnClick_Ok set just before.
				req_client.RequsetChangeClosetName(fsm_.SelectClosetIndex, fsm_.ClosetSetName, this);
			}

			/// <summary>
			/// リクエスト成功時のコールバック.
			/// </summary>
			/// <param name="response">レスポンス.</param>
			public void OnSucceeded_ChangeClosetInfo(ChangeClosetInfoResponse response) {
				// The response result is not inspected here. The state moves on, and Exit writes
				// the resolved name locally.
				Next();
			}

			/// <summary>
			/// レスポンス受信後、次に遷移させる.
			/// </summary>
			private void Next()
			{
				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Finished);
			}
		}

		/// <summary>
		/// 情報リセット時の処理ステート.
		/// </summary>
		protected class ResetInfoState : CpSceneBaseFsm.StateBase, ICpChangeClosetInfoClientListener {
			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;

			/// <summary>
			/// アプリのゲームMainの参照（キャッシュ用）.
			/// </summary>
			CpGameMain main_fsm_;

			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpClosetSceneFsm;
				// The game main is cached because OnSucceeded_ChangeClosetInfo resets the
				// container entry through it.
				main_fsm_ = fsm_.GetGameMain();

				fsm_.CommonPopS2Script.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40075), string.Format(TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40076), fsm_.GetNowSelectedCloset().ClosetName), TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40077), "キャンセル", false);
				fsm_.CommonPopS2Script.OnClickOkEvent += OnClickOk;
				fsm_.CommonPopS2Script.OnClickCancelEvent += OnClickClose;
				fsm_.CommonPopS2Script.Open(() => { });
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			/// <summary>
			/// オブジェクトがステートから出た時に呼ばれる.
			/// </summary>
			public override void Exit()
			{
				fsm_.CommonPopS2Script.OnClickOkEvent -= OnClickOk;
				fsm_.CommonPopS2Script.OnClickCancelEvent -= OnClickClose;
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
			}

			/// <summary>
			/// OKボタンクリック時のコールバック.
			/// </summary>
			private void OnClickOk()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Request();
			}

			/// <summary>
			/// リクエスト実行.
			/// </summary>
			private void Request()
			{
				var req_client = new CpChangeClosetInfoClient();
				// This is the only action state that shows a transparent loading overlay while its
				// request is pending. The success callback hides it.
				req_client.RequsetResetInfo(fsm_.SelectClosetIndex, this);
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
			}

			/// <summary>
			/// リクエスト成功時のコールバック.
			/// </summary>
			/// <param name="response">レスポンス.</param>
			public void OnSucceeded_ChangeClosetInfo(ChangeClosetInfoResponse response) {
				// A non-zero result shows the error popup with Request as the retry. On success,
				// the selected container entry is reset locally, and the detail popup closes
				// before Finished returns to IdleState.
				fsm_.GetCommonLoading().Hide();
				if (response.result != 0) {
					fsm_.ShowErrorMessage(Request);
					return;
				}

				//ダイアログ閉じる
				fsm_.CommonPopS2Script.Close( () => {} );

				//情報リセット

				main_fsm_.UserInfo.ClosetContainer.List[fsm_.SelectClosetIndex].Reset();


				fsm_.DontDestroy();
				fsm_.ClosetDetailAnimation.Close(() => {
					Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Finished);
				});
			}

			/// <summary>
			/// 閉じるボタンクリック時のコールバック.
			/// </summary>
			private void OnClickClose()
			{
				// Does nothing unless the detail popup is open. Otherwise it closes the dialog and
				// sends Back to return to DialogState.
				if (!fsm_.closet_detail_animation_.IsOpened) {
					return;
				}
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CommonPopS2Script.Close();

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Back);
			}
		}

		/// <summary>
		/// 登録処理ステート
		/// </summary>
		protected class ResistInfoState : CpSceneBaseFsm.StateBase, ICpChangeClosetInfoClientListener {
			/// <summary>
			/// フィールドからのキャッシュ用変数.
			/// </summary>
			CpClosetSceneFsm fsm_;


			/// <summary>
			/// オブジェクトがステートに入った時に呼ばれる.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpClosetSceneFsm;

				// Same dialog flow as ResetInfoState, with the register texts and the selected
				// set's name in the message.
				fsm_.CommonPopS2Script.SetUp(TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40078), string.Format(TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40079), fsm_.GetNowSelectedCloset().ClosetName), TextTablePeer.GetText(TextTablePeer.KEY.CLOSET_40080), "キャンセル", false);
				fsm_.CommonPopS2Script.OnClickOkEvent += OnClickOk;
				fsm_.CommonPopS2Script.OnClickCancelEvent += OnClickClose;
				fsm_.CommonPopS2Script.Open(() => { });
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			/// <summary>
			/// オブジェクトがステートから出た時に呼ばれる.
			/// </summary>
			public override void Exit()
			{
				fsm_.CommonPopS2Script.OnClickOkEvent -= OnClickOk;
				fsm_.CommonPopS2Script.OnClickCancelEvent -= OnClickClose;
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
			}

			/// <summary>
			/// OKボタンクリック時のコールバック.
			/// </summary>
			private void OnClickOk()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Request();
			}

			/// <summary>
			/// リクエスト実行.
			/// </summary>
			private void Request()
			{
				var req_client = new CpChangeClosetInfoClient();
				// Asks the server to store the current loadout in the selected slot, then disables
				// the back key while the request is pending.
				req_client.RequsetRegistInfo(fsm_.SelectClosetIndex, this);
				fsm_.SetOnPressBackKeyCallback(CpChopinGameUtility.DummyFunction);
			}

			/// <summary>
			/// リクエスト成功時のコールバック.
			/// </summary>
			/// <param name="response">レスポンス.</param>
			public void OnSucceeded_ChangeClosetInfo(ChangeClosetInfoResponse response) {
				fsm_.GetCommonLoading().Hide();
				if (response.result != 0) {
					fsm_.ShowErrorMessage(Request);
					return;
				}

				//ダイアログ閉じる
				fsm_.CommonPopS2Script.Close( () => {} );


				var game_main = fsm_.GetGameMain();
				var closet_info = fsm_.GetNowSelectedCloset();
				// On success, the current character is copied into the selected entry, and the
				// entry's TotalPower is computed from the current character so the list shows it
				// without another full recalculation.
				closet_info.Import(game_main.UserInfo.CurrentCharacter);
				closet_info.TotalPower = CpStatusCalculator.Instance.CalculateStatusParameter(game_main.UserInfo.CurrentCharacter).TotalPower;

				fsm_.DontDestroy();
				// Finished is sent after the detail closes, which returns to IdleState with the
				// popup hidden.
				fsm_.ClosetDetailAnimation.Close(() => {
					Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Finished);
				});
			}

			/// <summary>
			/// 閉じるボタンクリック時のコールバック.
			/// </summary>
			private void OnClickClose()
			{
				// Ignores the press unless the detail popup is open, so the dialog closes and Back
				// is sent only while the detail is shown.
				if (!fsm_.closet_detail_animation_.IsOpened) {
					return;
				}
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CommonPopS2Script.Close();

				this.Fsm.SendEvent((int)CpClosetSceneFsm.StateEvent.Back);
			}
		}
	}
}
