/*
 * Fills a popup with another user's profile (name, rank, jobs, power, equipment, abilities, party
 * and guild) and decides which action buttons are shown and clickable. SetUp is the entry point:
 * it binds the UI fields, optionally resets every button, then either takes the SetUpGM path or
 * builds icon cells, fills in the text and sets each button from the relation between the viewer
 * and the shown user. Buttons never act themselves; each handler raises OnClickBtnEvent with a
 * BTN_TYPE, and long presses on icons raise the equipment or ability event for subscribers.
 * follow_user_info_ is stored in SetUp and read later by the long-press handlers, and the job icon
 * is set inside a LoadSprite callback whose loads OnDestroy cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin {
public class CpUserMiniDetailPopup : CpApplicationPopupUIBase {

	/// <summary>
	/// Each value is raised by exactly one click handler below through OnClickBtnEvent: DETAIL
	/// comes from btn_details_var, TELEPO from btn_fight_var and GUILD_INFO from umdp_guild_btn.
	/// </summary>
	public enum BTN_TYPE {
		CLOSE,
		BLACKLIST,
		FOLLOW,
		DIRECT_CHAT,
		TELEPO,
		DETAIL,
		REPORT,
		GIFT,
		INVITE_PARTY,
		JOIN_PARTY,
		INVITE_GUILD,
		GUILD_INFO
	}

	/// <summary>
	/// ボタンの表示設定
	/// </summary>
	public enum ShowButtonType {

		/// <summary>
		/// すべて表示
		/// </summary>
		CAN_ALL,

		/// <summary>
		/// フォローボタンのみ表示
		/// </summary>
		FollowOnly,

		/// <summary>
		/// ボタンを表示しない
		/// </summary>
		None
	}

	/// <summary>
	/// Holds the popup's widgets; Bind fills these fields from the popup's transform, and SetUp
	/// calls Bind first, so every access to component_ depends on that call having run.
	/// </summary>
	public class Component : ITransformToClassBinder {
		public Text						user_name_text_var;
		public Text						user_rank_text_var;
		public Text						main_job_name_var;
		public Text						main_job_level_var;
		public Text						sub_job_name_var;
		public Image					job_icon_var;
		public Text						total_pow_var;

		public Text						follow_btn_text_var;
		public Text						blacklist_btn_text_var;
		public Text						party_name_text_var;

		public Button					btn_cat_direct_var;
		public Button					btn_fight_var;
		public Button					btn_details_var;
		public Button					btn_follow_var;
		public Button					btn_blacklist_var;
		public Button					btn_close_var;
		public Button					btn_group_var;
		public Button					btn_report_var;
		public Button					btn_gift_var;

		public Button					btn_invite_party_var;
		public Button					btn_join_party_var;
		public Button					btn_invite_guild_var;
		public Animator					user_badge_var;

		public Text 					guild_name_var;
		public Button					umdp_guild_btn;

		public RectTransform			btnarea;
		public RectTransform			btnarea_1;
		public RectTransform			btnarea_2;
		public RectTransform			btnarea_3;

		public Image					icon_normal;
		public Image					icon_beginner;		
	}


	/// <summary>
	/// Each equipment locator below is the parent of a CpItemIcon that CreateCell looks up and
	/// gives its own long-tap handler in SetUp.
	/// </summary>
	[SerializeField]
	CpItemIcon						icon_base_;
	[SerializeField]
	RectTransform					eq_icon_m_var;
	[SerializeField]
	RectTransform					eq_icon_h_var;
	[SerializeField]
	RectTransform					eq_icon_a_var;
	[SerializeField]
	RectTransform					eq_icon_g_var;
	[SerializeField]
	RectTransform					eq_icon_b_var;
	[SerializeField]
	RectTransform					eq_icon_l_var;
	[SerializeField]
	RectTransform					eq_icon_s1_var;
	[SerializeField]
	RectTransform					eq_icon_s2_var;
	[SerializeField]
	RectTransform					eq_icon_s3_var;
	[SerializeField]
	RectTransform					eq_icon_s4_var;
	/// <summary>
	/// One command-ability slot: the parent of the ability icon plus the image that shows the
	/// slot's number sprite.
	/// </summary>
	[Serializable]
	class AbilityIconObject {
		public RectTransform		item_icon_locator_;
		public Image				num_image_;
	}
	/// <summary>
	/// SetUp indexes this list by command-ability position, so it must hold at least as many
	/// entries as GetCommandAbility has items; passive_icon_var below has the same rule for
	/// GetPassiveAbility.
	/// </summary>
	[SerializeField]
	List< AbilityIconObject >		command_icon_var;
	[SerializeField]
	List< RectTransform >			passive_icon_var;


	/// <summary>
	/// Added to the slot number so that numbering starts after this many fixed commands; see the
	/// worked example in SetUp.
	/// </summary>
	const  int						default_command_count	= 1;

	Component						component_				= new Component();
	/// <summary>
	/// Raised with the matching BTN_TYPE by every click handler; the popup itself does nothing else
	/// on a click.
	/// </summary>
	public event Action< BTN_TYPE >	OnClickBtnEvent;
	public event Action< FollowerInfo.EquipmentStruct> OnClickEquipmentIconEvent;
	public event Action< FollowerInfo.AbilityStruct>  OnClickAbilityIconEvent;

	/// <summary>
	/// Both flags show only the most recent SetBlackListData and SetFollowData calls, not a live
	/// query.
	/// </summary>
	bool is_in_black_list_;
	public bool IsInBlackList { get { return is_in_black_list_; } }
	bool is_in_follow_list_;
	public bool IsInFollowList { get { return is_in_follow_list_; } }
	/// <summary>
	/// Stored by SetUp and read at tap time by the OnLongTap handlers, so assigning a new value
	/// changes which equipment a later long press reports.
	/// </summary>
	public FollowerInfo follow_user_info_;

	/// <summary>
	/// CharacterStatusView must be on the same GameObject, because its Setup is called on the
	/// result of GetComponent without a check.
	/// </summary>
	void Bind() {
		UnityExtensionMethod.Bind( component_, transform );
		CharacterStatusView scene = GetComponent<CharacterStatusView>();
        scene.Setup( null );
	}

	/// <summary>
	/// Pairs an existing item icon with a long-press handler; the icon is found under the parent,
	/// not created.
	/// </summary>
	public class CellItem {
		public CpItemIcon					item_icon_;
		public CpApplicationUIBase.LongPressHandler	long_tap_handler_;

		/// <summary>
		/// GetOrAddComponent reuses a handler left by an earlier SetUp, and SetUp then re-registers
		/// the callback with the shared long-tap threshold.
		/// </summary>
		public void Create( CpItemIcon icon_base, RectTransform parent, Action< GameObject > callback ) {
			item_icon_     = parent.GetComponentInChildren<CpItemIcon>();
			long_tap_handler_ = item_icon_.gameObject.GetOrAddComponent<CpApplicationUIBase.LongPressHandler>();
			long_tap_handler_.SetUp( callback, CpDefine.LongTapThreshold );
		}
	}

	CellItem CreateCell( RectTransform parent, Action< GameObject > callback) {
		var cell = new CellItem();
		cell.Create( icon_base_, parent, callback );
		return cell;
	}

	/// <summary>
	/// The lambda captures ability_data when the cell is created, so a long press always reports
	/// the ability this cell was built for, unlike the equipment handlers, which read
	/// follow_user_info_ when tapped.
	/// </summary>
	CellItem CreateAbilityCell( RectTransform parent, FollowerInfo.AbilityStruct ability_data ) {
		return CreateCell(parent, ( obj ) =>{
			if( null != OnClickAbilityIconEvent) OnClickAbilityIconEvent( ability_data );
		});
	}

	/// <summary>
	/// Steps run in a fixed order. SetupAllButton runs first so the per-user rules below can
	/// override it, and SetupFollowButtonOnly or SetupNoneButton runs last so it overrides them.
	/// The SetUpGM branch returns before cells, text, party, guild and listeners are handled.
	/// </summary>
	public void SetUp(CpMiniUserDetailSceneFsm scene , FollowerInfo follow_user_info, CpUserInfo user_info, bool can_use_telepo, bool show_group_detail_button, ShowButtonType show_button_type)
	{
		CellItem cell = null;

	    Bind( );
        
        // With FollowOnly or None this reset is skipped, so those modes start from whatever states
        // the widgets already had.
        if ( show_button_type == ShowButtonType.CAN_ALL )  
            SetupAllButton();

        follow_user_info_ = follow_user_info;
        // The shown user is sent down the SetUpGM path when either value matches; nothing below
        // this return then runs.
        if ( follow_user_info_.MainJobId == 99 || follow_user_info_.UserId == 1 ) {
        	SetUpGM( );
        	return;
        }

        // Every equipment slot follows the same pattern: create the cell with its own long-tap
        // handler, then let SetItemIcon show the item or an empty slot for that entry.
        cell = CreateCell( eq_icon_m_var, OnLongTapM ); 
        SetItemIcon( follow_user_info.Equipment_M.equipment_id, follow_user_info.Equipment_M.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_h_var, OnLongTapH ); 
        SetItemIcon( follow_user_info.Equipment_H.equipment_id, follow_user_info.Equipment_H.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_a_var, OnLongTapA ); 
        SetItemIcon( follow_user_info.Equipment_A.equipment_id, follow_user_info.Equipment_A.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_g_var, OnLongTapG ); 
        SetItemIcon( follow_user_info.Equipment_G.equipment_id, follow_user_info.Equipment_G.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_b_var, OnLongTapB ); 
        SetItemIcon( follow_user_info.Equipment_B.equipment_id, follow_user_info.Equipment_B.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_l_var, OnLongTapL ); 
        SetItemIcon( follow_user_info.Equipment_LW.equipment_id, follow_user_info.Equipment_LW.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_s1_var, OnLongTapS1 ); 
        SetItemIcon( follow_user_info.Equipment_S1.equipment_id, follow_user_info.Equipment_S1.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_s2_var, OnLongTapS2 ); 
        SetItemIcon( follow_user_info.Equipment_S2.equipment_id, follow_user_info.Equipment_S2.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_s3_var, OnLongTapS3 ); 
        SetItemIcon( follow_user_info.Equipment_S3.equipment_id, follow_user_info.Equipment_S3.element, cell.item_icon_ );
		cell = CreateCell( eq_icon_s4_var, OnLongTapS4 ); 
        SetItemIcon( follow_user_info.Equipment_S4.equipment_id, follow_user_info.Equipment_S4.element, cell.item_icon_ );

		// Each command ability gets a cell whose icon comes from the ability table entry for its
		// aid, and a number sprite for its slot.
		for ( int index = 0; index < follow_user_info.GetCommandAbility.Count; index++ ) {
			cell = CreateAbilityCell( command_icon_var[ index ].item_icon_locator_, follow_user_info.GetCommandAbility[ index ] );
			AbilityTable.AbilityData data_table = AbilityTablePeer.GetAbilityData( follow_user_info.GetCommandAbility[ index ].aid, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY );
		 	cell.item_icon_.SetItemImage( EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY, data_table.ThumbPath );
			// The number is index + 1 + default_command_count + the main job's
			// AvailableCommandCount, or + 0 with no main job; for example index 0 with a count of
			// 2 gives 0 + 1 + 1 + 2 = 4, so the sprite "tximg_bc_num4" is used.
			command_icon_var[ index ].num_image_.sprite = scene.GetSpriteManager().GetSprite( string.Format("tximg_bc_num{0}",index+1+ default_command_count + (follow_user_info.MainJobData != null ? follow_user_info.MainJobData.AvailableCommandCount() : 0))); 
		}

		// Passive abilities work like command abilities but have no number image.
		for ( int index = 0; index < follow_user_info.GetPassiveAbility.Count; index++ ) {

			cell = CreateAbilityCell( passive_icon_var[ index ], follow_user_info.GetPassiveAbility[ index ] );
		 	AbilityTable.AbilityData data_table = AbilityTablePeer.GetAbilityData( follow_user_info.GetPassiveAbility[ index ].aid, EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY );
		 	cell.item_icon_.SetItemImage( EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY, data_table.ThumbPath );
		}

		// Adding string.Empty turns the numeric rank, level and power into text.
		component_.user_name_text_var.text		=  follow_user_info.UserName;
		component_.user_rank_text_var.text		=  follow_user_info.UserRank + string.Empty;
		// A null MainJobData shows "-" here, leaves the job icon empty below and counts no job
		// commands above.
		if( follow_user_info.MainJobData != null ) 
			component_.main_job_name_var.text		=  follow_user_info.MainJobData.JobData.JobName;
		else 
			component_.main_job_name_var.text		=  "-";
		component_.main_job_level_var.text		=  follow_user_info.MainJobLevel  + string.Empty;
		if( component_.total_pow_var != null ) 
		component_.total_pow_var.text			=  follow_user_info.TotalPow + string.Empty;

		// SubJobData is read only when SubJobId is above 0; otherwise "-" is shown.
		if(follow_user_info.SubJobId > 0)
		{
			component_.sub_job_name_var.text 		=  follow_user_info.SubJobData.JobData.JobName;
		}
		else
		{
			component_.sub_job_name_var.text = "-";
		}
		if( follow_user_info.MainJobData == null )
			component_.job_icon_var.sprite = null;
		else
		{
			string job_icon_asset_name			= follow_user_info.MainJobData.JobData.ThumbPath;

			// The sprite is set inside the callback; a null or empty result clears the icon
			// instead of keeping an old sprite.
			LoadSprite( job_icon_asset_name, (sps) => {
					if( null != sps && sps.Length > 0 )	component_.job_icon_var.sprite = sps[0]; else component_.job_icon_var.sprite = null;
			});
		}

		// A party id of 0 means no party: the name falls back to NotSettingString and the join
		// button is hidden. Otherwise the join button is shown only when show_group_detail_button
		// is true.
		if ( follow_user_info_.Party.user_group_id != 0 ) {
			component_.party_name_text_var.text = follow_user_info_.Party.name;
			component_.btn_join_party_var.gameObject.SetActive( show_group_detail_button );
			component_.btn_join_party_var.interactable = true;

			// The join button stays visible but cannot be pressed when the viewer has joined a
			// party and the viewer's party id equals the shown user's.
			if ( scene.GetGameMain().UserInfo.JoinedParty() == true && 
				  user_info.Party.user_group_id == follow_user_info_.Party.user_group_id ) {
				component_.btn_join_party_var.interactable = false;
			}

		} else {
			UnityExtensionMethod.NotSettingString( component_.party_name_text_var );
			component_.btn_join_party_var.gameObject.SetActive( false );
		}
		// Sets the blacklist and follow labels and flags, and the gift button's visibility.
		SetBlackListData( follow_user_info );
		SetFollowData( follow_user_info );

		// Viewing oneself turns off every social action and hides report; the invite buttons can
		// still be made visible further down, but not pressable.
		if ( user_info.UserId == follow_user_info.UserId ) {
            component_.btn_cat_direct_var.interactable = false;
            component_.btn_fight_var.interactable = false;
            component_.btn_group_var.interactable = false;
            component_.btn_follow_var.interactable = false;
            component_.btn_blacklist_var.interactable = false;
            component_.btn_invite_party_var.interactable = false;
            component_.btn_invite_guild_var.interactable = false;
            component_.btn_report_var.gameObject.SetActive(false);

        } else {
            component_.btn_cat_direct_var.interactable = true ;
            // Teleport needs both the caller's permission and a WorldDungeonId above 0.
            component_.btn_fight_var.interactable = can_use_telepo && ( follow_user_info.WorldDungeonId > 0 );
            component_.btn_group_var.interactable = true ;
            component_.btn_follow_var.interactable = true ;
            component_.btn_blacklist_var.interactable = true ;
            component_.btn_invite_party_var.interactable = false ;
			
			// The party invite button becomes pressable only when all three conditions hold: the
			// viewer is in a party, the shown user accepts party invites and the viewer's
			// authority_level equals 2.
			if ( user_info.JoinedParty() == true && follow_user_info.InvitePartyApprove && user_info.Party.authority_level == 2 )
				component_.btn_invite_party_var.interactable = true;

            component_.btn_invite_guild_var.interactable = false;

            // The guild invite button needs the viewer in a guild with authority_level at least 1,
            // the shown user accepting guild invites, and the shown user having no guild (id 0 or
            // less).
            if ( user_info.JoinedGuild() == true && follow_user_info.InviteGuildApprove == true &&  user_info.Guild.authority_level >= 1 &&
            	follow_user_info.Guild.user_group_id <= 0 ) 
                component_.btn_invite_guild_var.interactable = true;

            component_.btn_report_var.gameObject.SetActive( true );
        }

        // Visibility of the party invite button comes only from this restriction check, separate
        // from the interactable state set above.
        if ( RestrictionTablePeer.IsActive( PartyDefine.RESTRICTION_PARTY ) == true  )
        	component_.btn_invite_party_var.gameObject.SetActive( true );
        else 
        	component_.btn_invite_party_var.gameObject.SetActive( false );
		
		//badge
		string badge_anim_asset = follow_user_info_.FollowBadgeAnimation();
		// A null animation name hides the badge; any other name is played on the badge's Animator.
		if( badge_anim_asset != null ) {
			component_.user_badge_var.gameObject.SetActive(true);
			component_.user_badge_var.Play( badge_anim_asset );

		} else component_.user_badge_var.gameObject.SetActive(false);

		// The guild button starts from show_group_detail_button and is also turned off for the
		// beginner group.
		bool guild_group_btn_active = show_group_detail_button;
		bool beginner_guild = follow_user_info_.Guild.user_group_id == CpDefine.BEGINNER_USER_GROUP;

		component_.guild_name_var.gameObject.SetActive( false );

		// The guild name is hidden first and shown only when the GUILD restriction is active; when
		// it is not, the guild button and both icons keep whatever state they had.
		if ( RestrictionTablePeer.IsActive( RestrictionTablePeer.FUNCTION_KEY.GUILD ) == true ) {

			component_.guild_name_var.gameObject.SetActive( true );
			if(	String.IsNullOrEmpty( follow_user_info_.Guild.name ) == false ) {

				// For example, with show_group_detail_button true and a guild id equal to
				// CpDefine.BEGINNER_USER_GROUP, the button is hidden and icon_beginner is shown in
				// place of icon_normal.
				guild_group_btn_active	= guild_group_btn_active && ( follow_user_info_.Guild.user_group_id != CpDefine.BEGINNER_USER_GROUP );
				component_.umdp_guild_btn.gameObject.SetActive( guild_group_btn_active );
				component_.guild_name_var.text			= follow_user_info_.Guild.name;

				component_.icon_normal.gameObject.SetActive( !beginner_guild );
				component_.icon_beginner.gameObject.SetActive( beginner_guild );
			} else {  
				component_.umdp_guild_btn.gameObject.SetActive( false );
				UnityExtensionMethod.NotSettingString( component_.guild_name_var );
			}
		}

		// Clearing listeners before adding them keeps a second SetUp on the same popup from
		// stacking handlers, so each click raises its event once.
		component_.btn_cat_direct_var.onClick.RemoveAllListeners();
		component_.btn_fight_var.onClick.RemoveAllListeners();
		component_.btn_details_var.onClick.RemoveAllListeners();
		component_.btn_follow_var.onClick.RemoveAllListeners();
		component_.btn_blacklist_var.onClick.RemoveAllListeners();
		component_.btn_close_var.onClick.RemoveAllListeners();
		component_.btn_report_var.onClick.RemoveAllListeners();
		component_.btn_gift_var.onClick.RemoveAllListeners();

		component_.btn_join_party_var.onClick.RemoveAllListeners();
		component_.btn_invite_party_var.onClick.RemoveAllListeners();
		component_.btn_invite_guild_var.onClick.RemoveAllListeners();
		component_.umdp_guild_btn.onClick.RemoveAllListeners();

		component_.btn_cat_direct_var.onClick.AddListener(	OnClickChatDirect 	);
		component_.btn_fight_var.onClick.AddListener(		OnClickTelepo		);
		component_.btn_details_var.onClick.AddListener(		OnClickDetails		);
		component_.btn_follow_var.onClick.AddListener(		OnClickFollow		);
		component_.btn_blacklist_var.onClick.AddListener(	OnClickBlackList	);
		component_.btn_close_var.onClick.AddListener(		OnClickClose		);
		component_.btn_report_var.onClick.AddListener(		OnClickReport 		);
		component_.btn_gift_var.onClick.AddListener(		OnClickGift 		);

		component_.btn_join_party_var.onClick.AddListener(	OnClickJoinParty 	);
		component_.btn_invite_party_var.onClick.AddListener(OnClickInviteParty 	);
		component_.btn_invite_guild_var.onClick.AddListener(OnClickInviteGuild 	);
		component_.umdp_guild_btn.onClick.AddListener(		OnClickGuildInfo 	);

		// Runs after all listeners and states are set, so these modes have the final say over
		// which buttons can be seen or pressed.
		if ( show_button_type == ShowButtonType.FollowOnly)
			SetupFollowButtonOnly();
		else if ( show_button_type == ShowButtonType.None)
			SetupNoneButton();
	}

	/// <summary>
	/// Public so that a caller can re-run it after a blacklist change to update the flag and switch
	/// the button between its two fixed labels.
	/// </summary>
	public void SetBlackListData( FollowerInfo follow_user_info ) {
		is_in_black_list_ = follow_user_info.IsBlacklistUser;

		if ( is_in_black_list_ )
			 component_.blacklist_btn_text_var.text = "ブラックリスト解除";
		else component_.blacklist_btn_text_var.text = "ブラックリスト登録";
	}

	/// <summary>
	/// Besides the label, this decides the gift button: it is shown only when the follow is mutual
	/// and GiftStatus is 0, and hidden in every other case.
	/// </summary>
	public void SetFollowData( FollowerInfo follow_user_info ) {
		is_in_follow_list_ = follow_user_info.IsFollow ;

		if ( is_in_follow_list_ )
				 component_.follow_btn_text_var.text = "フォロー解除";
		else	 component_.follow_btn_text_var.text = "フォロー登録";

		if ( follow_user_info.IsMutalFollow ) {
			if ( follow_user_info.GiftStatus == 0 )
				component_.btn_gift_var.gameObject.SetActive(true);
			else component_.btn_gift_var.gameObject.SetActive(false);
		} else component_.btn_gift_var.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the gift button only when it is active; calling it while hidden does nothing.
	/// </summary>
	public void DisableGiftButton() {
		if ( component_.btn_gift_var.gameObject.GetActive( ) == true ) component_.btn_gift_var.gameObject.SetActive( false );
	}

	/// <summary>
	/// An eq_id above 0 shows the equipment thumbnail with its element. Otherwise the image is
	/// hidden and the element is kept only when its value is above 0, so element 0 with eq_id 0
	/// ends up as INVALID.
	/// </summary>
	void SetItemIcon( int eq_id, EnumDefine.Element element, CpItemIcon icon ) {
		if( eq_id > 0 ) {
			icon.SetElement( element );
			icon.SetItemImage( EnumDefine.ASSET_CATEGORY.EQUIP, new CpEquipmentStatusInfo( eq_id, element ).ThumbnailPath );
			icon.ItemImageActive( true );
		} else {
			icon.SetElement(element > 0 ? element : EnumDefine.Element.INVALID );
			icon.ItemImageActive( false );
		}
	}

	/// <summary>
	/// The handlers below check for subscribers first, so a click with no listener is ignored.
	/// </summary>
	void OnClickChatDirect( ) {
		if ( null != OnClickBtnEvent )OnClickBtnEvent( BTN_TYPE.DIRECT_CHAT );
	}

	void OnClickTelepo( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.TELEPO );
	}

	void OnClickDetails( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.DETAIL );
	}

	void OnClickFollow( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.FOLLOW );
	}

	void OnClickBlackList( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.BLACKLIST );
	}

	void OnClickClose( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.CLOSE );
 	}

	void OnClickReport( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.REPORT );
	}

	void OnClickGift( ) {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.GIFT );
	}

	void OnClickInviteParty() {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.INVITE_PARTY );
	}

	void OnClickJoinParty() {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.JOIN_PARTY );
	}

	void OnClickGuildInfo() {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.GUILD_INFO );
	}

	void OnClickInviteGuild() {
		if ( null != OnClickBtnEvent ) OnClickBtnEvent( BTN_TYPE.INVITE_GUILD );
	}

	/// <summary>
	/// Cancels the sprite loads started by LoadSprite before the base class tears the popup down.
	/// </summary>
	protected override void OnDestroy( ) {
		CancelLoadSpriteAll();
		base.OnDestroy();
	}

	/// <summary>
	/// Each long-tap handler ignores the tapped object and reports the matching equipment entry of
	/// follow_user_info_ as it is at tap time; the L slot reports Equipment_LW.
	/// </summary>
	void OnLongTapM( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_M );
	}
	void OnLongTapH( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_H );
	}
	void OnLongTapA( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_A );
	}
	void OnLongTapG( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_G );
	}
	void OnLongTapB( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_B );
	}
	void OnLongTapL( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_LW );
	}
	void OnLongTapS1( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_S1 );
	}
	void OnLongTapS2( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_S2 );
	}
	void OnLongTapS3( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_S3 );
	}
	void OnLongTapS4( GameObject tapped ) {
		if ( null != OnClickEquipmentIconEvent ) OnClickEquipmentIconEvent( follow_user_info_.Equipment_S4 );
	}

	/// <summary>
	/// Fixed placeholder texts replace the profile, the equipment and ability cells are never
	/// built, and only the close button gets a listener here.
	/// </summary>
	void SetUpGM( ) {

		component_.user_name_text_var.text		=  "ＧＭ";
		component_.user_rank_text_var.text		=  string.Empty;
		component_.main_job_name_var.text		=  "-";
		component_.main_job_level_var.text		=  string.Empty;
		component_.total_pow_var.text			=  string.Empty;

		component_.sub_job_name_var.text 		=  "-";

		// First() throws unless the job table has a row with JobId 99, so that row is required for
		// this path.
		var target = JobTablePeer.GetTable().GetAllData.Where( (x)=>{
			return x.JobId == 99;
		});

		LoadSprite( target.First().ThumbSmallPath, (sps) => {
				if( null != sps && sps.Length > 0 ) {
					component_.job_icon_var.sprite = sps[0]; 
				} else component_.job_icon_var.sprite = null;
		});

		// Only these five buttons are locked and report is hidden; the party, guild and gift
		// buttons are not changed here.
		component_.btn_cat_direct_var.interactable = false;
		component_.btn_fight_var.interactable = false;
		component_.btn_group_var.interactable = false;
		component_.btn_follow_var.interactable = false;
		component_.btn_blacklist_var.interactable = false;
		component_.btn_report_var.gameObject.SetActive( false );


		// Without this, close would keep only a listener left from an earlier SetUp, so the popup
		// could not be closed on this path.
		component_.btn_close_var.onClick.RemoveAllListeners();
		component_.btn_close_var.onClick.AddListener(		OnClickClose		);
	}

	/// <summary>
	/// Makes every button area visible and pressable; SetUp runs this first, so later per-user
	/// rules can narrow it down.
	/// </summary>
	void SetupAllButton() {
		component_.btn_invite_guild_var.interactable = true;
		component_.btn_join_party_var.interactable = true;

        component_.btn_cat_direct_var.interactable = true;
        component_.btn_fight_var.interactable = true;
        component_.btn_group_var.interactable = true;
        component_.btn_follow_var.interactable = true;
        component_.btn_blacklist_var.interactable = true;
        component_.btn_report_var.interactable = true;

        component_.btnarea.gameObject.SetActive(true);
        component_.btnarea_1.gameObject.SetActive(true); 
        component_.btn_cat_direct_var.gameObject.SetActive(true);
        component_.btnarea_2.gameObject.SetActive(true);
        component_.btnarea_3.gameObject.SetActive(true);

        component_.btn_follow_var.interactable = true;
	}

	/// <summary>
	/// Locks every action, hides every area except btnarea and btnarea_1, and then re-enables only
	/// follow.
	/// </summary>
	void SetupFollowButtonOnly() {
		component_.btn_invite_guild_var.interactable = false;
		component_.btn_join_party_var.interactable = false;

        component_.btn_cat_direct_var.interactable = false;
        component_.btn_fight_var.interactable = false;
        component_.btn_group_var.interactable = false;
        component_.btn_follow_var.interactable = false;
        component_.btn_blacklist_var.interactable = false;
        component_.btn_report_var.interactable = false;

        component_.btnarea.gameObject.SetActive(true);
        component_.btnarea_1.gameObject.SetActive(true); 
        component_.btn_cat_direct_var.gameObject.SetActive(false);
        component_.btnarea_2.gameObject.SetActive(false);
        component_.btnarea_3.gameObject.SetActive(false);

        component_.btn_follow_var.interactable = true;
	}

	/// <summary>
	/// Hides all the button areas and the direct chat button; apart from report, interactable
	/// states are left unchanged.
	/// </summary>
	void SetupNoneButton() {
        component_.btn_report_var.interactable = false;

        component_.btnarea.gameObject.SetActive(false);
        component_.btnarea_1.gameObject.SetActive(false); 
        component_.btn_cat_direct_var.gameObject.SetActive(false);
        component_.btnarea_2.gameObject.SetActive(false);
        component_.btnarea_3.gameObject.SetActive(false);
	}
}

} // namespace SELLEVIK.Chopin
