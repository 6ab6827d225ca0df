/*
 * Runs a closet dialog as a state machine whose states are the nested classes: a list of saved
 * character sets (closets) and a detail panel for the chosen set. InitState refreshes each
 * closet's job names and power, then builds the list, the hidden detail panel and a hidden
 * two-button popup. IdleState waits for a cell tap, fills the detail panel's normal, avatar and
 * auxiliary blocks, and queues thumbnail loads; DetailsOpenState plays the open animation, and
 * DetailsState routes the panel's buttons. The rename, reset, register and equip states each send
 * one server request through SyncState, which retries through an error dialog on failure, and then
 * return to DetailsState or IdleState. The states share SelectClosetIndex, ClosetSetName, the
 * saved back-key callback and a thumbnail queue that Update services one load at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Canvas and OwnerScene must be assigned before InitState runs. CreatePrefabs adds the list to
	/// the canvas, and several states cast the owner scene to CpSceneBaseWith3DModel or
	/// CpClosetSceneFsm.
	/// </summary>
	public class CpClosetDialogFsm : CpStateMachineBehaviourBaseWithManager
	{
		// #. ステータス....
		protected enum StateEvent
		{
			/// <summary>
			/// These values are passed to SendEvent as ints, and InitStateTable maps them to
			/// transitions. Finished leads to a different state depending on the current one, and
			/// Back is used only by the three confirmation states to return to DetailsState.
			/// </summary>
			Finished,
			Back,
			ChangeSetName,
			ResetInfo,
			ResistInfo,
			EquippingInfo,

			Pause,
			Resume,
		}

		/// <summary>
		/// Used as an index into the detail controller's ListBlockParam and into its rows. The
		/// values must match the order in which CreateClosetBlockParam adds the blocks.
		/// </summary>
		public enum BlockCategory
		{
			Normal = 0,
			Avatar = 1,
			AuxEquip = 2
		}

		/// <summary>
		/// For the normal and avatar blocks this value is the Category of a ThumbnailRequestParam.
		/// OnCompleteLoadThumbnail indexes kPositionEquipType with it, so values 0 to 9 must keep
		/// the same order as that array. Other (10) has no entry there.
		/// </summary>
		public enum EquipPosition
		{
			Head = 0,                       // 頭
			Armor = 1,                      // 鎧
			Gauntlet = 2,                   // 篭手
			Boots = 3,                      // 靴
			RightHand = 4,                  // 主武器
			LeftHand = 5,                   // 盾
			SubWeapon1 = 6,                 // サブ武器
			SubWeapon2 = 7,                 // サブ武器
			SubWeapon3 = 8,                 // サブ武器
			SubWeapon4 = 9,                 // サブ武器

			Other = 10,                     // その他
		}

		/// <summary>
		/// Used to index list_bg_icon_, which therefore needs at least seven sprites in this order.
		/// </summary>
		public enum EquipTypeBg
		{
			Head = 0,                       // 背景
			Armor = 1,                      // 背景
			Gauntlet = 2,                   // 背景
			Boots = 3,                      // 背景
			Equip = 4,                      // 背景
			Weapon = 5,                     // 背景
			Shield = 6,                     // 背景
		}


		public const int NUM_CLOSET_CELL_CACHE = 30;

		// #. プレハブ
		[SerializeField]
		protected GameObject prefab_closet_list_;

		[SerializeField]
		protected GameObject prefab_closet_detail_;

		[SerializeField]
		protected GameObject prefab_common_pops2_;

		[SerializeField]
		protected GameObject prefab_tableview_;

		[SerializeField]
		protected GameObject prefab_tableview_cell_;

		[SerializeField]
		protected GameObject prefab_detail_cell_;

		[SerializeField]
		protected GameObject prefab_detail_inner_cell_;

		[SerializeField]
		protected Sprite equip_thumbnail_none_icon_;

		[SerializeField]
		protected Sprite invalid_job_icon_;

		[SerializeField]
		protected Sprite equip_attribute_none_icon_;

		[SerializeField]
		protected Sprite sprite_null_;

		[SerializeField]
		protected Sprite sprite_lock_;

		[SerializeField]
		protected Sprite sprite_invisible_;

		/// <summary>
		/// The instantiated detail panel on the foreground canvas. It stays inactive until the open
		/// animation shows it, and ReleaseDetailCanvas destroys it.
		/// </summary>
		protected GameObject closet_detail_ = null;
		protected GameObject yes_no_dialog_ = null;

		/// <summary>
		/// Taken from the instantiated list prefab. CreateClosetList reads its list area, and
		/// IdleState attaches the help click handler to it.
		/// </summary>
		protected CpClosetDialogBind closet_dialog_bind_script_ = null;
		protected CpClosetListViewController closet_listview_controller_ = null;
		protected CpUIButtonEventBinder detail_dialog_button_event_binder_ = null;
		protected CpClosetDetailBinder closet_detail_binder_ = null;
		protected CpCharaSetDetailPopupAnimation closet_detail_animation_ = null;
		protected CpCommonPopS2Btn common_pops2_script_ = null;
		/// <summary>
		/// Drives the three-row detail table. CreateClosetBlockParam fills its ListBlockParam, and
		/// OnCompleteLoadThumbnail writes into those entries.
		/// </summary>
		protected CpClosetDetailViewController closet_detail_view_controller_ = null;
		protected CpCanvas canvas_ = null;
		protected CpSceneBaseFsm owner_scene_ = null;

		/// <summary>
		/// Stays -1 until IdleState records a tapped cell. Every lookup of the selected closet
		/// indexes ClosetContainer.List with this value, so that lookup is only valid after the
		/// first tap.
		/// </summary>
		protected int select_closet_index_ = -1;
		/// <summary>
		/// Holds the name that a NameChange request sends. ChangeSetNameState writes it before
		/// calling Request and again in ExitImpl.
		/// </summary>
		protected string closet_set_name_ = string.Empty;

		// #. 属性アイコン
		[SerializeField]
		protected List<Sprite> list_attribute_icon_;

		// #. 装着位置アイコン
		[SerializeField]
		protected List<Sprite> list_position_icon_;

		// #. 装着区分アイコン背景
		[SerializeField]
		protected List<Sprite> list_bg_icon_;


		// #. イベント
		public Action callback_detail_opened_;
		/// <summary>
		/// Each of these is invoked only when set. The opened callback runs after the open
		/// animation, and the closed callback runs after any close animation of the detail panel.
		/// </summary>
		public Action callback_detail_closed_;


		// #. バックキーフック
		protected Action backkeyevent_;

		// #. Thumbnailロードキュー
		private Queue<CpBaseItemThumbnailInfo> queue_load_thumbnail_;
		/// <summary>
		/// True from the moment a queued load starts until OnCompleteLoad_Sprite runs. While it is
		/// true, no further load starts.
		/// </summary>
		private bool is_requesting_;



		// #. マジックナンバー
		private static readonly float kAuxEquipAdjustHeight = 8.0f;


		// --------------------------------------------
		public bool IsLaunching()
		{
			// Returns false while the current state is InitState and true in every other state.
			return (typeof(InitState) != state_machine_.CurrentStateType);
		}


		// --------------------------------------------
		public void UpdateClosetViewableInfo()
		{
			// Updates each closet in place. A job id of 0 or less gives an empty job name, and an
			// invalid closet gets a TotalPower of 0 without any calculation.
			var game_main = GetGameMain();
			// A single copy of the current character is reused for every closet. Each valid closet
			// overwrites its jobs and equipment before the power is calculated, so no values carry
			// over between closets.
			CpCharaSaveFormat csf = new CpCharaSaveFormat(game_main.UserInfo.CurrentCharacter);

			// ●クローゼットデータ
			foreach (var closet in game_main.ClosetContainer.List)
			{
				// #. MainJobが存在するならJobNameを再構築する.
				if (closet.MainJobId > 0)
				{
					var main_job_table = game_main.MasterData.GetJobInfoAtJobId(closet.MainJobId);
					closet.MainJobName = main_job_table.JobName;
				}
				else
				{
					closet.MainJobName = string.Empty;
				}

				// #. SubJobのJobNameかつ存在するなら再構築する.
				if (closet.SubJobId > 0)
				{
					var sub_job_table = game_main.MasterData.GetJobInfoAtJobId(closet.SubJobId);
					closet.SubJobName = sub_job_table.JobName;
				}
				else
				{
					closet.SubJobName = string.Empty;
				}

				// #. 戦力値
				if (closet.IsValid() == true)
				{
					csf.MainJobId.Value = closet.MainJobId;
					csf.SubJobId.Value = closet.SubJobId;
					csf.EquipmentInfo.MainWeaponId = closet.EquipmentInfo.MainWeaponId;
					csf.EquipmentInfo.SubWeapon1Id = closet.EquipmentInfo.SubWeapon1Id;
					csf.EquipmentInfo.SubWeapon2Id = closet.EquipmentInfo.SubWeapon2Id;
					csf.EquipmentInfo.SubWeapon3Id = closet.EquipmentInfo.SubWeapon3Id;
					csf.EquipmentInfo.SubWeapon4Id = closet.EquipmentInfo.SubWeapon4Id;
					csf.EquipmentInfo.HeadId = closet.EquipmentInfo.HeadId;
					csf.EquipmentInfo.ArmorId = closet.EquipmentInfo.ArmorId;
					csf.EquipmentInfo.GauntletId = closet.EquipmentInfo.GauntletId;
					csf.EquipmentInfo.BootsId = closet.EquipmentInfo.BootsId;
					// The avatar looks ids are copied as well, so the status calculation sees the
					// closet's full outfit and not the character's current one.
					csf.EquipmentLooksInfo.HeadId = closet.EquipmentLooksInfo.HeadId;
					csf.EquipmentLooksInfo.ArmorId = closet.EquipmentLooksInfo.ArmorId;
					csf.EquipmentLooksInfo.GauntletId = closet.EquipmentLooksInfo.GauntletId;
					csf.EquipmentLooksInfo.BootsId = closet.EquipmentLooksInfo.BootsId;
					csf.EquipmentInfo.ShieldId = closet.EquipmentInfo.ShieldId;
					// Cleared before copying because the list is shared across loop passes.
					// Without this, auxiliary items from earlier closets would be added to this
					// one.
					csf.EquipmentInfo.ClearAuxiliaryEquipmentInfoList();
					for (int i = 0; i < closet.EquipmentInfo.AuxiliaryEquipmentInfoList.Count; ++i)
					{
						csf.EquipmentInfo.SetAuxiliaryEquipment(closet.EquipmentInfo.AuxiliaryEquipmentInfoList[i].SlotId, closet.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId);
					}
					// Job parameters are recalculated before the status calculation so that
					// TotalPower reflects the closet's jobs and not the character's current ones.
					csf.CalculationJobParameter();
					var sp = CpStatusCalculator.Instance.CalculateStatusParameter(csf);
					// Only TotalPower is kept from the calculated status. The temporary copy is
					// discarded after the loop.
					closet.TotalPower = sp.TotalPower;
				}
				else
				{
					closet.TotalPower = 0;
				}
			}
		}


		// --------------------------------------------
		public void ReleaseDetailCanvas()
		{
			// Each reference is set to null after Destroy, so a second call skips objects that are
			// already gone. The component references taken from the panel are not cleared here.
			if (null != closet_detail_)
			{
				GameObject.Destroy(closet_detail_);
				closet_detail_ = null;
			}

			if (null != common_pops2_script_)
			{
				GameObject.Destroy(common_pops2_script_.gameObject);
				common_pops2_script_ = null;
			}
		}


		// --------------------------------------------
		protected override void Awake()
		{
			base.Awake();
		}


		// --------------------------------------------
		protected override void Update()
		{
			base.Update();

			// The thumbnail queue is serviced once per frame, after the base update.
			Update_RequestThmbnailLoad();
		}


		// --------------------------------------------
		protected CpCanvas GetCanvas()
		{
			return canvas_;
		}


		// --------------------------------------------
		protected override bool SetupEnvironment()
		{
			// The prefabs and the thumbnail queue are built only when the base setup succeeds, and
			// false is passed back otherwise. AddLoadThumbnail depends on this having run.
			if (base.SetupEnvironment() == true)
			{
				CreatePrefabs();

				SetupThmbnailLoadEnvironment();
				return true;
			}
			return false;
		}


		// --------------------------------------------
		protected void CreatePrefabs()
		{
			// Order of creation: the list goes on the canvas, the hidden detail panel on the
			// foreground canvas, then the list table view inside the list area, then the hidden
			// popup. CreateClosetList reads closet_dialog_bind_script_ without a check, so
			// prefab_closet_list_ has to be assigned.
			RectTransform list_root_tf = null;

			//===============================
			if (null != prefab_closet_list_)
			{
				var ui = GameObject.Instantiate<GameObject>(prefab_closet_list_);

				list_root_tf = ui.GetComponent<RectTransform>();
				closet_dialog_bind_script_ = ui.GetComponent<CpClosetDialogBind>();

				GetCanvas().AddUI(ui);
				// Sibling index 0 places the list behind other UI already on this canvas.
				list_root_tf.SetSiblingIndex(0);
			}


			//===============================
			if (null != prefab_closet_detail_)
			{
				// The binder, the button event binder and the popup animation are all read from
				// the root of the detail panel, so that root must carry all three components.
				closet_detail_ = GameObject.Instantiate<GameObject>(prefab_closet_detail_);
				detail_dialog_button_event_binder_ = closet_detail_.GetComponent<CpUIButtonEventBinder>();
				closet_detail_binder_ = closet_detail_.GetComponent<CpClosetDetailBinder>();
				closet_detail_animation_ = closet_detail_.GetComponent<CpCharaSetDetailPopupAnimation>();

				// The foreground canvas holds the detail panel, the popup and the error dialog, so
				// they appear above the list.
				GetForeGroundCanvas().AddUI(closet_detail_);

				// #. キャラ設定詳細パネルのテーブルビュー作成
				CreateDetaileTableView(closet_detail_binder_.TransformTableViewRoot);

				// #. 不可視.
				closet_detail_.SetActive(false);
			}


			//===============================
			// #. スロットのスクロールエリアにスロットキャラを生成します
			CreateClosetList(closet_dialog_bind_script_.TransformListArea);


			//===============================
			if (null != prefab_common_pops2_)
			{
				// A single two-button popup is created here and kept hidden. The rename, reset,
				// register and equip states all reuse it, each attaching and removing its own
				// handlers.
				GameObject obj = GameObject.Instantiate<GameObject>(prefab_common_pops2_);

				common_pops2_script_ = obj.GetComponent<CpCommonPopS2Btn>();
				GetForeGroundCanvas().AddUI(obj);
				obj.SetActive(false);
			}
		}


		// --------------------------------------------
		protected void CreateDetaileTableView(RectTransform trans)
		{
			// Builds the detail table view inside trans. The area size is read from trans at this
			// moment, so trans must already have its final layout size.
			GameObject obj = GameObject.Instantiate<GameObject>(prefab_tableview_);
			CpTableView table_view = obj.GetComponent<CpTableView>();
			RectTransform rt = obj.GetComponent<RectTransform>();

			rt.SetParent(trans, false);

			// Attaches the detail controller to the new table view object, using the row-cell and
			// inner-cell prefabs.
			var cool_view_controller = CpClosetDetailViewController.AddComponentTo(obj, prefab_detail_cell_, prefab_detail_inner_cell_);
			closet_detail_view_controller_ = cool_view_controller;

			// An empty CpClosetInfo builds placeholder blocks, so the controller's Setup and its
			// first visible-count call find the three blocks already present before any closet is
			// chosen.
			CreateClosetBlockParam(new CpClosetInfo(0));

			// 描画領域を指定
			cool_view_controller.TableView.AreaWidth = trans.rect.width;
			cool_view_controller.TableView.AreaHeight = trans.rect.height;
			cool_view_controller.TableView.Setup();

			// クローゼットの一覧表示テーブルビューコントローラに委譲します
			cool_view_controller.Setup();

			// セルを縦方向に上から下に並べる
			table_view.ChangeViewMode(CpTableView.ViewMode.VerticalUpToDown);

			// 3つのセルを表示する
			cool_view_controller.GetVisibilityContentsCount(true);
		}


		// --------------------------------------------
		protected void CreateClosetBlockParam(CpClosetInfo closet_info)
		{
			// The list is rebuilt from scratch on each call. CreateClosetBlockInnerCell depends on
			// the order added below: row 0 for normal, row 1 for avatar, row 2 for auxiliary.
			closet_detail_view_controller_.ListBlockParam.Clear();

			// The normal block has ten entries in this fixed order: main weapon, four sub weapons,
			// shield, head, armor, gauntlet, boots. This order differs from EquipPosition, which
			// is why OnCompleteLoadThumbnail finds normal and avatar entries by EquipType and not
			// by position.
			CpClosetDetailViewCellBlockParam param_normal = new CpClosetDetailViewCellBlockParam();
			param_normal.SetBlockTitle("通常装備");

			// EquipIndex turns the stored user equipment id into a position in
			// EquipmentContainer.List, or -1. NewEquipmentInfo builds the cell data from that
			// position. SpriteNull is the initial lock sprite, and OnCompleteLoadThumbnail later
			// replaces it with SpriteLock for locked slots.
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.MainWeaponId), list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.MAIN_WEAPON, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.SubWeapon1Id), list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON1, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.SubWeapon2Id), list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON2, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.SubWeapon3Id), list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON3, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.SubWeapon4Id), list_bg_icon_[(int)EquipTypeBg.Weapon], CpItemIcon.EQUIP_TYPE.SUB_WEAPON4, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.ShieldId), list_bg_icon_[(int)EquipTypeBg.Shield], CpItemIcon.EQUIP_TYPE.LEFT_WEAPON, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.HeadId), list_bg_icon_[(int)EquipTypeBg.Head], CpItemIcon.EQUIP_TYPE.HEAD, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.ArmorId), list_bg_icon_[(int)EquipTypeBg.Armor], CpItemIcon.EQUIP_TYPE.ARMOR, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.GauntletId), list_bg_icon_[(int)EquipTypeBg.Gauntlet], CpItemIcon.EQUIP_TYPE.GAUNTLET, SpriteNull));
			param_normal.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentInfo.BootsId), list_bg_icon_[(int)EquipTypeBg.Boots], CpItemIcon.EQUIP_TYPE.BOOTS, SpriteNull));


			CpClosetDetailViewCellBlockParam param_avatar = new CpClosetDetailViewCellBlockParam();
			param_avatar.SetBlockTitle("アバター装備");

			// The avatar block reads EquipmentLooksInfo and not EquipmentInfo. Its four entries
			// use the same types as the last four normal slots, so a Find by type matches one
			// entry per type.
			param_avatar.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentLooksInfo.HeadId),     list_bg_icon_[(int)EquipTypeBg.Head], CpItemIcon.EQUIP_TYPE.HEAD,     SpriteNull));
			param_avatar.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentLooksInfo.ArmorId),    list_bg_icon_[(int)EquipTypeBg.Armor], CpItemIcon.EQUIP_TYPE.ARMOR,    SpriteNull));
			param_avatar.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentLooksInfo.GauntletId),  list_bg_icon_[(int)EquipTypeBg.Gauntlet], CpItemIcon.EQUIP_TYPE.GAUNTLET,  SpriteNull));
			param_avatar.EquipmentList.Add(NewEquipmentInfo(EquipIndex(closet_info.EquipmentLooksInfo.BootsId),     list_bg_icon_[(int)EquipTypeBg.Boots], CpItemIcon.EQUIP_TYPE.BOOTS,     SpriteNull));


			CpClosetDetailViewCellBlockParam param_aux = new CpClosetDetailViewCellBlockParam();
			param_aux.SetBlockTitle("補助装備");

			// One entry is added per element of the closet's auxiliary list, in list order.
			// OnCompleteLoadThumbnail addresses these entries by their position, so the block has
			// no entries when the closet has no auxiliary items.
			foreach (var aux in closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList)
			{
				param_aux.EquipmentList.Add(NewEquipmentInfo(EquipIndex(aux.UserEquipmentId), list_bg_icon_[(int)EquipTypeBg.Equip], CpItemIcon.EQUIP_TYPE.NON, SpriteNull));
			}
			// The auxiliary block's parameter is shifted down by kAuxEquipAdjustHeight, while
			// CreateClosetBlockInnerCell sets the row-2 cell to +kAuxEquipAdjustHeight.
			param_aux.IconHeightBias = -kAuxEquipAdjustHeight;


			closet_detail_view_controller_.ListBlockParam.Add(param_normal);
			closet_detail_view_controller_.ListBlockParam.Add(param_avatar);
			closet_detail_view_controller_.ListBlockParam.Add(param_aux);
		}


		// --------------------------------------------
		protected int GetAttributeIconIndex(int equipment_index)
		{
			// Converts a container position to its status info, or to null for -1, and then uses
			// the status-info overload to choose the attribute icon.
			CpEquipmentStatusInfo esi = null;
			// -1 marks an empty slot. Any other value is used directly as a position in
			// EquipmentList, so it must be in range.
			if (equipment_index != -1)
			{
				esi = GetGameMain().EquipmentContainer.List[equipment_index];
			}
			return GetAttributeIconIndex(esi);
		}

		// --------------------------------------------
		// The closet and character hold user equipment ids; the helpers below take a position in
		// EquipmentContainer.List, -1 for no equipment.
		public int EquipIndex(ulong user_equipment_id)
		{
			// The return value is whatever TryGetListIndex writes to list_index, whether or not
			// the lookup succeeded. Callers treat -1 as an empty slot.
			int list_index;
			GetGameMain().EquipmentContainer.TryGetListIndex(user_equipment_id, out list_index);
			return list_index;
		}


		// --------------------------------------------
		// The built cell info takes the user equipment id, thumbnail path, equip type and element
		// in place of an index and icon sprites. -1 marks an empty slot.
		protected CpClosetDetailViewCellBlockParam.CpClosetDetailEquipmentInfo NewEquipmentInfo(int equipment_index, Sprite spr_bg, CpItemIcon.EQUIP_TYPE type, Sprite spr_lock)
		{
			// An empty slot becomes user id 0 with an empty thumbnail path and element INVALID,
			// but it keeps its background sprite and equip type.
			if (equipment_index == -1)
			{
				return new CpClosetDetailViewCellBlockParam.CpClosetDetailEquipmentInfo(0, spr_bg, EnumDefine.ASSET_CATEGORY.EQUIP, string.Empty, type, EnumDefine.Element.INVALID, spr_lock);
			}
			var esi = GetGameMain().EquipmentContainer.List[equipment_index];
			return new CpClosetDetailViewCellBlockParam.CpClosetDetailEquipmentInfo(esi.UserEquipmentId, spr_bg, EnumDefine.ASSET_CATEGORY.EQUIP, esi.ThumbnailPath, type, esi.Element, spr_lock);
		}


		// --------------------------------------------
		// The built detail cells load thumbnails from ThumbnailPath themselves, so of a delivered
		// sprite only the lock sprite of a closed slot is kept, on the icon the request names.
		private static readonly CpItemIcon.EQUIP_TYPE[] kPositionEquipType = {
			CpItemIcon.EQUIP_TYPE.HEAD, CpItemIcon.EQUIP_TYPE.ARMOR, CpItemIcon.EQUIP_TYPE.GAUNTLET, CpItemIcon.EQUIP_TYPE.BOOTS,
			CpItemIcon.EQUIP_TYPE.MAIN_WEAPON, CpItemIcon.EQUIP_TYPE.LEFT_WEAPON, CpItemIcon.EQUIP_TYPE.SUB_WEAPON1,
			CpItemIcon.EQUIP_TYPE.SUB_WEAPON2, CpItemIcon.EQUIP_TYPE.SUB_WEAPON3, CpItemIcon.EQUIP_TYPE.SUB_WEAPON4 };
		/// <summary>
		/// For the auxiliary block, Category is a slot position, and a position past the end of the
		/// list gives null. For the other blocks, Category is an EquipPosition mapped to an equip
		/// type. Example: SubWeapon2 is 7, kPositionEquipType[7] is SUB_WEAPON2, and the Find lands
		/// on entry 2 of the normal block. An unmatched type also gives null.
		/// </summary>
		public void OnCompleteLoadThumbnail(Sprite sprite, object user_data)
		{
			var param = (ThumbnailRequestParam)user_data;
			var list = closet_detail_view_controller_.ListBlockParam[param.Block].EquipmentList;
			var info = (param.Block == (int)BlockCategory.AuxEquip)
				? (param.Category < list.Count ? list[param.Category] : null)
				: list.Find(e => e.EquipType == kPositionEquipType[param.Category]);
			// The sprite is compared by reference with the serialized lock sprite. A loaded
			// thumbnail, a null sprite or SpriteNull never matches, so those deliveries leave the
			// entry as it was.
			if (info != null && sprite == SpriteLock)
			{
				info.SpriteLock = sprite;
			}
		}


		// --------------------------------------------
		protected void CreateClosetBlockInnerCell()
		{
			CpClosetDetailViewCell cell;
			// Rows 0, 1 and 2 line up with the normal, avatar and auxiliary block params. These
			// cells were created when the table view was first set up with placeholder blocks, and
			// they are reused for every closet.
			cell = closet_detail_view_controller_.CellForRowAtIndexPath(0) as CpClosetDetailViewCell;
			CpClosetDetailViewCell cell_avatar = closet_detail_view_controller_.CellForRowAtIndexPath(1) as CpClosetDetailViewCell;
			CpClosetDetailViewCell cell_none = closet_detail_view_controller_.CellForRowAtIndexPath(2) as CpClosetDetailViewCell;
			// Must be set before CreateInnerCell below, which builds the inner icons.
			cell_none.IconHeightBias = kAuxEquipAdjustHeight;

			cell.CreateInnerCell();
			cell_avatar.CreateInnerCell();
			cell_none.CreateInnerCell();
		}


		// --------------------------------------------
		protected void ReLayoutClosetDetailBlock()
		{
			// #. ブロック数のリフレッシュ
			closet_detail_view_controller_.GetVisibilityContentsCount(true);

			// #. リレイアウト
			closet_detail_view_controller_.TableView.ReLayout();
		}


		// --------------------------------------------
		protected void CreateClosetList(RectTransform parent)
		{
			// Builds the list table view inside parent. The controller is created with the closet
			// count at this moment, so the list length is fixed when it is built.
			GameObject obj = GameObject.Instantiate<GameObject>(prefab_tableview_);
			CpTableView table_view = obj.GetComponent<CpTableView>();
			RectTransform rt = obj.GetComponent<RectTransform>();

			rt.SetParent(parent, false);

			closet_listview_controller_ = CpClosetListViewController.AddComponentTo(obj, prefab_tableview_cell_, game_main_.ClosetContainer.List.Count);
			closet_listview_controller_.InValidJobIcon = invalid_job_icon_;
			closet_listview_controller_.ClosetContainer = GetGameMain().ClosetContainer;

			// List cells get their job icon path and thumbnail loads from this object. Their loads
			// go through RequestThumbnailFunction and not through the one-at-a-time queue.
			closet_listview_controller_.GetThumbnailPathFunction = GetJobIconPath;
			closet_listview_controller_.RequestThumbnailFunction = RequestThumbnailFunction;	// リクエストを委譲

			// 描画領域を指定
			closet_listview_controller_.TableView.AreaWidth = closet_dialog_bind_script_.TransformListArea.rect.width;
			closet_listview_controller_.TableView.AreaHeight = closet_dialog_bind_script_.TransformListArea.rect.height;
			closet_listview_controller_.TableView.Setup();

			// クローゼットの一覧表示テーブルビューコントローラに委譲します
			closet_listview_controller_.Setup();

			// インデックスリストを作成する
			for (int i = 0; i < game_main_.ClosetContainer.List.Count; ++i)
			{
				// IndexList maps row to closet position one to one, so row i shows closet i of
				// ClosetContainer.List.
				closet_listview_controller_.IndexList.Add(i);
			}

			// セルを縦方向に上から下に並べる
			table_view.ChangeViewMode(CpTableView.ViewMode.VerticalUpToDown);

			// 表示可能察側領域を表示する
			closet_listview_controller_.GetVisibilityContentsCount(true);
		}


		// --------------------------------------------
		protected void RequestThumbnailFunction(CpBaseItemThumbnailInfo info)
		{
			// Loads at once, without using the queue, so list-cell icons can load at the same time
			// as queued detail thumbnails. The first sprite, or null when nothing loaded, is
			// passed back with true as the second argument.
			LoadSprite(info.ResourceURI, delegate(Sprite[] sp)
				{
					if ((sp != null) && (sp.Length > 0))
					{
						// ロードしはスプライトを帰してもらう
						info.CallbackDelegater(sp[0], true);
					}
					else
					{
						info.CallbackDelegater(null, true);
					}
				});
			}


		// --------------------------------------------
		protected int GetAttributeIconIndex(CpEquipmentStatusInfo esi)
		{
			// Maps an attribute to a position in list_attribute_icon_. Example: FIRE gives 0 and
			// ICE gives 3. A null input or an unlisted attribute falls through to the default
			// below.
			if (esi != null)
			{
				switch (esi.Attribute)
				{
					// #. 火
					case EnumDefine.ATTRIBUTE.FIRE:
						{
							return 0;
						}
					// #. 氷
					case EnumDefine.ATTRIBUTE.ICE:
						{
							return 3;
						}
					// #. 風
					case EnumDefine.ATTRIBUTE.WIND:
						{
							return 1;
						}
					// #. 雷
					case EnumDefine.ATTRIBUTE.THUNDER:
						{
							return 2;
						}
					// #. 光
					case EnumDefine.ATTRIBUTE.SHINE:
						{
							return 4;
						}
					// #. 闇
					case EnumDefine.ATTRIBUTE.DARK:
						{
							return 5;
						}
				}
			}

			// 6 is the icon used for no equipment or an attribute not listed here.
			// list_attribute_icon_ needs at least 7 entries, in the order fire, wind, thunder,
			// ice, shine, dark, none.
			return 6;
		}


		// --------------------------------------------
		protected CpClosetInfo GetNowSelectedCloset()
		{
			// Indexes with SelectClosetIndex directly, so this is valid only after a cell tap has
			// set it in range.
			return GetGameMain().ClosetContainer.List[SelectClosetIndex];
		}


		// ====================================================================
		// プロパティ
		// ====================================================================
		// --------------------------------------------
		public Sprite SpriteNull
		{
			get { return sprite_null_; }
		}


		// --------------------------------------------
		public Sprite SpriteLock
		{
			get { return sprite_lock_; }
		}


		// --------------------------------------------
		public Sprite SpriteInvisible
		{
			get { return sprite_invisible_; }
		}


		// --------------------------------------------
		public GameObject ClosetDetail
		{
			get { return closet_detail_; }
		}


		// --------------------------------------------
		public CpClosetListViewController ClosetListViewController
		{
			get { return closet_listview_controller_; }
		}


		// --------------------------------------------
		public CpUIButtonEventBinder DetailDialogButtonEventBinder
		{
			get { return detail_dialog_button_event_binder_; }
		}


		// --------------------------------------------
		public CpClosetDetailBinder ClosetDetailBinder
		{
			get { return closet_detail_binder_; }
		}


		// --------------------------------------------
		public CpCharaSetDetailPopupAnimation ClosetDetailAnimation
		{
			get { return closet_detail_animation_; }
		}


		// --------------------------------------------
		public CpCommonPopS2Btn CommonPopS2Script
		{
			get { return common_pops2_script_; }
		}


		// --------------------------------------------
		public int SelectClosetIndex
		{
			get { return select_closet_index_; }
			set { select_closet_index_ = value; }
		}


		// --------------------------------------------
		public string ClosetSetName
		{
			get { return closet_set_name_; }
			set { closet_set_name_ = value; }
		}


		// --------------------------------------------
		public CpCanvas Canvas
		{
			// Must be set before SetupEnvironment, because CreatePrefabs adds the list UI through
			// GetCanvas and does not check it.
			set { canvas_ = value; }
		}


		// --------------------------------------------
		public CpSceneBaseFsm OwnerScene
		{
			// The states hook and restore the scene's back-key callback through this reference,
			// and they call DontDestroy on it before a close animation.
			set { owner_scene_ = value; }
		}


		// --------------------------------------------
		protected CpCommonPopS2Btn CommonPops2
		{
			// Returns the same popup as CommonPopS2Script. ChangeSetNameState uses this name and
			// the confirmation states use the public one.
			get { return common_pops2_script_; }
		}


		// --------------------------------------------
        protected override void InitStateTable()
		{
			// #. 初期状態定義
			state_machine_.AddTransition<InitState, IdleState>((int)StateEvent.Finished);
            // Leaving Idle on Finished always opens details. IdleState sends Finished only after a
            // cell has been tapped and the detail data is ready.
            state_machine_.AddTransition<IdleState, DetailsOpenState>((int)StateEvent.Finished);

			// Pause is accepted only from IdleState. PauseState does nothing, but leaving Idle
			// removes its tap and help handlers, so the list ignores input until Resume.
			state_machine_.AddTransition<IdleState, PauseState>((int)StateEvent.Pause);
			state_machine_.AddTransition<PauseState, IdleState>((int)StateEvent.Resume);

            // The detail path: DetailsOpenState finishes its open animation, and DetailsState then
            // returns to Idle on Finished after the close animation.
            state_machine_.AddTransition<DetailsOpenState, DetailsState>((int)StateEvent.Finished);
            state_machine_.AddTransition<DetailsState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<DetailsState, ResetInfoState>((int)StateEvent.ResetInfo);
			state_machine_.AddTransition<DetailsState, ResistInfoState>((int)StateEvent.ResistInfo);
			state_machine_.AddTransition<DetailsState, EquippingInfoState>((int)StateEvent.EquippingInfo);
			state_machine_.AddTransition<DetailsState, ChangeSetNameState>((int)StateEvent.ChangeSetName);

			// A completed or abandoned rename returns to DetailsState. The panel stays open, and
			// ExitImpl refreshes the shown name.
			state_machine_.AddTransition<ChangeSetNameState, DetailsState>((int)StateEvent.Finished);

			// In each confirmation state, Back (cancel, close or back key) returns to the open
			// detail panel. Finished comes after a successful request and the panel's close
			// animation, and leads to Idle.
			state_machine_.AddTransition<ResetInfoState, DetailsState>((int)StateEvent.Back);
			state_machine_.AddTransition<ResetInfoState, IdleState>((int)StateEvent.Finished);

			state_machine_.AddTransition<ResistInfoState, DetailsState>((int)StateEvent.Back);
			state_machine_.AddTransition<ResistInfoState, IdleState>((int)StateEvent.Finished);

			state_machine_.AddTransition<EquippingInfoState, DetailsState>((int)StateEvent.Back);
			state_machine_.AddTransition<EquippingInfoState, IdleState>((int)StateEvent.Finished);

			// #. セットスタート
			state_machine_.SetStartState<InitState>();
		}


		// --------------------------------------------
		public void SetupThmbnailLoadEnvironment()
		{
			// The null check keeps a queue that already exists, together with any requests still
			// waiting in it.
			if (null == queue_load_thumbnail_)
			{
				// Starting capacity only. The queue grows past 64 if more thumbnails are
				// requested.
				queue_load_thumbnail_ = new Queue<CpBaseItemThumbnailInfo>(64);
			}
		}


		// --------------------------------------------
		private void Update_RequestThmbnailLoad()
		{
			if (null == queue_load_thumbnail_)
			{
				return;
			}

			// Example: three requests A, B and C are queued. One frame starts A. No further load
			// starts until A's callback dequeues it and clears the flag, and then a later frame
			// starts B.
			if (is_requesting_ == false && queue_load_thumbnail_.Count > 0)
			{
				is_requesting_ = true;
				// Peek rather than Dequeue. The entry stays at the head until
				// OnCompleteLoad_Sprite removes it, so the callback is matched to the request
				// currently in flight, and is_requesting_ allows only one load at a time.
				var info = queue_load_thumbnail_.Peek();
				LoadSprite(info.ResourceURI, OnCompleteLoad_Sprite);
			}
		}


		// --------------------------------------------
		private void OnCompleteLoad_Sprite(Sprite[] array_sprite)
		{
			// The count check guards against a late completion after ClearThmbnailLoadRequestAll
			// has emptied the queue. In that case no callback runs and only the busy flag is
			// reset.
			if (queue_load_thumbnail_.Count > 0)
			{
				// The head is the entry whose load Peek started, so this Dequeue pairs the result
				// with the right request.
				var info = queue_load_thumbnail_.Dequeue();
				Sprite sprite = null;
				if (array_sprite != null && array_sprite.Length > 0)
				{
					sprite = array_sprite[0];
				}
				// UserData is passed through unchanged. For detail thumbnails it is a
				// ThumbnailRequestParam, which tells the view controller which block and slot the
				// sprite belongs to.
				info.CallbackDelegater(sprite, info.UserData);
			}
			// The flag is cleared on every completion, including an empty result or an emptied
			// queue, so the next Update can start the next load.
			is_requesting_ = false;
		}


		// --------------------------------------------
		public void AddLoadThumbnail(CpBaseItemThumbnailInfo info)
		{
			// The queue exists only after SetupThmbnailLoadEnvironment, which runs from
			// SetupEnvironment in InitState. Calls made before that point would find
			// queue_load_thumbnail_ still null.
			queue_load_thumbnail_.Enqueue(info);
		}


		// --------------------------------------------
		public void ClearThmbnailLoadRequestAll()
		{
			// Drops every pending request and clears the busy flag, so the next Update can start
			// whatever is queued after this call. The queue must already exist.
			queue_load_thumbnail_.Clear();
			is_requesting_ = false;
		}


		// ####################################################################
		// #.
		// #. サムネイル要求時のユーザーデータ
		// #.
		// ####################################################################
		public class ThumbnailRequestParam
		{
			/// <summary>
			/// Block holds a BlockCategory value. Category holds an EquipPosition for the normal
			/// and avatar blocks and a slot position for the auxiliary block.
			/// </summary>
			private int block_;
			private int category_;

			// --------------------------------------------
			public ThumbnailRequestParam(int block, int category)
			{
				block_ = block;
				category_ = category;
			}

			// --------------------------------------------
			public int Block
			{
				get { return block_; }
			}

			// --------------------------------------------
			public int Category
			{
				get { return category_; }
			}
		}


		// ####################################################################
		// #.
		// #. クローゼット情報差し替え中状態の管理用クラス
		// #.
		// ####################################################################
		protected class SyncState : StateBase, ICpChangeClosetInfoClientListener
		{
			// #. メンバ
			protected CpClosetDialogFsm closetdialog_fsm_ = null;
			/// <summary>
			/// Created on the first Request and kept for the life of the state object, so a retry
			/// reuses the same client.
			/// </summary>
			protected CpChangeClosetInfoClient changecloset_client_ = null;
			/// <summary>
			/// Created on the first failure, reused on later failures, and destroyed in Exit.
			/// </summary>
			protected CpCommonPopS1Btn common_dialog_ = null;

			// --------------------------------------------
			override public void Enter()
			{
				// The owner is cached before EnterImpl, so subclasses can use closetdialog_fsm_
				// there.
				closetdialog_fsm_ = Owner as CpClosetDialogFsm;

				EnterImpl();
			}


			// --------------------------------------------
			override public void Exit()
			{
				// #. ダイアログ破棄
				if (null != common_dialog_)
				{
					// The error dialog is destroyed before ExitImpl runs, so subclass cleanup
					// never sees it.
					GameObject.Destroy(common_dialog_.gameObject);
					common_dialog_ = null;
				}

				ExitImpl();
			}


			// --------------------------------------------
			virtual protected void EnterImpl()
			{}


			// --------------------------------------------
			virtual protected void ExitImpl()
			{}


			// --------------------------------------------
			virtual protected CpChangeClosetInfoClient.ActionType GetActionType()
			{
				// The base returns None, so Request in a subclass that does not override this
				// sends nothing.
				return CpChangeClosetInfoClient.ActionType.None;
			}


			// --------------------------------------------
			virtual protected void Request()
			{
				if (null == changecloset_client_)
				{
					changecloset_client_ = new CpChangeClosetInfoClient();
				}

				switch (GetActionType())
				{
					case CpChangeClosetInfoClient.ActionType.Register:
						// Each request targets the closet at SelectClosetIndex, and this object
						// receives the result callbacks.
						changecloset_client_.RequsetRegistInfo(closetdialog_fsm_.SelectClosetIndex, this);
						break;
					case CpChangeClosetInfoClient.ActionType.Reset:
						changecloset_client_.RequsetResetInfo(closetdialog_fsm_.SelectClosetIndex, this);
						break;
					case CpChangeClosetInfoClient.ActionType.Equipping:
						changecloset_client_.RequsetEquipClosetInfo(closetdialog_fsm_.SelectClosetIndex, this);
						break;
					case CpChangeClosetInfoClient.ActionType.NameChange:
						// NameChange also sends ClosetSetName, so callers set that field before
						// calling Request.
						changecloset_client_.RequsetChangeClosetName(closetdialog_fsm_.SelectClosetIndex, closetdialog_fsm_.ClosetSetName, this);
						break;
					// ActionType.None sends nothing and shows no loading overlay.
					default:
						return;
				}

				// The overlay is hidden in both result callbacks. It is shown only after a request
				// has actually been issued.
				closetdialog_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Loading);
			}


			// --------------------------------------------
			protected void ShowErrorMessage()
			{
				// #. 本格的にダイアログを作成します.
				if (null == common_dialog_)
				{
					// The dialog is instantiated from the shared one-button prefab on the
					// foreground canvas. ReorderUI is called after it is added, so it is placed
					// among the UI already there.
					common_dialog_ = GameObject.Instantiate<CpCommonPopS1Btn>(closetdialog_fsm_.GetCommonPopS1Btn());
					closetdialog_fsm_.GetForeGroundCanvas().AddUI(common_dialog_.gameObject);
					closetdialog_fsm_.GetForeGroundCanvas().ReorderUI();
					// The message text comes from GetNetworkErrMsg. The same text is shown for a
					// transport failure and for a failure reported by the server.
					common_dialog_.SetUp(closetdialog_fsm_.GetNetworkErrMsg(), "ＯＫ");
				}

				// #. 配置.
				common_dialog_.OnClickOkEvent += HandleOnClickOkEvent;
				// The OK handler is added every time the dialog is shown. HandleOnClickOkEvent
				// removes it first, so each failure adds exactly one subscription.
				common_dialog_.Open();
			}


			// --------------------------------------------
			protected void HandleOnClickOkEvent()
			{
				// OK closes the dialog and sends the same request again once the close has
				// finished. The action type and SelectClosetIndex are read again at that point.
				common_dialog_.OnClickOkEvent -= HandleOnClickOkEvent;
				common_dialog_.Close(delegate()
					{
						Request();
					});
			}


			// --------------------------------------------
			public void OnSucceeded_ChangeClosetInfo(ChangeClosetInfoResponse response)
			{
				// The loading overlay is hidden before the result is handled, in both the success
				// and the failure callbacks.
				closetdialog_fsm_.GetCommonLoading().Hide();

				// A non-zero result is a failure reported by the server and takes the same retry
				// path as a transport failure.
				if (response.result == 0)
				{
					OnSucceededSyncImpl();
				}
				// #. サーバサイド起因でエラー
				else
				{
					OnFaildSyncImpl();
				}
			}


			// --------------------------------------------
			public void OnFaile_ChangeClosetInfo(ChangeClosetInfoResponse response)
			{
				closetdialog_fsm_.GetCommonLoading().Hide();

				OnFaildSyncImpl();
			}


			// --------------------------------------------
			virtual protected void OnSucceededSyncImpl()
			{ }

			// --------------------------------------------
			virtual protected void OnFaildSyncImpl()
			{
				// By default a failure only shows the retry dialog. None of the shown states
				// override this.
				ShowErrorMessage();
			}
		}




		// ####################################################################
		// #.
		// #. キャラクター切り替えダイアログの初期化状態.
		// #.
		// ####################################################################
        protected class InitState : StateBase
        {
			protected CpClosetDialogFsm closet_dialog_fsm_;

			override public void Enter()
			{
				closet_dialog_fsm_ = Owner as CpClosetDialogFsm;
				// Enter returns at once. The work runs in a coroutine on the owner, spread over
				// frames.
				closet_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}


			override public void Exit()
			{
			}


			IEnumerator DelayEnter()
			{
				// Powers and job names are computed before the prefabs are built, so the list
				// cells read up-to-date values when they are first laid out.
				closet_dialog_fsm_.UpdateClosetViewableInfo();

				yield return new WaitForEndOfFrame();

				// The boolean result of SetupEnvironment is not checked, and Finished is sent
				// whether or not setup succeeded.
				closet_dialog_fsm_.SetupEnvironment();
				
				yield return new WaitForEndOfFrame();

				// Finished moves the machine from InitState to IdleState.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
        }



		// ###########################################################################
        protected class ChangeSetNameState : SyncState
		{
			// #. メンバ
			protected CpClosetInfo closet_info_ = null;

			/// <summary>
			/// Opened by StartUserInput and polled by the DleayEnterDevice coroutine. Cancel
			/// reopens it.
			/// </summary>
			private TouchScreenKeyboard keyboard_;

			private string prev_set_name_ = string.Empty;
			private string set_name_ = string.Empty;
			/// <summary>
			/// The maximum stored name length, counted in UTF-16 characters as string.Length does.
			/// </summary>
			private static readonly int kSetNameLimitLength = 12;



			// --------------------------------------------
			override protected void EnterImpl()
			{
				// Logs the state on entry.
				closetdialog_fsm_.DumpNowState();

				// #. セット情報の取得.
				var game_main = closetdialog_fsm_.GetGameMain();
				closet_info_ = game_main.ClosetContainer.List[closetdialog_fsm_.SelectClosetIndex];
				// Both the working name and the fallback start from the stored name. The keyboard
				// opens prefilled with it.
				prev_set_name_ = set_name_ = closet_info_.ClosetName;

				// #. ユーザ入力の取得.
				StartUserInput();
			}


			// --------------------------------------------
			override protected void ExitImpl()
			{
				var closet = closetdialog_fsm_.GetNowSelectedCloset();

				// Fallback order for the stored name: the typed name, then the name held on entry,
				// then the default name for the slot. GetDefaultSetName takes a 1-based slot
				// number, so slot index 0 asks for set 1. This runs on every exit, so cancelling
				// or entering a blank name still leaves the closet, the FSM's ClosetSetName and
				// the detail header showing a usable name.
				string set_name = string.IsNullOrEmpty(set_name_) ? prev_set_name_ : set_name_;
				if (string.IsNullOrEmpty(set_name) == true)
				{
					set_name = CpClosetInfo.GetDefaultSetName(closetdialog_fsm_.SelectClosetIndex + 1);
				}
				closet.ClosetName = set_name;
				closetdialog_fsm_.ClosetSetName = set_name;
				// The detail header is refreshed with the final name and the closet's validity, so
				// the panel shows the change when the machine returns to DetailsState.
				closetdialog_fsm_.ClosetDetailBinder.SetContainerName( set_name, closet_info_.IsValid() );

				if (null != closetdialog_fsm_.owner_scene_)
				{
					closetdialog_fsm_.owner_scene_.DontDestroy();
				}
			}

			//########################################################################
			private void StartUserInput()
			{
				// The keyboard is single line, with no autocorrection, no secure entry and no
				// alert style.
				bool autoCorrection = false;
				bool multiline = false;
				bool secure = false;
				bool alert = false;

				TouchScreenKeyboardType keyboard_type = TouchScreenKeyboardType.Default;
				keyboard_ = TouchScreenKeyboard.Open (set_name_, keyboard_type, autoCorrection, multiline, secure, alert);

				// The coroutine runs on the owner because this state object does not run
				// coroutines itself.
				closetdialog_fsm_.StartCoroutineCall( DleayEnterDevice() );
			}


			// --------------------------------------------
			IEnumerator DleayEnterDevice()
			{
				while (true)
				{
					// The keyboard is polled once per frame until it reports done. If it is
					// dismissed first, set_name_ is cleared so that ExitImpl falls back to the
					// previous name.
					if (keyboard_.done)
						break;

					if (!TouchScreenKeyboard.visible)
					{
						set_name_ = string.Empty;
						break;
					}

					yield return new WaitForEndOfFrame();

					// Read after the yield, so the text picked up in the last frame before done
					// becomes true is the one that is kept.
					set_name_ = keyboard_.text;
				}


				if (null != closetdialog_fsm_.owner_scene_)
				{
					closetdialog_fsm_.owner_scene_.DontDestroy();
				}

				// An empty result goes straight to Finished without a server request, and ExitImpl
				// then restores the previous name.
				if( string.IsNullOrEmpty( set_name_ ) == true )
				{
					OnSucceededSyncImpl();
				}
				else
				{
					// A non-empty name goes on to the blank and length checks. Only a name that
					// passes them reaches Request.
					CheckSetNameLength( set_name_ );
				}
			}

			// --------------------------------------------
			protected void CheckSetNameLength(string set_name)
			{
				// Three outcomes: an all-space name finishes with no request, a name over 12
				// characters opens the confirmation popup, and any other name is sent at once.
				// Example: a 15-character name opens the popup, and a 10-character name is sent
				// unchanged.
				int origin_len = set_name.Length;
				string fixed_name = set_name;
				// The cut copy is used only for the all-spaces test. "a" followed by 12 spaces
				// counts as not blank, because its first 12 characters include the "a".
				if( origin_len > kSetNameLimitLength )
				{
					fixed_name = set_name.Substring( 0, kSetNameLimitLength );
				}
				
				int fixed_len = fixed_name.Length;
				// Counts half-width spaces by length difference, e.g. "ab  c" is 5 long and 3
				// without spaces, giving 2. Line 1081 does the same for the full-width space
				// U+3000.
				int only_half_size_space_count = fixed_len - fixed_name.Replace(" ", string.Empty).Length;
				int only_full_size_space_count = fixed_len - fixed_name.Replace("　", string.Empty).Length;

				// #. 全文字が空白だったら空文字を入れたままにしておく.
				if (fixed_len <= only_half_size_space_count + only_full_size_space_count)
				{
					set_name_ = string.Empty;
					OnSucceededSyncImpl();
					return;
				}

				// The untruncated text is kept here. OnClick_Ok cuts it to kSetNameLimitLength
				// only once the player confirms, and OnClick_Cancel reopens the keyboard with the
				// long text still unchanged.
				set_name_ = set_name;
				if( origin_len > kSetNameLimitLength )
				{
					// The close button is treated the same as cancel. These handlers stay attached
					// to the shared popup until OK or cancel removes them.
					closetdialog_fsm_.CommonPops2.OnClickOkEvent += OnClick_Ok;
					closetdialog_fsm_.CommonPops2.OnClickCancelEvent += OnClick_Cancel;
					closetdialog_fsm_.CommonPops2.OnClickCloseEvent += OnClick_Cancel;

					// 2ボタンのポップアップ「文字数制限の確認」セットアップコール
					string message = "設定可能な文字数を超えています。\n" + kSetNameLimitLength + "文字に制限しますがよろしいですか？";
					// The message embeds kSetNameLimitLength, so changing the constant changes the
					// text shown.
					closetdialog_fsm_.CommonPops2.SetUp( "定型文編集", message, "ＯＫ", "キャンセル" );
					closetdialog_fsm_.CommonPops2.Open();
				}
				else
				{
					// ClosetSetName is set before Request because the NameChange request reads it.
					closetdialog_fsm_.ClosetSetName = set_name_;
					Request();
				}
			}

			private void OnClick_Ok()
			{
				// All three handlers are removed before Close so that the shared two-button popup
				// does not fire this state's handlers when ResetInfo, ResistInfo or EquippingInfo
				// reuse it later.
				closetdialog_fsm_.CommonPops2.OnClickOkEvent -= OnClick_Ok;
				closetdialog_fsm_.CommonPops2.OnClickCancelEvent -= OnClick_Cancel;
				closetdialog_fsm_.CommonPops2.OnClickCloseEvent -= OnClick_Cancel;
				closetdialog_fsm_.CommonPops2.Close( ()=>{
					// The text is cut only after the popup has closed. Example: a 15-character
					// name keeps its first 12 characters, and those 12 are both stored and sent.
					set_name_ = set_name_.Substring( 0, kSetNameLimitLength );
					closetdialog_fsm_.ClosetSetName = set_name_;
					Request();
				});
			}

			// --------------------------------------------
			private void OnClick_Cancel()
			{
				closetdialog_fsm_.CommonPops2.OnClickOkEvent -= OnClick_Ok;
				closetdialog_fsm_.CommonPops2.OnClickCancelEvent -= OnClick_Cancel;
				closetdialog_fsm_.CommonPops2.OnClickCloseEvent -= OnClick_Cancel;
				// Cancel reopens the keyboard instead of leaving the state. The only ways out of
				// ChangeSetNameState are a finished request or an empty or all-space name.
				closetdialog_fsm_.CommonPops2.Close( ()=>{
					StartUserInput();
				});
			}


			// --------------------------------------------
			protected override CpChangeClosetInfoClient.ActionType GetActionType()
			{
				// Makes Request send a NameChange request.
				return CpChangeClosetInfoClient.ActionType.NameChange;
			}


			// --------------------------------------------
			protected override void OnSucceededSyncImpl()
			{
				// Success, and a blank name, both send Finished and go back to DetailsState.
				// ExitImpl then writes the name into the closet.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}


		// ####################################################################
		// #.
		// #. キャラクター切り替えダイアログの詳細観覧オープン状態.
		// #.
		// ####################################################################
        protected class DetailsOpenState : StateBase
        {
			protected CpClosetDialogFsm closet_dialog_fsm_;

			override public void Enter()
			{
				closet_dialog_fsm_ = Owner as CpClosetDialogFsm;
				closet_dialog_fsm_.DumpNowState();

				closet_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}


			override public void Exit()
			{
			}


			// --------------------------------------------
			IEnumerator DelayEnter()
			{
				var game_main = closet_dialog_fsm_.GetGameMain();
				// Reads the closet chosen in IdleState.
				CpClosetInfo info = game_main.ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];
				if (info.IsValid() == true)
				{
					// Of the four flags, a valid closet turns all four on and an invalid closet
					// turns on only the first and the last.
					closet_dialog_fsm_.ClosetDetailBinder.ChangeInteractableButton(true, true, true, true);
				}
				else
				{
					closet_dialog_fsm_.ClosetDetailBinder.ChangeInteractableButton(true, false, false, true);
				}

				// Waits one frame before animating, so the settings above apply first.
				yield return new WaitForEndOfFrame();

				// #. 詳細画面のオープンアニメーションを再生する
				closet_dialog_fsm_.closet_detail_view_controller_.TableView.ScrollRectScript.enabled = false;
				closet_dialog_fsm_.ClosetDetailAnimation.Open(()=>{
					closet_dialog_fsm_.closet_detail_view_controller_.TableView.ScrollRectScript.enabled = true;
					if( closet_dialog_fsm_.callback_detail_opened_ != null )
					{
						closet_dialog_fsm_.callback_detail_opened_();
					}
					// Finished moves the machine to DetailsState only after the animation has
					// completed.
					Fsm.SendEvent( (int)StateEvent.Finished );
				});
			}
        }


		// ####################################################################
		// #.
		// #. キャラクター切り替えダイアログの詳細観覧中の状態
		// #.
		// ####################################################################
        protected class DetailsState : StateBase
        {
			protected CpClosetDialogFsm closet_dialog_fsm_;
			protected CpGameMain game_main_;

			/// ボタン名とよばれるべき関数の紐付け
			protected Dictionary<string, Action> dict_bind_function_;

			/// ボタン長押しの名前と呼ばれるべき関数の紐付け
			protected Dictionary<string, Action> dict_bind_longtap_function_;

			// #. 詳細ダイアログ自体の押下状態を管理します
			private bool is_show_details_ = false;



			// --------------------------------------------
			public DetailsState()
			{
				// The dictionaries are built once, when the state object is created. Their keys
				// are the GameObject names of the panel's buttons, as the event binder reports
				// them.
				SetupButtonCallback();
				SetupLongTapCallback();
			}


			// --------------------------------------------
			override public void Enter()
			{
				closet_dialog_fsm_ = Owner as CpClosetDialogFsm;
				closet_dialog_fsm_.DumpNowState();
				// Cleared on every entry, so an equipment popup that was open during an earlier
				// visit does not block this one.
				is_show_details_ = false;
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(OnClick_Close);	// for tabe

				closet_dialog_fsm_.StartCoroutineCall(DelayEnter());
			}


			// --------------------------------------------
			override public void Exit()
			{
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(closet_dialog_fsm_.backkeyevent_);	// for tabe

				// The back key is given back the callback IdleState saved. The handlers attached
				// in DelayEnter are removed here.
				closet_dialog_fsm_.DetailDialogButtonEventBinder.onlongtap_delegater_ -= callback_longtap_func;
				closet_dialog_fsm_.DetailDialogButtonEventBinder.onclick_delegater_ -= callback_func;
				closet_dialog_fsm_.closet_detail_view_controller_.SetOnLongTapCell(null);
			}


			// --------------------------------------------
			private IEnumerator DelayEnter()
			{
				// Button and long-tap handlers are attached one frame after Enter. Taps made while
				// entering are ignored, and Exit removes the same three handlers.
				yield return new WaitForEndOfFrame();

				closet_dialog_fsm_.DetailDialogButtonEventBinder.onclick_delegater_ += callback_func;
				closet_dialog_fsm_.DetailDialogButtonEventBinder.onlongtap_delegater_ += callback_longtap_func;
				// A cell long tap reports a user equipment id. Only an id found in the container
				// opens the equipment detail, and any other id is ignored.
				closet_dialog_fsm_.closet_detail_view_controller_.SetOnLongTapCell((ulong id) => { int i; if (closet_dialog_fsm_.GetGameMain().EquipmentContainer.TryGetListIndex(id, out i)) OnLongTap(i); });
			}


			// --------------------------------------------
			private void SetupButtonCallback()
			{
				if (dict_bind_function_ == null)
				{
					dict_bind_function_ = new Dictionary<string, Action>();
				}

				// #. 詳細の [閉じる] ボタンのイベントハンドラ
				dict_bind_function_.Add("csd5903_btn_close", OnClick_Close);

				// #. 詳細の [編集] ボタンのイベントハンドラ
				dict_bind_function_.Add("csd5903_name_btn", OnClick_SetNameChange);

				// #. 詳細の [データ破棄] ボタンのイベントハンドラ
				dict_bind_function_.Add("csd5903_btn01_var", OnClick_Reset);

				// #. 詳細の [データ登録] ボタンのイベントハンドラ
				dict_bind_function_.Add("csd5903_btn02_var", OnClick_Resister);

				// #. 詳細の [装着] ボタンのイベントハンドラ
				dict_bind_function_.Add("csd5903_btn03_var", OnClick_Equipping);
			}


			// --------------------------------------------
			private void callback_func(GameObject target_object)
			{
				// Button names without an entry are ignored, so other clickable objects in the
				// panel do nothing here.
				if (dict_bind_function_.ContainsKey(target_object.name) == true)
				{
					dict_bind_function_[target_object.name]();
				}
			}


			#region clicked button action
			// --------------------------------------------
			private void OnClick_Close()
			{
				// #. 詳細パネル表示アニメーション中は何もしない.
				if (closet_dialog_fsm_.closet_detail_animation_.IsOpened == false)
				{
					return;
				}

				// #. ダイアログ閉じる
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(closet_dialog_fsm_.backkeyevent_);

				// #. SE
				closet_dialog_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				// The close callback runs only after the animation has finished. Finished then
				// returns to IdleState, which re-lays out the list.
				closet_dialog_fsm_.ClosetDetailAnimation.Close(delegate()
					{
						if( closet_dialog_fsm_.callback_detail_closed_ != null )
						{
							closet_dialog_fsm_.callback_detail_closed_();
						}
						Fsm.SendEvent((int)StateEvent.Finished);
					});
			}


			// --------------------------------------------
			private void OnClick_SetNameChange()
			{
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(null);

				// #. SE
				closet_dialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// The back key is turned off before the next state, which installs its own
				// back-key handling on entry.
				Fsm.SendEvent((int)StateEvent.ChangeSetName);	// ステートへ
			}


			// --------------------------------------------
			private void OnClick_Reset()
			{
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(null);

				// #. SE
				closet_dialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// ResetInfoState opens the two-button popup to confirm the reset.
				Fsm.SendEvent((int)StateEvent.ResetInfo);	// ステートへ
			}


			// --------------------------------------------
			private void OnClick_Resister()
			{
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(null);

				// #. SE
				closet_dialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// ResistInfoState asks to store the current character into this closet.
				Fsm.SendEvent((int)StateEvent.ResistInfo);	// ステートへ
			}


			// --------------------------------------------
			private void OnClick_Equipping()
			{
				(closet_dialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(null);

				// #. SE
				closet_dialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// EquippingInfoState asks to apply this closet to the current character.
				Fsm.SendEvent((int)StateEvent.EquippingInfo);	// ステートへ
			}
			#endregion // #. clicked button action


			// --------------------------------------------
			private void SetupLongTapCallback()
			{
				if (dict_bind_longtap_function_ == null)
				{
					dict_bind_longtap_function_ = new Dictionary<string, Action>();
				}

				// #. 詳細の [ 装備アイコン8 ] : 主武器アイコン.
				dict_bind_longtap_function_.Add("csd5903_eq_thumbnail1_var", OnLongTap_MainWepon);

				// #. 詳細の [ 装備アイコン9 ] : 頭装備アイコン
				dict_bind_longtap_function_.Add("csd5903_eq_thumbnail2_var", OnLongTap_EquipHead);

				// #. 詳細の [ 装備アイコン10 ] : 鎧装備アイコン
				dict_bind_longtap_function_.Add("csd5903_eq_thumbnail3_var", OnLongTap_EquipArmor);

				// #. 詳細の [ 装備アイコン11 ] : 小手装備アイコン
				dict_bind_longtap_function_.Add("csd5903_eq_thumbnail4_var", OnLongTap_EquipGauntlet);

				// #. 詳細の [ 装備アイコン12 ] : ブーツ装備アイコン
				dict_bind_longtap_function_.Add("csd5903_eq_thumbnail5_var", OnLongTap_EquipBoots);
			}


			// --------------------------------------------
			private void callback_longtap_func(GameObject target_object)
			{
				// Long taps on objects with unknown names are ignored, the same as for clicks.
				if (dict_bind_longtap_function_.ContainsKey(target_object.name) == true)
				{
					dict_bind_longtap_function_[target_object.name]();
				}
			}


			#region longtap_event
			// --------------------------------------------
			private void ClosedDetailUI()
			{
				// Passed to the scene as the popup's close callback, so a new equipment detail can
				// open after this one closes.
				is_show_details_ = false;
			}


			// --------------------------------------------
			// #. 詳細押下処理
			// --------------------------------------------
			private void ShowEquipmentDetail(int index)
			{
				// Only one equipment detail popup can be open at a time. ClosedDetailUI clears the
				// flag when that popup closes.
				if (is_show_details_ == true)
				{
					return;
				}

				// An empty slot (-1) opens nothing. The popup also needs the owner scene to be a
				// CpClosetSceneFsm, and the flag is set only when it is.
				if (index != -1)
				{
					var scene = closet_dialog_fsm_.owner_scene_ as CpClosetSceneFsm;
					if (null != scene)
					{
						scene.PlaySE(CpSoundEnum.kOkSoundId);
						is_show_details_ = true;
						CpEquipmentStatusInfo esi = closet_dialog_fsm_.GetGameMain().EquipmentContainer.List[index];
                        scene.ShowEquipmentDetailCall(esi, ClosedDetailUI);
					}
				}
			}


			// --------------------------------------------
			private void OnLongTap_MainWepon()
			{
				var closet = closet_dialog_fsm_.GetGameMain().ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];
				// Each of these handlers reads the stored id for one slot of the selected closet
				// and converts it to a container position before showing the detail.
				ShowEquipmentDetail(closet_dialog_fsm_.EquipIndex(closet.EquipmentInfo.MainWeaponId));
			}


			// --------------------------------------------
			private void OnLongTap_EquipHead()
			{
				var closet = closet_dialog_fsm_.GetGameMain().ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];
				ShowEquipmentDetail(closet_dialog_fsm_.EquipIndex(closet.EquipmentInfo.HeadId));
			}


			// --------------------------------------------
			private void OnLongTap_EquipArmor()
			{
				var closet = closet_dialog_fsm_.GetGameMain().ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];
				ShowEquipmentDetail(closet_dialog_fsm_.EquipIndex(closet.EquipmentInfo.ArmorId));
			}


			// --------------------------------------------
			private void OnLongTap_EquipGauntlet()
			{
				var closet = closet_dialog_fsm_.GetGameMain().ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];
				ShowEquipmentDetail(closet_dialog_fsm_.EquipIndex(closet.EquipmentInfo.GauntletId));
			}


			// --------------------------------------------
			private void OnLongTap_EquipBoots()
			{
				var closet = closet_dialog_fsm_.GetGameMain().ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];
				ShowEquipmentDetail(closet_dialog_fsm_.EquipIndex(closet.EquipmentInfo.BootsId));
			}


			// --------------------------------------------
			private void OnLongTap(int equipment_index)
			{
				ShowEquipmentDetail(equipment_index);
			}
			#endregion // #. longtap_event
		}


		// ####################################################################
		// #.
		// #. キャラクター切り替えダイアログの平常待機状態.
		// #.
		// ####################################################################
        protected class IdleState : StateBase
        {
			/// <summary>
			/// Help page id passed to ShowHelpDetail.
			/// </summary>
			private static readonly int kClosetHelpId = 56;

			protected CpClosetDialogFsm closet_dialog_fsm_ = null;
			protected bool is_executing_ = false;


			override public void Enter()
			{
				closet_dialog_fsm_ = Owner as CpClosetDialogFsm;
				// Reset on every entry, so taps are accepted again after returning from the detail
				// panel.
				is_executing_ = false;

				// Attached in Enter and removed in Exit, so only IdleState reacts to cell taps and
				// the help button.
				closet_dialog_fsm_.ClosetListViewController.OnTapCell += OnTappedCell;
				closet_dialog_fsm_.closet_dialog_bind_script_.OnClickHelp += OnClick_Help;

				// #. ユーザ状態を保持してスクロールさせておく.
				closet_dialog_fsm_.ClosetListViewController.TableView.MemoryScrollPosition();
				// The list is re-laid out between saving and restoring the scroll position, so
				// changes made in other states appear without the list jumping.
				closet_dialog_fsm_.ClosetListViewController.TableView.ReLayout();
				closet_dialog_fsm_.ClosetListViewController.TableView.RememberScrollPosition();
			}


			override public void Exit()
			{
				// The owner is read again here, so Exit works even if Enter did not set the field.
				closet_dialog_fsm_ = Owner as CpClosetDialogFsm;
				closet_dialog_fsm_.closet_dialog_bind_script_.OnClickHelp -= OnClick_Help;
				closet_dialog_fsm_.ClosetListViewController.OnTapCell -= OnTappedCell;
			}


			// --------------------------------------------
			protected void OnTappedCell(int closet_index)
			{
				// Blocks a second tap while detail setup is running. The flag resets in Enter when
				// the state is entered again.
				if (is_executing_ == true)
				{
					return;
				}
				is_executing_ = true;

				// #. 舞台となるシーンのバックボタンフックを殺しておく
				closet_dialog_fsm_.backkeyevent_ = ((CpSceneBaseWith3DModel)closet_dialog_fsm_.owner_scene_).BackKeyEventCallback;
				((CpSceneBaseWith3DModel)closet_dialog_fsm_.owner_scene_).SetOnPressBackKeyCallback(null);	// for tabe

				// Stored before the coroutine starts, because the coroutine and every later state
				// read the selected closet through this index.
				closet_dialog_fsm_.SelectClosetIndex = closet_index;
				closet_dialog_fsm_.StartCoroutineCall(SetupClosetDetailInfo());
			}


			// --------------------------------------------
			protected IEnumerator SetupClosetDetailInfo()
			{
				// #. SE
				closet_dialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// #. クローゼット情報の設定
				var game_main = closet_dialog_fsm_.GetGameMain();
				// Fills the block params, builds the inner cells, then re-lays out the blocks.
				// CreateClosetBlockInnerCell reads the params that were just built.
				var closet_info = game_main.ClosetContainer.List[closet_dialog_fsm_.SelectClosetIndex];

				// #. [通常装備, アバター装備, 補助装備]リストビューを生成
				closet_dialog_fsm_.CreateClosetBlockParam(closet_info);

				// #. [通常装備, アバター装備, 補助装備]リストビューセル作成
				closet_dialog_fsm_.CreateClosetBlockInnerCell();

				// #. [通常装備, アバター装備, 補助装備]リストビューのブロック作成
				closet_dialog_fsm_.ReLayoutClosetDetailBlock();

				yield return new WaitForEndOfFrame();


				// #. 詳細パネルの [ 名前 ] (=クローゼット名)
				closet_dialog_fsm_.ClosetDetailBinder.SetContainerName(closet_info.ClosetName, closet_info.IsValid());

				// #. 詳細パネルの [ 職業 ] : メイン職業
				closet_dialog_fsm_.ClosetDetailBinder.SetMainJobName(closet_info.MainJobName);

				// #. 詳細パネルの [ 職業 ] : サブ職業
				closet_dialog_fsm_.ClosetDetailBinder.SetSubJobName(closet_info.SubJobName);

				// #. 詳細パネルの装着値?に打ち込む
				closet_dialog_fsm_.ClosetDetailBinder.SetTotalPower(closet_info.TotalPower);

				// #. 詳細パネルの [ 職業 ] : メイン職業アイコン
				if (0 < closet_info.MainJobId)
				{
					// The job icon loads directly, without using the queue. If nothing loads, the
					// icon keeps its previous sprite. A main job id of 0 or less shows the
					// invalid-job icon at once.
					closet_dialog_fsm_.LoadSprite(closet_dialog_fsm_.GetJobIconPath(closet_info.MainJobId),
						(Sprite[] sprite_list) =>
						{
							if (sprite_list != null && sprite_list.Length > 0)
							{
								closet_dialog_fsm_.ClosetDetailBinder.SetJobIcon(sprite_list[0]);
							}
						});
				}
				else
				{
					closet_dialog_fsm_.ClosetDetailBinder.SetJobIcon(closet_dialog_fsm_.invalid_job_icon_);
				}

				// #. 詳細パネルの [ セット装備アイコン ]
				var equip_avaiable_count = game_main.UserInfo.SubWeaponEquipableCount;
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.MainWeaponId), 
					(int)BlockCategory.Normal, 
					(int)EquipPosition.RightHand,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					closet_dialog_fsm_.SpriteNull);

				// #. 詳細パネルの 利用可能な [ セット装備アイコン ]
				if (0 < equip_avaiable_count)
				{
					// Sub weapon slots up to SubWeaponEquipableCount load their real thumbnails,
					// and the rest are delivered as locked. Example: with a count of 2, SubWeapon1
					// and SubWeapon2 load, while SubWeapon3 and SubWeapon4 get SpriteLock at once.
					RequestEquipmentThumbnail(
						closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.SubWeapon1Id), 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon1,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteNull);
				}
				else
				{
					// Passing -1 with SpriteLock sends the lock sprite straight to
					// OnCompleteLoadThumbnail, which stores it on the entry of that type.
					RequestEquipmentThumbnail(
						-1, 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon1,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteLock);
				}

				// #. 詳細パネルの 利用可能な [ セット装備アイコン ]
				if (1 < equip_avaiable_count)
				{
					RequestEquipmentThumbnail(
						closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.SubWeapon2Id), 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon2,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteNull);
				}
				else
				{
					RequestEquipmentThumbnail(
						-1, 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon2,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteLock);
				}

				// #. 詳細パネルの 利用可能な [ セット装備アイコン ]
				if (2 < equip_avaiable_count)
				{
					RequestEquipmentThumbnail(
						closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.SubWeapon3Id), 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon3,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteNull);
				}
				else
				{
					RequestEquipmentThumbnail(
						-1, 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon3,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteLock);
				}

				// #. 詳細パネルの 利用可能な [ セット装備アイコン ]
				if (3 < equip_avaiable_count)
				{
					RequestEquipmentThumbnail(
						closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.SubWeapon4Id), 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon4,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteNull);
				}
				else
				{
					RequestEquipmentThumbnail(
						-1, 
						(int)BlockCategory.Normal, 
						(int)EquipPosition.SubWeapon4,
						closet_dialog_fsm_.OnCompleteLoadThumbnail,
						closet_dialog_fsm_.SpriteLock);
				}

				// #. 詳細パネルの [ セット装備アイコン ]
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.ShieldId), 
					(int)BlockCategory.Normal, 
					(int)EquipPosition.LeftHand,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					closet_dialog_fsm_.SpriteNull);

				// #. 詳細パネルの [ セット装備アイコン ]
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.HeadId), 
					(int)BlockCategory.Normal, 
					(int)EquipPosition.Head,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					closet_dialog_fsm_.SpriteNull);

				// #. 詳細パネルの [ セット装備アイコン ]
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.ArmorId), 
					(int)BlockCategory.Normal, 
					(int)EquipPosition.Armor,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					closet_dialog_fsm_.SpriteNull);

				// #. 詳細パネルの [ セット装備アイコン ]
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.GauntletId), 
					(int)BlockCategory.Normal, 
					(int)EquipPosition.Gauntlet,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					closet_dialog_fsm_.SpriteNull);

				// #. 詳細パネルの [ セット装備アイコン ] : ブーツ
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.BootsId), 
					(int)BlockCategory.Normal, 
					(int)EquipPosition.Boots,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					closet_dialog_fsm_.SpriteNull);

				// #. 詳細パネルの [ セットアバター装備 ] : 頭アイコン
				Sprite sprite = null;
				// Hidden avatar parts get the invisible sprite as their fallback. It appears only
				// when the stored looks index is -1, because any real index loads the item
				// thumbnail instead.
				if (closet_info.EquipmentLooksInfo.IsInvisibleHead == true)
				{
					sprite = closet_dialog_fsm_.SpriteInvisible;
				}
				else
				{
					sprite = closet_dialog_fsm_.SpriteNull;
				}
				// Avatar slots use the Avatar block, so OnCompleteLoadThumbnail searches the
				// avatar entries and not the normal ones.
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentLooksInfo.HeadId), 
					(int)BlockCategory.Avatar, 
					(int)EquipPosition.Head,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					sprite);

				// #. 詳細パネルの [ セットアバター装備 ] : 防具アイコン
				if (closet_info.EquipmentLooksInfo.IsInvisibleArmor == true)
				{
					sprite = closet_dialog_fsm_.SpriteInvisible;
				}
				else
				{
					sprite = closet_dialog_fsm_.SpriteNull;
				}
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentLooksInfo.ArmorId), 
					(int)BlockCategory.Avatar, 
					(int)EquipPosition.Armor,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					sprite);

				// #. 詳細パネルの [ セットアバター装備 ] : 篭手アイコン
				if (closet_info.EquipmentLooksInfo.IsInvisibleGauntlet == true)
				{
					sprite = closet_dialog_fsm_.SpriteInvisible;
				}
				else
				{
					sprite = closet_dialog_fsm_.SpriteNull;
				}
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentLooksInfo.GauntletId), 
					(int)BlockCategory.Avatar, 
					(int)EquipPosition.Gauntlet,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					sprite);

				// #. 詳細パネルの [ セットアバター装備 ] : ブーツアイコン
				if (closet_info.EquipmentLooksInfo.IsInvisibleBoots == true)
				{
					sprite = closet_dialog_fsm_.SpriteInvisible;
				}
				else
				{
					sprite = closet_dialog_fsm_.SpriteNull;
				}
				RequestEquipmentThumbnail(
					closet_dialog_fsm_.EquipIndex(closet_info.EquipmentLooksInfo.BootsId), 
					(int)BlockCategory.Avatar, 
					(int)EquipPosition.Boots,
					closet_dialog_fsm_.OnCompleteLoadThumbnail,
					sprite);

				// A frame passes between the normal or avatar requests and the auxiliary requests.
				// The whole batch is queued before Finished opens the panel, and the sprites
				// arrive one per load in later frames.
				yield return new WaitForEndOfFrame();


				// #. 詳細パネルの [ 補助装備 ]
				var is_open_aux_equip_count = game_main.UserInfo.AuxiliaryEquipmentEquipableCount;
				// Auxiliary slots below AuxiliaryEquipmentEquipableCount load their items, and
				// later slots are locked. Example: with 4 stored items and 2 open slots, slots 0
				// and 1 load, and slots 2 and 3 get SpriteLock.
				int aux_equip_index_size = closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList.Count;
				for (int i = 0; i < aux_equip_index_size; ++i)
				{
					// #. 開かれているスロットリスト
					if (i < is_open_aux_equip_count)
					{
						RequestEquipmentThumbnail(
							closet_dialog_fsm_.EquipIndex(closet_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId), 
							(int)BlockCategory.AuxEquip, 
							i,
							closet_dialog_fsm_.OnCompleteLoadThumbnail,
							closet_dialog_fsm_.SpriteNull);
					}
					// #. 開かれていないスロットリスト
					else
					{
						RequestEquipmentThumbnail(
							-1, 
							(int)BlockCategory.AuxEquip, 
							i,
							closet_dialog_fsm_.OnCompleteLoadThumbnail,
							closet_dialog_fsm_.SpriteLock);
					}
				}

				// #. Rebuild表示
				yield return new WaitForEndOfFrame();

				// #. 詳細画面に差し替える
				Fsm.SendEvent((int)StateEvent.Finished);
			}


			// --------------------------------------------
			protected void RequestEquipmentThumbnail(int equipment_index, int block, int category, Action<Sprite, object> callback, Sprite spr_failed)
			{
				// The block and category travel with the request as user data, so the completion
				// can find the cell entry the sprite belongs to.
				var user_data = new ThumbnailRequestParam(block, category);

				// An index of -1 means no equipment or a locked slot. The fallback sprite is
				// delivered at once without entering the load queue, so these slots fill in before
				// the real thumbnails arrive.
				if (equipment_index == -1)
				{
					callback(spr_failed, user_data);
					return;
				}

				var game_main = closet_dialog_fsm_.GetGameMain();
				var esi = game_main.EquipmentContainer.List[equipment_index];

				// The small thumbnail path is built from the master EquipmentId, not from the user
				// id. OnCompleteLoad_Sprite later calls callback with the first sprite, or null,
				// and this user data.
				var info = new CpBaseItemThumbnailInfo(closet_dialog_fsm_.GetEquipmentThumbnailSmallPath(esi.EquipmentId), callback, user_data);
				closet_dialog_fsm_.AddLoadThumbnail(info);
			}


			// --------------------------------------------
			protected IEnumerator RequestEquipmentThumbnail(int container_index, System.Action<Sprite> callback, System.Action<Sprite> callback_attr)
			{
				// #. squares
				// #.　ハズレのパラメータが入ることがあるので対策をしておく
				if (container_index < 0)
				{
					// A negative position gives the "none" thumbnail and the "none" attribute icon
					// at once, without loading anything.
					callback(closet_dialog_fsm_.equip_thumbnail_none_icon_);
					callback_attr(closet_dialog_fsm_.equip_attribute_none_icon_);
					yield break;
				}


				var game_main = closet_dialog_fsm_.GetGameMain();
				var esi = game_main.EquipmentContainer.List[container_index];

				closet_dialog_fsm_.LoadSprite(
					closet_dialog_fsm_.GetEquipmentThumbnailSmallPath(esi.EquipmentId), 
					delegate(Sprite[] sprite_list) 
					{
						if (callback != null) 
						{
							if (sprite_list != null && sprite_list.Length > 0) 
							{
								callback(sprite_list[0]);
							}
							else 
							{
								// A load that returns no sprites falls back to the "none"
								// thumbnail, so callback is called on both paths.
								callback(closet_dialog_fsm_.equip_thumbnail_none_icon_);
							}
						}

						if (callback_attr != null) 
						{
							// The attribute icon comes from the status info captured before the
							// load, and GetAttributeIconIndex chooses its position in
							// list_attribute_icon_.
							callback_attr(closet_dialog_fsm_.list_attribute_icon_[ closet_dialog_fsm_.GetAttributeIconIndex(esi) ]);
						}
					});
			}


			// --------------------------------------------
			// #. ヘルプ押下処理
			// --------------------------------------------
			private void OnClick_Help()
			{
				var scene = closet_dialog_fsm_.owner_scene_ as CpClosetSceneFsm;
				if (null != scene)
				{
					// Help opens only when the owner scene is a CpClosetSceneFsm. The close
					// callback does nothing.
					scene.ShowHelpDetail((HelpTablePeer.KEY)kClosetHelpId, OnClick_HelpClose);
				}
			}


			// --------------------------------------------
			private void OnClick_HelpClose()
			{
			}


		}


		// ####################################################################
		// #.
		// #. ダイアログが暇な間.
		// #.
		// ####################################################################
		protected class PauseState : StateBase
        {
			/// <summary>
			/// Pausing does nothing itself. Because Idle's Exit removed the tap and help handlers,
			/// the list ignores input until Resume returns to Idle.
			/// </summary>
			override public void Enter()
			{}

			override public void Exit()
			{}
        }


		// ####################################################################
		// #.
		// #. セットの破棄.
		// #.
		// ####################################################################
		protected class ResetInfoState : SyncState
		{
			private static readonly string str_dialog_title_ = "破棄確認";
			/// <summary>
			/// The {0} placeholder is filled with the selected closet's current name.
			/// </summary>
			private static readonly string str_dialog_body_ =  "{0} の\nキャラクター登録情報を破棄します。\nよろしいですか？";
			private static readonly string str_dialog_button_ = "破棄";

			// #. メンバ
			private Action backkeyevent_ = null;


			// --------------------------------------------
			override protected void EnterImpl()
			{
				// The popup text is set on every entry, because the same popup serves the other
				// confirmation states.
				closetdialog_fsm_.CommonPopS2Script.SetUp(StrDialogTitle, string.Format(StrDialogBody, GetNowSelectedCloset().ClosetName), StrDialogButton, "キャンセル");
				closetdialog_fsm_.CommonPopS2Script.OnClickOkEvent += OnClick_Ok;
				closetdialog_fsm_.CommonPopS2Script.OnClickCancelEvent += OnClick_Close;
				// The popup's close button is handled the same as cancel.
				closetdialog_fsm_.CommonPopS2Script.OnClickCloseEvent += OnClick_Close;

				// #. 配置
				closetdialog_fsm_.CommonPopS2Script.Open(() =>
					{ 
					}
				);

				// #. バックキーフック
				backkeyevent_ = (closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).BackKeyEventCallback;
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(OnClick_Close);
			}


			// --------------------------------------------
			override protected void ExitImpl()
			{
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				// The back key gets back the callback saved on entry, and the three popup handlers
				// are removed so that a later user of the popup does not call them.
				closetdialog_fsm_.CommonPopS2Script.OnClickOkEvent -= OnClick_Ok;
				closetdialog_fsm_.CommonPopS2Script.OnClickCancelEvent -= OnClick_Close;
				closetdialog_fsm_.CommonPopS2Script.OnClickCloseEvent -= OnClick_Close;
			}


			// --------------------------------------------
			private void OnClick_Ok()
			{
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				closetdialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// Sends the Reset request. A failure goes to the SyncState retry dialog and leaves
				// this state unchanged.
				Request();
			}


			// --------------------------------------------
			protected override CpChangeClosetInfoClient.ActionType GetActionType()
			{
				return CpChangeClosetInfoClient.ActionType.Reset;
			}


			// --------------------------------------------
			protected override void OnSucceededSyncImpl()
			{
				// #.　Sync成功した時だけ必要なことがある場合はここに記述する.
				closetdialog_fsm_.CommonPopS2Script.Close(() =>
					{ 
					}
				);

				// The popup is closed without waiting for its animation. DelayOk changes the local
				// data after the server has already accepted the reset.
				closetdialog_fsm_.StartCoroutineCall(DelayOk());
			}


			// --------------------------------------------
			IEnumerator DelayOk()
			{
				var game_main = closetdialog_fsm_.GetGameMain();
				// The closet is looked up again by index, so the local reset applies to the same
				// slot the request named.
				var closet = game_main.ClosetContainer.List[closetdialog_fsm_.SelectClosetIndex];

				// #. クローゼットのセットデータを破棄します.
				closet.Reset();// #. syncは既に行われている

				// #. フレームを挟んでから、次のStateへ飛ばす.
				yield return new WaitForEndOfFrame();

				// #. 詳細画面のクローズアニメーションを再生する
				if (null != closetdialog_fsm_.owner_scene_)
				{
					// Called before the close animation, per the existing note, to keep the
					// scene's view style from being reinitialised.
					closetdialog_fsm_.owner_scene_.DontDestroy();	// #. CpCommonPopS1BtnによってInit()が呼ばれてしまい、不整合ViewStyleの発生を防ぎます.
				}

				// #. anim
				closetdialog_fsm_.ClosetDetailAnimation.Close(delegate()
					{
						if( closetdialog_fsm_.callback_detail_closed_ != null )
						{
							// The closed callback runs before Finished, matching the close path in
							// DetailsState.
							closetdialog_fsm_.callback_detail_closed_();
						}
						// Finished leads to IdleState, whose Enter re-lays out the list so the
						// cleared set is shown.
						Fsm.SendEvent((int)StateEvent.Finished);
					});
			}


			// --------------------------------------------
			private void OnClick_Close()
			{
				// #. 詳細パネル表示アニメーション中は何もしない.
				if (closetdialog_fsm_.closet_detail_animation_.IsOpened == false)
				{
					// The close is ignored while the detail panel is not fully open, as in
					// DetailsState.
					return;
				}

				// #. ダイアログ閉じる
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				// #. SE
				closetdialog_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				closetdialog_fsm_.CommonPopS2Script.Close(delegate()
					{
						// Back returns to DetailsState after the popup has finished closing.
						Fsm.SendEvent((int)StateEvent.Back);
					});
			}


			// --------------------------------------------
			CpClosetInfo GetNowSelectedCloset()
			{
				return closetdialog_fsm_.GetGameMain().ClosetContainer.List[closetdialog_fsm_.SelectClosetIndex];
			}


			// --------------------------------------------
			private string StrDialogTitle
			{
				get { return str_dialog_title_; }
			}


			// --------------------------------------------
			private string StrDialogBody
			{
				get { return str_dialog_body_; }
			}


			// --------------------------------------------
			private string StrDialogButton
			{
				get { return str_dialog_button_; }
			}
		}


		// ####################################################################
		// #.
		// #. ResistInfoState_の実装
		// #.
		// ####################################################################
		protected class ResistInfoState : SyncState
		{
			private static readonly string str_dialog_title_ = "登録確認";
			private static readonly string str_dialog_body_ = "{0} へ\n現在のキャラクター情報を登録します。\nよろしいですか？";
			private static readonly string str_dialog_button_ = "登録";

			// #. メンバ
			private Action backkeyevent_ = null;


			// --------------------------------------------
			override protected void EnterImpl()
			{
				// Unlike the reset and equip states, this one looks up the closet through the
				// FSM's GetNowSelectedCloset. Both lookups read the same index.
				closetdialog_fsm_.CommonPopS2Script.SetUp(StrDialogTitle, string.Format(StrDialogBody, closetdialog_fsm_.GetNowSelectedCloset().ClosetName), StrDialogButton, "キャンセル");
				closetdialog_fsm_.CommonPopS2Script.OnClickOkEvent += OnClick_Ok;
				closetdialog_fsm_.CommonPopS2Script.OnClickCancelEvent += OnClick_Close;
				closetdialog_fsm_.CommonPopS2Script.OnClickCloseEvent += OnClick_Close;

				// #. 配置
				closetdialog_fsm_.CommonPopS2Script.Open(() =>
					{ 
					}
				);

				// #. バックキーフック
				backkeyevent_ = (closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).BackKeyEventCallback;
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(OnClick_Close);
			}


			// --------------------------------------------
			override protected void ExitImpl()
			{
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				closetdialog_fsm_.CommonPopS2Script.OnClickOkEvent -= OnClick_Ok;
				closetdialog_fsm_.CommonPopS2Script.OnClickCancelEvent -= OnClick_Close;
				closetdialog_fsm_.CommonPopS2Script.OnClickCloseEvent -= OnClick_Close;
			}


			// --------------------------------------------
			private void OnClick_Ok()
			{
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				// #. SE
				closetdialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// Sends the Register request. Failures retry through the SyncState dialog.
				Request();
			}


			// --------------------------------------------
			protected override CpChangeClosetInfoClient.ActionType GetActionType()
			{
				return CpChangeClosetInfoClient.ActionType.Register;
			}


			// --------------------------------------------
			protected override void OnSucceededSyncImpl()
			{
				// #.　Sync成功した時だけ必要なことがある場合はここに記述する.
				closetdialog_fsm_.CommonPopS2Script.Close(() =>
				{
				}
				);

				closetdialog_fsm_.StartCoroutineCall(DelayOk());
			}


			// --------------------------------------------
			IEnumerator DelayOk()
			{
				var game_main = closetdialog_fsm_.GetGameMain();
				// On success, the local closet is overwritten from the current character, so it
				// matches what the server stored.
				CpClosetInfo closet_info = closetdialog_fsm_.GetNowSelectedCloset();

				// #. クローゼット設定をインポートする
				closet_info.Import(game_main.UserInfo.CurrentCharacter);

				// #. 'メイン','サブ職業の名前を再計算
				JobTable.JobData main_job_table = game_main.MasterData.GetJobInfoAtJobId(game_main.UserInfo.CurrentCharacter.MainJob.JobId);
				// The main job name is looked up from the current character's main job, not from
				// the imported closet data.
				closet_info.MainJobName = main_job_table.JobName;

				// Without a sub job, SubJobName keeps whatever value it held before the import.
				if (game_main.UserInfo.CurrentCharacter.SubJob != null)
				{
					JobTable.JobData sub_job_table = game_main.MasterData.GetJobInfoAtJobId(game_main.UserInfo.CurrentCharacter.SubJob.JobId);
					closet_info.SubJobName = sub_job_table.JobName;
				}

				// #. 戦力値のアップデート
				closet_info.TotalPower = game_main.UserInfo.CurrentCharacter.Status.TotalPower;

				// #. フレームを挟んでから、次のStateへ飛ばす.
				yield return new WaitForEndOfFrame();

				// #. 詳細画面のクローズアニメーションを再生する
				if (null != closetdialog_fsm_.owner_scene_)
				{
					closetdialog_fsm_.owner_scene_.DontDestroy();	// #. CpCommonPopS1BtnによってInit()が呼ばれてしまい、不整合ViewStyleの発生を防ぎます.
				}

				// #. anim
				closetdialog_fsm_.ClosetDetailAnimation.Close(delegate()
					{
						if( closetdialog_fsm_.callback_detail_closed_ != null )
						{
							closetdialog_fsm_.callback_detail_closed_();
						}
						// Finished leads to IdleState, whose re-layout shows the newly registered
						// set in the list.
						Fsm.SendEvent((int)StateEvent.Finished);
					});
			}


			// --------------------------------------------
			private void OnClick_Close()
			{
				// #. 詳細パネル表示アニメーション中は何もしない.
				if (closetdialog_fsm_.closet_detail_animation_.IsOpened == false)
				{
					return;
				}

				// #. ダイアログ閉じる
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				// #. SE
				closetdialog_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				// Cancel leaves the local data untouched, and Back returns to the open detail
				// panel.
				closetdialog_fsm_.CommonPopS2Script.Close(delegate()
					{
						Fsm.SendEvent((int)StateEvent.Back);
					});
			}


			// --------------------------------------------
			private string StrDialogTitle
			{
				get { return str_dialog_title_; }
			}


			// --------------------------------------------
			private string StrDialogBody
			{
				get { return str_dialog_body_; }
			}


			// --------------------------------------------
			private string StrDialogButton
			{
				get { return str_dialog_button_; }
			}
		}


		// ####################################################################
		// #.
		// #. セットの装着.
		// #.
		// ####################################################################
		protected class EquippingInfoState : SyncState
		{
			private static readonly string str_dialog_title_ = "装着確認";
			private static readonly string str_dialog_body_  = "{0} の\nキャラクター登録情報を現在のキャラクタに適応します。\nよろしいですか？";
			private static readonly string str_dialog_button_ = "装着";


			private Action backkeyevent_;


			// --------------------------------------------
			override protected void EnterImpl()
			{
				// The popup text names the closet that is about to be applied.
				closetdialog_fsm_.CommonPopS2Script.SetUp(StrDialogTitle, string.Format(StrDialogBody, GetNowSelectedCloset().ClosetName), StrDialogButton, "キャンセル");
				closetdialog_fsm_.CommonPopS2Script.OnClickOkEvent += OnClick_Ok;
				closetdialog_fsm_.CommonPopS2Script.OnClickCancelEvent += OnClick_Close;
				closetdialog_fsm_.CommonPopS2Script.OnClickCloseEvent += OnClick_Close;

				// #. 配置
				closetdialog_fsm_.CommonPopS2Script.Open(() =>
					{ 
					}
				);

				// #. バックキーフック
				backkeyevent_ = (closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).BackKeyEventCallback;
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(OnClick_Close);
			}


			// --------------------------------------------
			override protected void ExitImpl()
			{
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				closetdialog_fsm_.CommonPopS2Script.OnClickOkEvent -= OnClick_Ok;
				closetdialog_fsm_.CommonPopS2Script.OnClickCancelEvent -= OnClick_Close;
				closetdialog_fsm_.CommonPopS2Script.OnClickCloseEvent -= OnClick_Close;
			}


			// --------------------------------------------
			private void OnClick_Ok()
			{
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				// #. SE
				closetdialog_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// Sends the Equipping request. The local character changes only after the server
				// reports success.
				Request();
			}


			// --------------------------------------------
			protected override CpChangeClosetInfoClient.ActionType GetActionType()
			{
				return CpChangeClosetInfoClient.ActionType.Equipping;
			}


			// --------------------------------------------
			protected override void OnSucceededSyncImpl()
			{
				// The popup is closed, then DelayOk applies the closet to the local character.
				closetdialog_fsm_.CommonPopS2Script.Close(() =>
					{ 
					}
				);

				closetdialog_fsm_.StartCoroutineCall(DelayOk());
			}


			// --------------------------------------------
			IEnumerator DelayOk()
			{
				var game_main = closetdialog_fsm_.GetGameMain();
				// csf is the current character object itself, not a copy, so every assignment
				// below changes the live character.
				CpCharaSaveFormat csf = game_main.UserInfo.CurrentCharacter;
				var closet = game_main.ClosetContainer.List[closetdialog_fsm_.SelectClosetIndex];
				// Block 0 is used for every ChangeEquipment call in this state.
				int block_no = 0;

				// #. 職業の変更
				csf.MainJobId.Value = closet.MainJobId;
				// Jobs are set first. CalculationJobParameter at the end recalculates job
				// parameters from these ids.
				csf.SubJobId.Value = closet.SubJobId;

				// #. 主武器
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.MainWeaponId, csf.EquipmentInfo.MainWeaponId, id => csf.EquipmentInfo.MainWeaponId = id );

				// #. 左右の手
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.SubWeapon1Id, csf.EquipmentInfo.SubWeapon1Id, id => csf.EquipmentInfo.SubWeapon1Id = id );
				// Each call is given the closet's id, the character's current id and a setter.
				// Updating the character's id is left to ChangeEquipment through that setter.
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.SubWeapon2Id, csf.EquipmentInfo.SubWeapon2Id, id => csf.EquipmentInfo.SubWeapon2Id = id );
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.SubWeapon3Id, csf.EquipmentInfo.SubWeapon3Id, id => csf.EquipmentInfo.SubWeapon3Id = id );
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.SubWeapon4Id, csf.EquipmentInfo.SubWeapon4Id, id => csf.EquipmentInfo.SubWeapon4Id = id );
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.ShieldId, csf.EquipmentInfo.ShieldId, id => csf.EquipmentInfo.ShieldId = id );

				// #. 防具
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.HeadId, csf.EquipmentInfo.HeadId, id => csf.EquipmentInfo.HeadId = id );
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.ArmorId, csf.EquipmentInfo.ArmorId, id => csf.EquipmentInfo.ArmorId = id );
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.GauntletId, csf.EquipmentInfo.GauntletId, id => csf.EquipmentInfo.GauntletId = id );
				CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.BootsId, csf.EquipmentInfo.BootsId, id => csf.EquipmentInfo.BootsId = id );

				// #. アバター装備
				csf.EquipmentLooksInfo.HeadId = closet.EquipmentLooksInfo.HeadId;
				// Avatar looks are plain id copies and do not go through ChangeEquipment.
				csf.EquipmentLooksInfo.ArmorId = closet.EquipmentLooksInfo.ArmorId;
				csf.EquipmentLooksInfo.GauntletId = closet.EquipmentLooksInfo.GauntletId;
				csf.EquipmentLooksInfo.BootsId = closet.EquipmentLooksInfo.BootsId;

				// #. アバター装備の非表示フラグ
				csf.EquipmentLooksInfo.IsInvisibleHead = closet.EquipmentLooksInfo.IsInvisibleHead;
				// The hide flags are copied as well, so the avatar parts the closet hides are also
				// hidden on the character.
				csf.EquipmentLooksInfo.IsInvisibleArmor = closet.EquipmentLooksInfo.IsInvisibleArmor;
				csf.EquipmentLooksInfo.IsInvisibleGauntlet = closet.EquipmentLooksInfo.IsInvisibleGauntlet;
				csf.EquipmentLooksInfo.IsInvisibleBoots = closet.EquipmentLooksInfo.IsInvisibleBoots;


				// #. 補助装備の設定
				int aux_equip_index_size = closet.EquipmentInfo.AuxiliaryEquipmentInfoList.Count;
				for (int i = 0; i < aux_equip_index_size; ++i)
				{
					// Indexes the character's auxiliary list with the closet's count, so the
					// character's list must be at least as long as the closet's.
					var aux = csf.EquipmentInfo.AuxiliaryEquipmentInfoList[i];
					CpEquipmentBuilder.Instance.ChangeEquipment(block_no, closet.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId, aux.UserEquipmentId, id => aux.UserEquipmentId = id );
				}

				// #. 計算し直してもらう
				csf.CalculationJobParameter();

				// The status is recalculated after the job parameters and stored back on the
				// character, so the total power reflects the new jobs and equipment.
				game_main.UserInfo.CurrentCharacter.Status = CpStatusCalculator.Instance.CalculateStatusParameter(game_main.UserInfo.CurrentCharacter);

				// #. フレームを挟んでから、次のStateへ飛ばす.
				yield return new WaitForEndOfFrame();

				// #. 詳細画面のクローズアニメーションを再生する
				if (null != closetdialog_fsm_.owner_scene_)
				{
					closetdialog_fsm_.owner_scene_.DontDestroy();	// #. CpCommonPopS1BtnによってInit()が呼ばれてしまい、不整合ViewStyleの発生を防ぎます.
				}

				closetdialog_fsm_.ClosetDetailAnimation.Close(delegate()
					{
						if( closetdialog_fsm_.callback_detail_closed_ != null )
						{
							closetdialog_fsm_.callback_detail_closed_();
						}
						// Finished returns to IdleState after the close animation and the closed
						// callback.
						Fsm.SendEvent((int)StateEvent.Finished);
					});
			}


			// --------------------------------------------
			private void OnClick_Close()
			{
				// #. 詳細パネル表示アニメーション中は何もしない.
				if (closetdialog_fsm_.closet_detail_animation_.IsOpened == false)
				{
					return;
				}

				// #. ダイアログ閉じる
				(closetdialog_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeyevent_);	// for tabe

				// #. SE
				closetdialog_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				closetdialog_fsm_.CommonPopS2Script.Close(delegate()
					{
						// Cancelling leaves the character unchanged and returns to the detail
						// panel.
						Fsm.SendEvent((int)StateEvent.Back);
					});
			}


			// --------------------------------------------
			private CpClosetInfo GetNowSelectedCloset()
			{
				return closetdialog_fsm_.GetGameMain().ClosetContainer.List[closetdialog_fsm_.SelectClosetIndex];
			}


			// --------------------------------------------
			private string StrDialogTitle
			{
				get { return str_dialog_title_; }
			}


			// --------------------------------------------
			private string StrDialogBody
			{
				get { return str_dialog_body_; }
			}


			// --------------------------------------------
			private string StrDialogButton
			{
				get { return str_dialog_button_; }
			}
		}
	}
}
