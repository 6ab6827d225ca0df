/*
 * Fills in a confirmation panel for strengthening an equipment item. SetUp takes the base item,
 * the chosen materials, the user and the cost and exp figures. It shows a status view comparing a
 * clone (with the gained exp added) against the original, writes the cost and exp labels and fills
 * one thumbnail per material. It then disables OK when the user's gil is below the cost or a
 * non-null material list is empty. Awake creates the bonus icons ahead of time for SetupBonus to
 * index into. Button clicks and long presses are passed on through events, and OpenedFlg follows
 * the Open/Opened/Close/Closed calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace SELLEVIK {
	namespace Chopin {
		public class CpStrengtheningConfirm : CpApplicationAnimatorUIBase {

			public event System.Action OnClickOkEvent;
			public event System.Action OnClickSelectEvent;
			public event System.Action OnClickClearEvent;
			public event System.Action OnClickBaseThumImageEvent;
			/// <summary>
			/// A plain delegate field rather than an event, so outside code can assign it directly.
			/// The long-press lambda in SetupBonus calls it with the int array built there.
			/// </summary>
			public System.Action<object> OnLongTapEvent;

			public event System.Action<CpEquipmentStatusInfo> OnLongTapEquipIconEvent;
			// -------------------------------------------------- //
			// Components
			class Components : ITransformToClassBinder {
				public RectTransform status_locator_var;
				public Text payment_txt_coin_var;
				public Text payment_txt_exp_var;
				public Text txt_coin_var;
				public Text txt_get_exp_var;
				public Button btn_select_var;
				public Button btn_ok_var;
				public Transform ItemIcon_locator;
				public Transform get_item_var;
			}
			/// <summary>
			/// Filled by this.Bind in Awake, so every member must be bound before SetUp or the
			/// other methods use it.
			/// </summary>
			Components components_ = new Components();

			// -------------------------------------------------- //
			// SerializeField
			[SerializeField]EquipmentStrengtheningStatusView status_view_base_;

			[SerializeField]Image[] thumails;
			[SerializeField]CpItemIcon item_icon_base_;

			/// <summary>
			/// Created lazily in SetThumb and grown by one icon per new thumbnail index; later
			/// SetUp calls reuse the same icons.
			/// </summary>
			List<CpItemIcon> thumb_item_icons_;
			/// <summary>
			/// Awake adds exactly bonus_count icons, so SetupBonus accepts indices 0 to 4.
			/// </summary>
			List<CpItemIcon> bonus_item_icons = new List<CpItemIcon>(bonus_count);
			const int bonus_count = 5;
			// -------------------------------------------------- //
			// val
			CpEquipmentStatusInfo base_equip_;
			List<CpEquipmentStatusInfo> materials_;
			CpUserInfo user_info_;
			CpEquipmentStatusInfo after_equip_;
			CpEquipmentStatusInfo base_target_;

			[SerializeField] Text ability_levelup_chance_var;

			/// <summary>
			/// 素材
			/// </summary>
			public List<CpEquipmentStatusInfo> SelectedMaterials
			{
				// Creates an empty list on first read, so the getter never returns null.
				get
				{
					if( materials_ == null ) materials_ = new List<CpEquipmentStatusInfo>();
					return materials_;
				}
				set{
					materials_	= value;
				}
			}

			void Awake()
			{
				this.Bind(components_, this.transform);

				//アイテムアイコン作成
				for( int i = 0; i< bonus_count; i++ )
				{
					// All bonus icons go under ItemIcon_locator; they stay in the list for the
					// life of the panel.
					var icon = Instantiate( item_icon_base_ );
					icon.transform.SetParent( components_.ItemIcon_locator );
					bonus_item_icons.Add( icon );
				}
			}

			// -------------------------------------------------- //
			// Setup
			EquipmentStrengtheningStatusView status_view_;
			/// <summary>
			/// The status view is created only on the first call with a non-null base_target and is
			/// reused after that.
			/// </summary>
			public void SetUp( CpEquipmentStatusInfo base_target ,List<CpEquipmentStatusInfo> selected_equip, CpUserInfo user_info, int cost,  int get_exp, int next_level )
			{

				//装備対象情報
				if(  base_target != null && status_view_ == null )
				{
					status_view_ = Instantiate( status_view_base_ );
					status_view_.GetComponent<RectTransform>().SetParent( components_.status_locator_var.gameObject.transform, false);
					status_view_.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				}
				// Cleared first, so a call with a null base_target leaves no preview from an
				// earlier call.
				after_equip_	= null;
				base_target_	= base_target;

				if( base_target_ != null )
				{
					after_equip_ = base_target_.Clone();
					// The gained exp is added to the clone, and the view then gets the clone as
					// the after state and base_target_ as the before state.
					after_equip_.Exp.Value += get_exp;
				}

				if( after_equip_ != null && base_target_ != null)
				{
					status_view_.Setup( after_equip_, base_target_ );
				}

				user_info_				= user_info;
				base_equip_				= base_target;

				if( selected_equip == null )
				{
					materials_			= new List<CpEquipmentStatusInfo>();
				}else
				{
					materials_			= selected_equip;
				}

				foreach( var image in thumails )
				{
					// Removing before adding keeps exactly one OnClickSelect listener per
					// thumbnail across repeated SetUp calls; the two buttons below follow the same
					// pattern.
					image.gameObject.GetComponent<Button>().onClick.RemoveListener( OnClickSelect );
					image.gameObject.GetComponent<Button>().onClick.AddListener( OnClickSelect );
				}

				components_.btn_select_var.onClick.RemoveListener( OnClear );
				components_.btn_ok_var.onClick.RemoveListener( OnClickOk );

				// btn_select_var is wired to OnClear, which raises OnClickClearEvent rather than
				// the select event.
				components_.btn_select_var.onClick.AddListener( OnClear );
				components_.btn_ok_var.onClick.AddListener( OnClickOk );

				//金額
				components_.payment_txt_coin_var.text = cost.ToString();
				components_.txt_coin_var.text = cost.ToString();

				//経験値-----------------------------------------------------------------
				//推計値
				components_.payment_txt_exp_var.text = get_exp.ToString();
				components_.txt_get_exp_var.text = get_exp.ToString();
				//---------------------------------------------------------------

				int last_index = 0;
				//素材
				for ( int i = 0; i < materials_.Count; i++ )
				{
					SetThumb( thumails[ i ], materials_[ i ], i );
					// Find("ItemIcon") depends on SetThumb naming each icon "ItemIcon" when it
					// creates it.
					thumails[ i ].transform.Find( "ItemIcon" ).gameObject.SetActive( true );
					last_index = i + 1;
				}
				// With 2 materials and 5 thumbnails, last_index is 2, so slots 2 to 4 get their
				// icon hidden and their long-press data cleared.
				if( last_index < thumails.Length )
				{
					for( int i = last_index; i < thumails.Length; i++ )
					{
						if( thumails[ i ].transform.Find( "ItemIcon" ) != null )
						{
							thumails[ i ].transform.Find( "ItemIcon" ).gameObject.SetActive( false );
						}
						if( thumails[ i ].GetComponent<CpApplicationUIBase.LongPressHandler>() != null )
						{
							// Clearing the data makes OnLongTapEquip return early for an empty
							// slot.
							thumails[ i ].GetComponent<CpApplicationUIBase.LongPressHandler>().SetData( null );
						}
					}
				}

				// With gil 900 and cost 1000, OK is disabled. A null selected_equip passes the
				// second check, so only gil decides in that case.
				if( user_info.UserGil.Value < cost || (selected_equip != null && selected_equip.Count < 1)  )
				{
					components_.btn_ok_var.interactable = false;
				}else{
					components_.btn_ok_var.interactable = true;
				}

				// Hidden on every SetUp; call SetSkillUpChance afterwards to show it again.
				ability_levelup_chance_var.gameObject.SetActive( false ) ;
			}

			public void SetupBonus( int index, int acid, int aid, long num )
			{
				// The data passed to OnLongTapEvent is an int array of acid, aid and num, with num
				// narrowed from long to int.
				bonus_item_icons[index].SetButtonAction( CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS, ( (object data) => { OnLongTapEvent( data ); }) , new int[] { acid, aid, (int)num });

				bonus_item_icons[index].SetActive( true );

				// acid is treated as an EnumDefine.ASSET_CATEGORY value both for the image and for
				// the count text.
				bonus_item_icons[index].SetItemImage( (EnumDefine.ASSET_CATEGORY)acid, aid );
				bonus_item_icons[index].SetFreeText( num.ToString(), (EnumDefine.ASSET_CATEGORY)acid, false );
			}

			public void ShowBonus( bool flg )
			{
				components_.get_item_var.gameObject.SetActive( flg );
				// Hides every bonus icon whatever flg is. Call SetupBonus after ShowBonus to show
				// the icons that are needed.
				bonus_item_icons.ForEach( item_icon => item_icon.gameObject.SetActive( false ) );
			}

			/// <summary>
			/// Switches to the exchange layout by toggling children found by path, skipping any
			/// path that is not found. It shows the exchange buttons and the alternate title, and
			/// hides the original title, the OK button, the chance label and the cost.
			/// </summary>
			public void LayoutForSRareExchange()
			{
				Transform obj;
				if( ( obj = transform.Find( "content/exchange_btns_var" ) ) != null )
				{
					obj.gameObject.SetActive( true );
				}

				if( ( obj = transform.Find( "content/winbg/material_title_tx2_var" ) ) != null )
				{
					obj.gameObject.SetActive( true );
				}
				if( ( obj = transform.Find( "content/winbg/material_title_tx_var" ) ) != null )
				{
					obj.gameObject.SetActive( false );
				}

				if( ( obj = transform.Find( "btn_ok_var" ) ) != null )
				{
					obj.gameObject.SetActive( false );
				}

				ability_levelup_chance_var.gameObject.SetActive( false ) ;
				if( ( obj = transform.Find( "content/cost" ) ) != null )
				{
					obj.gameObject.SetActive( false );
				}

			}

			public void SetSkillUpChance( List<CpStrengtheningSceneFsm.AbilityLevelUpRate> skillup_rates )
			{
				// The label ends up shown only if at least one rate is above zero; an empty list
				// leaves it hidden.
				ability_levelup_chance_var.gameObject.SetActive( false ) ;
				foreach(var rate in skillup_rates)
				{
					if( rate.Rate > 0 )
					{
						ability_levelup_chance_var.gameObject.SetActive( true ) ;
						break;
					}
				}
			}

			// -------------------------------------------------- //
			// 各パーツセットアップ
			void SetThumb( Image target, CpEquipmentStatusInfo equip, int index )
			{
				if( thumb_item_icons_ == null ) thumb_item_icons_ = new List<CpItemIcon>();

				CpItemIcon item_icon = null;
				// A new icon is created only when index is past the end of the list. This relies
				// on indices arriving as 0, 1, 2 and so on, as the SetUp loop passes them. The
				// LongPressHandler is added to the thumbnail only on this first visit.
				if( thumb_item_icons_.Count <= index )
				{
					item_icon = Instantiate( item_icon_base_ );
					item_icon.gameObject.name = "ItemIcon";
					var longpress_handler = target.gameObject.AddComponent<LongPressHandler>();
					longpress_handler.SetUp( OnLongTapEquip, 0.5f );
					thumb_item_icons_.Add( item_icon );
				}
				item_icon = thumb_item_icons_[index];
				item_icon.RectTransform.SetParent( target.transform, false );
				item_icon.SetElement(equip.Element);
				// GetComponent finds the handler that was added the first time this index was
				// filled.
				target.gameObject.GetComponent<LongPressHandler>().SetData( equip );
				item_icon.SetItemImage( EnumDefine.ASSET_CATEGORY.EQUIP, equip.ThumbnailPath);
			}

			// -------------------------------------------------- //
			// Event
			void OnClickBaseThumImage()
			{
				if( OnClickBaseThumImageEvent != null ) OnClickBaseThumImageEvent();
			}
			void OnClear()
			{
				if( OnClickClearEvent != null ) OnClickClearEvent();
			}
			void OnClickSelect()
			{
				if( OnClickSelectEvent != null ) OnClickSelectEvent();
			}
			void OnClickOk()
			{
				if( OnClickOkEvent != null ) OnClickOkEvent();
			}
			void OnLongTapBaseEquip( GameObject target )
			{
				if( OnLongTapEquipIconEvent != null && base_equip_ != null )
				{
					OnLongTapEquipIconEvent( base_equip_ );
				}
			}
			void OnLongTapEquip( GameObject target )
			{
				// Data is the equipment set in SetThumb, or null for a slot that SetUp cleared.
				var equip_info = ((CpEquipmentStatusInfo)target.GetComponent<LongPressHandler>().Data);
				if( equip_info == null )
				{
					return;
				}

				if( OnLongTapEquipIconEvent != null )
				{
					OnLongTapEquipIconEvent( equip_info );
				}
				return;
			}

			/// <summary>
			/// True from Open or Opened until Close or Closed.
			/// </summary>
			public bool OpenedFlg = false;
			public override void Open()
			{
				OpenedFlg = true;
				base.Open();
			}
			public override void Opened()
			{
				OpenedFlg = true;
				base.Opened();
			}
			public override void Close()
			{
				OpenedFlg = false;
				base.Close();
			}
			public override void Closed()
			{
				OpenedFlg = false;
				base.Closed();
			}

			protected override void OnDestroy()
			{
				base.OnDestroy ();
			}
		}
	}
}
