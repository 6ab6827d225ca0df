/*
 * Drives a table view listing abilities by supplying the row count, row height and the cell for
 * each row, and it keeps the row data the cells draw. AddComponentTo attaches it, links it to the
 * CpTableView found among the children and creates the two data lists. The caller then fills
 * ListItemCellParamInfo and IndexSortList, the icon lists, the null sprite, and the path and
 * request delegates. When the table view asks for a row, CellForRowAtIndexPath hands the cell its
 * index and param info, and the cell's Layout calls back here for sprites and icon requests. Tap
 * and long-tap events raised by cells are re-raised through this controller's own events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpAbilityListController : CpTableViewController
	{
		// Prefab of cell. This set in Editor automatically.
		[SerializeField] protected Object		cell_prefab_;

		protected Sprite sprite_null_icon_;

		/// <summary>
		/// Holds one value per row. Each value is given to a cell as Index00 and then used by the
		/// lookups below as a position in list_cell_param_info_, so every value must be a valid
		/// position in that list.
		/// </summary>
		protected List<int> index_sort_list_;	// ソート済みのIndex配列
		protected ScrollRect scroll_rect_script_ = null;
		protected System.Func<CpBaseItemThumbnailInfo, Sprite> get_sprite_func_ = null;
		protected RectTransform select_frame_transform_ = null;
		/// <summary>
		/// These two map an equipment id or an ability status id to a path, which is wrapped in a
		/// CpBaseItemThumbnailInfo and passed to request_thumbnail_func_.
		/// </summary>
		protected System.Func<int, string> get_thumbnail_path_function_ = null;
		protected System.Func<int, string> get_ability_path_function_ = null;
		protected System.Action<CpBaseItemThumbnailInfo> request_thumbnail_func_ = null;

		protected int now_selected_index_ = 0;
		protected int now_selected_cell_ = 0;
		
		/// <summary>
		/// With one icon per line, row and list position are the same number: row 5 reads entry 5.
		/// </summary>
		private const int kNumberOfIconsInLine = 1;		// 横に並ぶ数

		// 自己管理されたセルの情報
		// ( imageとtextに表示するmaster_id, masterdatamanager
		// ( などのcell表示設定に使用する。 )
		protected List<CpAbilityListCellParamInfo> list_cell_param_info_;  // リストの自己データ
		protected List<Sprite> list_attribute_icon_; // 属性アイコンリスト
		protected List<Sprite> list_position_icon_; // ポジションアイコンリスト
		protected List<Sprite> list_position_bg_icon_; // ポジションBGアイコンリスト
		
		public event System.Action<int> OnTapCell = null;
		public event System.Action<int> OnLongTapCell = null;
		public event System.Action<int> OnLongTapEquipment = null;
		public event System.Action<int> OnLongTapAbility1 = null;
		public event System.Action<int> OnLongTapAbility2 = null;

		
		/// <summary>
		/// 指定したオブジェクトにこのコンポーネントを結び付ける
		/// </summary>
		/// <param name="target">結び付け対象</param>
		/// <param name="prefab">Pool作成のためのプレハブ</param>
		/// <param name="capacity">初期数</param>
		/// <returns>作成したインスタンス</returns>
		public static CpAbilityListController AddComponentTo(GameObject target, Object prefab, int capacity)
		{
			var abilitylist_controller_ = target.AddComponent<CpAbilityListController>();
			// A CpTableView must exist among the target's children; the table is then told to use
			// this controller for its rows and cells.
			abilitylist_controller_.table_view_ = target.GetComponentInChildren<CpTableView>();

			// capacity only presizes the lists. They start empty, so NumberOfRowsInSection returns
			// 0 until IndexSortList is filled.
			abilitylist_controller_.index_sort_list_ = new List<int>(capacity);

			abilitylist_controller_.list_cell_param_info_ = new List<CpAbilityListCellParamInfo>(capacity);

			abilitylist_controller_.table_view_.ViewController = abilitylist_controller_;
			abilitylist_controller_.cell_prefab_ = prefab;
			abilitylist_controller_.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

			return abilitylist_controller_;
		}

		// List内のActivate状態を更新
		public void UpdateCellSelectState( int index, string state )
		{
			int index01 = index / kNumberOfIconsInLine;
			var cell = GetCellAtIndex(index01);
			if (null != cell) {
				var cell00 = cell as CpAbilityListCell;
				if (null == cell00) {
					return;
				}
			}
		}

		// Activeセルを全非表示
		public override void HideAllCell()
		{
			// Loops over every row, not only those on screen. Rows whose GetCellAtIndex result is
			// not a CpAbilityListCell are skipped.
			int size = NumberOfRowsInSection(); // 表示していないCellも消す
			
			for (int i = 0; i < size; i++) {
				var cell = GetCellAtIndex(i);
				var cell00 = cell as CpAbilityListCell;
				if (null == cell00) {
					continue;
				}
				
				// The cell is marked with -1 and loses its tap and long-tap handlers before its
				// Layout runs; the three detail long-tap handlers stay attached.
				cell00.Index00 = -1;
				cell00.OnTapCell -= OnCellTaped;
				cell00.OnLongTapCell -= OnCellLongTaped;
				cell00.Layout();
			}

			// indexを先頭に戻すが、LayoutEquipmentListで再設定される。
			now_selected_index_ = 0;
			
			base.HideAllCell();
		}

		public int GetEquipmentIdAtIndex( int index )
		{
			// A negative index (a cell with no row, kNotSetting) reports id 0 without reading the list.
			if (0 > index) {
				return 0;
			}
			return ListItemCellParamInfo[index].EquipmentId;
		}


		/// <summary>
		/// サムネイルアイコンの取得要求を投げる
		/// </summary>
		/// <param name="index">Index.</param>
		public void RequestEquipmentThumbnail( int index, System.Action<Sprite, object> callback )
		{
			if (null == request_thumbnail_func_) {
				return;
			}
			
			// The path comes from the equipment id of the entry at index, and the callback travels
			// inside the info. If no request function is set, the callback is never called, so the
			// cell keeps its placeholder.
			CpBaseItemThumbnailInfo thumbnail_info = new CpBaseItemThumbnailInfo( 
				get_thumbnail_path_function_(ListItemCellParamInfo[index].EquipmentId), callback, null);
			
			// サムネイル取得要求
			request_thumbnail_func_(thumbnail_info);
		}

		public void RequestAbilityIcon( int ability_id, System.Action<Sprite, object>callback )
		{
			if (null == get_ability_path_function_) {
				// Without an ability path function, the callback runs at once with the null sprite
				// and true as user data. This happens inside the caller's Layout, so its serial
				// check passes.
				callback( sprite_null_icon_, true );
				return;
			}
			
			// From here request_thumbnail_func_ is called without a null check, so it must be set
			// whenever an ability path function is set.
			CpBaseItemThumbnailInfo thumbnail_info = new CpBaseItemThumbnailInfo( 
				get_ability_path_function_(ability_id), callback, null);
			
			// サムネイル取得要求
			request_thumbnail_func_(thumbnail_info);
		}

		public Sprite GetAttributeIcon( int index )
		{
			// A negative attribute means none and yields the null sprite. Otherwise the attribute
			// is the list index: attribute 2 returns list_attribute_icon_[2].
			if (0 > ListItemCellParamInfo[index].Attribute) {
				return sprite_null_icon_;
			}
			return list_attribute_icon_[ListItemCellParamInfo[index].Attribute];
		}
		
		public Sprite GetPositionIcon( int index )
		{
			// Same rule for position. The position and background lists are indexed by the same
			// value, so they must be ordered alike.
			if (0 > ListItemCellParamInfo[index].EquipPosition) {
				return sprite_null_icon_;
			}
			return list_position_icon_[ListItemCellParamInfo[index].EquipPosition];
		}
		public Sprite GetPositionBGIcon( int index )
		{
			if ( 0 > ListItemCellParamInfo[index].EquipPosition ) {
				return sprite_null_icon_;
			}
			return list_position_bg_icon_[ListItemCellParamInfo[index].EquipPosition];
		}
		public bool IsInValidCell( int index )
		{
			// An equipment id of 0 or less, including the -1 default, makes this return true.
			if (0 >= ListItemCellParamInfo[index].EquipmentId) {
				return true;		// 空のケージから装備すると無効化する。
			}
			return false;
		}

		public Sprite GetNullSprite()
		{
			return sprite_null_icon_;
		}
		

		// **************************** SET ****************************
		public Sprite SpriteNullIcon{
			get{ return sprite_null_icon_; }
			set{ sprite_null_icon_ = value;}
		}
		
		// ListInfo
		public List<int> IndexSortList {
			get { return index_sort_list_; }
		}

		public System.Func<CpBaseItemThumbnailInfo, Sprite> GetSpriteFunction {
			get { return get_sprite_func_; }
			set { get_sprite_func_ = value; }
		}

		public RectTransform SelectFrameTransform {
			get { return select_frame_transform_; }
			set { select_frame_transform_ = value; }
		}

		public System.Func<int, string> GetThumbnailPathFunction {
			set { get_thumbnail_path_function_ = value; }
		}

		public System.Func<int, string> GetAbilityPathFunction {
			set { get_ability_path_function_ = value; }
		}

		public System.Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction {
			get { return request_thumbnail_func_; }
			set { request_thumbnail_func_ = value; }
		}
		
		public int NowSelectedIndex {
			get { return now_selected_index_; }
			set {
				now_selected_index_ = value;
			}
		}

		public List<CpAbilityListCellParamInfo> ListItemCellParamInfo
		{
			get { return list_cell_param_info_; }
		}

		public List<Sprite> ListAttributeIcon {
			get { return list_attribute_icon_; }
			set { list_attribute_icon_ = value; }
		}

		public List<Sprite> ListPositionIcon {
			get { return list_position_icon_; }
			set { list_position_icon_ = value; }
		}

		public List<Sprite> ListPositionBGIcon {
			get { return list_position_bg_icon_; }
			set { list_position_bg_icon_ = value; }
		}


		protected void Awake()
		{
		}

		// Create new cell.
		protected override GameObject CreateCell()
		{
			// cell_prefab_ must instantiate to a GameObject; the cell component is added if the
			// prefab lacks one.
			GameObject itemlistcellobj = Instantiate(cell_prefab_) as GameObject;
			var itemlist_cell = itemlistcellobj.GetComponent<CpAbilityListCell>();
			
			if (null == itemlist_cell) {
				itemlist_cell = CpAbilityListCell.AddComponentTo(itemlistcellobj);
			}
			
			// All five cell events are forwarded to this controller. ItemListController must be
			// set here because the cell's Layout depends on it.
			itemlist_cell.OnTapCell += OnCellTaped;
			itemlist_cell.OnLongTapCell += OnCellLongTaped;
			itemlist_cell.OnLongTapEquipment += OnLongTapped_Equipment;
			itemlist_cell.OnLongTapAbility1 += OnLongTapped_Ability1;
			itemlist_cell.OnLongTapAbility2 += OnLongTapped_Ability2;
			itemlist_cell.ItemListController = this;
			itemlist_cell.BindButtonEvent();
			
			// Return active object
			return itemlist_cell.gameObject;
		}
		
		// 生成するセル数を指定
		public override int GetReserveCacheCount()
		{
			return 16;
		}
		
		/// <summary>
		/// オブジェクトのアクティブ状態が切り替わると通知される関数.
		/// CpTableViewにて可視状態の変化を監視する関数として登録されます.
		/// </summary>
		/// <param name="cell">Cell.</param>
		/// <param name="state">If set to <c>true</c> state.</param>
		protected void CellActivateFunction( object cell, bool state )
		{
			var cell_transform = cell as Transform;
			
			if (null != cell_transform) {
				// Scaling to zero hides the cell while keeping its GameObject active. Anything
				// other than a Transform is ignored.
				cell_transform.localScale = state
					? Vector3.one
						: Vector3.zero;
			}
		}

		/// <summary>
		/// Every row has the same fixed height of 128 units.
		/// </summary>
		public override float CellSizeForRowAtIndexPath( int index )
		{
			// セルの高さを返す
			return 128.0f;
		}

		// 装備アイテムリストの縦列数
		public override int NumberOfRowsInSection()
		{
			if (null == index_sort_list_) {
				// List項目が無いとき
				return 0;
			}
			
			// With one icon per line this equals the count of IndexSortList; a null list gives 0
			// rows.
			return index_sort_list_.Count / kNumberOfIconsInLine;
		}

		// Active,Inactiveされたので、アクセス不能になる関数.
		public override void WillDisplayCellForRowAtIndexPath( int index )
		{
			var cell = GetCellAtIndex(index);
			var cell00 = cell as CpAbilityListCell;
			if (null == cell00) {
				return;
			}
		}

		// Cellが非表示になっても通知が来ない関数. ※挙動怪しい時は使う
		public override void DidEndDisplayingCellForRowAtIndexPath( int index )
		{
			var cell = GetCellAtIndex(index);
			var cell00 = cell as CpAbilityListCell;
			if (null == cell00) {
				return;
			}
			
			// Detaches every handler that CreateCell and CellForRowAtIndexPath attach, so a cell
			// leaving the view sends no events here.
			cell00.OnTapCell -= OnCellTaped;
			cell00.OnLongTapCell -= OnCellLongTaped;
			cell00.OnLongTapEquipment -= OnLongTapped_Equipment;
			cell00.OnLongTapAbility1 -= OnLongTapped_Ability1;
			cell00.OnLongTapAbility2 -= OnLongTapped_Ability2;
		}

		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			var cell = GetCellAtIndex(index);
			var cell00 = cell as CpAbilityListCell;
			if (null == cell00) {
				return null;
			}
			cell00.ScrollRectScript = scroll_rect_script_;
			// Removing before adding keeps each handler attached exactly once. Removing a handler
			// that is not attached does nothing, while adding without removing would attach a
			// second copy that fires twice.
			cell00.OnTapCell -= OnCellTaped;
			cell00.OnTapCell += OnCellTaped;
			cell00.OnLongTapCell -= OnCellLongTaped;
			cell00.OnLongTapCell += OnCellLongTaped;
			cell00.OnLongTapEquipment -= OnLongTapped_Equipment;
			cell00.OnLongTapEquipment += OnLongTapped_Equipment;
			cell00.OnLongTapAbility1 -= OnLongTapped_Ability1;
			cell00.OnLongTapAbility1 += OnLongTapped_Ability1;
			cell00.OnLongTapAbility2 -= OnLongTapped_Ability2;
			cell00.OnLongTapAbility2 += OnLongTapped_Ability2;
			int index01 = index * kNumberOfIconsInLine;

			// Index00 gets the value stored in IndexSortList at this row, while CellParamInfo
			// comes from ListItemCellParamInfo at the row position itself.
			cell00.Index00 = index_sort_list_[index01];
			cell00.CellParamInfo = list_cell_param_info_[index01];

			return cell00;
		}

		// Cellのタップ通知関数( 内部向け )
		protected void OnCellTaped( int index_equipment )
		{
			// The selected cell row is the index divided by the icons per line, which here is the
			// index itself.
			now_selected_index_ = index_equipment;
			now_selected_cell_ = now_selected_index_ / kNumberOfIconsInLine;
			
			// 個別Detail画面更新イベントトリガー
			if ( null != OnTapCell ) {
				OnTapCell(index_equipment);
			}
			// is_scrolled_ belongs to the base controller. Clearing it here and in OnCellLongTaped
			// resets it for the next press.
			is_scrolled_ = false;
		}
		
		// Cellのタップ通知関数( 内部向け )
		protected void OnCellLongTaped( int index_equipment )
		{
			// スクロール中に長押しイベントが反応するのを防ぐ苦肉の策
			if (!is_scrolled_) {
				// A long tap is forwarded only while is_scrolled_ is clear. The flag is cleared
				// afterwards either way, so a later long tap is not blocked by the same scroll.
				if ( null != OnLongTapCell ) {
					OnLongTapCell( index_equipment );
				}
			}

			is_scrolled_ = false;
		}

		
		protected void OnLongTapped_Equipment(int index)
		{
			// Forwards the equipment index the cell reported, unchanged.
			if (null != OnLongTapEquipment) {
				OnLongTapEquipment( index );
			}
		}

		protected void OnLongTapped_Ability1(int index)
		{
			if (null != OnLongTapAbility1) {
				OnLongTapAbility1( index );
			}
		}

		protected void OnLongTapped_Ability2(int index)
		{
			if (null != OnLongTapAbility2) {
				OnLongTapAbility2( index );
			}
		}


	}
}
