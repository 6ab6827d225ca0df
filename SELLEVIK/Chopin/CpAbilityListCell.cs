/*
 * Displays one row of an ability list: an equipment thumbnail with its position, background and
 * attribute icons, plus two ability slots. It also turns pointer input into tap and long-tap
 * events. The owning CpAbilityListController assigns Index00, CellParamInfo and ItemListController
 * before Layout runs. Layout then pulls sprites from the controller and requests thumbnails
 * asynchronously. A press starts a timed coroutine: if the timer finishes first the press counts
 * as a long tap, otherwise the click counts as a tap, and scrolling cancels the timer. The static
 * helpers shift equipment indices by one so that a selection of 0 can stand for removing
 * equipment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

namespace SELLEVIK.Chopin
{
	public class CpAbilityListCell : CpTableViewCell
	{
		// Set default from Prefab.
		[SerializeField] protected CpAbilityListCellBinder abilitylist_cell_binder_ = null;

		/// <summary>
		/// Must be set before Layout, which reads every sprite and issues every icon request
		/// through it.
		/// </summary>
		protected CpAbilityListController itemlist_controller_ = null;

		/// <summary>
		/// Set by the long-tap coroutine once the hold time passes, so the click that ends the same
		/// press is not also reported as a tap.
		/// </summary>
		protected bool is_long_tap_ = false;
		protected CpAbilityListCellParamInfo cell_param_info_ = null;
		protected ScrollRect scroll_rect_script_ = null;
		protected System.Func<CpBaseItemThumbnailInfo, Sprite> get_sprite_func_ = null;

		/// アイテム番号の設定先. CaptainAbilityはCromemoryEquipmentよりもセル数が多く、この番号に差がある。
		protected int index00_ = kNotSetting;

		/// Layout毎に増やす番号. 古い非同期要求の結果を見分けるために使う。
		protected int layout_serial_ = 0;

		public event System.Action<int> OnTapCell = null;
		public event System.Action<int> OnLongTapCell = null;

		public event System.Action<int> OnLongTapEquipment = null;
		public event System.Action<int> OnLongTapAbility1 = null;
		public event System.Action<int> OnLongTapAbility2 = null;

		protected const float kLongTapJudgeTime = 0.5f; // Ugui用のスクロールバーは0.3秒で反応するので少しおいておく

		/// 装備が外れる際の変更前後のID
		public const int kNotSetting = -1;

		/// 装備が外れる際のオフセット -1を０に補正
		public const int kEquipIndexOffsetRemove = 0;

		public static CpAbilityListCell AddComponentTo(GameObject target)
		{
			return target.AddComponent<CpAbilityListCell>();
		}

		public int Index00
		{
			get{ return index00_; }
			set{ index00_ = value; }
		}

		/// <summary>
		/// Negative indices, such as the -1 that ConvertRealEquipmentIndex returns for selection 0,
		/// mean the equipment is being removed.
		/// </summary>
		public static bool IsEquipmentRemove(int select_index)
		{
			return (select_index < 0);
		}

		public static bool IsEquipmentRemoveIcon(int select)
		{
			return (0 == select);
		}

		/// <summary>
		/// Example: selection 3 maps to equipment index 2. The remove icon at selection 0 maps to
		/// -1, which IsEquipmentRemove reports as removal.
		/// </summary>
		public static int ConvertRealEquipmentIndex(int select)
		{
			// 大人の事情.
			// nullはシステム側で-1を入れている.
			return select - 1;
		}

		/// <summary>
		/// Inverse of ConvertRealEquipmentIndex: equipment index 2 becomes selection 3, keeping 0
		/// free for the remove icon.
		/// </summary>
		public static int ConvertBiasedIndexFromEquipmentIndex(int index)
		{
			// 大人の事情.
			// 装備を外すの「-1」ととられてしまうので「+1」加算
			return index + 1;
		}

		// Set event.
		public void BindButtonEvent()
		{
		}

		// Layout Cell. Call in ItemListController.
		public override void Layout()
		{
			// Image
			int serial = ++layout_serial_;
			// Each request callback captures serial and is dropped if another Layout has run
			// since. For example, a thumbnail requested at serial 5 is ignored when it arrives
			// after the cell was laid out again at serial 6.
			abilitylist_cell_binder_.SetEquipBGIcon( itemlist_controller_.GetPositionBGIcon( index00_ ) );
			// The null sprite is shown until the request completes, and it stays if the result is
			// null or never arrives.
			abilitylist_cell_binder_.SetEquipmentIcon( itemlist_controller_.GetNullSprite() );
			itemlist_controller_.RequestEquipmentThumbnail( index00_, ( s, d ) => { if (serial == layout_serial_) OnComplete_ThumbnailIcon( s, d ); } );
			abilitylist_cell_binder_.SetEquipAttributeIcon( itemlist_controller_.GetAttributeIcon( index00_ ) );
			abilitylist_cell_binder_.SetEquipPositionIcon( itemlist_controller_.GetPositionIcon( index00_ ) );

			// ability1
			abilitylist_cell_binder_.SetAbility1( 0 < cell_param_info_.AbilityId1 );
			// The slot above is shown only when its id is above 0. Its icon starts as the null
			// sprite and may be replaced at once, inside this call, if the controller has no
			// ability path function.
			abilitylist_cell_binder_.SetAbility1Icon( itemlist_controller_.GetNullSprite() );
			itemlist_controller_.RequestAbilityIcon( cell_param_info_.AbilityStatusId1, ( s, d ) => { if (serial == layout_serial_) OnComplete_Ability1Icon( s, d ); } );
			abilitylist_cell_binder_.SetAbility1Level( cell_param_info_.AbilityLevel1 );
			abilitylist_cell_binder_.SetAbility1Name( cell_param_info_.AbilityName1 );
			abilitylist_cell_binder_.SetAbility1Description( cell_param_info_.AbilityDescription1 );

			// ability2
			abilitylist_cell_binder_.SetAbility2( 0 < cell_param_info_.AbilityId2 );
			abilitylist_cell_binder_.SetAbility2Icon( itemlist_controller_.GetNullSprite() );
			itemlist_controller_.RequestAbilityIcon( cell_param_info_.AbilityStatusId2, ( s, d ) => { if (serial == layout_serial_) OnComplete_Ability2Icon( s, d ); } );
			abilitylist_cell_binder_.SetAbility2Level( cell_param_info_.AbilityLevel2 );
			abilitylist_cell_binder_.SetAbility2Name( cell_param_info_.AbilityName2 );
			abilitylist_cell_binder_.SetAbility2Description( cell_param_info_.AbilityDescription2 );


			// INACTIVATE IF INVALID
			abilitylist_cell_binder_.SetCellEnableState( itemlist_controller_.IsInValidCell( index00_ ) );
		}

		// get equipment thumbnail callback.
		private void OnComplete_ThumbnailIcon( Sprite sprite, object user_data )
		{
			// Skips late results that arrive while the cell is inactive. A result for a different
			// row on a reused, active cell is filtered out in Layout.
			if (this.gameObject.activeSelf && null != sprite) {
				abilitylist_cell_binder_.SetEquipmentIcon( sprite );
			}
		}

		// get ability icon callback.
		private void OnComplete_Ability1Icon( Sprite sprite, object user_data )
		{
			// Same filter as the thumbnail callback: an inactive cell or a null sprite leaves the
			// placeholder in place.
			if (this.gameObject.activeSelf && null != sprite) {
				abilitylist_cell_binder_.SetAbility1Icon( sprite );
			}
		}
		private void OnComplete_Ability2Icon( Sprite sprite, object user_data )
		{
			if (this.gameObject.activeSelf && null != sprite) {
				abilitylist_cell_binder_.SetAbility2Icon( sprite );
			}
		}

		public void OnLongTap_Equipment( GameObject go )
		{
			if (null != OnLongTapEquipment) {
				// Reports the equipment index held in the param info, not Index00.
				OnLongTapEquipment( CellParamInfo.EquipmentIndex );
			}
		}
		public void OnLongTap_Ability1( GameObject go )
		{
			if (null != OnLongTapAbility1) {
				// Reports the ability status id, the same value used to request this slot's icon.
				OnLongTapAbility1( CellParamInfo.AbilityStatusId1 );
			}
		}
		public void OnLongTap_Ability2( GameObject go )
		{
			if (null != OnLongTapAbility2) {
				OnLongTapAbility2( CellParamInfo.AbilityStatusId2 );
			}
		}

		protected void Awake()
		{
		}

		protected void OnDestroy()
		{
		}

		/// <summary>
		/// 決定ボタン：押し下げ
		/// </summary>
		/// <param name="event_data">Event data.</param>
		protected void OnDown_Icon00( PointerEventData event_data )
		{
			// 長押しコルーチンを設定
			is_long_tap_ = false;
			// Stopping first keeps only one timer running if a new press arrives before the
			// previous timer ends.
			this.StopLongTapCoroutine();
			this.StartCoroutine( "OnLongTap_Icon00" );
		}

		public void OnClick_Icon00()
		{
			// After a long tap the click only clears the flag. Otherwise the pending timer is
			// stopped, so the press cannot turn into a long tap after the tap has been reported.
			if (!is_long_tap_) {
				this.StopLongTapCoroutine();
				if (null != OnTapCell){
					OnTapCell( index00_ );
				}
			}
			is_long_tap_ = false;
		}

		public IEnumerator OnLongTap_Icon00()
		{
			// Continues only if neither OnClick_Icon00 nor OnScroll stops it within the 0.5
			// seconds.
			yield return new WaitForSeconds( kLongTapJudgeTime );

			// 長押し判定
			is_long_tap_ = true;
			if ( null != OnLongTapCell ){
				OnLongTapCell( index00_ );
			}
		}

		public CpAbilityListController ItemListController{
			get{ return itemlist_controller_; }
			set{ itemlist_controller_ = value; }
		}

		public CpAbilityListCellParamInfo CellParamInfo{
			get{ return cell_param_info_; }
			set{ cell_param_info_ = value; }
		}

		public ScrollRect ScrollRectScript {
			get { return scroll_rect_script_; }
			set { scroll_rect_script_ = value; }
		}
		
		public System.Func<CpBaseItemThumbnailInfo, Sprite> GetSpriteFunction {
			get { return get_sprite_func_; }
			set { get_sprite_func_ = value; }
		}

		public override void OnScroll(ScrollRect scroll_rect)
		{
			// Cancelling on scroll keeps a drag that began on this cell from being reported as a
			// long tap.
			this.StopLongTapCoroutine();
		}

		protected void StopLongTapCoroutine()
		{
			// StopCoroutine with a name stops only coroutines started with that same name, so this
			// string and the one in OnDown_Icon00 must stay identical.
			this.StopCoroutine("OnLongTap_Icon00");
		}
	}
}
