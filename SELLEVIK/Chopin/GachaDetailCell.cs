/*
 * Runs one gacha detail cell in Unity UI. Init binds child transforms into small holder classes
 * once, and Setup then fills them from a GachaInfo each time the cell shows a gacha. Setup wires
 * the single, multi and ticket buttons to the IGachaExecuter, shows box counters and a reset
 * button when boxInfo exists, builds the pickup scroll list, and starts a coroutine that fills and
 * rotates the recommend icons. Tapping a pickup or recommend icon moves the shared select cursor
 * and calls UpdatePanelArea, and a long press opens a detail screen. Init must run before Setup,
 * because Setup reads the bound fields and select_cursor_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
using System;

namespace SELLEVIK.Chopin
{
	public class GachaDetailCell : MonoBehaviour
	{
		/// <summary>
		/// Filled by components_.Bind(transform) in Init. Setup, the box methods and ActiveUI read
		/// these fields.
		/// </summary>
		private class Components : ITransformToClassBinder
		{
			public Transform ui;
			public Image ga_front_image_var;
			public Button btn_exec_single_var;
			public Image exec_single_feature;
			public Text exec_single_jem_txt_var;
			public Text gacha2000_btn_05_txt;
			public Button btn_exec_ten_var;
			public Image exec_ten_feature;
			public Text exec_ten_jem_txt_var;
			public Text gacha2000_btn_04_txt;
			public Button btn_exec_ticket_var;
			public Image btnimg_r;
			public Button btn_boxreset_var;
			public Transform ga_boxbtn_var;
			public Transform ga_ability_cursor;
			public Transform recommend;
		}

		/// <summary>
		/// Bound from components_.ga_boxbtn_var. There is one button per rarity, and the j buttons
		/// serve SS and S entries whose extra_flag is 1. ga_box_total holds the overall
		/// remaining/total fraction.
		/// </summary>
		private class BoxBtns : ITransformToClassBinder
		{
			public Button ga_box_btn_ssj;
			public Button ga_box_btn_ss;
			public Button ga_box_btn_sj;
			public Button ga_box_btn_s;
			public Button ga_box_btn_a;
			public Button ga_box_btn_b;
			public Transform ga_box_total;
		}

		/// <summary>
		/// Bound from the ui/jobtx_and_pickup/ga_ability child, which is the whole pickup area.
		/// </summary>
		private class Pickup : ITransformToClassBinder
		{
			public ScrollRect ga_ability_scroll;
			public Button ga_ability_arrow_l;
			public Button ga_ability_arrow_r;
			public Image btwin_label;
		}

		/// <summary>
		/// Bound from the ga_eqjob_and_boxbtn_var child. UpdatePanelArea writes the selected
		/// asset's name and description into its texts.
		/// </summary>
		private class Panel : ITransformToClassBinder
		{
			public Text ga_tx_1_var;
			public Text ga_tx_2_var;
			public Transform eq_special_label;
			public Transform ga_eqjob_and_boxbtn_var;
		}

		private Components components_ = new Components();
		private BoxBtns box_btns_ = new BoxBtns();
		private Pickup pickup_ = new Pickup();
		private Panel panel_ = new Panel();

		/// <summary>
		/// weight_dict maps an index into ginf_.recommendList to its draw weight. Slot i of
		/// current_index_list holds the recommendList index that recommend icon i shows.
		/// </summary>
		private class Recommend
		{
			public Dictionary<int, int> weight_dict;
			public List<int> current_index_list;
		}
		/// <summary>
		/// Passed as the untyped argument of a pickup tap so that OnClickPickup knows which icon to
		/// put the cursor on. se_ is false for the silent auto-selection in BuildPickupArea.
		/// </summary>
		private class PickupItemIcon
		{
			public PickupItemIcon(CpItemIcon ii, GachaPickupInfo inf, bool se) { item_icon_ = ii; inf_ = inf; se_ = se; }
			public CpItemIcon item_icon_;
			public GachaPickupInfo inf_;
			public bool se_;
		}

		private Recommend recommend_ = new Recommend();
		private RecommendIcon[] recommend_icons_ = null;
		/// <summary>
		/// Holds the slot index of the recommend icon the user picked, or -1 for none.
		/// MakeNextRecommend keeps that slot's entry in place. A pickup tap and Setup reset it to
		/// -1.
		/// </summary>
		private int selected_recommend_icon_index = -1;
		/// <summary>
		/// Sets the number of slots MakeNextRecommend fills. Rotation only happens when
		/// recommendList has more entries than this.
		/// </summary>
		private readonly int RECOMMEND_FRAME_COUNT = 5;
		/// <summary>
		/// Sets the weight every recommend entry starts with, and the weight an entry drops back to
		/// whenever it is shown.
		/// </summary>
		private readonly int RECOMMEND_WEIGHT_VALUE = 10;
		/// <summary>
		/// Assigned in Init only if the ga_ability_eqjob path and its EquippedJobIconList component
		/// are both found.
		/// </summary>
		private EquippedJobIconList job_icon_list_;

		private IGachaScene scene_;
		private GachaInfo ginf_;
		private GachaPickupInfo current_pickup_;
		private GachaSelectCursor select_cursor_;
		/// <summary>
		/// True during the 0.5 s window in which RecommendIconChangeLoop swaps icons. While it is
		/// true, recommend taps that are not forced and long presses are ignored.
		/// </summary>
		private bool changing_next_recommend_;
		private Transform pickup_transform_;				// ピックアップエリア全体

		public GachaInfo GachaInfo
		{
			get { return ginf_; }
		}

		//----変数ここまで----

		//----初期化----

		public void Init()
		{
			// Creates the cursor helper here, because Setup calls select_cursor_.Setup and OnClick
			// handlers call ShowCursor.
			select_cursor_ = new GachaSelectCursor();

			components_.Bind(transform);
			box_btns_.Bind(components_.ga_boxbtn_var.transform);
			// The panel and pickup areas are found by fixed paths rather than through components_,
			// so renaming those children in the prefab leaves them unbound.
			Transform panel = transform.Find ("ui/jobtx_and_pickup/ga_eqjob_and_boxbtn_var");
			panel_.Bind (panel);
			pickup_transform_ = transform.Find ("ui/jobtx_and_pickup/ga_ability");
			pickup_.Bind(pickup_transform_);

			// The assignment runs only when both the child path and the component exist.
			transform.TryFind("ui/jobtx_and_pickup/ga_eqjob_and_boxbtn_var/ga_front_image/ga_eqjob_var/ga_ability_eqjob", (trans) =>
				{
					trans.TryGetComponent<EquippedJobIconList>((icon) =>
						{
							job_icon_list_ = icon;
						});
				});
		}

		/// <summary>
		/// Can be called again on the same cell with another GachaInfo. It first resets per-gacha
		/// state and then rebuilds each area, which is why every button clears its listeners before
		/// adding new ones.
		/// </summary>
		public void Setup(IGachaScene scene, IGachaExecuter executer, GachaInfo ginf)
		{
			this.scene_ = scene;
			this.ginf_ = ginf;
			// Nulling this makes sure UpdatePanelArea's same-asset early return cannot skip the
			// first selection for the new gacha.
			this.current_pickup_ = null;
			this.selected_recommend_icon_index = -1;
			// Hides the previous gacha's recommend icons until BuildRecommendArea reopens them
			// with new data.
			ClearRecommendData();
            if (recommend_icons_ != null)
            {
                for (int i = 0; i < recommend_icons_.Length; ++i) recommend_icons_[i].gameObject.SetActive(false);
            }

            this.gameObject.SetActive(true);

			select_cursor_.Setup(components_.ga_ability_cursor.transform);

			// BuildPanelArea must come before BuildPickupArea, because BuildPickupArea
			// auto-selects the first pickup and writes the panel texts that BuildPanelArea clears.
			BuildPanelArea();

			BuildPickupArea();
			// Stops the previous gacha's recommend coroutines, including RecommendIconChangeLoop.
			// Without this, two loops would rotate the icons at once.
			StopAllCoroutines();
			StartCoroutine(BuildRecommendArea(this));

			// Cleared first so the old gacha's image does not stay while the new one loads. On a
			// failed load it stays cleared.
			components_.ga_front_image_var.overrideSprite = null;
			if (!string.IsNullOrEmpty(ginf_.panel_front_image_path))
			{
				scene_.Base.GetSpriteManager().Load(ginf_.panel_front_image_path, this, (result)=>
				{
					components_.ga_front_image_var.overrideSprite = result.LoadedSpriteList[0];
				}, (result) =>
				{
				});
			}

			// -----sampling ---------
			// 単発
			GachaActionInfo single_actions = ginf_.gachaActionList.Find(e => e.lot_times == 1 && e.acid != (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET);	// ここではチケットは表示しない
			// Takes the first action with lot_times 1 that does not cost a ticket. With no such
			// action, the single button is hidden.
			if (single_actions == null)
			{
				components_.btn_exec_single_var.gameObject.SetActive(false);
			}
			else
			{
				components_.btn_exec_single_var.gameObject.SetActive(true);
				// ガチャの回数は普通にテキスト
				components_.gacha2000_btn_05_txt.text = TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51001);
				// ガチャのコストはアイテム名から
				components_.exec_single_jem_txt_var.text =
					string.Format("{0}{1}",
						single_actions.num,
						CpItemIcon.GetItemName((EnumDefine.ASSET_CATEGORY)single_actions.acid, single_actions.aid));

				// Clears the listeners so that a repeated Setup does not leave several listeners
				// that would each call Exec.
				components_.btn_exec_single_var.onClick.RemoveAllListeners();
				components_.btn_exec_single_var.onClick.AddListener(()=>
					{
						scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
						// The closure captures the executer and the action found in this Setup
						// call.
						executer.Exec(ginf_, single_actions);	// このガチャのpickupも
					});

				// 言う or チケット消費で特別ショット
				components_.exec_single_feature.gameObject.SetActive(false);
				// The feature image stays hidden unless a sprite actually loads.
				if (!string.IsNullOrEmpty(single_actions.button_path))
				{
					scene.Base.LoadSprite(single_actions.button_path,	// 後から読み終わっても大丈夫
						sprites =>
						{
							if (sprites != null && sprites.Length > 0)
							{
								components_.exec_single_feature.gameObject.SetActive(true);
								components_.exec_single_feature.overrideSprite = sprites[0];
							}
						});
				}
			}

			// 複数回
			GachaActionInfo multi_actions = ginf_.gachaActionList.Find(e => e.lot_times != 1 && e.acid != (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET);	// ここではチケットは表示しない
			// Takes the first non-ticket action whose lot_times is not 1. Its lot_times is
			// formatted into the button label, so 10 fills the text's placeholder with 10.
			if (multi_actions == null)
			{
				components_.btn_exec_ten_var.gameObject.SetActive(false);
			}
			else
			{
				components_.btn_exec_ten_var.gameObject.SetActive(true);
				// ガチャの回数は普通にテキスト
				components_.gacha2000_btn_04_txt.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51002), multi_actions.lot_times);
				// ガチャのコストはアイテム名から
				components_.exec_ten_jem_txt_var.text =
					string.Format("{0}{1}",
						multi_actions.num,
						CpItemIcon.GetItemName((EnumDefine.ASSET_CATEGORY)multi_actions.acid, multi_actions.aid));

				components_.btn_exec_ten_var.onClick.RemoveAllListeners();
				components_.btn_exec_ten_var.onClick.AddListener(()=>
					{
						scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
						executer.Exec(ginf_, multi_actions);
					});

				// 言う or チケット消費で特別ショット
				components_.exec_ten_feature.gameObject.SetActive(false);
				if (!string.IsNullOrEmpty(multi_actions.button_path))
				{
					scene.Base.LoadSprite(multi_actions.button_path,	// 後から読み終わっても大丈夫
						sprites =>
						{
							if (sprites != null && sprites.Length > 0)
							{
								components_.exec_ten_feature.gameObject.SetActive(true);
								components_.exec_ten_feature.overrideSprite = sprites[0];
							}
						});
				}
			}

			// 天井ボタン
			bool hasBox = ginf_.boxInfo != null;
			// The box row and the reset button are shown only when the gacha has boxInfo.
			if(hasBox)
			{
				components_.ga_boxbtn_var.gameObject.SetActive(true);
				components_.btn_boxreset_var.gameObject.SetActive(hasBox);
			}
			else
			{
				components_.ga_boxbtn_var.gameObject.SetActive(false);
				components_.btn_boxreset_var.gameObject.SetActive(false);
			}

			if (hasBox)
			{
				components_.btn_boxreset_var.TryGetComponentInChildren<Text>((title) =>
				{
					title.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51003), ginf_.boxInfo.resetRemainTimes);
				});

				// The reset button gets a listener only while resets remain. At 0 it is shown with
				// its count but is not interactable.
				if(ginf_.boxInfo.resetRemainTimes > 0)
				{
					components_.btn_boxreset_var.interactable = true;
					components_.btn_boxreset_var.onClick.RemoveAllListeners();
					components_.btn_boxreset_var.onClick.AddListener(() =>
					{
						BoxResetConfirm(ginf_);
					});
				}
				else
				{
					components_.btn_boxreset_var.interactable = false;
				}

				// Runs only inside this branch, because BuildBoxArea reads
				// ginf_.boxInfo.rarityList.
				BuildBoxArea();
			}

			// チケット計算ボタン
			GachaActionInfo ticket_actions = ginf_.gachaActionList.Find(e => e.acid == (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET);
			// The ticket button is shown and enabled only when a ticket action exists. The
			// listener is still added either way.
			components_.btn_exec_ticket_var.gameObject.SetActive(ticket_actions != null);
			components_.btn_exec_ticket_var.interactable = ticket_actions != null;
			components_.btn_exec_ticket_var.onClick.RemoveAllListeners();
			components_.btn_exec_ticket_var.onClick.AddListener(()=>
			{
				scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
				executer.Exec(ginf_, ticket_actions);	// このガチャのpickupも
			});
			// May then disable the ticket button when the box is empty. It also shows btnimg_r
			// when the user holds enough tickets.
			UpdateTicketButton();

			ActiveUI(true);
		}

		public void ActiveUI(bool active)
		{
			if(components_ == null) return;

			components_.ui.gameObject.SetActive(active);
		}

		/// <summary>
		/// ガチャチケット所持チェック
		/// </summary>
		private bool CheckHasTicket()
		{
			// Returns true at the first ticket action whose required num is covered by the user's
			// held count. For example, num 1 with 3 held gives true, while num 5 with 3 held moves
			// on to the next action.
			bool canTicket = false;

			foreach (GachaActionInfo itemAction in ginf_.gachaActionList)
			{
				if (itemAction.acid == (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET)
				{
					long count =
						scene_.Base.GetGameMain().UserInfo.ItemContainer.CountByItemId(itemAction.aid, (EnumDefine.ASSET_CATEGORY)itemAction.acid);
					if (count >= itemAction.num)
					{
						canTicket = true;
						break;
					}
				}
			}

			return canTicket;
		}

		//----メソッド----

		// pickup情報から中央のパネルエリアに一つデータを表示。上記ボタン群の操作からコール。※recommendは含まれない
		public void UpdatePanelArea(int acid, int aid)
		{
			// Created on demand because Setup sets it to null.
			if (current_pickup_ == null) current_pickup_ = new GachaPickupInfo();

			if (current_pickup_.acid == acid && current_pickup_.aid == aid) return;	// 画面が切り替わっている可能性があるので最後に設定する
			// Stores the new asset before building the panel, so the early return above skips
			// repeated taps on the same asset.
			current_pickup_.acid = acid;
			current_pickup_.aid = aid;

			// Equipment shows the special label and job icons. Faith hides the job icons. Every
			// other category is treated as an ability and also shows its description text.
			if (acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT)
			{
				CpEquipmentStatusInfo infeq = new CpEquipmentStatusInfo(aid);

				panel_.ga_tx_1_var.text = infeq.EquipmentData.Name;
		
				panel_.ga_tx_2_var.gameObject.SetActive(false);

				panel_.eq_special_label.gameObject.SetActive(infeq.IsSpecial);
				job_icon_list_.SetUp(infeq);
				job_icon_list_.gameObject.SetActive(true);
			}
			else if (acid == (int)EnumDefine.ASSET_CATEGORY.FAITH) 
			{
				FaithInfo info = new FaithInfo(aid);

				panel_.ga_tx_1_var.text = info.FaithData.Name;
				panel_.ga_tx_2_var.gameObject.SetActive(false);

				job_icon_list_.Reset();
				panel_.eq_special_label.gameObject.SetActive(false);
				job_icon_list_.gameObject.SetActive(false);
			}
			else
			{
				AbilityInfo info = new AbilityInfo(aid, (EnumDefine.ASSET_CATEGORY)acid, 1);

				panel_.ga_tx_1_var.text = info.AbilityData.Name;
				panel_.ga_tx_2_var.gameObject.SetActive(true);
				panel_.ga_tx_2_var.text = info.Description;

				panel_.eq_special_label.gameObject.SetActive(false);

				job_icon_list_.SetUp(info);
				job_icon_list_.gameObject.SetActive(true);
			}
		}

		// このクラスのメソッドだけ共通してやりたいのでここで受ける
		private void OnClickPickup(object obj)
		{
			// recommendの番号を無効にする
			selected_recommend_icon_index = -1;

			// Clearing the recommend slot first means the next rotation no longer keeps any
			// recommend slot fixed. Arguments that are not a PickupItemIcon are ignored.
			PickupItemIcon arg = obj as PickupItemIcon;
			if (arg == null) return;

			if (arg.se_) scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);

			GachaSelectCursor.Type cur = GachaSelectCursor.Type.NONE;
			// The cursor shape follows the category: quadrangle for equipment and equipment items,
			// faith for faith, and circle for everything else.
			if (arg.inf_.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT || arg.inf_.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT_ITEM) cur = GachaSelectCursor.Type.QUADRANGLE;
			else if (arg.inf_.acid == (int)EnumDefine.ASSET_CATEGORY.FAITH) cur = GachaSelectCursor.Type.FAITH;
			else cur = GachaSelectCursor.Type.CIRCLE;
			select_cursor_.ShowCursor(arg.item_icon_.transform, cur);

			UpdatePanelArea(arg.inf_.acid, arg.inf_.aid);
		}
		/// <summary>
		/// Receives the GachaPickupInfo registered as the long-press argument in BuildPickupArea.
		/// It opens the equipment, faith (at max status) or ability detail screen by category.
		/// </summary>
		private void OnLongpressPickup(object obj)
		{
			try
			{
				GachaPickupInfo inf = obj as GachaPickupInfo;
				if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT)
				{
					scene_.Base.ShowEquipmentDetail(inf.aid, () =>
						{
						}, EnumDefine.Element.RANDOM, false, null, null, null);
				}
				else if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.FAITH)
				{
					FaithInfo inf_ = FaithUtil.CreateMaxStatusFaithInfo(inf.aid);
					scene_.Base.ShowFaithDetail(inf_, null, null, false, false, true);

				}
				else
				{
					scene_.Base.ShowAbilityDetail(inf.aid, (EnumDefine.ASSET_CATEGORY)inf.acid, CpAbilityDetailSceneFsm.ViewType.Sample, inf.exp, null, false);
				}
			}
			finally
			{
			}
		}

		private void BuildPickupArea()
		{
			// The area stays hidden while it is rebuilt, and for good if pickupList is null.
			pickup_transform_.gameObject.SetActive(false);
			if (ginf_.pickupList == null)
			{
				return;
			}

			// Unity destroys objects only at the end of the frame, so DetachChildren also takes
			// the old icons out of content. This way GetChild(0) below returns a new icon and not
			// an old one.
			foreach (RectTransform child in pickup_.ga_ability_scroll.content)
			{
				UnityEngine.Object.DestroyObject(child.gameObject);
			}
			pickup_.ga_ability_scroll.content.DetachChildren();

			foreach (GachaPickupInfo inf in ginf_.pickupList)
			{
				CpItemIcon inst = CpItemIcon.Duplicate();

				// Fixes each icon at 128 by 128 inside the scroll content's layout.
				var layout = inst.gameObject.AddComponent<LayoutElement>();
				layout.preferredHeight = layout.preferredWidth = 128f;

				// A tap passes a PickupItemIcon with sound on, and a long press passes the bare
				// pickup info.
				inst.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, OnClickPickup, new PickupItemIcon(inst, inf, true));
				inst.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS, OnLongpressPickup, inf);

				inst.RectTransform.SetParent(pickup_.ga_ability_scroll.content, false);
				inst.SetItemImage((EnumDefine.ASSET_CATEGORY)inf.acid, inf.aid);
			}

			// 最初のピックアップがあったら最初のやつを選択表示する
			if (ginf_.pickupList.Count > 0)
			{
				// The first icon is selected without sound, which fills the panel and places the
				// cursor.
				CpItemIcon ii = pickup_.ga_ability_scroll.content.GetChild(0).GetComponent<CpItemIcon>();
				OnClickPickup(new PickupItemIcon(ii, ginf_.pickupList[0], false));
			}

			string url = string.Empty;
			// The label sprite depends on the scene mode. In any other mode url stays empty, and
			// no label is loaded.
			if (scene_.Mode() == CpGachaSceneFsm.GACHA_TYPE.ABILITY)
			{
				url = "AssetBundle://2017-ver201_gachabanner/Package/2017-ver201/Sprite/Banner/GachaBanner/gacha_btwin_label_01.png";
			}
			else if (scene_.Mode() == CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT)
			{
				url = "AssetBundle://2017-ver201_gachabanner/Package/2017-ver201/Sprite/Banner/GachaBanner/gacha_btwin_label_02.png";
			}
			if(!string.IsNullOrEmpty(url))
			{
				scene_.Base.LoadSprite(url,	// 後から読み終わっても大丈夫
					sprites =>
					{
						if (sprites != null && sprites.Length > 0)
						{
							// The label is shown only after its sprite has loaded.
							pickup_.btwin_label.gameObject.SetActive(true);
							pickup_.btwin_label.sprite = sprites[0];
						}
					});
			}
			pickup_transform_.gameObject.SetActive(true);
		}

		/// <summary>
		/// PanelArea の初期化処理もここで
		/// </summary>
		private void BuildPanelArea()
		{
			// 値の表示初期化
			panel_.ga_tx_1_var.text = string.Empty;
			panel_.ga_tx_2_var.text = string.Empty;
			
			// Clears what the previous gacha left so the panel starts empty until a selection
			// fills it.
			panel_.eq_special_label.gameObject.SetActive(false);

			job_icon_list_.Reset();

			// ピックアップも無い場合は装備対象を隠す
			if (ginf_.recommendList == null && ginf_.pickupList == null)
			{
				// The job icons are hidden only when the gacha has neither recommend nor pickup
				// entries.
				job_icon_list_.gameObject.SetActive(false);
			}
			else
			{
				job_icon_list_.gameObject.SetActive(true);
			}
		}

		private void BuildBoxArea()
		{
			// 全部隠して適応したガチャのレア度コンポーネントだけ表示。一致するコンポーネントがなければ隠れたまま
			box_btns_.ga_box_btn_ssj.gameObject.SetActive(false);
			box_btns_.ga_box_btn_ss.gameObject.SetActive(false);
			box_btns_.ga_box_btn_sj.gameObject.SetActive(false);
			box_btns_.ga_box_btn_s.gameObject.SetActive(false);
			box_btns_.ga_box_btn_a.gameObject.SetActive(false);
			box_btns_.ga_box_btn_b.gameObject.SetActive(false);

			foreach (var raritys in ginf_.boxInfo.rarityList)
			{
				Button btn = null;

				switch ((EnumDefine.RARITY)raritys.rarity_id)
				{
				case EnumDefine.RARITY.SS:
					if (raritys.extra_flag == 1) btn = box_btns_.ga_box_btn_ssj;
					else btn = box_btns_.ga_box_btn_ss;
					break;
				case EnumDefine.RARITY.S:
					if (raritys.extra_flag == 1) btn = box_btns_.ga_box_btn_sj;
					else btn = box_btns_.ga_box_btn_s;
					break;
				case EnumDefine.RARITY.A:
					btn = box_btns_.ga_box_btn_a;
					break;
				case EnumDefine.RARITY.B:
					btn = box_btns_.ga_box_btn_b;
					break;
				}

				// A rarity other than SS, S, A or B leaves btn null, and that rarity stays
				// hidden.
				if (btn == null) continue;
				btn.gameObject.SetActive(true);
				btn.onClick.RemoveAllListeners();
				// Each button gets its own OpenLineup holding that entry's rarity and flag, so one
				// button cannot open another rarity's lineup.
				btn.onClick.AddListener(new OpenLineup(scene_, ginf_, raritys.rarity_id, raritys.extra_flag).Do);
			}
			// Fills the counters right after the buttons are shown.
			UpdateBoxArea();
		}

		public void UpdateBoxArea()
		{
			// Public so counts can be refreshed after a draw. It returns early when there is no
			// box or no total transform.
			if (ginf_.boxInfo == null || box_btns_ == null) return;
			if (box_btns_.ga_box_total == null) return;
			Transform boxTotal = box_btns_.ga_box_total.Find("fraction");
			SetFractionValue(boxTotal, ginf_.boxInfo.totalRemainNumber, ginf_.boxInfo.totalNumber);

			foreach (var raritys in ginf_.boxInfo.rarityList)
			{
				Transform fractionTrans = null;

				switch ((EnumDefine.RARITY)raritys.rarity_id)
				{
				case EnumDefine.RARITY.SS:
					if (raritys.extra_flag == 1) fractionTrans = box_btns_.ga_box_btn_ssj.transform.Find("fraction");
					else fractionTrans = box_btns_.ga_box_btn_ss.transform.Find("fraction");
					break;
				case EnumDefine.RARITY.S:
					if (raritys.extra_flag == 1) fractionTrans = box_btns_.ga_box_btn_sj.transform.Find("fraction");
					else fractionTrans = box_btns_.ga_box_btn_s.transform.Find("fraction");
					break;
				case EnumDefine.RARITY.A:
					fractionTrans = box_btns_.ga_box_btn_a.transform.Find("fraction");
					break;
				case EnumDefine.RARITY.B:
					fractionTrans = box_btns_.ga_box_btn_b.transform.Find("fraction");
					break;
				}
				// For an unmatched rarity, fractionTrans stays null, and SetFractionValue returns
				// without writing.
				SetFractionValue(fractionTrans, raritys.remainNumber, raritys.number);
			}

			components_.btn_boxreset_var.TryGetComponentInChildren<Text>((title) =>
			{
				title.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51003), ginf_.boxInfo.resetRemainTimes);
			});

			// This method only ever disables the reset button. It does not enable it.
			if(ginf_.boxInfo.resetRemainTimes <= 0)
			{
				components_.btn_boxreset_var.interactable = false;
			}
		}

		public void UpdateTicketButton()
		{
			// ガチャ回数は0でなくてもよい
			if(ginf_.boxInfo != null)
				components_.btn_exec_ticket_var.interactable  = ginf_.boxInfo.totalRemainNumber >= 1;

			components_.btnimg_r.gameObject.SetActive(CheckHasTicket());
		}

		private void SetFractionValue(Transform t, int numer, int denom)
		{
			// Writes the numerator to child 0 and the denominator to child 2. For example, numer 3
			// and denom 10 show 3 over 10.
			if (t == null) return;

			Transform child = t.GetChild(0);
			if (child != null)
			{
				child.TryGetComponent<Text>(tx => tx.text = numer.ToString());
			}

			child = t.GetChild(2);	// 分数の線が抜けてつめてあるので、子供の2番目が分母
			if (child != null)
			{
				child.TryGetComponent<Text>(tx => tx.text = denom.ToString());
			}
		}

		/// <summary>
		/// 天井リセット確認
		/// </summary>
		/// <param name="ginf">Ginf.</param>
		private void BoxResetConfirm(GachaInfo ginf)
		{
			// This is the first of two confirmations. OK waits 1 s with input disabled and then
			// opens the final dialog, and Cancel does nothing. The back key is handed to the
			// scene's back action.
			scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
			CpCommonPopS2Btn popup = scene_.Base.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
												   string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51004), ginf.boxInfo.resetRemainTimes),
												   () =>
												   {
													   scene_.Base.WaitWithDisableEventSystem(1f, () =>
													   {
															// ダイアログをもう一つ
															BoxResetFinalConfirm(ginf);
													   });
												   },
												   () =>
												   {
												   },
												   "ＯＫ",
												   "キャンセル");
			popup.TransferBackKeyAction(scene_.Base.BackKeyAction);
		}

		/// <summary>
		/// 天井リセット確認(最終確認)
		/// </summary>
		private void BoxResetFinalConfirm(GachaInfo ginf)
		{
			scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
			// On OK this runs the reset request. Cancel closes without a change.
			CpCommonPopS2Btn popup = scene_.Base.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008),
												   TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51023),
												   () =>
												   {
													   BoxReset(ginf);
												   },
												   () =>
												   {
												   },
												   "ＯＫ",
												   "キャンセル");
			popup.TransferBackKeyAction(scene_.Base.BackKeyAction);
		}

        /**
         * 天井リセット
         */
        private void BoxReset(GachaInfo ginf) {
			// Shows a transparent loading overlay until the response arrives, and the response
			// hides it.
			scene_.Base.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<BoxGachaResetRequest, BoxGachaResetResponse>.DoRequest((request) =>
			{
				request.gachaId = ginf.gacha_id;
			}, (response) =>
			{
				scene_.Base.GetCommonLoading().Hide();

				// A nonzero result shows the network error popup and leaves the local box state
				// untouched.
				if(response.result != 0) {
					scene_.Base.ShowCommonPopS1Btn(
						scene_.Base.GetNetworkErrMsg(),
						() =>
						{
							scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);
							
						},
						"ＯＫ");
					return;
				}

				if(ginf.boxInfo != null)
				{
					// Updates local state to match the reset. For example, resetRemainTimes goes
					// from 2 to 1, and a total of 100 with 12 remaining goes back to 100
					// remaining, as does each rarity's count.
					ginf.boxInfo.resetRemainTimes--;
					ginf.boxInfo.totalRemainNumber = ginf.boxInfo.totalNumber;
					foreach (GachaRarityList gachaRarityList in ginf.boxInfo.rarityList)
					{
						gachaRarityList.remainNumber = gachaRarityList.number;
					}
					UpdateBoxArea();
					// The box is full again, so this re-enables the ticket button.
					UpdateTicketButton();
				}
			}, true);
		}

        /**
         * お薦め要素を作成して表示開始する
         */
        private static IEnumerator BuildRecommendArea(GachaDetailCell cell) {
			// Written as a static coroutine that takes the cell, and it reads the cell's fields
			// directly. With no recommend list it ends at once, and the icons stay hidden.
			if (cell.ginf_.recommendList == null) {
				yield break;
			}
            if (cell.components_.recommend != null)
            {
                if (cell.recommend_icons_ == null)
                {
                    // The icons are looked up once and cached across Setup calls.
                    cell.recommend_icons_ = cell.components_.recommend.GetComponentsInChildren<RecommendIcon>();
                }
                if (cell.recommend_icons_ != null)
                {
                    for (int i = 0; i < cell.recommend_icons_.Length; ++i)
                    {
                        // The handlers are reset to null before being added, so repeated Setup
                        // calls do not stack them.
                        cell.recommend_icons_[i].OnClick_ = null;
                        cell.recommend_icons_[i].OnLongpress_ = null;
                        cell.recommend_icons_[i].OnClick_ += cell.OnClickRecommend;
                        cell.recommend_icons_[i].OnLongpress_ += cell.OnLongpressRecommend;
                    }
                }
            }

            // Every recommend entry starts with weight 10, keyed by its index in recommendList.
            cell.recommend_.weight_dict = new Dictionary<int, int>();
			for(int i = 0; i < cell.ginf_.recommendList.Count; ++i)
			{
				cell.recommend_.weight_dict.Add(i, cell.RECOMMEND_WEIGHT_VALUE);
			}

			// Picks the first set of entries, then lowers the weights of the shown entries so that
			// unseen ones are more likely next time.
			cell.MakeNextRecommend();
			cell.AdaptRecommendWeight();
			// ユニット間のリズムをわずかにずらす
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < cell.recommend_.current_index_list.Count; ++i)
			{
				// Each slot opens after its own random delay.
				cell.StartCoroutine(cell.RecommendIconOpen(i));
			}

			// キャラ押しでのランダム要素から、飾っていたキャラを自動で選択
			yield return new WaitForSeconds(0.5f);
			bool check_pickup = false;
			if (cell.ginf_.pickupList != null && cell.ginf_.pickupList.Count > 0) check_pickup = true;
			// Auto-selects slot 0 only when there are no pickups. force_select gets past the
			// swap-window block, and sound is off.
			if (cell.recommend_.current_index_list.Count > 0 && !check_pickup) cell.OnClickRecommend(0, cell.recommend_.current_index_list[0], false, true);

			cell.StartCoroutine(cell.RecommendIconChangeLoop());
		}

		private IEnumerator RecommendIconChangeLoop()
		{
			if(recommend_.current_index_list == null) yield break;
			if(ginf_.recommendList == null) yield break;
			// With no more entries than slots, every entry is already shown, so there is nothing
			// to rotate. For example, 5 entries and 5 slots means no loop.
			if(ginf_.recommendList.Count <= RECOMMEND_FRAME_COUNT) yield break;

			while(true)
			{
				// 変更までのタイマーをちゃんと取る
				yield return new WaitForSeconds(5.0f);
				// 入れ替え実時間設定
				changing_next_recommend_ = true;
				MakeNextRecommend();
				AdaptRecommendWeight();

				for(int i = 0; i < recommend_.current_index_list.Count; ++i)
				{
					// The slot the user picked keeps its icon. MakeNextRecommend has already kept
					// its entry in that position.
					if (selected_recommend_icon_index == i) continue;

					StartCoroutine(RecommendIconChange(i));
				}

				// 入れ替え終了時間設定
				yield return new WaitForSeconds(0.5f);
				// Taps are accepted again after the 0.5 s swap window.
				changing_next_recommend_ = false;
			}
		}

		private IEnumerator RecommendIconOpen(int index)
		{
			// リズムをわずかにずらす
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
			// Slot index and icon index are the same, so recommend_icons_ needs at least as many
			// icons as current_index_list has slots.
			recommend_icons_[index].SetRecommendInfo(index, recommend_.current_index_list[index], ginf_.recommendList[recommend_.current_index_list[index]]);
			recommend_icons_[index].gameObject.SetActive(true);
			recommend_icons_[index].PlayAnimation(RecommendIcon.ANIMATION.OPEN);
		}

		private IEnumerator RecommendIconChange(int index)
		{
			// リズムをわずかにずらす
			yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
			recommend_icons_[index].PlayAnimation(RecommendIcon.ANIMATION.CHANGE);
			yield return new WaitForSeconds(0.03f);	//硬化、フレーム数から計算し調整
			// The info is swapped 0.03 s into the change animation, so the new content appears
			// while the animation is running.
			recommend_icons_[index].SetRecommendInfo(index, recommend_.current_index_list[index], ginf_.recommendList[recommend_.current_index_list[index]]);
			yield return new WaitForSeconds(0.07f);
		}

		/// <summary>
		/// icon_arry_id is the slot and recommend_info_id is the recommendList index. Unless
		/// forced, taps during the swap window are dropped.
		/// </summary>
		private void OnClickRecommend(int icon_arry_id, int recommend_info_id, bool play_se = true, bool force_select = false)
		{
			if(!force_select)
			{
				if(changing_next_recommend_)
				{	// 入れ替えの実時間の場合はクリックできないようにする
					return;
				}
			}
			// Recording the slot makes the rotation keep this entry in place.
			this.selected_recommend_icon_index = icon_arry_id;
			if (play_se) scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);

			var inf = ginf_.recommendList[recommend_info_id];
			GachaSelectCursor.Type cur = GachaSelectCursor.Type.NONE;
			if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT || inf.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT_ITEM) cur = GachaSelectCursor.Type.QUADRANGLE;
			else if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.FAITH) cur = GachaSelectCursor.Type.FAITH;
			else cur = GachaSelectCursor.Type.CIRCLE;
			Transform item_icon_trans = recommend_icons_[icon_arry_id].GetItemIconTransform();
			select_cursor_.ShowCursor(item_icon_trans, cur);

			UpdatePanelArea(inf.acid, inf.aid);
		}

		private void OnLongpressRecommend(int recommend_info_id)
		{
			try
			{
				// Long presses are also ignored during the swap window.
				if(changing_next_recommend_)
				{	// 入れ替えの実時間の場合はクリックできないようにする
					return;
				}
				var inf = ginf_.recommendList[recommend_info_id];
				if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT)
				{
					scene_.Base.ShowEquipmentDetail(inf.aid, () =>
						{
						}, EnumDefine.Element.RANDOM, false, null, null, null);
				}
				else if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.FAITH)
				{
					FaithInfo inf_ = FaithUtil.CreateMaxStatusFaithInfo(inf.aid);
					scene_.Base.ShowFaithDetail(inf_, null, null, false, false, true);
				}
				else
				{
					scene_.Base.ShowAbilityDetail(inf.aid, (EnumDefine.ASSET_CATEGORY)inf.acid, CpAbilityDetailSceneFsm.ViewType.Sample, inf.exp, null, false);
				}
			}
			finally
			{

			}
		}

		/// <summary>
		/// Draws the next slot contents by weighted random without replacement. A picked slot keeps
		/// its entry and removes it from the pool. For each other slot, the remaining weights are
		/// summed, a random number from 1 up to but not including that sum is drawn, and weights
		/// are subtracted in key order until it reaches zero or below.
		/// </summary>
		private void MakeNextRecommend()
		{
			List<int> next_index_list = new List<int>();
			List<int> weight_keys = new List<int>(recommend_.weight_dict.Keys);
			if (selected_recommend_icon_index != -1 && weight_keys.Contains(recommend_.current_index_list[selected_recommend_icon_index]))
			{	// 選択中の項目は消化対象から外す
				weight_keys.Remove(recommend_.current_index_list[selected_recommend_icon_index]);
			}
			for (int i = 0; i < RECOMMEND_FRAME_COUNT; ++i)
			{
				if (i == selected_recommend_icon_index)
				{
					next_index_list.Add(recommend_.current_index_list[selected_recommend_icon_index]);
					continue;
				}

				int weight_ave = 0;
				foreach (var key in weight_keys)
				{
					weight_ave += recommend_.weight_dict[key];
				}
				// Example: with weights {0:10, 1:20, 2:40} the sum is 70. A draw of 25 becomes 15
				// after key 0 and -5 after key 1, so key 1 is taken.
				int rand = UnityEngine.Random.Range(1, weight_ave);
				foreach (var key in weight_keys)
				{
					rand -= recommend_.weight_dict[key];
					if (rand <= 0)
					{
						next_index_list.Add(key);
						// The list is changed inside the foreach, but the break ends the
						// enumeration at once.
						weight_keys.Remove(key);
						break;
					}
				}
			}
			recommend_.current_index_list = next_index_list;
		}

		/// <summary>
		/// Entries now shown go back to 10. Every other entry doubles, so one left out for three
		/// rotations goes 10, 20, 40, 80 and gets steadily more likely to be drawn.
		/// </summary>
		private void AdaptRecommendWeight()
		{
			List<int> weight_keys = new List<int>(recommend_.weight_dict.Keys);
			for (int i = 0; i < weight_keys.Count; ++i)
			{
				if (recommend_.current_index_list.Contains(weight_keys[i]))
				{
					recommend_.weight_dict[weight_keys[i]] = RECOMMEND_WEIGHT_VALUE;
				}
				else
				{
					recommend_.weight_dict[weight_keys[i]] *= 2;
				}
			}
		}

        private void ClearRecommendData() {
            // Empties the lists without replacing them. BuildRecommendArea then creates a fresh
            // weight dictionary.
            if (recommend_.current_index_list != null) recommend_.current_index_list.Clear();
            if (recommend_.weight_dict != null) recommend_.weight_dict.Clear();
        }

		/// <summary>
		/// Stores one box button's gacha, rarity and extra flag. Its Do method is the click
		/// listener and opens the lineup screen with those values.
		/// </summary>
		private class OpenLineup
		{
			private IGachaScene scene_;
			private GachaInfo inf_;
			private int rarity_;
			private int extra_;
			public OpenLineup(IGachaScene scene, GachaInfo inf, int rarity, int extra) { scene_ = scene; inf_ = inf; rarity_ = rarity; extra_ = extra; }
			public void Do()
			{
				scene_.Base.PlaySE(CpSoundEnum.kOkSoundId);

				var inst = new CpGachaSceneFsm.GachaLineup(scene_);
				LineupParam param = new LineupParam();
				param.ExtraFlag = extra_;
				param.LineupGachaId = inf_.gacha_id;
				param.LineupType = 1;
				param.RarityID = rarity_;
				inst.Open(param, () =>
					{
					}, true);
			}
		}
	}
}
