/*
 * Runs a character appearance editor as a state machine. InitState loads music, starts the price
 * and balance fetches, builds the UI and the option lists from Lua, and picks the saved or preset
 * look. LoadState waits for the preview model, and IdleState then sends the event for the current
 * tab. The Reload and Rebind methods keep the option lists and their index fields paired with
 * build_info_.AvatarInfo. Tribe and gender are packed into one key, which also picks the animator
 * controller and stores edits per key. Confirming checks price against balance, sends the look to
 * the server, refreshes the balance and updates the local save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Audio;

/// <summary>
/// 「キャラクター情報」
/// </summary>
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Scene component that owns all editor state. The nested state classes reach it through Owner,
	/// cast it to this type, and read its fields and properties directly, so most shared data lives
	/// here rather than in the states.
	/// </summary>
	public class CpCharacterMakeSceneFsm : CpSceneBaseWith3DModel, ICpCharacterModelBuilderListener, Audio.ICpAudioManagerListener
	{
		/// <summary>
		/// Name used to create the background canvas in CreatePrefabs and to find it again in
		/// SetupMainCamera and ReleaseMainCamera, so all three lookups must agree on it.
		/// </summary>
		protected static readonly string kCharaMakeBGCanvasName = "CharaMakeBGCanvas";
		/// <summary>
		/// Depth given to the main camera in SetupMainCamera. ReleaseMainCamera puts the depth back
		/// to 0 when the scene is torn down.
		/// </summary>
		protected static readonly float kMainCameraDepth = 1.0f;

		//===================================================================================
		/* フィールド */
		private int		chara_save_index_;

		// インスペクタからセットできる Prefab
		[SerializeField]
		protected GameObject test_prefab_;
		/// <summary>
		/// Source of the menu UI. CreatePrefabs takes the tab binder, the model view binder, the
		/// button binder and the slider list area from it, and the tab states and OnClick handlers
		/// use those parts.
		/// </summary>
		[SerializeField]
		protected GameObject menu_prefab_;
		/// <summary>
		/// The instantiated menu, exposed as MenuObject. TestState hides it.
		/// </summary>
		protected GameObject menu_;

		[SerializeField]
		protected GameObject bg_prefab_;

		[SerializeField]
		protected GameObject confirm_prefab_		= null;
		/// <summary>
		/// Created hidden on the foreground canvas. ConfirmState opens it through
		/// ConfirmDialogScript, and ConfirmState.Exit hides it again.
		/// </summary>
		protected GameObject confirm_object_		= null;
		[SerializeField]
		protected GameObject dialog_prefab_		= null;
		/// <summary>
		/// Shared result dialog, set up with different texts by SaveSucceededState and
		/// SaveFailedState. Each of those states binds its own OK handler.
		/// </summary>
		protected GameObject dialog_object_		= null;
		[SerializeField]
		protected GameObject moveshop_prefab_		= null;
		/// <summary>
		/// Shown by ConfirmState when the balance is below the edit price. Its OK button pushes the
		/// currency purchase scene, and its cancel returns to the tab state.
		/// </summary>
		protected GameObject moveshop_object_		= null;
		[SerializeField]
		protected UnityEngine.Object cancel_prefab_		= null;
		protected GameObject cancel_object_		= null;
		/// <summary>
		/// A second instance of dialog_prefab_, kept apart from dialog_object_ so that network
		/// errors in ConfirmState use their own dialog and their own OK handler.
		/// </summary>
		protected GameObject error_dialog_object_		= null;

		/// <summary>
		/// Exposed through AnimatorController. The preview model takes its controller from
		/// list_animator_controller_ instead, chosen by tribe and gender.
		/// </summary>
		[SerializeField]
		protected RuntimeAnimatorController animator_controller_;

		/// <summary>
		/// Indexed by the slot numbers in dict_animation_index_, so it needs at least eight entries
		/// (slots 0 to 7) for every mapped key to resolve.
		/// </summary>
		[SerializeField]
		protected List<RuntimeAnimatorController> list_animator_controller_;

		// 指定したアバター情報に応じたアニメーションのindex(Screenチームが追加したAnimationの対応の名残)
		protected Dictionary<int, int> dict_animation_index_ = new Dictionary<int, int>
		{
			// key : Tribe + Gender index
			{ 11, 0 },{ 12, 1 },
			{ 21, 2 },{ 22, 3 },
			{ 31, 4 },{ 32, 5 },
			{ 41, 6 },{ 42, 6 },
			{ 51, 7 },{ 52, 7 }
		};

		// 場所取りのみ
		protected bool				is_complete_model_setup_ = false;

		// プリセット部族情報
		protected CpAvatarInfo		default_avatar_info_;
		/// <summary>
		/// Maps each tribe-and-gender key to the look last edited under that key. SetupPresetInfo
		/// fills it from the presets, and StockAvatarInfo updates it, so switching tribes and back
		/// restores earlier edits instead of the preset.
		/// </summary>
		protected Dictionary<int, CpAvatarInfo>	list_chara_info_;
		/// <summary>
		/// The look being edited. Every Rebind, Reload and model build reads from or writes into
		/// its AvatarInfo, and ForceSaveSyncState sends it to the server.
		/// </summary>
		protected CpModelBuildingInfomation		build_info_;
		/// <summary>
		/// Builder of the current preview. SetupModelBuilder destroys the old model and replaces
		/// this on every tribe change, while RequestReload reuses it for smaller changes.
		/// </summary>
		protected CpCharacterModelBuilder		model_builder_;

		// 各種情報
		private List<SliderTextInfo>	list_tribe_;
		/// <summary>
		/// Each list below is cleared and refilled by its Reload method and sorted by id. The
		/// matching index_ field holds a position in that list, not an id, and is -1 when the list
		/// is empty.
		/// </summary>
		private List<SliderTextInfo>	list_gender_;
		private List<SliderTextInfo>	list_hair_;
		private List<SliderTextInfo>	list_eye_;
		private List<SliderTextInfo>	list_palette_surface_;
		/// <summary>
		/// Depends on the hair type at index_hair_, so it only matches the current hair after
		/// ReloadHairPalette runs following RebindHairIndex.
		/// </summary>
		private List<SliderTextInfo>	list_palette_hair_;
		/// <summary>
		/// Depends on the eye type at index_eye_, in the same way as the hair palette list depends
		/// on the hair type.
		/// </summary>
		private List<SliderTextInfo>	list_palette_eye_;

		/// <summary>
		/// Position in list_tribe_, not a tribe id. RebindTribeIndex sets it to -1 when the list is
		/// empty, and ReloadGenderList, ReloadHairType and ReloadEyeType return early on -1.
		/// </summary>
		private int		index_tribe_			= 0;
		private int		index_gender_			= 0;
		private	int		index_hair_				= 0;
		private int		index_eye_				= 0;
		private int		index_palette_surface_	= 0;
		private int		index_palette_hair_		= 0;
		private int		index_palette_eye_		= 0;

		// UI
		[SerializeField]
		private GameObject	slider_prefab_;
		[SerializeField]
		private GameObject	tribe_cell_prefab_;
		[SerializeField]
		private GameObject	hair_type_cell_prefab_;
		[SerializeField]
		private GameObject	pallet_cell_prefab_;

		/// <summary>
		/// The three slider objects share one list area, and only one is active at a time. The
		/// tribe states, PaletteState.ActiveSelfView and its overrides switch between them.
		/// </summary>
		private GameObject	tribe_slider_object_;
		/// <summary>
		/// Used for both hair types and eye types. HairTypeState and EyeTypeState both activate
		/// this object.
		/// </summary>
		private GameObject	hairtype_slider_object_;
		private GameObject	palette_slider_object_;

		// ３Ｄモデル設置場所
		[SerializeField]
		private Transform	trans_model_locator_;

		// 選択方向 (-1: left, 1: right)
		private int			index_character_;

		/* 非UI演出オブジェクト */
		private Transform character_blind_transform_;

		/* UIオブジェクト */
		// 選択スライダー
		private CpTribeSliderViewController			tribe_slider_controller_;
		/// <summary>
		/// Used for both hair types and eye types. Each of those states replaces its cell list and
		/// sort list on entry and binds its own snap handler.
		/// </summary>
		private CpPaletteSliderViewController		hairtype_slider_controller_;
		/// <summary>
		/// Used by all three color states: hair, eye and surface. Each rebuilds the cells with its
		/// own palette colors on entry.
		/// </summary>
		private CpPaletteSliderViewController		palette_slider_controller_;
		// メニュー
		private CpCharacterMakeMenuBinder			charactermake_menu_script_;
		/// <summary>
		/// Pointer and drag source for model rotation. ModelViewStateBase.AttachEventHandler
		/// subscribes to it in Enter and DetachEventHandler unsubscribes in Exit, in the states
		/// that assign it.
		/// </summary>
		protected CpModelViewEventBinder			modelview_event_binder_;
		private CpUIButtonEventBinder				button_event_binder_menu_;
		/// <summary>
		/// Its clicks go to ConfirmState's own dispatch table, which is subscribed only while that
		/// state is active.
		/// </summary>
		private CpUIButtonEventBinder				button_event_binder_confirm_;
		private CpUIButtonEventBinder				button_event_binder_dialog_;
		private CpCharacterMakeMenuTabBinder		charactermake_menu_tab_script_;
		private CpCharacterMakeConfirmDialogBinder	confirm_dialog_script_;
		private CpCommonPopS1Btn					dialog_object_script_;
		private CpCommonPopS2Btn					moveshop_object_script_;
		private	CpCommonPopS1Btn					error_dialog_script_;

		// アバターを変更するポイント
		private ChangePoint			change_point_;

		// 有料クリスタルの情報
		protected int				need_paid_coin_count_	= -1;
		/// <summary>
		/// Compared with need_paid_coin_count_ in ConfirmState to choose between the confirm dialog
		/// and the shop prompt. UpdateHeaderState also copies it into the header gem value after a
		/// save.
		/// </summary>
		protected int				paid_coin_count_		= -1;

		// ボタンイベントを一つの関数にまとめるための辞書。
		private Dictionary<string, Action>	dict_bind_function_;

		[SerializeField]
		protected UnityEngine.Object header_prefab_		= null;
		[SerializeField]
		protected UnityEngine.Object footer_prefab_		= null;

		//アイテム情報取得
		protected CpGetShopDataClient		get_shop_data_client_;
		/// <summary>
		/// True while a price request is in flight. ConfirmState polls it once per frame before it
		/// reads need_paid_coin_count_.
		/// </summary>
		protected bool						is_requesting_need_paid_coin_;
		/// <summary>
		/// Callbacks waiting on the current price request. They are combined with += while a
		/// request runs, and all of them get the same result.
		/// </summary>
		protected Action<bool>				need_paid_coin_delegater_;

		//クリスタル情報取得
		protected bool						is_requesting_paidcoin_;
		/// <summary>
		/// Callbacks waiting on the current balance request. OnResponse invokes them once and then
		/// clears them.
		/// </summary>
		protected Action<bool>				crystal_info_delegater_;

		/// <summary>
		/// When set, DelayEnterPart3 takes the shop branch even if the balance covers the price, as
		/// long as the price is positive.
		/// </summary>
		[SerializeField]
		protected bool						is_debug_less_coin_ = false;

		// キャラクター背景カメラ
		[SerializeField]
		protected Camera					character_camera_;

		/// <summary>
		/// Main camera position saved by InitState before moving the camera. OnDestroy restores it.
		/// </summary>
		protected Vector3					trans_buf_maincamera_ = Vector3.zero;

		// メタ情報
		public class SliderTextInfo
		{
			/// <summary>
			/// One selectable option parsed from a Lua table: an id, a display name and an icon
			/// name. For tribes, SetupPresetInfo overwrites the id with the packed key.
			/// </summary>
			private int		id_;
			private string	name_;
			private string	icon_name_;
			/// <summary>
			/// The private parameterless constructor means every instance is built through the
			/// three-value constructor.
			/// </summary>
			private SliderTextInfo() { }
			public SliderTextInfo(int i, string n, string s)
				{ id_ = i; name_ = n; icon_name_ = s; }
			/// <summary>
			/// The setter exists so SetupPresetInfo can replace a preset table index with the
			/// tribe-and-gender key after reading the preset.
			/// </summary>
			public int Id { get { return id_; } set { id_ = value; } }
			public string Name { get { return name_; } }
			public string IconName { get { return icon_name_; } }
		}

		//===================================================================================
		// 初期化
		public CpCharacterMakeSceneFsm()
		{
		}

		//===================================================================================
		public override bool SetupEnvironment()
		{
			// Stops before any scene setup if the base environment fails. The caller in InitState
			// does not check the returned value.
			if (! base.SetupEnvironment())
			{
				return false;
			}

			// Order matters. CreatePrefabs makes the sliders and the tab binder, SetupPresetInfo
			// calls Lua and fills the lists, and OnClick_Tribe needs both the slider controllers
			// and the tab binder.
			CreatePrefabs();
			SetupPresetInfo();
			SetupMainCamera();

			// Passing false selects the tribe tab without a tap sound. change_point_ starts at
			// Tribe, the first enum value, so OnClick_Tab finds no change and only stops
			// scrolling. IdleState sends the tribe event later.
			OnClick_Tribe(false);

			return true;
		}

		protected void		CreatePrefabs()
		{
			// The blind transform exists only when this prefab is set, and LoadState scales
			// CharacterBlindTransform on every rebuild.
			if (null != bg_prefab_)
			{
				GameObject bg_obj = GameObject.Instantiate<GameObject>(bg_prefab_);
				// The background prefab is instantiated twice; the second copy on the main canvas
				// becomes the blind transform that LoadState scales to cover the model.
				GetBGCanvas(kCharaMakeBGCanvasName).AddUI(bg_obj);

				GameObject deco_obj = GameObject.Instantiate<GameObject>(bg_prefab_);
				GetCanvas("Canvas").AddUI(deco_obj);
				character_blind_transform_ = deco_obj.GetComponent<Transform>();
			}

			// メニューUI
			if (null != menu_prefab_)
			{
				menu_ = GameObject.Instantiate<GameObject>(menu_prefab_);
				GetCanvas("Canvas").AddUI(menu_);

				// Both binders are components on the menu root. The tab binder receives the
				// selected tab number through SelectMenuIndex in the OnClick handlers.
				charactermake_menu_script_ = menu_.GetComponent<CpCharacterMakeMenuBinder>();
				charactermake_menu_tab_script_ = menu_.GetComponent<CpCharacterMakeMenuTabBinder>();

				modelview_event_binder_ = menu_.GetComponentInChildren<CpModelViewEventBinder>();

				button_event_binder_menu_ = menu_.GetComponent<CpUIButtonEventBinder>();
				// Every button click on the menu goes to callback_func, which picks the handler by
				// the clicked object's name. OnDisable removes this subscription.
				button_event_binder_menu_.onclick_delegater_ += callback_func;

				// ボタンイベントを一つの関数にまとめて登録。
				SetupButtonCallback();

				// スライドビュー
				CpBaseListArea	base_list_area = menu_.GetComponentInChildren<CpBaseListArea>();
				// CreateIconSlideView sets the three slider object and controller fields that the
				// SetParent and SetActive calls just below use.
				CreateIconSlideView(base_list_area);
				// UI格納エリアから作成したスライドビューを登録
				tribe_slider_object_.GetComponent<RectTransform>().SetParent(base_list_area.ListAreaTransform, false);
				hairtype_slider_object_.GetComponent<RectTransform>().SetParent(base_list_area.ListAreaTransform, false);
				palette_slider_object_.GetComponent<RectTransform>().SetParent(base_list_area.ListAreaTransform, false);

				// 初回は部族リストのみ表示
				tribe_slider_object_.SetActive(true);
				hairtype_slider_object_.SetActive(false);
				palette_slider_object_.SetActive(false);
			}
			InstantiateTitlePanel();
			// The device back key goes to the same handler as the on-screen back button. OnDestroy
			// clears this callback.
			SetOnPressBackKeyCallback(OnClick_Back);

			// 書き出し確認
			if (null != confirm_prefab_)
			{
				// The confirm dialog is created hidden on the foreground canvas. It stays hidden
				// until DelayEnterPart3 in ConfirmState opens it.
				confirm_object_ = GameObject.Instantiate<GameObject>(confirm_prefab_);
				button_event_binder_confirm_ = confirm_object_.GetComponent<CpUIButtonEventBinder>();
				confirm_dialog_script_ = confirm_object_.GetComponent<CpCharacterMakeConfirmDialogBinder>();

				GetForeGroundCanvas().AddUI(confirm_object_);
				confirm_object_.SetActive(false);
			}
			// 汎用ポップ
			if (null != dialog_prefab_)
			{
				dialog_object_ = GameObject.Instantiate<GameObject>(dialog_prefab_);
				dialog_object_script_ = dialog_object_.GetComponent<CpCommonPopS1Btn>();

				// エラー用汎用ポップ
				error_dialog_object_ = GameObject.Instantiate<GameObject>(dialog_prefab_);
				error_dialog_script_ = error_dialog_object_.GetComponent<CpCommonPopS1Btn>();

				GetForeGroundCanvas().AddUI(dialog_object_);
				GetForeGroundCanvas().AddUI(error_dialog_object_);

				dialog_object_.SetActive(false);
				error_dialog_object_.SetActive(false);
			}
			// 有料クリスタル不足確認
			if (null != moveshop_prefab_)
			{
				moveshop_object_ = GameObject.Instantiate<GameObject>(moveshop_prefab_);
				moveshop_object_script_ = moveshop_object_.GetComponent<CpCommonPopS2Btn>();
				// The texts are set once at creation. The body joins two text table entries with a
				// newline, and the dialog is reused each time the balance falls short.
				moveshop_object_script_.SetUp(
					TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
					string.Format("{0}\n{1}", TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51015), TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51016)),
					TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51017),
					"キャンセル",
					false);

				GetForeGroundCanvas().AddUI(moveshop_object_);
				moveshop_object_.SetActive(false);
			}
		}
		/// <summary>
		/// 部族・髪型・パレットのスライドビューを生成
		/// </summary>
		/// <param name="base_list_area"></param>
		private void	CreateIconSlideView(CpBaseListArea base_list_area)
		{
			// Returning here leaves all three slider object and controller fields null.
			if (null == slider_prefab_)
			{
				return;
			}

			// 部族切り替え
			#region
			GameObject							obj			= GameObject.Instantiate<GameObject>(slider_prefab_);
			CpTableView							tableview	= obj.GetComponent<CpTableView>();
			tableview.IsCentered = true;
			CpGalsalorTween							nakatween	= obj.GetComponentInChildren<CpGalsalorTween>();
			// AddComponentTo attaches the tribe controller to the new object with the tribe cell
			// prefab and the tween found in its children.
			CpTribeSliderViewController			slider_view	= CpTribeSliderViewController.AddComponentTo(
																obj, 
																tribe_cell_prefab_, 
																nakatween
															);
			// Starts as an empty sort list. Each tab state fills it with 0 to count-1 when it lays
			// out the slider.
			slider_view.IndexSortList = new List<int>();
			// エリアを格納した
			slider_view.TableView.AreaWidth = base_list_area.ListAreaTransform.rect.width;
			slider_view.TableView.AreaHeight = base_list_area.ListAreaTransform.rect.height;
			slider_view.TableView.Setup();
			slider_view.Setup();
			// 左右で切り替え
			tableview.ChangeViewMode(CpTableView.ViewMode.HorizontalLeftToRight, true);
			// 表示連絡を起動して、リストの配置を修正
			slider_view.GetVisibilityContentsCount();

			// コントローラーに格納
			tribe_slider_controller_ = slider_view;
			tribe_slider_object_ = obj;
			#endregion

			// 髪型切り替え
			#region
			GameObject							obj2			= GameObject.Instantiate<GameObject>(slider_prefab_);
			CpTableView							tableview2		= obj2.GetComponent<CpTableView>();
			tableview2.IsCentered = true;
			CpGalsalorTween							nakatween2		= obj2.GetComponentInChildren<CpGalsalorTween>();
			// The hair type slider uses the palette controller type with its own cell prefab.
			// EyeTypeState reuses this slider for eye types.
			CpPaletteSliderViewController		slider_view2	= CpPaletteSliderViewController.AddComponentTo(
																obj2, 
																hair_type_cell_prefab_, 
																nakatween2
															);
			slider_view2.IndexSortList = new List<int>();
			// エリアを格納した
			slider_view2.TableView.AreaWidth = base_list_area.ListAreaTransform.rect.width;
			slider_view2.TableView.AreaHeight = base_list_area.ListAreaTransform.rect.height;
			slider_view2.TableView.Setup();
			slider_view2.Setup();
			// 左右で切り替え
			tableview2.ChangeViewMode(CpTableView.ViewMode.HorizontalLeftToRight, true);

			// 表示連絡を起動して、リストの配置を修正
			slider_view2.GetVisibilityContentsCount();

			// コントローラーに格納
			hairtype_slider_controller_ = slider_view2;
			hairtype_slider_object_ = obj2;
			#endregion

			// 髪/目/肌のパレット切り替え
			#region
			GameObject							obj3			= GameObject.Instantiate<GameObject>(slider_prefab_);
			CpTableView							tableview3		= obj3.GetComponent<CpTableView>();
			tableview3.IsCentered = true;
			CpGalsalorTween							nakatween3		= obj3.GetComponentInChildren<CpGalsalorTween>();
			// Color slider with the palette cell prefab. The color states tint its cells with
			// palette colors.
			CpPaletteSliderViewController		slider_view3	= CpPaletteSliderViewController.AddComponentTo(
																obj3, 
																pallet_cell_prefab_, 
																nakatween3
															);
			slider_view3.IndexSortList = new List<int>();
			// エリアを格納した
			slider_view3.TableView.AreaWidth = base_list_area.ListAreaTransform.rect.width;
			slider_view3.TableView.AreaHeight = base_list_area.ListAreaTransform.rect.height;
			slider_view3.TableView.Setup();
			slider_view3.Setup();
			// 左右で切り替え
			tableview3.ChangeViewMode(CpTableView.ViewMode.HorizontalLeftToRight, true);
			// 表示連絡を起動して、リストの配置を修正
			slider_view3.GetVisibilityContentsCount();

			// コントローラーに格納
			palette_slider_controller_ = slider_view3;
			palette_slider_object_ = obj3;
			#endregion

			// Tribe and palette sliders start hidden; CreatePrefabs then shows only the tribe
			// slider.
			tribe_slider_object_.SetActive(false);
			palette_slider_object_.SetActive(false);
		}
		/// <summary>
		/// Lua 演出環境のセットアップ
		/// </summary>
		protected override void SetupLuaEnvironment()
		{
			// A new sandbox is taken from the script engine. Every later Lua query in the scene,
			// such as the option list getters, goes through lua_sandbox_.
			lua_sandbox_ = GetScriptEngine().GetNewSandbox();
			if (! lua_sandbox_.DoFile("CharacterMake/character_make.lua"))
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				return;
			}

			// Arguments and results share fixed 16-slot arrays reused by every Lua call;
			// ClearLuaArgment relies on this size.
			arguments_ = new object[16];
			returned_ = new object[16];

			// Runs the script's setup function once, with the freshly allocated empty arguments,
			// before any option list is queried.
			if (! lua_sandbox_.CallLuaFunction("SetupCharacterMakeEnvironment", returned_, arguments_))
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				return;
			}
		}

		/// <summary>
		/// プリセット情報のセットアップ
		/// </summary>
		private void SetupPresetInfo()
		{
			// デフォルト情報の初期化
			default_avatar_info_ = new CpAvatarInfo();

			// プリセット部族を登録
			list_chara_info_ = new Dictionary<int, CpAvatarInfo>();
			// All seven lists are recreated here. References returned earlier by ListTribe or the
			// other list properties therefore point at the old lists.
			list_tribe_				= new List<SliderTextInfo>();
			list_gender_			= new List<SliderTextInfo>();
			list_hair_				= new List<SliderTextInfo>();
			list_eye_				= new List<SliderTextInfo>();
			list_palette_surface_	= new List<SliderTextInfo>();
			list_palette_hair_		= new List<SliderTextInfo>();
			list_palette_eye_		= new List<SliderTextInfo>();
			// index_tribe_ is not reset here and keeps its value until RebindTribeIndex runs.
			index_gender_			= 0;
			index_hair_				= 0;
			index_eye_				= 0;
			index_palette_surface_	= 0;
			index_palette_hair_		= 0;
			index_palette_eye_		= 0;

			// 部族 id のみで良い
			if (lua_sandbox_.CallLuaFunction("GetTribeWithGender", returned_, arguments_)) 
			{
				// Slot 0 must hold a Lua table of entries with id, name and iconname.
				// ParseSliderTextInfo sorts them by id before the loop reads them.
				ParseSliderTextInfo(returned_[0], list_tribe_);

				foreach (var item in list_tribe_)
				{
					var avatar_info = new CpAvatarInfo();
					// Each Lua entry's id is first used as an index into the preset table, then
					// overwritten below with the tribe-and-gender key, so after this loop
					// list_tribe_ ids are keys, not preset indices.
					avatar_info.Copy(TribeTableAccessor.TribePresetTable.GetAllData[item.Id]);
					int key = CalcTribeKey(avatar_info);
					// Dictionary.Add throws if two presets share a tribe and gender, so each key
					// may appear only once in the Lua list.
					list_chara_info_.Add(key, avatar_info);
					item.Id = key;
				}
			}
			// This is the avatar build info type. Everywhere else AvatarInfo is read through the
			// base type CpModelBuildingInfomation.
			build_info_				= new CpModelBuildingInfomationAvatar();
			// 初期部族の情報をコピー
			foreach (var item in list_chara_info_)
			{
				// Takes only the first entry the dictionary enumeration yields, then breaks.
				// InitState later overwrites the look with the saved or preset avatar.
				build_info_.AvatarInfo.Copy(item.Value);
				break;
			}
			// アバターの情報の変更において、変更先部族が持つキャラクター属性情報をリストに登録
			ReloadSelectableInfo();
		}

		/// <summary>
		/// 情報の構築
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="list"></param>
		private void	ParseSliderTextInfo(object obj, List<SliderTextInfo> list)
		{
			// If obj is not a CpLuaTable the cast gives null and the foreach throws, so every Lua
			// getter used here must return a table in slot 0.
			var	packed_list = obj as CpLuaTable;
			foreach (var item in packed_list)
			{
				// Entries without an id key keep -1 and are skipped, so an id of -1 can never be
				// listed. Key matching is case-insensitive because of ToLower.
				int		id = -1;
				string	name = string.Empty;
				string	icon_name = string.Empty;

				// The same cast rule applies one level down, so each entry of the outer table must
				// itself be a table.
				var		packd_unit = item.Value as CpLuaTable;
				foreach (var unit in packd_unit)
				{
					var str_key = System.Convert.ToString(unit.Key).ToLower();
					if ("id" == str_key)
					{
						// If the Lua value is a double, Convert.ToInt32 rounds it to the nearest
						// integer instead of truncating it.
						id = System.Convert.ToInt32(unit.Value);
					}
					if ("name" == str_key)
					{
						name = System.Convert.ToString(unit.Value);
					}
					if ("iconname" == str_key)
					{
						icon_name = System.Convert.ToString(unit.Value);
					}
				}
				if (id != -1)
				{
					list.Add(new SliderTextInfo(id, name, icon_name));
				}
			}

			// 番号が変更ならない限り、生成された順番は一定である。
			// 安全のためにソートする。
			list.Sort((SliderTextInfo a, SliderTextInfo b)=> { return (a.Id - b.Id); });
		}

		private int			GetTribeId(int tribe_with_gender_id)
		{
			// Integer division drops the gender digit: 32 / 10 gives tribe 3.
			return tribe_with_gender_id / 10;
		}
		private int			GetGenderId(int tribe_with_gender_id)
		{
			// The remainder keeps only the last digit: 32 % 10 gives gender 2.
			return tribe_with_gender_id % 10;
		}

		/// <summary>
		/// 選択可能な性別の再提供を求める
		/// </summary>
		private void	ReloadGenderList()
		{
			// リストをクリア
			list_gender_.Clear();
			// An empty tribe list leaves the gender list empty, and RebindGenderIndex then sets
			// index_gender_ to -1.
			if (-1 == index_tribe_)
			{
				return;
			}

			// LUAの箱をリセット
			ClearLuaArgment();

			// 変更できる可能性がある性別を部族のプリセット情報から拾ってくる
			arguments_[0] = GetTribeId(list_tribe_[index_tribe_].Id);
			// Only the tribe digit is passed. The returned gender table is kept apart from the
			// tribe list, which already holds one entry per tribe and gender pair.
			if (lua_sandbox_.CallLuaFunction("GetSelectableGender", returned_, arguments_))
			{
				ParseSliderTextInfo(returned_[0], list_gender_);
			}
			else
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
		}
		private void	ReloadHairType()
		{
			// リストをクリア
			list_hair_.Clear();
			if (-1 == index_tribe_)
			{
				return;
			}
			if (-1 == index_gender_)
			{
				return;
			}

			// LUAの箱をリセット
			ClearLuaArgment();

			// 変更できる可能性がある二種を部族のプリセット情報から拾ってくる
			arguments_[0] = GetTribeId(list_tribe_[index_tribe_].Id);
			// The gender sent to Lua comes from the packed tribe key, not from index_gender_ or
			// list_gender_.
			arguments_[1] = GetGenderId(list_tribe_[index_tribe_].Id);
			if (lua_sandbox_.CallLuaFunction("GetSelectableHair", returned_, arguments_))
			{
				ParseSliderTextInfo(returned_[0], list_hair_);
			}
			else
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
		}
		private void	ReloadEyeType()
		{
			// リストをクリア
			list_eye_.Clear();
			if (-1 == index_tribe_)
			{
				return;
			}
			if (-1 == index_gender_)
			{
				return;
			}

			// LUAの箱をリセット
			ClearLuaArgment();

			// 変更できる可能性がある二種を部族のプリセット情報から拾ってくる
			arguments_[0] = GetTribeId(list_tribe_[index_tribe_].Id);
			// As in ReloadHairType, the tribe and gender both come from the selected tribe key.
			arguments_[1] = GetGenderId(list_tribe_[index_tribe_].Id);
			if (lua_sandbox_.CallLuaFunction("GetSelectableEye", returned_, arguments_))
			{
				ParseSliderTextInfo(returned_[0], list_eye_);
			}
			else
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
		}
		/// <summary>
		/// Requires index_tribe_ to be a valid position in list_tribe_. Skin palettes depend only
		/// on tribe and gender, not on the hair or eye choice.
		/// </summary>
		private void	ReloadSurfacePalette()
		{
			// リストをクリア
			list_palette_surface_.Clear();
			// LUAの箱をリセット
			ClearLuaArgment();

			// 変更できる可能性がある二種を部族のプリセット情報から拾ってくる
			arguments_[0] = GetTribeId(list_tribe_[index_tribe_].Id);
			arguments_[1] = GetGenderId(list_tribe_[index_tribe_].Id);
			if (lua_sandbox_.CallLuaFunction("GetSurfacePalettePattern", returned_, arguments_))
			{
				ParseSliderTextInfo(returned_[0], list_palette_surface_);
			}
			else
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
		}

		private void	ReloadHairPalette()
		{
			// リストをクリア
			list_palette_hair_.Clear();
			// LUAの箱をリセット
			ClearLuaArgment();

			// 変更できる可能性がある二種を部族のプリセット情報から拾ってくる
			arguments_[0] = GetTribeId(list_tribe_[index_tribe_].Id);
			arguments_[1] = GetGenderId(list_tribe_[index_tribe_].Id);
			// Requires index_hair_ to be valid; if ReloadHairType produced an empty list the index
			// is -1 and this indexing throws.
			arguments_[2] = list_hair_[index_hair_].Id;
			if (lua_sandbox_.CallLuaFunction("GetHairPalettePattern", returned_, arguments_))
			{
				ParseSliderTextInfo(returned_[0], list_palette_hair_);
			}
			else
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
		}
		private void	ReloadEyePalette()
		{
			// リストをクリア
			list_palette_eye_.Clear();
			// LUAの箱をリセット
			ClearLuaArgment();

			// 変更できる可能性がある二種を部族のプリセット情報から拾ってくる
			arguments_[0] = GetTribeId(list_tribe_[index_tribe_].Id);
			arguments_[1] = GetGenderId(list_tribe_[index_tribe_].Id);
			// Requires index_eye_ to be valid, in the same way ReloadHairPalette requires
			// index_hair_.
			arguments_[2] = list_eye_[index_eye_].Id;
			if (lua_sandbox_.CallLuaFunction("GetEyePalettePattern", returned_, arguments_))
			{
				ParseSliderTextInfo(returned_[0], list_palette_eye_);
			}
			else
			{
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
		}

		/// <summary>
		/// キャラを生成する際にどのプリセットを選択するかの決定
		/// </summary>
		public void RebindTribeIndex()
		{
			int num = list_tribe_.Count;
			// Compares against the packed tribe-and-gender key because list_tribe_ ids were
			// replaced by keys in SetupPresetInfo. Falls back to 0, or -1 on an empty list.
			for (int i = 0; i < num; ++i)
			{
				if (list_tribe_[i].Id == CalcTribeKey(build_info_.AvatarInfo.Tribe,build_info_.AvatarInfo.Gender))
				{
					index_tribe_ = i;
					return;
				}
			}
			if (0 < num)
			{
				index_tribe_ = 0;
			}
			else
			{
				index_tribe_ = -1;
			}
		}
		/// <summary>
		/// Matches by id, not by position. If the stored gender is not offered, the first entry
		/// wins, or -1 for an empty list. The other Rebind methods below follow the same rule for
		/// their own list and field.
		/// </summary>
		private void	RebindGenderIndex()
		{
			int num = list_gender_.Count;
			for (int i = 0; i < num; ++i)
			{
				if (build_info_.AvatarInfo.Gender == list_gender_[i].Id)
				{
					index_gender_= i;
					return;
				}
			}
			if (0 < num)
			{
				index_gender_ = 0;
			}
			else
			{
				index_gender_ = -1;
			}
		}
		private void	RebindHairIndex()
		{
			int num = list_hair_.Count;
			for (int i = 0; i < num; ++i)
			{
				if (build_info_.AvatarInfo.HairType == list_hair_[i].Id)
				{
					index_hair_ = i;
					return;
				}
			}
			if (0 < num)
			{
				index_hair_ = 0;
			}
			else
			{
				index_hair_ = -1;
			}
		}
		private void	RebindEyeIndex()
		{
			int num = list_eye_.Count;
			for (int i = 0; i < num; ++i)
			{
				if (build_info_.AvatarInfo.EyeType == list_eye_[i].Id)
				{
					index_eye_ = i;
					return;
				}
			}
			if (0 < num)
			{
				index_eye_ = 0;
			}
			else
			{
				index_eye_ = -1;
			}
		}
		/// <summary>
		/// Each Rebind matches against whatever list the last Reload produced. A Rebind run before
		/// its Reload therefore matches against the previous tribe's options.
		/// </summary>
		private void	RebindSurfacePaletteIndex()
		{
			int num = list_palette_surface_.Count;
			for (int i = 0; i < num; ++i)
			{
				if (build_info_.AvatarInfo.SurfacePalette == list_palette_surface_[i].Id)
				{
					index_palette_surface_ = i;
					return;
				}
			}
			if (0 < num)
			{
				index_palette_surface_ = 0;
			}
			else
			{
				index_palette_surface_ = -1;
			}
		}
		private void	RebindHairPaletteIndex()
		{
			int num = list_palette_hair_.Count;
			for (int i = 0; i < num; ++i)
			{
				if (build_info_.AvatarInfo.HairPalette == list_palette_hair_[i].Id)
				{
					index_palette_hair_ = i;
					return;
				}
			}
			if (0 < num)
			{
				index_palette_hair_ = 0;
			}
			else
			{
				index_palette_hair_ = -1;
			}
		}
		private void	RebindEyePaletteIndex()
		{
			int num = list_palette_eye_.Count;
			for (int i = 0; i < num; ++i)
			{
				if (build_info_.AvatarInfo.EyePalette == list_palette_eye_[i].Id)
				{
					index_palette_eye_ = i;
					return;
				}
			}
			if (0 < num)
			{
				index_palette_eye_ = 0;
			}
			else
			{
				index_palette_eye_ = -1;
			}
		}
		/// <summary>
		/// Each Reload is followed by its Rebind because the hair and eye palette lists depend on
		/// the hair and eye index chosen just before. Moving a pair out of order would query
		/// palettes for a stale index.
		/// </summary>
		public void	ReloadSelectableInfo()
		{
			// index_gender_ only decides whether ReloadHairType and ReloadEyeType return early.
			// The gender sent to Lua always comes from the tribe key.
			ReloadGenderList();
			RebindGenderIndex();
			ReloadHairType();
			RebindHairIndex();
			ReloadEyeType();
			RebindEyeIndex();
			ReloadSurfacePalette();
			RebindSurfacePaletteIndex();
			ReloadHairPalette();
			RebindHairPaletteIndex();
			ReloadEyePalette();
			RebindEyePaletteIndex();
		}
		/// <summary>
		/// Resyncs every index except the tribe index without querying Lua again. It is used after
		/// LoadAvatarInfo or a reset changes the build info.
		/// </summary>
		public void RebindingListIndex()
		{
			RebindGenderIndex();
			RebindHairIndex();
			RebindEyeIndex();
			RebindSurfacePaletteIndex();
			RebindHairPaletteIndex();
			RebindEyePaletteIndex();
		}
		public void DumpBindingIndex()
		{
		}

		/// <summary>
		/// 選択中の部族を設定
		/// </summary>
		public void RebindingTribeInfo()
		{
			// This stores the packed key, not the tribe id split out by RebindingAvatarInfo.
			build_info_.AvatarInfo.Tribe = list_tribe_[index_tribe_].Id;
		}

		/// <summary>
		/// 取り出したTribeを設定して、全てのAvatar情報を設定
		/// </summary>
		public void RebindingAvatarInfo()
		{
			// Every index must be in range; a -1 index from an empty list throws here.
			build_info_.AvatarInfo.Tribe				= GetTribeId(list_tribe_[index_tribe_].Id);
			// Tribe and gender are split back out of the packed key, and the part indices give the
			// hair, eye and palette ids. Example: key 51 gives tribe 5 and gender 1.
			build_info_.AvatarInfo.Gender				= GetGenderId(list_tribe_[index_tribe_].Id);
			build_info_.AvatarInfo.HairType				= list_hair_[index_hair_].Id;
			build_info_.AvatarInfo.EyeType				= list_eye_[index_eye_].Id;
			build_info_.AvatarInfo.SurfacePalette		= list_palette_surface_[index_palette_surface_].Id;
			build_info_.AvatarInfo.HairPalette			= list_palette_hair_[index_palette_hair_].Id;
			build_info_.AvatarInfo.EyePalette			= list_palette_eye_[index_palette_eye_].Id;
		}

		/// <summary>
		/// 現在のキーに繋がっているAvatar情報を上書き
		/// </summary>
		public void StockAvatarInfo()
		{
			// Saves the edits made under the current tribe and gender so that switching back
			// restores them instead of the preset.
			int key = CalcTribeKey(build_info_.AvatarInfo);
			// A key with no preset entry is skipped, so edits are only kept for pairs that
			// SetupPresetInfo registered.
			if (list_chara_info_.ContainsKey(key))
			{
				list_chara_info_[key].Copy(build_info_.AvatarInfo);
			}
		}

		/// <summary>
		/// 格納されているアバター情報をスタック
		/// </summary>
		public void LoadAvatarInfo()
		{
			int key = CalcTribeKey(build_info_.AvatarInfo);
			// When the stored key has no preset (for example the new tribe lacks the current
			// gender), falls back to the same tribe with the gender digit of the first listed
			// tribe. If that key is also absent the indexer below throws.
			if (! list_chara_info_.ContainsKey(key))
			{
				// 種族IDだけを取り出し
				int gender = GetGenderId(list_tribe_[0].Id);
				// Example: tribe 4 with a first list entry of key 11 takes gender 1, giving key
				// 41.
				int tribe = CalcTribeKey(build_info_.AvatarInfo.Tribe, gender);
				key = tribe;
			}

			// Replaces the whole build info with the stored look, so the index fields must be
			// rebound afterwards, as the tribe states do with RebindingListIndex.
			build_info_.AvatarInfo.Copy(list_chara_info_[key]);
		}

		/// <summary>
		/// 無効化されたら、随意を解除
		/// </summary>
		public void	OnDisable()
		{
			if (null != button_event_binder_menu_)
			{
				button_event_binder_menu_.onclick_delegater_ -= callback_func;
			}
		}

		public int CalcTribeKey(int tribe, int gender)
		{
			int key = 0;
			// The key packs tribe and gender as tribe * 10 + gender, so tribe 3 with gender 2
			// gives 32. GetTribeId and GetGenderId split it back with / 10 and % 10, which only
			// round-trips while gender stays in 0..9.
			key = (tribe * 10) + (gender);
			return key;
		}

		/// <summary>
		/// Convenience overload that reads tribe and gender from an avatar info and packs them with
		/// the two-argument overload.
		/// </summary>
		public int CalcTribeKey(CpAvatarInfo avatar_info)
		{
			return CalcTribeKey(avatar_info.Tribe, avatar_info.Gender);
		}
		
		public void		SetupModelBuilder()
		{
			// Any previous model is destroyed first; setup is marked incomplete until the builder
			// calls back.
			if (null != model_builder_)
			{
				model_builder_.DestroyModel();
			}
			is_complete_model_setup_ = false;

			// The tribe table gives the root bone the factory needs for this tribe.
			TribeTable.TribeData tribe_info = TribeTableAccessor.GetTribeInfoAtTribeId(build_info_.AvatarInfo.Tribe);
			// This local holds the packed key, not a gender. Example: tribe 2 with gender 1 gives
			// 21, which maps to animator slot 2.
			int gender = CalcTribeKey(build_info_.AvatarInfo.Tribe, build_info_.AvatarInfo.Gender);
			// The key tribe*10+gender selects an animator slot through dict_animation_index_. A
			// pair missing from that table throws KeyNotFoundException, and the slot must exist in
			// list_animator_controller_. Example: key 42 and 41 both map to slot 6.
			RuntimeAnimatorController animator_controller = list_animator_controller_[dict_animation_index_[gender]];
			// If the factory result is not a CpCharacterModelBuilder, the cast gives null and no
			// reload is requested.
			model_builder_	= CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Equipment, "CharaMakeModel", tribe_info.root_bone_, animator_controller, 1.0f) as CpCharacterModelBuilder;
			if (null != model_builder_)
			{
				// Passing this as the listener routes the build result to
				// OnComplete_CharacterModelBuild or OnFaild_CharacterModelBuild.
				model_builder_.RequestReload(build_info_, null, this);
			}
		}

		/// <summary>
		/// Same steps as SetupModelBuilder, but it asks the factory for the Field builder type
		/// instead of Equipment.
		/// </summary>
		public void		SetupLowModelBuilder()
		{
			if (null != model_builder_)
			{
				model_builder_.DestroyModel();
			}
			is_complete_model_setup_ = false;

			TribeTable.TribeData tribe_info = TribeTableAccessor.GetTribeInfoAtTribeId(build_info_.AvatarInfo.Tribe);
			int gender = CalcTribeKey(build_info_.AvatarInfo.Tribe, build_info_.AvatarInfo.Gender);
			RuntimeAnimatorController animator_controller = list_animator_controller_[dict_animation_index_[gender]];
			model_builder_	= CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Field, "CharaMakeModel", tribe_info.root_bone_, animator_controller, 1.0f) as CpCharacterModelBuilder;
			if (null != model_builder_)
			{
				model_builder_.RequestReload(build_info_, null, this);
			}
		}

		/// <summary>
		/// The builder calls this when loading ends. LoadState polls the flag set here before it
		/// leaves the loading screen.
		/// </summary>
		public void	OnComplete_CharacterModelBuild(object user_data)
		{
			// The built character is placed at the locator with local position zero.
			model_builder_.Character.transform.SetParent(trans_model_locator_, false);
			model_builder_.Character.transform.localPosition = Vector3.zero;
			is_complete_model_setup_ = true;

			// The idle player is optional. Without it no layer weights are changed and no motion
			// layers are attached, but the model is still placed and marked complete.
			idle_motion_player_ = model_builder_.Character.gameObject.GetComponent<CpCharacterIdeleMotionPlayer>();
			if (null != idle_motion_player_)
			{
				idle_motion_player_.Builder = model_builder_;

				model_builder_.ChangeAnimatorLayerWeight("Behavior_Idle", 1.0f);
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Head", 1.0f);
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Tail", 1.0f);
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Eye", 1.0f);

				// アイドルワークを始動
				idle_motion_player_.AttachIdleMotionLayer();
				idle_motion_player_.AttachHeadMotionLayer();
				idle_motion_player_.AttachTailMotionLayer();
				idle_motion_player_.AttachEyeMotionLayer();
			}
		}
		public void OnFaild_CharacterModelBuild(object user_data)
		{
			// A failed build still counts as complete so LoadState does not wait forever.
			is_complete_model_setup_ = true;
		}
		/// <summary>
		/// Detaches the eye motion layer and clears the idle player's builder before the old model
		/// is destroyed, so the player no longer points at the old builder.
		/// </summary>
		public void	ReloadTribe()
		{
			if (null != idle_motion_player_)
			{
				idle_motion_player_.DetachEyeMotionLayer();
				idle_motion_player_.Builder = null;
			}

			// The old model is destroyed before a new builder is created.
			model_builder_.DestroyModel();
			SetupModelBuilder();
			// The ReloadTribe event enters LoadState from any state. LoadState waits for the new
			// build and then passes to IdleState, which re-enters the current tab.
			SendEvent((int)StateEvent.ReloadTribe);
		}
		/// <summary>
		/// Rebuilds AvatarInfo from all the current indices and reuses the current builder. No
		/// listener is passed, and is_complete_model_setup_ is not cleared here.
		/// </summary>
		public void	RequestReload()
		{
			RebindingAvatarInfo();
			model_builder_.RequestReload(build_info_, null, null);
			SendEvent((int)StateEvent.ReloadTribe);
		}

		/// <summary>
		/// パーツ用でワークを起動
		/// </summary>
		public void RequestGetPaidCoinForChangeState()
		{
			// After a purchase the balance is fetched again, and the current tab state is
			// re-entered whether the fetch succeeded or not.
			RequestGetPaidCoin
			(
				(bool flg) =>
				{
					ChangeState();
				}
			);
		}
		/// <summary>
		/// Turns change_point_ into its event. Each of these events has an any-state transition, so
		/// this works from every state. Finished has no case and sends nothing.
		/// </summary>
		public void ChangeState()
		{
			switch (change_point_)
			{
				case ChangePoint.Tribe:
				{
					SendEvent((int)StateEvent.ChangeTribe);
					break;
				}
				case ChangePoint.Gender:
				{
					SendEvent((int)StateEvent.ChangeGender);
					break;
				}
				case ChangePoint.HairType:
				{
					SendEvent((int)StateEvent.ChangeHairType);
					break;
				}
				case ChangePoint.HairColor:
				{
					SendEvent((int)StateEvent.ChangeHairColor);
					break;
				}
				case ChangePoint.EyeType:
				{
					SendEvent((int)StateEvent.ChangeEyeType);
					break;
				}
				case ChangePoint.EyeColor:
				{
					SendEvent((int)StateEvent.ChangeEyeColor);
					break;
				}
				case ChangePoint.SurfaceColor:
				{
					SendEvent((int)StateEvent.ChangeSurfaceColor);
					break;
				}
			}
		}
		/// <summary>
		/// Needs valid tribe, hair and eye indices. IdleState calls it each frame after
		/// ChangeState, and InitState calls it once after setup.
		/// </summary>
		public void	UpdateTextUI()
		{
			if (null != charactermake_menu_script_)
			{
				Color hair_low = Color.white, hair_high = Color.white;
				Color skin_low = Color.white, skin_high = Color.white;
				// Both color pairs start white and are passed by ref for GetPaletteInfo to fill
				// from the current build info.
				CpCharacterModelBuilderAdapter_LoadHairPalette.GetPaletteInfo(BuildInfo.AvatarInfo, ref hair_low, ref hair_high);
				CpCharacterModelBuilderAdapter_LoadSurfacePalette.GetPaletteInfo(BuildInfo.AvatarInfo, ref skin_low, ref skin_high);

				charactermake_menu_script_.SetTribeName(list_tribe_[index_tribe_].Name);
				charactermake_menu_script_.SetHairTypeName(list_hair_[index_hair_].Name);
				charactermake_menu_script_.SetHairColor(hair_low, hair_high);
				charactermake_menu_script_.SetSurfaceColor(skin_low, skin_high);
				charactermake_menu_script_.SetEyeTypeName(list_eye_[index_eye_].Name);
			}
		}

		/// <summary>
		/// 外見変更に必要な有料クリスタル数を取得
		/// </summary>
		protected void	RequestGetNeedPaidCoin(Action<bool> delegater)
		{
			// The shop client is created on the first request and then reused.
			if (null == get_shop_data_client_)
			{
				get_shop_data_client_ = new CpGetShopDataClient();
			}

			// While a request is in flight, later callers are chained onto the same delegate and
			// all receive the single response instead of starting a second request.
			if (is_requesting_need_paid_coin_)
			{
				need_paid_coin_delegater_ += delegater;
			}
			else
			{
				need_paid_coin_delegater_ = delegater;
				is_requesting_need_paid_coin_ = true;

				// Only the edit-avatar function key is requested. The matching entry is then
				// looked up in the returned shop list.
				get_shop_data_client_.DoRequest(CpGetShopDataClient.kFunctionKeyEditAvatar, (response) =>
				{
					// A result of 0 counts as success. The in-flight flag is cleared before the
					// callbacks run, so a callback may start a new request.
					bool flg = (0 == response.result);
					is_requesting_need_paid_coin_ = false;

					if (flg)
					{
						ShopData shopData = response.shopList.Find(data => data.function_key == CpGetShopDataClient.kFunctionKeyEditAvatar)
												?? new ShopData(){ name = string.Empty, function_key = string.Empty };
						// The price is recorded only when first_time_flag is 0; otherwise
						// need_paid_coin_count_ stays at its previous value (initially -1, read as
						// not yet known).
						if (0 == shopData.first_time_flag)
						{
							need_paid_coin_count_ = shopData.price;
						}
					}

					if (null != need_paid_coin_delegater_)
					{
						need_paid_coin_delegater_(flg);
						// Cleared after invoking so the next request starts with only its own
						// callback.
						need_paid_coin_delegater_ = null;
					}
				});
			}
		}

		/// <summary>
		/// クリスタル情報取得
		/// </summary>
		protected void	RequestGetPaidCoin(Action<bool> delegater)
		{
			// A second caller while a balance request runs is queued and returns at once, and it
			// gets the result of the running request.
			if (is_requesting_paidcoin_)
			{
				crystal_info_delegater_ += delegater;
				return;
			}
			crystal_info_delegater_ = delegater;
			is_requesting_paidcoin_ = true;
			// The empty lambda leaves the request as built, and the reply is delivered to
			// OnResponse.
			GenericClient<CrystalInfoRequest, CrystalInfoResponse>.DoRequest(
				(request) =>
				{
				},
				OnResponse,
				true);
		}
		/// <summary>
		/// クリスタル情報取得の応答
		/// </summary>
		/// <param name="info"></param>
		protected void	OnResponse(CrystalInfoResponse info)
		{
			bool result_flg = false;
			// Reset before invoking the callbacks so a callback may start a new request.
			is_requesting_paidcoin_ = false;
			if (null != info)
			{
				// Any non-null response counts as success; -1 in paid_coin_count_ means the
				// balance has not been fetched.
				paid_coin_count_ = info.info.total;
				result_flg = true;
			}

			if (null != crystal_info_delegater_)
			{
				crystal_info_delegater_(result_flg);
				crystal_info_delegater_ = null;
			}
		}

		/// <summary>
		/// ボタンイベントを辞書に登録。
		/// </summary>
		private void SetupButtonCallback()
		{
			// Called from CreatePrefabs. The keys are button object names under the menu.
			if (null == dict_bind_function_)
			{
				dict_bind_function_ = new Dictionary<string, Action>();
			}

			// Keys are GameObject names. If a button is renamed in the prefab, callback_func finds
			// no entry and that click does nothing.
			dict_bind_function_.Add("com_scene_title_btn_back", () => OnClick_Back());
			dict_bind_function_.Add("chara_1100_btn_01", () => OnClick_Tribe());
			dict_bind_function_.Add("chara_1100_btn_02", () => OnClick_HairType());
			dict_bind_function_.Add("chara_1100_btn_03", () => OnClick_HairColor());
			dict_bind_function_.Add("chara_1100_btn_04", () => OnClick_SurfaceColor());
			dict_bind_function_.Add("chara_1100_btn_05", () => OnClick_FaceType());
			dict_bind_function_.Add("chara_1100_btn_var", () => OnClick_Decision());
			dict_bind_function_.Add("chara_1100_btn_2", () => OnClick_Cancel());
		}

		/// <summary>
		/// イベント発生時に、オブジェクトが持つ name を元にコールバックする処理を選択。
		/// </summary>
		/// <param name="target_object">The target object.</param>
		private void callback_func(GameObject target_object)
		{
			// Clicks on objects whose names are not registered are ignored.
			if (dict_bind_function_.ContainsKey(target_object.name))
			{
				dict_bind_function_[target_object.name]();
			}
		}

		#region StateColleable Function
		/// <summary>
		/// スライドビューが閉じ終わったら実行
		/// </summary>
		protected void OnTransitionEffectEndImpl_()
		{
			// Leaves for the Shop scene, the same destination BackState and SaveSucceededState use
			// after fading out.
			ChangeScene("Shop");
		}
		private void	OnClick_Back()
		{
			// Only the seven tab states have a SceneBack transition, and all of them lead to
			// BackState.
			SendEvent((int)StateEvent.SceneBack);
		}
		private void	OnClick_Tab(ChangePoint point, bool is_play_se = true)
		{
			// モーメンタム停止
			tribe_slider_controller_.TableView.ScrollRectScript.velocity = Vector2.zero;
			tribe_slider_controller_.TweenStop();
			hairtype_slider_controller_.TableView.ScrollRectScript.velocity = Vector2.zero;
			hairtype_slider_controller_.TweenStop();
			palette_slider_controller_.TableView.ScrollRectScript.velocity = Vector2.zero;
			palette_slider_controller_.TweenStop();
			
			// Re-selecting the current tab only stops scrolling; the state is re-entered only on a
			// real change.
			if (change_point_ != point)
			{
				if (is_play_se)
				{
					PlaySE(CpSoundEnum.kTapSoundId);
				}

				change_point_ = point;
				ChangeState();
			}
		}
		private void	OnClick_Tribe()
		{
			OnClick_Tribe(true);
		}
		private void	OnClick_Tribe(bool is_play_se)
		{
			// Tab numbers: 0 is tribe, 1 is face (eye type), 2 is hair type, 3 is hair color and 4
			// is surface color. The menu has no tab for gender or eye color.
			charactermake_menu_tab_script_.SelectMenuIndex = 0;
			OnClick_Tab(ChangePoint.Tribe, is_play_se);
		}
		private void	OnClick_FaceType()
		{
			charactermake_menu_tab_script_.SelectMenuIndex = 1;
			OnClick_Tab(ChangePoint.EyeType);
		}
		private void	OnClick_HairType()
		{
			charactermake_menu_tab_script_.SelectMenuIndex = 2;
			OnClick_Tab(ChangePoint.HairType);
		}
		private void	OnClick_HairColor()
		{
			charactermake_menu_tab_script_.SelectMenuIndex = 3;
			OnClick_Tab(ChangePoint.HairColor);
		}
		private void	OnClick_SurfaceColor()
		{
			charactermake_menu_tab_script_.SelectMenuIndex = 4;
			OnClick_Tab(ChangePoint.SurfaceColor);
		}
		/// <summary>
		/// Sends Confirm, which has an any-state transition into ConfirmState.
		/// </summary>
		private void	OnClick_Decision()
		{
			PlaySE(CpSoundEnum.kOkSoundId);
			SendEvent((int)StateEvent.Confirm);
		}
		private void	OnClick_Cancel()
		{
			// 決定ボタンを無効化
			CharacterMakeMenuScript.SetDecisionButtonState(false);

			// 生成時点のアバターに戻す
			PlaySE(CpSoundEnum.kCancelSoundId);
			// Reset goes back to the avatar captured when the scene opened, then rebuilds the
			// model.
			build_info_.AvatarInfo.Import(DefaultAvatarInfo);
			// RebindTribeIndex finds the reset tribe and gender key in list_tribe_. ReloadTribe
			// then rebuilds the model from the imported look and goes through LoadState.
			RebindTribeIndex();
			RebindingListIndex();
			ReloadTribe();
		}

		private void ClearLuaArgment()
		{
			// Must match the size allocated in SetupLuaEnvironment.
			for (int i = 0; i < 16; ++i)
			{
				arguments_[i] = null;
			}
		}

		/// <summary>
		/// Virtual hook that only plays the cancel sound.
		/// </summary>
		protected virtual void OnPressed_BackScene()
		{
			PlaySE(CpSoundEnum.kCancelSoundId);
		}

		protected override void OnDestroy()
		{
			// Restores the camera position saved in InitState before releasing scene objects.
			Camera.main.transform.position = trans_buf_maincamera_;
			SetOnPressBackKeyCallback(null, false);

			if (null != confirm_object_)
			{
				Destroy(confirm_object_);
			}
			if (null != dialog_object_)
			{
				Destroy(dialog_object_);
			}
			if (null != moveshop_object_)
			{
				Destroy(moveshop_object_);
			}
			if (null != error_dialog_object_)
			{
				Destroy(error_dialog_object_);
			}

			// Gives the background canvas back to the main camera and resets its depth before base
			// cleanup runs.
			ReleaseMainCamera();
			base.OnDestroy();
		}

		protected override float GetCanvasDepth()
		{
			// Depth of the main UI canvas. The background canvas depth comes from GetBGCanvasDepth
			// below.
			return 5.0f;
		}

		/// <summary>
		/// Example: a far clip plane of 1000 places the background canvas at 500.
		/// </summary>
		protected override float GetBGCanvasDepth()
		{
			// The background canvas is set halfway to the far clip plane.
			return Camera.main.farClipPlane * 0.5f;
		}

		protected override void SetupMainCamera()
		{
			// camera_parameter_ is created once and receives the main camera through Import before
			// this method changes the camera's clear flags and depth.
			if (null == camera_parameter_)
			{
				camera_parameter_ = new CpSceneBaseWith3DModel.CameraParam();
			}
			main_camera_ = Camera.main;
			camera_parameter_.Import(main_camera_);
			// The main camera clears depth only and draws at depth 1, so the character camera's
			// output behind it remains visible.
			main_camera_.clearFlags = CameraClearFlags.Depth;
			main_camera_.depth = kMainCameraDepth;

			// 背景キャンバスはキャラクター背景カメラで描画
			Canvas bg_canvas = SearchTargetCanvas(kCharaMakeBGCanvasName);
			if (null != bg_canvas)
			{
				// The background canvas is drawn by the character camera; ReleaseMainCamera gives
				// it back to the main camera.
				bg_canvas.worldCamera = character_camera_;
			}
		}

		/// <summary>
		/// Undoes SetupMainCamera: the background canvas goes back to main_camera_, the base
		/// release runs, and the depth is forced to 0.
		/// </summary>
		protected override void ReleaseMainCamera()
		{
			Canvas bg_canvas = SearchTargetCanvas(kCharaMakeBGCanvasName);
			if (null != bg_canvas)
			{
				bg_canvas.worldCamera = main_camera_;
			}
			base.ReleaseMainCamera();
			main_camera_.depth = 0.0f;
		}
		#endregion

		#region Property
		/// <summary>
		/// Read by SetupCharacterInfo and SaveSucceededState to pick the character list entry. This
		/// class never writes chara_save_index_.
		/// </summary>
		public int									CharaSaveIndex { get { return chara_save_index_; } }
		public GameObject							MenuObject { get { return menu_; } }
		public GameObject							ConfirmDialog { get { return confirm_object_; } }
		public GameObject							CommonDialog { get { return dialog_object_; } }
		public GameObject							MoveShopDialog { get { return moveshop_object_; } }
		public GameObject							CancelObject { get { return cancel_object_; } }
		public GameObject							ErrorCommonDialog { get { return error_dialog_object_; } }
		public RuntimeAnimatorController			AnimatorController { get { return animator_controller_; } }
		public bool									IsCompleteModelSetup { get { return is_complete_model_setup_; } }
		public CpAvatarInfo							DefaultAvatarInfo { get { return default_avatar_info_; } }
		public CpModelBuildingInfomation			BuildInfo { get { return build_info_; } }
		public CpCharacterModelBuilder				ModelBuilder { get { return model_builder_; } }
		public List<SliderTextInfo>					ListTribe { get { return list_tribe_; } }
		public int									SelectableTribeCount { get { return list_tribe_.Count; } }
		public List<SliderTextInfo>					ListGender { get { return list_gender_; } }
		public List<SliderTextInfo>					ListHair { get { return list_hair_; } }
		public List<SliderTextInfo>					ListEye { get { return list_eye_; } }
		public List<SliderTextInfo>					ListPaletteSurface { get { return list_palette_surface_; } }
		public List<SliderTextInfo>					ListPaletteHair { get { return list_palette_hair_; } }
		public List<SliderTextInfo>					ListPaletteEye { get { return list_palette_eye_; } }
		/// <summary>
		/// These index setters rebuild nothing. Callers follow them with RebindingAvatarInfo or
		/// RequestReload so the build info and model match.
		/// </summary>
		public int									IndexTribe { get { return index_tribe_; } set { index_tribe_ = value; } }
		public int									IndexGender { get { return index_gender_; } set { index_gender_ = value; } }
		public int									IndexHair { get { return index_hair_; } set { index_hair_ = value; } }
		public int									IndexEye { get { return index_eye_; } set { index_eye_ = value; } }
		public int									IndexPaletteSurface { get { return index_palette_surface_; } set { index_palette_surface_ = value; } }
		public int									IndexPaletteHair { get { return index_palette_hair_; } set { index_palette_hair_ = value; } }
		public int									IndexPaletteEye { get { return index_palette_eye_; } set { index_palette_eye_ = value; } }
		public GameObject							TribeSliderObject { get { return tribe_slider_object_; } }
		public GameObject							HairTypeSliderObject { get { return hairtype_slider_object_; } }
		public GameObject							PaletteSliderObject { get { return palette_slider_object_; } }
		protected int								IndexCharacter { get { return index_character_; } set { index_character_ = value; } }
		public Transform							CharacterBlindTransform { get { return character_blind_transform_; } }
		public CpTribeSliderViewController			TribeSliderController { get { return tribe_slider_controller_; } }
		public CpPaletteSliderViewController		HairTypeSliderController { get { return hairtype_slider_controller_; } }
		public CpPaletteSliderViewController		PaletteSliderController { get { return palette_slider_controller_; } }
		public CpCharacterMakeMenuBinder			CharacterMakeMenuScript { get { return charactermake_menu_script_; } }
		public CpModelViewEventBinder				ModelViewEventBinder { get { return modelview_event_binder_; } }
		public CpUIButtonEventBinder				ButtonEventBinderMenu { get { return button_event_binder_menu_; } }
		public CpUIButtonEventBinder				ButtonEventBinderConfirm { get { return button_event_binder_confirm_; } }
		public CpUIButtonEventBinder				ButtonEventBinderDialog { get { return button_event_binder_dialog_; } }
		private CpCharacterMakeMenuTabBinder		CharacterMakeMenuTabScript { get { return charactermake_menu_tab_script_; } }
		protected CpCharacterMakeConfirmDialogBinder	ConfirmDialogScript { get { return confirm_dialog_script_; } }
		protected CpCommonPopS1Btn					DialogObjectScript { get { return dialog_object_script_; } }
		protected CpCommonPopS2Btn					MoveshopObjectScript { get { return moveshop_object_script_; } }
		protected CpCommonPopS1Btn					ErrorDialogScript { get { return error_dialog_script_; } }
		public ChangePoint							ChangingTargetPoint { get { return change_point_; } }
		#endregion

		#region StateCollable Class
		//==========================================================================
		// ステートテーブル
		protected override void InitStateTableImpl_()
		{
			// The fixed transitions form the main path: Init to Load to Idle, and Confirm to
			// ForceSaveSync, then either SaveFailed, or UpdateHeader and then SaveSucceeded.
			state_machine_.AddTransition<InitState, LoadState>((int)StateEvent.Finished);
			state_machine_.AddTransition<LoadState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<ConfirmState, ForceSaveSyncState>((int)StateEvent.Finished);
			state_machine_.AddTransition<ForceSaveSyncState, SaveFailedState>((int)StateEvent.SaveFailed);
			state_machine_.AddTransition<ForceSaveSyncState, UpdateHeaderState>((int)StateEvent.SaveSucceeded);
			state_machine_.AddTransition<UpdateHeaderState, SaveSucceededState>((int)StateEvent.Finished);
			state_machine_.AddTransition<TribeWithGenderState, BackState>((int)StateEvent.SceneBack);
			state_machine_.AddTransition<GenderState, BackState>((int)StateEvent.SceneBack);
			state_machine_.AddTransition<HairTypeState, BackState>((int)StateEvent.SceneBack);
			state_machine_.AddTransition<HairColorState, BackState>((int)StateEvent.SceneBack);
			state_machine_.AddTransition<EyeTypeState, BackState>((int)StateEvent.SceneBack);
			state_machine_.AddTransition<EyeColorState, BackState>((int)StateEvent.SceneBack);
			state_machine_.AddTransition<SurfaceColorState, BackState>((int)StateEvent.SceneBack);

			// The any-state transitions let a tab change, a model reload or a confirm interrupt
			// whichever state is active, including LoadState and the save states.
			state_machine_.AddAnyTransition<LoadState>((int)StateEvent.ReloadTribe);
			state_machine_.AddAnyTransition<ConfirmState>((int)StateEvent.Confirm);
			state_machine_.AddAnyTransition<TribeWithGenderState>((int)StateEvent.ChangeTribe);
			state_machine_.AddAnyTransition<GenderState>((int)StateEvent.ChangeGender);
			state_machine_.AddAnyTransition<HairTypeState>((int)StateEvent.ChangeHairType);
			state_machine_.AddAnyTransition<HairColorState>((int)StateEvent.ChangeHairColor);
			state_machine_.AddAnyTransition<EyeTypeState>((int)StateEvent.ChangeEyeType);
			state_machine_.AddAnyTransition<EyeColorState>((int)StateEvent.ChangeEyeColor);
			state_machine_.AddAnyTransition<SurfaceColorState>((int)StateEvent.ChangeSurfaceColor);

			state_machine_.SetStartState<InitState>();
		}

		/// <summary>
		/// Sent as ints through SendEvent. The transition table in InitStateTableImpl_ maps each
		/// value to its target state.
		/// </summary>
		private enum StateEvent
		{
			Finished,
			Confirm,
			ReloadTribe,
			ChangeTribe,
			ChangeGender,
			ChangeHairType,
			ChangeHairColor,
			ChangeEyeType,
			ChangeEyeColor,
			ChangeSurfaceColor,
			SaveSucceeded,
			SaveFailed,
			SceneBack,
		}
		protected const string				str_dialog_finished_body_ = "キャラクターを変更しました";
		public string						StrDialogFinishedBody { get { return str_dialog_finished_body_; } }
		protected const string				str_dialog_finished_ok_ = "閉じる";
		public string						StrDialogFinishedOK { get { return str_dialog_finished_ok_; } }

		//==========================================================================
		// 戻る
		protected class BackState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpCharacterMakeSceneFsm		charamake_fsm_;
			public BackState() {}
			/// <summary>
			/// Plays the cancel sound, waits for the end of the frame, then starts the fade and
			/// closes the title. The Shop scene is loaded only when the fade completes.
			/// </summary>
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				charamake_fsm_.StartCoroutineCall(DelayEnable());
			}
			public override void Exit() {}
			IEnumerator DelayEnable()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				yield return new WaitForEndOfFrame();
				charamake_fsm_.FadeOut(OnComplete_FadeOut, false);

				charamake_fsm_.SceneTitleBinderScript.Close();
			}
			public void OnComplete_FadeOut()
			{
				charamake_fsm_.ChangeScene("Shop");
			}
		}

		//==========================================================================
		// 書き出し確認
		protected class ConfirmState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpCharacterMakeSceneFsm			charamake_fsm_;
			private Dictionary<string, Action>		dict_bind_function_;

			/// <summary>
			/// The dispatch table is built once per state object in the constructor. Enter and Exit
			/// only subscribe and unsubscribe callback_func.
			/// </summary>
			public ConfirmState()
			{
				SetupButtonCallback();
			}
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				charamake_fsm_.DumpNowState();

				// The shop dialog buttons are bound only while this state is active. Exit removes
				// them and hides both dialogs.
				charamake_fsm_.MoveshopObjectScript.OnClickOkEvent		+= OnClick_MoveShopOk;
				charamake_fsm_.MoveshopObjectScript.OnClickCancelEvent	+= OnClick_MoveShopCancel;

				charamake_fsm_.ButtonEventBinderConfirm.onclick_delegater_ += callback_func;

				// Entry runs in three chained steps: wait for the balance, wait for the price,
				// then choose which dialog to open.
				charamake_fsm_.StartCoroutineCall(DelayEnter());
			}
			public override void Exit()
			{
				charamake_fsm_.ButtonEventBinderConfirm.onclick_delegater_ -= callback_func;

				charamake_fsm_.MoveshopObjectScript.OnClickOkEvent		-= OnClick_MoveShopOk;
				charamake_fsm_.MoveshopObjectScript.OnClickCancelEvent	-= OnClick_MoveShopCancel;

				charamake_fsm_.MoveShopDialog.SetActive( false );
				charamake_fsm_.ConfirmDialog.SetActive( false );
			}
			protected IEnumerator DelayEnter()
			{
				int	count = 0;
				// Waits for a fetch started in InitState to finish; the counter only wraps and
				// never ends the wait.
				while (charamake_fsm_.is_requesting_paidcoin_)
				{
					count++;
					if (100 < count)
					{
						count = 0;
					}
					yield return new WaitForEndOfFrame();
				}
				// A negative balance means the earlier fetch failed or never ran, so fetch again
				// and continue from the callback.
				if (0 > charamake_fsm_.paid_coin_count_)
				{
					charamake_fsm_.RequestGetPaidCoin(Callback_GetPaidCoin);
					yield break;
				}
				else
				{
					charamake_fsm_.StartCoroutineCall(DelayEnterPart2());
				}
			}
			/// <summary>
			/// On failure the shared error dialog opens, and its OK returns to the current tab
			/// state.
			/// </summary>
			protected void Callback_GetPaidCoin(bool result)
			{
				if (result)
				{
					charamake_fsm_.StartCoroutineCall(DelayEnterPart2());
				}
				else
				{
					charamake_fsm_.ErrorDialogScript.OnClickOkEvent += OnClick_Ok;
					charamake_fsm_.ErrorDialogScript.SetUp(charamake_fsm_.GetNetworkErrMsg(), "ＯＫ");
					charamake_fsm_.ErrorDialogScript.Open();
				}
			}
			/// <summary>
			/// Unsubscribes inside the close callback, so the next error display adds the handler
			/// exactly once.
			/// </summary>
			void OnClick_Ok()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				charamake_fsm_.ErrorDialogScript.Close(() =>
				{
					charamake_fsm_.ErrorDialogScript.OnClickOkEvent -= OnClick_Ok;
					// Returning to the tab state leaves ConfirmState, whose Exit unhooks the
					// dialog events.
					charamake_fsm_.ChangeState();
				});
			}
			/// <summary>
			/// Same pattern as DelayEnter, applied to the edit price: it waits for InitState's
			/// request and fetches again if the price is still negative.
			/// </summary>
			protected IEnumerator DelayEnterPart2()
			{
				int	count = 0;
				while (charamake_fsm_.is_requesting_need_paid_coin_)
				{
					count++;
					if (100 < count)
					{
						count = 0;
					}
					yield return new WaitForEndOfFrame();
				}

				if (0 > charamake_fsm_.need_paid_coin_count_)
				{
					charamake_fsm_.RequestGetNeedPaidCoin(Callback_GetNeedPaidCoin);
					yield break;
				}
				else
				{
					charamake_fsm_.StartCoroutineCall(DelayEnterPart3());
				}
			}
			protected void Callback_GetNeedPaidCoin(bool result)
			{
				if (result)
				{
					charamake_fsm_.StartCoroutineCall(DelayEnterPart3());
				}
				else
				{
					charamake_fsm_.ErrorDialogScript.OnClickOkEvent += OnClick_Ok;
					charamake_fsm_.ErrorDialogScript.SetUp(charamake_fsm_.GetNetworkErrMsg(), "ＯＫ");
					charamake_fsm_.ErrorDialogScript.Open();
				}
			}
			protected IEnumerator DelayEnterPart3()
			{
				yield return new WaitForEndOfFrame();

				// A price of 0 or less shows the free confirmation. Still -1 here cannot happen
				// unless RequestGetNeedPaidCoin succeeded without a matching entry.
				if (0 >= charamake_fsm_.need_paid_coin_count_)
				{
					charamake_fsm_.ConfirmDialogScript.ToUnusedPaidCoin();
					charamake_fsm_.ConfirmDialogScript.Open();
				}
				else if (charamake_fsm_.is_debug_less_coin_
					|| charamake_fsm_.paid_coin_count_ < charamake_fsm_.need_paid_coin_count_)
				{
					// A balance below the price opens the shop prompt instead of the confirm
					// dialog. Example: with a price of 500, a balance of 300 shows the shop and a
					// balance of 500 shows the confirmation.
					charamake_fsm_.MoveshopObjectScript.Open();
				}
				else
				{
					// The price is passed to the dialog before it opens. A balance equal to the
					// price counts as enough.
					charamake_fsm_.ConfirmDialogScript.SetPaidCoin(charamake_fsm_.need_paid_coin_count_);
					charamake_fsm_.ConfirmDialogScript.Open();
				}
			}

			/// <summary>
			/// ボタンイベントを辞書に登録。
			/// </summary>
			private void SetupButtonCallback()
			{
				if (null == dict_bind_function_)
				{
					dict_bind_function_ = new Dictionary<string, Action>();
				}

				// BtnNo and BtnClose both cancel. The keys are object names inside the confirm
				// prefab.
				dict_bind_function_.Add("BtnOK", () => OnClickSave());
				dict_bind_function_.Add("BtnNo", () => OnClickCancel());
				dict_bind_function_.Add("BtnClose", () => OnClickCancel());
			}

			/// <summary>
			/// イベント発生時に、オブジェクトが持つ name を元にコールバックする処理を選択。
			/// </summary>
			/// <param name="target_object">The target object.</param>
			private void callback_func(GameObject target_object)
			{
				if (dict_bind_function_.ContainsKey(target_object.name))
				{
					dict_bind_function_[target_object.name]();
				}
			}
			private void OnClickSave()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// Finished moves to ForceSaveSyncState only from the close callback, after the
				// dialog has closed.
				charamake_fsm_.ConfirmDialogScript.Close(()=>{Fsm.SendEvent((int)StateEvent.Finished);});
			}
			private void OnClickCancel()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				// Cancel returns to the tab state that was selected before confirming.
				charamake_fsm_.ConfirmDialogScript.Close(()=>{charamake_fsm_.ChangeState();});
			}

			private void OnClick_MoveShopOk()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				charamake_fsm_.MoveshopObjectScript.Close();

				CpCrystalBuySceneFsm.SceneParam	param = new CpCrystalBuySceneFsm.SceneParam();
				// After buying currency, the balance is refetched and the screen returns to the
				// current tab state.
				param.CompleteCallback = charamake_fsm_.RequestGetPaidCoinForChangeState;

				// The purchase scene is pushed, and CompleteCallback returns control through
				// RequestGetPaidCoinForChangeState.
				charamake_fsm_.PushScene("CrystalBuy", param, false);
			}
			private void OnClick_MoveShopCancel()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				charamake_fsm_.MoveshopObjectScript.Close(()=>{charamake_fsm_.ChangeState();});
			}
			private void OnClick_MoveShopClose()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				charamake_fsm_.MoveshopObjectScript.Close(()=>{charamake_fsm_.ChangeState();});
			}
		}



		//==========================================================================
		// 保存に成功
		protected class SaveSucceededState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpCharacterMakeSceneFsm		charamake_fsm_;
			public SaveSucceededState() {}
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;
				charamake_fsm_.DumpNowState();

				charamake_fsm_.StartCoroutineCall(DelayEnter());
			}
			public override void Exit()
			{
			}
			IEnumerator DelayEnter()
			{
				CpGameMain game_main = charamake_fsm_.GetGameMain();
				// The saved look is written into the local character list only after the server
				// reported success.
				game_main.UserInfo.CharacterList[charamake_fsm_.CharaSaveIndex].AvatarInfo.Copy(charamake_fsm_.BuildInfo.AvatarInfo);

				// Slot 0 of the shared model container is marked changed and reloaded; the wait
				// below blocks until that load finishes.
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add(0);
				CpCharacterModelContainer.Instance.RequestModelReload();
				while (! CpCharacterModelContainer.Instance.IsFinishedLoadModel())
				{
					yield return new WaitForEndOfFrame();
				}

				// The container model is hidden again because this scene shows its own preview.
				CpCharacterModelContainer.Instance.ListContainer[0].Visible = false;

				// ダイアログを作成
				charamake_fsm_.DialogObjectScript.SetUp(charamake_fsm_.StrDialogFinishedBody, charamake_fsm_.StrDialogFinishedOK);
				// The handler is added just before the dialog is shown, and the handler removes
				// itself so it fires only once.
				charamake_fsm_.DialogObjectScript.OnClickOkEvent += OnClick_CommonDialogSuccess;
				charamake_fsm_.CommonDialog.SetActive(true);
			}

			public void OnTransitionEffectEnd()
			{
				charamake_fsm_.ChangeScene("Shop");
			}

			private void OnClick_CommonDialogSuccess()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				charamake_fsm_.DialogObjectScript.OnClickOkEvent -= OnClick_CommonDialogSuccess;
				charamake_fsm_.CommonDialog.SetActive(false);
				// Returns the machine to the current tab state and starts the fade. The Shop scene
				// loads when the fade ends.
				charamake_fsm_.ChangeState();
				charamake_fsm_.FadeOut(OnTransitionEffectEnd, false);
			}
		}
		//==========================================================================
		// 保存に失敗
		protected class SaveFailedState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpCharacterMakeSceneFsm		charamake_fsm_;
			public SaveFailedState() {}
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;
				charamake_fsm_.DumpNowState();
				// On failure the edited look stays in build_info_. OK returns to the tab state,
				// from which the decision button can confirm again.
				charamake_fsm_.DialogObjectScript.SetUp("キャラクターの変更に失敗しました", charamake_fsm_.StrDialogFinishedOK);
				charamake_fsm_.DialogObjectScript.OnClickOkEvent += OnClick_CommonDialogFailed;
				charamake_fsm_.CommonDialog.SetActive(true);
			}
			public override void Exit()
			{
			}
			private void OnClick_CommonDialogFailed()
			{
				charamake_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				charamake_fsm_.DialogObjectScript.OnClickOkEvent -= OnClick_CommonDialogFailed;
				charamake_fsm_.CommonDialog.SetActive(false);
				charamake_fsm_.ChangeState();
			}
		}



		//==========================================================================
		// チェンジポイント
		public enum ChangePoint
		{
			/// <summary>
			/// The enum order differs from the tab numbers used in the OnClick handlers. Tribe is
			/// the default value of change_point_.
			/// </summary>
			Tribe, Gender, HairType, HairColor, EyeType, SurfaceColor, EyeColor, Finished
		}



		//==========================================================================
		// モデルビューステート基底
		protected class ModelViewStateBase : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private static readonly float		kRotateAngleLimit = 90.0f;

			/// <summary>
			/// Set by the subclasses in EnterImpl_. OnDrag does nothing while it is null.
			/// </summary>
			[SerializeField]
			protected Transform					camera_locator_;
			protected bool						is_hitting_in_area_;
			protected bool						is_dragging_;
			protected CpModelViewEventBinder	modelview_event_binder_;
			[SerializeField]
			protected float						vertical_drag_interpolate_ = 0.25f;
			[SerializeField]
			protected float						horizontal_drag_interpolate_ = 0.5f;
			[SerializeField]
			protected float						view_angle_limit_up_ = 45.0f;
			[SerializeField]
			protected float						view_angle_limit_bottom_ = 315.0f;
			/// <summary>
			/// When true, TouchDownHandler converts touch positions to centre-origin units before
			/// the hit test.
			/// </summary>
			protected bool						is_convert_center_base_position_ = true;
			protected Vector3					tap_start_position_ = Vector3.zero;
			/// <summary>
			/// Starts at 45, the middle of 0 to 90, so the initial pitch is 45 - 45 = 0 degrees.
			/// </summary>
			protected float						angle_x_ = kRotateAngleLimit * 0.5f;

			public ModelViewStateBase() {}
			/// <summary>
			/// Enter, Update and Exit forward to the virtual Impl_ hooks, so subclasses override
			/// those hooks instead.
			/// </summary>
			public override void Enter()
			{
				EnterImpl_();
			}
			public override void Update()
			{
				UpdateImpl_();
			}
			public override void Exit()
			{
				ExitImpl_();
			}
			protected virtual void EnterImpl_() {}
			protected virtual void UpdateImpl_() {}
			protected virtual void ExitImpl_() {}

			protected virtual void AttachEventHandler()
			{
				if (null != modelview_event_binder_)
				{
					modelview_event_binder_.OnPointerDownDelegater	+= OnPointerDown;
					modelview_event_binder_.OnPointerUpDelegater	+= OnPointerUp;
					modelview_event_binder_.OnBeginDragDelegater	+= OnBeginDrag;
					modelview_event_binder_.OnEndDragDelegater		+= OnEndDrag;
					modelview_event_binder_.OnDragDelegater			+= OnDrag;
				}
			}
			/// <summary>
			/// Unsubscribes in the reverse order of AttachEventHandler and does nothing when the
			/// binder is null.
			/// </summary>
			protected virtual void DetachEventHandler()
			{
				if (null != modelview_event_binder_)
				{
					modelview_event_binder_.OnDragDelegater			-= OnDrag;
					modelview_event_binder_.OnEndDragDelegater		-= OnEndDrag;
					modelview_event_binder_.OnBeginDragDelegater	-= OnBeginDrag;
					modelview_event_binder_.OnPointerUpDelegater	-= OnPointerUp;
					modelview_event_binder_.OnPointerDownDelegater	-= OnPointerDown;
				}
			}
			/// <summary>
			/// Records the raw start position, clears the drag flag, and tests the point against
			/// the draggable area after the optional conversion.
			/// </summary>
			protected virtual void TouchDownHandler(Vector2 pos)
			{
				Vector3 touch_pos = new Vector3(pos.x, pos.y, 0.0f);
				tap_start_position_ = touch_pos;
				is_dragging_ = false;
				if (is_convert_center_base_position_)
				{
					touch_pos = ConvertUnityDisplayCoordinate(touch_pos);
				}
				is_hitting_in_area_ = HitInDraggableArea(touch_pos);
			}
			protected virtual void TouchUpHandler(Vector2 pos) {}
			/// <summary>
			/// The base area check accepts every point.
			/// </summary>
			protected virtual bool HitInDraggableArea(Vector3 vec) { return true; }

			// 画面中心を原点とした座標に変換
			protected virtual Vector3 ConvertUnityDisplayCoordinate(Vector3 pos)
			{
				Vector3 result = Vector3.zero;
				float base_width = 640.0f;
				float base_height = 960.0f;
				float base_size = Mathf.Min(base_width, base_height);
				// Converts screen pixels to a centre-origin space scaled by the smaller base side:
				// on a 640-wide screen, x 480 becomes (480 - 320) / 640 = 0.25.
				result.x = pos.x - Screen.width * 0.5f;
				result.y = pos.y - Screen.height * 0.5f;
				result.x /= base_size;
				result.y /= base_size;
				return result;
			}
			protected virtual float GetDistanceToDetermineDragging() { return 1.0f; }

			protected void OnPointerDown(PointerEventData event_data) {}
			public void OnPointerUp(PointerEventData event_data) {}
			public void OnBeginDrag(PointerEventData event_data) {}
			public void OnEndDrag(PointerEventData event_data) {}
			public void OnDrag(PointerEventData event_data)
			{
				if (null == camera_locator_)
				{
					return;
				}
				// Yaw builds on the locator's current world Euler angle, so repeated drags keep
				// turning it with no limit.
				float angle_y = camera_locator_.eulerAngles.y;
				// Horizontal drag in pixels turns into yaw: 20 pixels at 0.5 adds 10 degrees.
				angle_y += event_data.delta.x * horizontal_drag_interpolate_;
				// angle_x_ is clamped to 0..90 and shifted by -45, so the pitch stays within
				// -45..45 degrees; it is never changed by drag here, only yaw is.
				if (0.0f > angle_x_)
				{
					angle_x_ = 0.0f;
				}
				if (angle_x_ > kRotateAngleLimit)
				{
					angle_x_ = kRotateAngleLimit;
				}
				camera_locator_.eulerAngles = new Vector3(angle_x_ - kRotateAngleLimit * 0.5f, angle_y, 0.0f);
			}
		}



		//==========================================================================
		// 部族選択
		protected class TribeState : ModelViewStateBase
		{
			protected CpCharacterMakeSceneFsm		charamake_fsm_;
			public TribeState() {}
			/// <summary>
			/// Lays out the tribe slider and binds its snap callback and camera drag. ExitImpl_
			/// removes both.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.TribeSliderController.OnAdjustCell += OnAdjuctCell;
				
				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.TribeSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			/// <summary>
			/// Rebuilds the slider each time the state is entered: reset the area, hide the cells,
			/// refill the sort list with 0 to n-1, fill the cell data, lay out, then scroll to the
			/// selected item.
			/// </summary>
			protected void ReLayoutSliderView()
			{
				//表示スライダー変更
				if (!charamake_fsm_.TribeSliderObject.activeSelf)
				{
					charamake_fsm_.TribeSliderObject.SetActive(true);
					charamake_fsm_.HairTypeSliderObject.SetActive(false);
					charamake_fsm_.PaletteSliderObject.SetActive(false);
				}

				charamake_fsm_.TribeSliderController.TableView.ResetScrollableArea();
				charamake_fsm_.TribeSliderController.HideAllCell();
				charamake_fsm_.TribeSliderController.IndexSortList.Clear();
				int num = GetSliderItemCount();
				for (int i = 0; i < num; ++i)
				{
					charamake_fsm_.TribeSliderController.IndexSortList.Add(i);
				}
				UpdateCellInfoContainer();
				charamake_fsm_.TribeSliderController.GetVisibilityContentsCount();
				charamake_fsm_.TribeSliderController.TableView.ReLayout();

				float horizontal_pos = 0;
				if (1 < num)
				{
					// Normalised scroll position for the selected item: index 2 of 5 items gives 2
					// / 4 = 0.5. With one item or none the position stays 0.
					horizontal_pos = (float)GetTargetItemIndex() / (float)(num - 1);
				}
				charamake_fsm_.TribeSliderController.TableView.ScrollRectScript.horizontalNormalizedPosition = horizontal_pos;
				charamake_fsm_.TribeSliderController.TableView.UpdateLayout();
			}
			/// <summary>
			/// Creates one gray cell per tribe showing its icon name. The cell list belongs to the
			/// tribe slider controller, which GenderState also fills.
			/// </summary>
			protected virtual void UpdateCellInfoContainer()
			{
				charamake_fsm_.TribeSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					CpTribeSliderViewController.PaletteInfo palette = new CpTribeSliderViewController.PaletteInfo();
					palette.color = Color.gray;
					palette.text = charamake_fsm_.ListTribe[i].IconName;
					charamake_fsm_.TribeSliderController.ListPaletteInfo.Add(palette);
				}
			}
			/// <summary>
			/// These three hooks let GenderState reuse this layout and the snap logic for
			/// list_gender_.
			/// </summary>
			protected virtual int GetTargetItemIndex() { return charamake_fsm_.IndexTribe; }
			protected virtual void SetTargetItemCount(int index) { charamake_fsm_.IndexTribe = index; }
			protected virtual int GetSliderItemCount() { return charamake_fsm_.ListTribe.Count; }

			protected virtual void OnAdjuctCell(int index)
			{
				// Unlike TribeWithGenderState, any index below 1 is clamped to 0 here.
				if (1 > index)
				{
					index = 0;
				}
				if (index >= GetSliderItemCount())
				{
					index = GetSliderItemCount() - 1;
				}
				if (index == GetTargetItemIndex())
				{
					return;
				}

				// Order matters: stock the old look under the old key, switch index, rebuild lists
				// for the new tribe, then load the stocked look for the new key. Reordering would
				// save edits under the wrong key.
				charamake_fsm_.StockAvatarInfo();
				SetTargetItemCount(index);
				// Writes the new tribe and gender into build_info_, so LoadAvatarInfo looks up the
				// new key. The other fields still come from indices into the old lists.
				charamake_fsm_.RebindingAvatarInfo();

				charamake_fsm_.ReloadSelectableInfo();

				charamake_fsm_.LoadAvatarInfo();
				// After loading, the indices are matched against the lists built for the new
				// tribe.
				charamake_fsm_.RebindingListIndex();

				// Rebuilds the model and sends ReloadTribe, which moves the machine into
				// LoadState.
				charamake_fsm_.ReloadTribe();
			}
		}





		//==========================================================================
		// 部族・性別選択
		protected class TribeWithGenderState : ModelViewStateBase
		{
			protected CpCharacterMakeSceneFsm		charamake_fsm_;
			public TribeWithGenderState() {}
			/// <summary>
			/// The tribe slider doubles as a tribe-and-gender picker, because list_tribe_ holds one
			/// entry per pair.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.TribeSliderController.OnAdjustCell += OnAdjuctCell;
				// The tap sound is bound here and removed in ExitImpl_. TribeState binds no tap
				// sound.
				charamake_fsm_.TribeSliderController.OnTapCellSE += OnTapCellSE;

				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.TribeSliderController.OnTapCellSE -= OnTapCellSE;
				charamake_fsm_.TribeSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			protected void ReLayoutSliderView()
			{
				//表示スライダー変更
				if (!charamake_fsm_.TribeSliderObject.activeSelf)
				{
					charamake_fsm_.TribeSliderObject.SetActive(true);
					charamake_fsm_.HairTypeSliderObject.SetActive(false);
					charamake_fsm_.PaletteSliderObject.SetActive(false);
				}

				charamake_fsm_.TribeSliderController.TableView.ResetScrollableArea();
				charamake_fsm_.TribeSliderController.HideAllCell();
				charamake_fsm_.TribeSliderController.IndexSortList.Clear();
				int num = GetSliderItemCount();
				for (int i = 0; i < num; ++i)
				{
					charamake_fsm_.TribeSliderController.IndexSortList.Add(i);
				}
				UpdateCellInfoContainer();
				charamake_fsm_.TribeSliderController.GetVisibilityContentsCount();
				charamake_fsm_.TribeSliderController.TableView.ReLayout();

				float horizontal_pos = 0;
				if (1 < num)
				{
					horizontal_pos = (float)GetTargetItemIndex() / (float)(num - 1);
				}
				charamake_fsm_.TribeSliderController.TableView.ScrollRectScript.horizontalNormalizedPosition = horizontal_pos;

				// 選択中のセルのみ明るく表示
				foreach (CpTribeSliderViewController.PaletteInfo palette in charamake_fsm_.TribeSliderController.ListPaletteInfo)
				{
					// All cells are grayed and then the selected one is turned white, so the
					// highlight follows IndexTribe after each layout.
					palette.color = Color.gray;
				}
				// Throws when the list is empty or IndexTribe is -1.
				charamake_fsm_.TribeSliderController.ListPaletteInfo[GetTargetItemIndex()].color = Color.white;
				charamake_fsm_.TribeSliderController.TableView.UpdateLayout();
			}
			protected virtual void UpdateCellInfoContainer()
			{
				charamake_fsm_.TribeSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					CpTribeSliderViewController.PaletteInfo palette = new CpTribeSliderViewController.PaletteInfo();
					palette.color = Color.gray;
					palette.text = charamake_fsm_.ListTribe[i].IconName;
					charamake_fsm_.TribeSliderController.ListPaletteInfo.Add(palette);
				}
			}
			protected virtual int GetTargetItemIndex() { return charamake_fsm_.IndexTribe; }
			protected virtual void SetTargetItemCount(int index) { charamake_fsm_.IndexTribe = index; }
			protected virtual int GetSliderItemCount() { return charamake_fsm_.ListTribe.Count; }

			protected virtual void OnAdjuctCell(int index)
			{
				// Clamps the snapped cell into 0..count-1; an empty list leaves index at -1.
				if (0 > index)
				{
					index = 0;
				}
				if (index >= GetSliderItemCount())
				{
					index = GetSliderItemCount() - 1;
				}
				if (index == GetTargetItemIndex())
				{
					return;
				}

				// Same stock, switch, reload and load sequence as TribeState.OnAdjuctCell.
				charamake_fsm_.StockAvatarInfo();
				SetTargetItemCount(index);
				charamake_fsm_.RebindingAvatarInfo();

				charamake_fsm_.ReloadSelectableInfo();

				charamake_fsm_.LoadAvatarInfo();
				charamake_fsm_.RebindingListIndex();

				charamake_fsm_.ReloadTribe();
			}
			protected virtual void OnTapCellSE(int index) { charamake_fsm_.PlaySE(CpSoundEnum.kOkSoundId); }
		}





		//==========================================================================
		// 性別変更
		protected class GenderState : TribeState
		{
			public GenderState() {}
			/// <summary>
			/// Reuses TribeState's layout and snap handling on the tribe slider with the gender
			/// list. Unlike TribeState, it does not assign camera_locator_ or
			/// modelview_event_binder_ before AttachEventHandler.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.TribeSliderController.OnAdjustCell += OnAdjuctCell;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.TribeSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			/// <summary>
			/// Gender cells replace the tribe cells in the shared tribe slider.
			/// TribeWithGenderState rebuilds them in its ReLayoutSliderView on re-entry.
			/// </summary>
			protected override void UpdateCellInfoContainer()
			{
				charamake_fsm_.TribeSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					CpTribeSliderViewController.PaletteInfo palette = new CpTribeSliderViewController.PaletteInfo();
					palette.color = Color.gray;
					palette.text = charamake_fsm_.ListGender[i].IconName;
					charamake_fsm_.TribeSliderController.ListPaletteInfo.Add(palette);
				}
			}
			protected override int GetTargetItemIndex() { return charamake_fsm_.IndexGender; }
			protected override void SetTargetItemCount(int index) { charamake_fsm_.IndexGender = index; }
			protected override int GetSliderItemCount() { return charamake_fsm_.ListGender.Count; }
		}





		//==========================================================================
		// 髪型選択
		protected class HairTypeState : PaletteState
		{
			public HairTypeState() {}
			/// <summary>
			/// Replaces PaletteState's entry completely to use the hair type slider, and adds
			/// camera drag and the tap sound.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.HairTypeSliderController.OnAdjustCell += OnAdjuctCell;
				charamake_fsm_.HairTypeSliderController.OnTapCellSE += OnTapCellSE;

				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.HairTypeSliderController.OnTapCellSE -= OnTapCellSE;
				charamake_fsm_.HairTypeSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			protected override void UpdateCellInfoContainer()
			{
				charamake_fsm_.HairTypeSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					CpPaletteSliderViewController.PaletteInfo palette = new CpPaletteSliderViewController.PaletteInfo();
					palette.color = Color.gray;
					palette.text = charamake_fsm_.ListHair[i].IconName;
					charamake_fsm_.HairTypeSliderController.ListPaletteInfo.Add(palette);
				}
			}
			/// <summary>
			/// Shows the hair type slider and hides the others. EyeTypeState activates the same
			/// object.
			/// </summary>
			protected override void ActiveSelfView()
			{
				if (!charamake_fsm_.HairTypeSliderObject.activeSelf)
				{
					charamake_fsm_.TribeSliderObject.SetActive(false);
					charamake_fsm_.HairTypeSliderObject.SetActive(true);
					charamake_fsm_.PaletteSliderObject.SetActive(false);
				}
			}
			protected override CpPaletteSliderViewController GetController() { return charamake_fsm_.HairTypeSliderController; }
			protected override int GetTargetItemIndex() { return charamake_fsm_.IndexHair; }
			protected override int GetSliderItemCount() { return charamake_fsm_.ListHair.Count; }

			protected override void OnAdjuctCell(int index)
			{
				// Out-of-range indexes are ignored rather than clamped, unlike the tribe states.
				if (index == charamake_fsm_.IndexHair)
				{
					return;
				}
				if (index >= charamake_fsm_.ListHair.Count)
				{
					return;
				}

				// Stores the index and calls RequestReload, which rebuilds AvatarInfo from all
				// indices and reloads the current model without creating a new builder.
				charamake_fsm_.IndexHair = index;
				charamake_fsm_.RequestReload();
			}
		}





		//==========================================================================
		// 髪色選択
		protected class HairColorState : PaletteState
		{
			public HairColorState() {}
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.PaletteSliderController.OnAdjustCell += OnAdjuctCell;
				charamake_fsm_.PaletteSliderController.OnTapCellSE += OnTapCellSE;

				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.PaletteSliderController.OnTapCellSE -= OnTapCellSE;
				charamake_fsm_.PaletteSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			protected override void	UpdateCellInfoContainer()
			{
				// Each palette is previewed by temporarily writing its id into the build info; the
				// original value is restored after the loop so the actual selection is unchanged.
				int backup = charamake_fsm_.BuildInfo.AvatarInfo.HairPalette;
				charamake_fsm_.PaletteSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					Color low = Color.white, high = Color.white;
					charamake_fsm_.BuildInfo.AvatarInfo.HairPalette = charamake_fsm_.ListPaletteHair[i].Id;
					CpCharacterModelBuilderAdapter_LoadHairPalette.GetPaletteInfo(charamake_fsm_.BuildInfo.AvatarInfo, ref low, ref high);

					CpPaletteSliderViewController.PaletteInfo palette = new CpPaletteSliderViewController.PaletteInfo();
					// Only the low color tints the cell. The high color is read and then
					// discarded.
					palette.color = low;
					palette.text = charamake_fsm_.ListPaletteHair[i].IconName;
					charamake_fsm_.PaletteSliderController.ListPaletteInfo.Add(palette);
				}
				charamake_fsm_.BuildInfo.AvatarInfo.HairPalette = backup;
			}
			protected override int GetTargetItemIndex() { return charamake_fsm_.IndexPaletteHair; }
			protected override int GetSliderItemCount() { return charamake_fsm_.ListPaletteHair.Count; }

			protected override void OnAdjuctCell(int index)
			{
				if (index == charamake_fsm_.IndexPaletteHair)
				{
					return;
				}
				if (index >= charamake_fsm_.ListPaletteHair.Count)
				{
					return;
				}

				charamake_fsm_.IndexPaletteHair = index;
				charamake_fsm_.RequestReload();
			}
		}





		//==========================================================================
		// 目の種類選択
		protected class EyeTypeState : PaletteState
		{
			public EyeTypeState() {}
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				// Eye types share the hair type slider and its cell prefab.
				charamake_fsm_.HairTypeSliderController.OnAdjustCell += OnAdjuctCell;
				charamake_fsm_.HairTypeSliderController.OnTapCellSE += OnTapCellSE;

				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.HairTypeSliderController.OnTapCellSE -= OnTapCellSE;
				charamake_fsm_.HairTypeSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			protected override void UpdateCellInfoContainer()
			{
				charamake_fsm_.HairTypeSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					CpPaletteSliderViewController.PaletteInfo palette = new CpPaletteSliderViewController.PaletteInfo();
					// Eye cells are plain gray with the icon name, like the hair type cells.
					palette.color = Color.gray;
					palette.text = charamake_fsm_.ListEye[i].IconName;
					charamake_fsm_.HairTypeSliderController.ListPaletteInfo.Add(palette);
				}
			}
			protected override void ActiveSelfView()
			{
				if (!charamake_fsm_.HairTypeSliderObject.activeSelf)
				{
					charamake_fsm_.TribeSliderObject.SetActive(false);
					charamake_fsm_.HairTypeSliderObject.SetActive(true);
					charamake_fsm_.PaletteSliderObject.SetActive(false);
				}
			}
			protected override CpPaletteSliderViewController GetController() { return charamake_fsm_.HairTypeSliderController; }
			protected override int GetTargetItemIndex() { return charamake_fsm_.IndexEye; }
			protected override int GetSliderItemCount() { return charamake_fsm_.ListEye.Count; }

			protected override void OnAdjuctCell(int index)
			{
				if (index == charamake_fsm_.IndexEye)
				{
					return;
				}
				if (index >= charamake_fsm_.ListEye.Count)
				{
					return;
				}

				charamake_fsm_.IndexEye = index;
				charamake_fsm_.RequestReload();
			}
		}





		//==========================================================================
		// 目の色変更
		protected class EyeColorState : PaletteState
		{
			public EyeColorState() {}
			/// <summary>
			/// Like HairColorState, but for eye palettes. It does not assign camera_locator_ or
			/// modelview_event_binder_ before AttachEventHandler.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.PaletteSliderController.OnAdjustCell += OnAdjuctCell;
				charamake_fsm_.PaletteSliderController.OnTapCellSE += OnTapCellSE;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.PaletteSliderController.OnTapCellSE -= OnTapCellSE;
				charamake_fsm_.PaletteSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			protected override void UpdateCellInfoContainer()
			{
				// Same preview-and-restore pattern as HairColorState, applied to EyePalette.
				int backup = charamake_fsm_.BuildInfo.AvatarInfo.EyePalette;
				charamake_fsm_.PaletteSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					Color low = Color.white, high = Color.white;
					charamake_fsm_.BuildInfo.AvatarInfo.EyePalette = charamake_fsm_.ListPaletteEye[i].Id;
					CpCharacterModelBuilderAdapter_LoadEyePalette.GetPaletteInfo(charamake_fsm_.BuildInfo.AvatarInfo, ref low, ref high);

					CpPaletteSliderViewController.PaletteInfo palette = new CpPaletteSliderViewController.PaletteInfo();
					palette.color = low;
					palette.text = charamake_fsm_.ListPaletteEye[i].IconName;
					charamake_fsm_.PaletteSliderController.ListPaletteInfo.Add(palette);
				}
				charamake_fsm_.BuildInfo.AvatarInfo.EyePalette = backup;
			}
			protected override int GetTargetItemIndex() { return charamake_fsm_.IndexPaletteEye; }
			protected override int GetSliderItemCount() { return charamake_fsm_.ListPaletteEye.Count; }

			protected override void OnAdjuctCell(int index)
			{
				if (index == charamake_fsm_.IndexPaletteEye)
				{
					return;
				}
				if (index >= charamake_fsm_.ListPaletteEye.Count)
				{
					return;
				}

				charamake_fsm_.IndexPaletteEye = index;
				charamake_fsm_.RequestReload();
			}
		}





		//==========================================================================
		// 表面色変更
		protected class SurfaceColorState : PaletteState
		{
			public SurfaceColorState() {}
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.PaletteSliderController.OnAdjustCell += OnAdjuctCell;
				charamake_fsm_.PaletteSliderController.OnTapCellSE += OnTapCellSE;

				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				charamake_fsm_.PaletteSliderController.OnTapCellSE -= OnTapCellSE;
				charamake_fsm_.PaletteSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			protected override void	UpdateCellInfoContainer()
			{
				// Same preview-and-restore pattern, applied to the skin palette.
				int backup = charamake_fsm_.BuildInfo.AvatarInfo.SurfacePalette;
				charamake_fsm_.PaletteSliderController.ListPaletteInfo.Clear();
				int item_count = GetSliderItemCount();
				for (int i = 0; i < item_count; ++i)
				{
					Color low = Color.white, high = Color.white;
					charamake_fsm_.BuildInfo.AvatarInfo.SurfacePalette = charamake_fsm_.ListPaletteSurface[i].Id;
					CpCharacterModelBuilderAdapter_LoadSurfacePalette.GetPaletteInfo(charamake_fsm_.BuildInfo.AvatarInfo, ref low, ref high);

					CpPaletteSliderViewController.PaletteInfo palette = new CpPaletteSliderViewController.PaletteInfo();
					palette.color = low;
					palette.text = charamake_fsm_.ListPaletteSurface[i].IconName;
					charamake_fsm_.PaletteSliderController.ListPaletteInfo.Add(palette);
				}
				charamake_fsm_.BuildInfo.AvatarInfo.SurfacePalette = backup;
			}
			protected override int GetTargetItemIndex() { return charamake_fsm_.IndexPaletteSurface; }
			protected override int GetSliderItemCount() { return charamake_fsm_.ListPaletteSurface.Count; }

			protected override void OnAdjuctCell(int index)
			{
				if (index == charamake_fsm_.IndexPaletteSurface)
				{
					return;
				}
				if (index >= charamake_fsm_.ListPaletteSurface.Count)
				{
					return;
				}

				charamake_fsm_.IndexPaletteSurface = index;
				charamake_fsm_.RequestReload();
			}
		}





		//==========================================================================
		// パレットステート
		protected class PaletteState : ModelViewStateBase
		{
			protected CpCharacterMakeSceneFsm		charamake_fsm_;
			public PaletteState() {}
			/// <summary>
			/// Base for the type and color states. Every subclass overrides EnterImpl_ and
			/// ExitImpl_ without calling these.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				ReLayoutSliderView();
				charamake_fsm_.PaletteSliderController.OnAdjustCell += OnAdjuctCell;
			}
			protected override void ExitImpl_()
			{
				charamake_fsm_.PaletteSliderController.OnAdjustCell -= OnAdjuctCell;
			}
			/// <summary>
			/// General form of the tribe layout: GetController picks the slider, and the virtual
			/// hooks give the count, the cell data and the selected index.
			/// </summary>
			protected void ReLayoutSliderView()
			{
				ActiveSelfView();

				CpPaletteSliderViewController	target = GetController();
				target.TableView.ResetScrollableArea();
				target.HideAllCell();
				target.IndexSortList.Clear();
				int num = GetSliderItemCount();
				for (int i = 0; i < num; ++i)
				{
					target.IndexSortList.Add(i);
				}
				UpdateCellInfoContainer();
				target.GetVisibilityContentsCount();
				target.TableView.ReLayout();

				float horizontal_pos = 0;
				if (1 < num)
				{
					// Example: with 3 items, index 0 gives position 0 and index 2 gives 1.0, the
					// right end.
					horizontal_pos = (float)GetTargetItemIndex() / (float)(num - 1);
				}
				target.TableView.ScrollRectScript.horizontalNormalizedPosition = horizontal_pos;
				target.TableView.UpdateLayout();
			}
			protected virtual void ActiveSelfView()
			{
				if (!charamake_fsm_.PaletteSliderObject.activeSelf)
				{
					charamake_fsm_.TribeSliderObject.SetActive(false);
					charamake_fsm_.HairTypeSliderObject.SetActive(false);
					charamake_fsm_.PaletteSliderObject.SetActive(true);
				}
			}
			protected virtual CpPaletteSliderViewController GetController() { return charamake_fsm_.PaletteSliderController; }
			protected virtual void UpdateCellInfoContainer() {}
			/// <summary>
			/// The defaults describe one item at index 0. Each concrete state overrides them.
			/// </summary>
			protected virtual int GetTargetItemIndex() { return 0; }
			protected virtual int GetSliderItemCount() { return 1; }

			protected virtual void OnAdjuctCell(int index) {}
			protected virtual void OnTapCellSE(int index){ charamake_fsm_.PlaySE(CpSoundEnum.kOkSoundId); }
		}





		//==========================================================================
		// 待機ステート
		protected class IdleState : ModelViewStateBase
		{
			private CpCharacterMakeSceneFsm		charamake_fsm_;
			public IdleState() {}
			/// <summary>
			/// Idle has no UI of its own. It binds camera drag, and on its first Update it sends
			/// the event for the current tab.
			/// </summary>
			protected override void EnterImpl_()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				this.camera_locator_ = charamake_fsm_.LocatorCameraRotation;
				this.modelview_event_binder_ = charamake_fsm_.ModelViewEventBinder;
				AttachEventHandler();
			}
			protected override void ExitImpl_()
			{
				DetachEventHandler();
				camera_locator_ = null;
				modelview_event_binder_ = null;
			}
			protected override void UpdateImpl_()
			{
				// Runs every frame; the tab state event moves the machine out of Idle immediately.
				charamake_fsm_.ChangeState();
				charamake_fsm_.UpdateTextUI();
			}
			private void ChangeTribe(int tribe_index)
			{
				// 内容を確定
				charamake_fsm_.StockAvatarInfo();

				// インデックスを入れ替え
				charamake_fsm_.IndexTribe = tribe_index;

				// 入れ替えたインデックスから、インデックス以下に内包されているインデックス群を確保
				charamake_fsm_.RebindingAvatarInfo();

				// 入れ替えたインデックスに対応した情報が選択可能なように、リストを再構築
				charamake_fsm_.ReloadSelectableInfo();

				// 格納されている情報の確保
				charamake_fsm_.LoadAvatarInfo();

				// モデルを再生成
				charamake_fsm_.ReloadTribe();
			}
			private void ChangeGender(int gender)
			{
			}
		}





		//==========================================================================
		// 生成ステート
		protected class LoadState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpCharacterMakeSceneFsm		charamake_fsm_;
			public LoadState() {}
			/// <summary>
			/// Entered after InitState and on every tribe rebuild. It shows the cover and the
			/// loading overlay and disables the decision button until the build flag is set.
			/// </summary>
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				charamake_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				charamake_fsm_.CharacterBlindTransform.localScale = Vector3.one;

				// 決定ボタンを無効化
				charamake_fsm_.CharacterMakeMenuScript.SetDecisionButtonState(false);
			}
			public override void Exit() {}
			public override void Update()
			{
				// Polled each frame. OnComplete_CharacterModelBuild or OnFaild_CharacterModelBuild
				// sets the flag.
				if (charamake_fsm_.IsCompleteModelSetup)
				{
					// The decision button is enabled only while the look differs from the starting
					// avatar.
					if (!charamake_fsm_.DefaultAvatarInfo.Equals(charamake_fsm_.BuildInfo.AvatarInfo))
					{
						// 決定ボタンを有効化
						charamake_fsm_.CharacterMakeMenuScript.SetDecisionButtonState(true);
					}
					// Hides the cover object that LoadState showed at full scale while the model
					// loads.
					charamake_fsm_.character_blind_transform_.localScale = Vector3.zero;
					charamake_fsm_.GetCommonLoading().Hide();
					// Finished takes LoadState to IdleState.
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}





		//==========================================================================
		// イニシャライズステート
		protected class InitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
		{
			private static readonly float	kBgmCrossFadeTime = 0.5f;

			private CpCharacterMakeSceneFsm		charamake_fsm_;
			private CpGameMain					game_main_;
			public InitState() {}
			/// <summary>
			/// Runs in stages: audio load, then BGM and the server requests, then a short delayed
			/// setup, then fade in. Finished is sent only when the fade ends.
			/// </summary>
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;

				Queue<string> queue = new Queue<string>();
				// Only the character select BGM is queued. OnFinished_LoadAudio runs after it
				// loads.
				queue.Enqueue(charamake_fsm_.GetGameMain().MasterData.GetBgmUriPath(CpSoundEnum.kCharacterSelectBgmId));
				charamake_fsm_.LoadAudio(queue, OnFinished_LoadAudio);

				// 背景が真っ白になるため、UIとしているカメラのクリアモードを単色に変更。
				Camera camera_ui = Camera.main;

				camera_ui.clearFlags = CameraClearFlags.SolidColor;

				// The camera position is saved before being moved away so OnDestroy can restore
				// it.
				charamake_fsm_.trans_buf_maincamera_ = camera_ui.transform.position;
				camera_ui.transform.position = new Vector3(500f, 500f, 0f);
			}

			void OnFinished_LoadAudio()
			{
				charamake_fsm_.ChangeBGM(CpSoundEnum.kCharacterSelectBgmId, kBgmCrossFadeTime, kBgmCrossFadeTime);

				Setup();
			}

			private void Setup()
			{
				// Both fetches start with no callback. ConfirmState later waits on their in-flight
				// flags and reads the stored values.
				charamake_fsm_.RequestGetNeedPaidCoin(null);
				charamake_fsm_.RequestGetPaidCoin(null);

				// Short delay of 0.0078125 seconds before setup, after starting the price and
				// balance fetches.
				charamake_fsm_.InvokeCall(DelayEnable, 0.125f/16);
			}

			public override void Exit() {}

			private void	DelayEnable()
			{
				game_main_ = charamake_fsm_.GetGameMain();

				// Slot 0 of the shared model container is hidden while this scene shows its own
				// preview. SaveSucceededState hides it again after reloading it.
				CpModelBuilder model_builder = CpCharacterModelContainer.Instance.ListContainer[0];
				model_builder.Visible = false;

				// SetupEnvironment builds the UI and the option lists, so it must run before
				// SetupCharacterInfo, which reloads those lists through Lua.
				charamake_fsm_.SetupEnvironment();

				// タイトルの更新
				charamake_fsm_.ChangeTitlePanel("イメージチェンジ");
				// The look and the indices must be set before UpdateTextUI reads the names from
				// the lists.
				SetupCharacterInfo();
				charamake_fsm_.UpdateTextUI();

				charamake_fsm_.SceneTitleBinderScript.Open();

				charamake_fsm_.FadeIn(OnTransitionEffectEnd, false);
			}
			public void OnTransitionEffectEnd()
			{
				Fsm.SendEvent( (int)StateEvent.Finished );
			}

			private void SetupCharacterInfo()
			{
				// With saved characters the save at CharaSaveIndex is both edited and kept as the
				// reset target; otherwise the first preset is used and DefaultAvatarInfo keeps its
				// initial value.
				if (0 < game_main_.UserInfo.CharacterList.Count)
				{
					// CharaSaveIndex must be a valid index into CharacterList.
					CpCharaSaveFormat	save_info = game_main_.UserInfo.CharacterList[charamake_fsm_.CharaSaveIndex];
					charamake_fsm_.BuildInfo.AvatarInfo.Copy(save_info.AvatarInfo);
					charamake_fsm_.DefaultAvatarInfo.Import(save_info.AvatarInfo);

					// Only the tribe index is resynced here. The other indices follow after the
					// lists are reloaded below.
					charamake_fsm_.RebindTribeIndex();
				}
				else
				{
					// プリセット情報の採用 [ デフォルト ]
					TribePresetTable.TribePresetData preset = TribeTableAccessor.TribePresetTable.GetAllData[0];
					charamake_fsm_.BuildInfo.AvatarInfo.Tribe = preset.TribeId;
					charamake_fsm_.BuildInfo.AvatarInfo.HairType = preset.HairType;
					charamake_fsm_.BuildInfo.AvatarInfo.EyeType = preset.EyeType;
					charamake_fsm_.BuildInfo.AvatarInfo.SurfacePalette = preset.SurfPalette;
					charamake_fsm_.BuildInfo.AvatarInfo.HairPalette = preset.HairPalette;
					charamake_fsm_.BuildInfo.AvatarInfo.EyePalette = preset.EyePalette;
					charamake_fsm_.BuildInfo.AvatarInfo.Gender = preset.SexType;
				}

				charamake_fsm_.ReloadSelectableInfo();		// 適切なパレット類を搭載
				charamake_fsm_.RebindingListIndex();		// リストから必要なインデックスを拾ってくる

				// This scene is the builder's listener, so completion sets the flag that LoadState
				// waits for.
				charamake_fsm_.SetupModelBuilder();
			}
		}





		//==========================================================================
		// 送信ステート
		protected class ForceSaveSyncState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpImageChangeClientListener
		{
			private CpImageChangeClient					client_;
			private CpCharacterMakeSceneFsm				charamake_fsm_;
			public ForceSaveSyncState() {}
			/// <summary>
			/// Shows loading, waits three frames, then sends the edited avatar. The reply chooses
			/// SaveFailed or SaveSucceeded.
			/// </summary>
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;
				charamake_fsm_.DumpNowState();

				charamake_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				charamake_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{
				if (client_ != null)
				{
					client_ = null;
				}
			}
			protected IEnumerator DelayEnter()
			{
				// 更新が間に合わないので
				for (int i = 0; i < 3; ++i)
				{
					yield return new WaitForEndOfFrame();
				}

				client_ = new CpImageChangeClient();
				// This state is the listener, so OnSucceeded_ImageChange receives the reply.
				client_.DoRequest(charamake_fsm_.BuildInfo.AvatarInfo, this);
			}
			public void OnSucceeded_ImageChange(ImageChangeResponse response)
			{
				// A null response or a non-zero result is treated as a failed save.
				if (response == null || response.result != 0)
				{
					charamake_fsm_.GetCommonLoading().Hide();
					// Loading is hidden here only on failure. On success it stays up until
					// UpdateHeaderState hides it.
					Fsm.SendEvent((int)StateEvent.SaveFailed);
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.SaveSucceeded);
				}
			}
		}

		//==========================================================================
		// ヘッダー更新ステート
		protected class UpdateHeaderState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpCharacterMakeSceneFsm	charamake_fsm_;
			protected CpGameMain				game_main_;
			public UpdateHeaderState() {}
			/// <summary>
			/// Fetches the balance after saving, hides loading, then either updates the header and
			/// moves on, or returns to the tab state.
			/// </summary>
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;
				game_main_ = charamake_fsm_.GetGameMain();

				// ヘッダー情報を更新
				charamake_fsm_.RequestGetPaidCoin(OnResponse);
			}
			public override void Exit() {}
			protected void OnResponse(bool result)
			{
				charamake_fsm_.GetCommonLoading().Hide();
				if (false == result)
				{
					// When the balance fetch fails, the machine returns to the tab state and
					// SaveSucceededState does not run.
					charamake_fsm_.ChangeState();
				}
				else
				{
					// The header gem count is set from the balance fetched after saving.
					game_main_.UserInfo.UserGem.Value = charamake_fsm_.paid_coin_count_;
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		//==========================================================================
		// プリセット表示テストステート
		protected class TestState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpCharacterModelBuilderListener
		{
			private CpCharacterMakeSceneFsm			charamake_fsm_;
			[SerializeField]
			private List<GameObject>				list_hide_objects_;
			protected CpCharacterModelBuilder		model_builder_;
			protected int							index_;

			public TestState() {}
			/// <summary>
			/// Lays out preset models in a grid, one model at a time, each load starting after the
			/// previous build completes.
			/// </summary>
			public override void Enter()
			{
				charamake_fsm_ = Owner as CpCharacterMakeSceneFsm;
				charamake_fsm_.MenuObject.SetActive(false);
				foreach (GameObject hide_object in list_hide_objects_)
				{
					hide_object.SetActive(false);
				}
				// Moves the current preview to the one slot of a 3 by 3 grid that the eight
				// positions below leave free.
				charamake_fsm_.ModelBuilder.Character.transform.localPosition = new Vector3(1.0f, 1.75f, -2.0f);

				index_ = 0;
				LoadModel();
			}
			public override void Exit()
			{
				Transform owner_transform = Owner.GetComponent<Transform>();
				Transform chara_transform = model_builder_.Character.gameObject.GetComponent<Transform>();
				chara_transform.SetParent(owner_transform, true);
				chara_transform.localPosition = Vector3.zero;
			}
			private void LoadModel()
			{
				// Each model is named from its preset index, for example Chara0 and Chara1.
				string chara_name = "Chara" + index_.ToString();
				TribePresetTable.TribePresetData preset = TribeTableAccessor.TribePresetTable.GetAllData[index_];

				CpCharaSaveFormat save_info = new CpCharaSaveFormat(chara_name);
				save_info.AvatarInfo.Tribe = preset.TribeId;
				save_info.AvatarInfo.HairType = preset.HairType;
				save_info.AvatarInfo.EyeType = preset.EyeType;
				save_info.AvatarInfo.SurfacePalette = preset.SurfPalette;
				save_info.AvatarInfo.HairPalette = preset.HairPalette;
				save_info.AvatarInfo.EyePalette = preset.EyePalette;
				save_info.AvatarInfo.Gender = preset.SexType;

				// Every preset uses one fixed controller loaded from Resources, not the per-tribe
				// table used by SetupModelBuilder.
				RuntimeAnimatorController animator_controller = Resources.Load<RuntimeAnimatorController>("Package/Graphic/Animation/CharaA/Controller");
				TribeTable.TribeData tribe_info = TribeTableAccessor.GetTribeInfoAtTribeId(save_info.AvatarInfo.Tribe);
				model_builder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Equipment, chara_name, tribe_info.root_bone_, animator_controller, 1.0f) as CpCharacterModelBuilder;
			}
			public void OnComplete_CharacterModelBuild(object user_data)
			{
				Transform owner_transform = Owner.GetComponent<Transform>();
				Transform chara_transform = model_builder_.Character.GetComponent<Transform>();
				// Passing true keeps the world position while reparenting. The local position is
				// then set from the table.
				chara_transform.SetParent(owner_transform, true);

				Vector3[] positions = new Vector3[]
				{
					new Vector3( 0.0f,  1.75f, -2.0f),
					new Vector3(-1.0f,  1.75f, -2.0f),
					new Vector3( 1.0f,  0.0f,  -2.0f),
					new Vector3( 0.0f,  0.0f,  -2.0f),
					new Vector3(-1.0f,  0.0f,  -2.0f),
					new Vector3( 1.0f, -1.75f, -2.0f),
					new Vector3( 0.0f, -1.75f, -2.0f),
					new Vector3(-1.0f, -1.75f, -2.0f),
				};
				// Positions hold eight slots, so more than eight presets would index past the end.
				chara_transform.localPosition = positions[index_];
				++index_;

				int preset_count = TribeTableAccessor.TribePresetTable.GetAllData.Count;
				// Models load one after another; each completed build schedules the next until all
				// presets are placed.
				if (index_ < preset_count)
				{
					charamake_fsm_.InvokeCall(LoadModel, 0.03125f);
				}
			}
			public void OnFaild_CharacterModelBuild(object user_data)
			{
			}
			private void OnComplete()
			{
				Transform owner_transform = Owner.GetComponent<Transform>();
				Transform chara_transform = model_builder_.Character.GetComponent<Transform>();
				chara_transform.SetParent(owner_transform, true);

				Vector3[] positions = new Vector3[]
				{
					new Vector3( 0.0f,  1.75f, -2.0f),
					new Vector3(-1.0f,  1.75f, -2.0f),
					new Vector3( 1.0f,  0.0f,  -2.0f),
					new Vector3( 0.0f,  0.0f,  -2.0f),
					new Vector3(-1.0f,  0.0f,  -2.0f),
					new Vector3( 1.0f, -1.75f, -2.0f),
					new Vector3( 0.0f, -1.75f, -2.0f),
					new Vector3(-1.0f, -1.75f, -2.0f),
				};
				chara_transform.localPosition = positions[index_];
				++index_;

				int preset_count = TribeTableAccessor.TribePresetTable.GetAllData.Count;
				if (index_ < preset_count)
				{
					charamake_fsm_.InvokeCall(LoadModel, 0.03125f);
				}
			}
			private void RequestLoadModel()
			{
				LoadModel();
			}
		}
		#endregion
	}
}
