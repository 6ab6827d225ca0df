/*
 * Drives a table view whose rows each hold five equipment slots. The slots are backed by a list of
 * per-slot parameters (container index, lock, max-level flag, level) and a list of unlock ranks.
 * AddComponentTo finds the child table view, registers this controller as its view controller and
 * creates the empty parameter list. When a row is requested, CellForRowAtIndexPath gives the row's
 * slots consecutive item indices, subscribes to the row's tap events and refreshes locks on all
 * cached cells. DidEndDisplayingCellForRowAtIndexPath and HideAllCell remove those subscriptions
 * again. Slot taps are raised again through this controller's own events. Thumbnails and attribute
 * icons come from delegates the owner supplies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>補助装備リスト</summary>
	public class CpAuxiliaryEquipmentListController : CpTableViewController
	{
        /// <summary>
        /// Data for one slot, read by item index. ContainerIndex starts at -1, which the lookups
        /// below treat as an empty slot.
        /// </summary>
        public class CpAuxiliaryEquipmentCellParamInfo
		{
			private int container_index_ = -1;
			private bool is_lock_ = false;
			private bool is_max_level_ = false;
			private int equip_level_;
			public int ContainerIndex
			{
				get { return container_index_; }
				set { container_index_ = value; }
			}
			public bool IsLock
			{
				get { return is_lock_; }
				set { is_lock_ = value; }
			}
			public bool IsMaxLevel
			{
				get { return is_max_level_; }
				set { is_max_level_ = value; }
			}
			public int EquipmentLevel
			{
				get { return equip_level_; }
				set { equip_level_ = value; }
			}
		}
		#region メンバメソッド
		/// <summary>
		/// The list is created empty and capacity only reserves space, so NumberOfRowsInSection
		/// reports zero rows until the owner adds entries through ListItemCellParamInfo.
		/// </summary>
		public static CpAuxiliaryEquipmentListController AddComponentTo(GameObject target, UnityEngine.Object prefab, int capacity)
		{
			var script = target.AddComponent<CpAuxiliaryEquipmentListController>();
			script.table_view_ = target.GetComponentInChildren<CpTableView>();
			script.list_cell_param_info_ = new List<CpAuxiliaryEquipmentCellParamInfo>(capacity);
			script.table_view_.ViewController = script;
			script.cell_prefab_ = prefab;
			return script;
		}

		/// <summary>すべてのCellを非表示</summary>
		public override void HideAllCell()
		{
			// Clears every cached row: all five slots get kNotSetting so Layout hides them, and
			// the tap subscriptions added in CellForRowAtIndexPath are removed before the base
			// class hides the cells.
			var count = NumberOfRowsInSection();
			for (int i = 0; i < count; i++)
			{
				var cell = GetCellAtIndex(i) as CpAuxiliaryEquipmentListCell;
				if (null == cell)
				{
					continue;
				}
				for (int j = 0; j < 5; j++)
				{
					cell.SetCellInfoIndex(j, CpAuxiliaryEquipmentListCell.kNotSetting);
				}
				cell.OnLongTapCell -= OnCellLongTapped;
				cell.OnTapCell -= OnCellTaped;
				cell.Layout();
			}


			base.HideAllCell();
		}

		public void RefreshThumbnail()
        {
			// Only cells marked in use are laid out again, which reapplies each slot's visibility
			// from its assigned index.
			foreach (var cell in list_cell_cache_)
			{
				if (cell.InUse)
				{
					var cs = cell.CellScript as CpAuxiliaryEquipmentListCell;
					cs.Layout();
				}
			}
		}

		public void RefreshLock()
        {
			foreach (var cell in list_cell_cache_)
			{
				// Unlike RefreshThumbnail, this visits every cached cell, in use or not. Slots
				// still at kNotSetting skip the lock check inside the column.
				var cs = cell.CellScript as CpAuxiliaryEquipmentListCell;
				cs.CheckLock();
			}
		}


		public void ReSetup(int index, CpEquipmentStatusInfo esi)
		{
			// Every cached cell passes the call to its slots, and only the slot whose index equals
			// the given one updates. One call therefore refreshes a single item wherever its row
			// sits in the cache.
			foreach (var cell in list_cell_cache_)
			{
				var cs = cell.CellScript as CpAuxiliaryEquipmentListCell;
				cs.ReSetup(index, esi);
			}
		}

		/// <summary>開くアニメーション</summary>
		/// <param name="is_skip">スキップしたいときはtrue</param>
		public void OpenCellAnimation(bool is_skip)
		{
		}

		/// <summary>終了時のアニメーション</summary>
		public void CloseCellAnimation()
		{
		}

		/// <summary>リスト中の指定したインデックスのスキルIDを取得する</summary>
		/// <param name="index">インデックス</param>
		/// <returns></returns>
		public int GetEquipmentIdAtIndex(int index)
		{
			// Returns the container index when the slot holds one, and 0 for an empty (negative) one.
			int container_index = ListItemCellParamInfo[index].ContainerIndex;
			if (0 <= container_index)
			{
				return container_index;
			}

			return 0;
		}

		public string GetUnlockInfo(int index)
        {
			// A rank is shown only when the list covers the index and the rank is positive. Rank
			// 12 gives "Rank12", while a rank of 0 or an index past the end gives an empty string,
			// which the column treats as unlocked.
			if (index < list_unlock_rank_.Count && 0 < list_unlock_rank_[index])
            {
				return String.Format(kUnlockRankFormat, list_unlock_rank_[index]);
			}
			return String.Empty;
        }

		public int GetEquipmentLevel(int index)
        {
			// Indices outside the parameter list return 0 instead of throwing.
			if(0 <= index && index < ListItemCellParamInfo.Count)
            {
				return ListItemCellParamInfo[index].EquipmentLevel;
			}
			return 0;
		}

		public Color GetEquipmentColor(int index)
        {
			// Yellow marks a slot flagged IsMaxLevel. Every other case, including an out-of-range
			// index, gives white.
			if (0 <= index && index < ListItemCellParamInfo.Count && ListItemCellParamInfo[index].IsMaxLevel)
			{
				return Color.yellow;
			}
			return Color.white;
		}

		public void RequestThumbnail(int index, Action<Sprite, bool> callback)
		{

			// No request is made when no loader delegate is set or the slot's container index is
			// negative. A locked slot gets the lock sprite straight through the callback. Only an
			// unlocked slot with a valid container index reaches the loader.
			if (null == request_thumbnail_func_)
			{
				return;
			}

			int container_index = ListItemCellParamInfo[index].ContainerIndex;
			if (0 > container_index)
			{
				return;
			}

			if (!IsSelectableAtIndex(index))
            {
				//擬装ロック
				callback.Invoke(SpriteLockIcon, true);
				return;
			}

			request_thumbnail_func_.Invoke(container_index, callback);
		
		}

		public Sprite GetAttributeIcon(int index)
        {
			// Without an attribute delegate, the null icon is returned. Otherwise the slot's
			// container index, which may be -1 for an empty slot, is passed to the delegate
			// unchanged.
			if (null != get_attr_icon_func_)
			{
				var cpei = ListItemCellParamInfo[index];
				return get_attr_icon_func_.Invoke(cpei.ContainerIndex);
			}
			return sprite_null_icon_;
		}

		public bool IsSelectableAtIndex(int index)
		{
			// A slot is selectable exactly when its IsLock flag is false. The index must be in
			// range of the parameter list.
			var cpei = ListItemCellParamInfo[index];
			return !(cpei.IsLock);
		}

		#endregion

		#region プロパティ

		/// <summary>何もアイテムが入っていない場合のアイコン</summary>
		public Sprite SpriteNullIcon
		{
			get { return sprite_null_icon_; }
			set { sprite_null_icon_ = value; }
		}

		/// <summary>ロックアイコン</summary>
		public Sprite SpriteLockIcon
		{
			get { return sprite_lock_icon_; }
			set { sprite_lock_icon_ = value; }
		}

		#endregion

		#region デリゲート

		/// <summary>タップ時に呼ばれるデリゲート</summary>
		public event Action<int> OnTapCell;

		/// <summary>ロングタップ時に呼ばれるデリゲート</summary>
		public event Action<int> OnLongTapCell;
		public Func<CpBaseItemThumbnailInfo, Sprite> GetSpriteFunction
		{
			get { return get_sprite_func_; }
			set { get_sprite_func_ = value; }
		}
		public Action<int, Action<Sprite, bool>> RequestThumbnailFunction
		{
			get { return request_thumbnail_func_; }
			set { request_thumbnail_func_ = value; }
		}

		#endregion

		#region コルーチン
		#endregion

		#region Monobeh
		protected void Awake()
		{

		}
		#endregion

		#region UITableViewDataSourceのオーバーライドメソッド

		/// <summary>セルを作る</summary>
		/// <returns></returns>
		protected override UnityEngine.GameObject CreateCell()
		{
			// Uses the prefab's own cell script when present and adds one otherwise. Either way
			// the cell's columns are bound to this controller, and the controller subscribes to
			// the row later, per request.
			var cell = UnityEngine.Object.Instantiate(cell_prefab_) as UnityEngine.GameObject;
			var cell_script = cell.GetComponent<CpAuxiliaryEquipmentListCell>();
			if (null == cell_script)
			{
				cell_script = CpAuxiliaryEquipmentListCell.AddComponentTo(cell);
			}
			cell_script.BindButtonEvent(this);

			return cell_script.gameObject;
		}

		protected static readonly string kUnlockRankFormat = "Rank{0}";
		/// <summary>Cellの予備分の数</summary>
		/// <returns>予備分の表示数</returns>
		public override int GetReserveCacheCount()
		{
			return 6;
		}

		/// <summary>キャッシュするセルを作る</summary>
		protected override void CreateCacheCell()
		{
			// After the base class builds the cache, each cached cell is shown and hidden through
			// CellActivateFunction on its transform instead of by toggling the GameObject.
			base.CreateCacheCell();

			foreach (var cell in list_cell_cache_)
			{
				cell.ActivateTargetObject = cell.CellScript.gameObject.GetComponent<Transform>();
				cell.ActivateFunction = CellActivateFunction;
			}

		}

		/// <summary>Cellの表示、非表示</summary>
		/// <param name="obj">Cellのインスタンス</param>
		/// <param name="state">表示状態</param>
		protected void CellActivateFunction(System.Object obj, bool state)
		{
			var target = obj as UnityEngine.Transform;
			if (null != target)
			{
				if (state)
				{
					// Scale one shows the cell and scale zero hides it. The object stays active,
					// so its components and coroutines keep running while hidden.
					target.localScale = Vector3.one;
				}
				else
				{
					target.localScale = Vector3.zero;
				}
			}
		}
		/// <summary>一つのCellの高さを取得</summary>
		public override float CellSizeForRowAtIndexPath(int index)
		{
			return kCellHeight;
		}

		/// <summary>セクションの中に表示するCellの数</summary>
		/// <returns></returns>
		public override int NumberOfRowsInSection()
		{
			if (null == list_cell_param_info_)
			{
				return 0;
			}
			// Rounds up, so a partly filled last row still counts: 12 entries give (12 + 4) / 5 =
			// 3 rows, 10 give 2, and 0 give 0.
			return (list_cell_param_info_.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine;
		}

		/// <summary>指定Cellの表示前に呼ばれる</summary>
		/// <param name="index"></param>
		public override void WillDisplayCellForRowAtIndexPath(int index)
		{
			var item_list_cell = GetCellAtIndex(index) as CpAuxiliaryEquipmentListCell;
			if (null == item_list_cell)
			{
				return;
			}
		}

		/// <summary>指定Cellの表示が終了したタイミングで呼ばれる</summary>
		/// <param name="index"></param>
		public override void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			// A row whose first slot is past the end of the data is ignored. Row 2 starts at item
			// 10, so with 10 items the method returns early.
			int current_index = index * kNumberOfIconsInLine;

			int is_over_count = list_cell_param_info_.Count;

			if (is_over_count <= current_index)
			{
				return;
			}

			var item_list_cell = GetCellAtIndex(index) as CpAuxiliaryEquipmentListCell;
			if (null == item_list_cell)
			{
				return;
			}

			item_list_cell.OnLongTapCell -= OnCellLongTapped;
			item_list_cell.OnTapCell -= OnCellTaped;
		}

		/// <summary>セルを取得</summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			// Row index times five gives the row's first item. With 12 items, row 2 gets items 10
			// and 11 in slots 0 and 1, and slots 2 to 4 get kNotSetting.
			int current_index = index * kNumberOfIconsInLine;

			int content_count = list_cell_param_info_.Count;

			if (content_count <= current_index)
			{
				return null;
			}

			var item_list_cell = GetCellAtIndex(index) as CpAuxiliaryEquipmentListCell;
			if (null == item_list_cell)
			{
				return null;
			}

			// These subscriptions pair with the removals in DidEndDisplayingCellForRowAtIndexPath
			// and HideAllCell. Requesting a row again with neither in between subscribes the
			// handlers a second time.
			item_list_cell.OnTapCell += OnCellTaped;
			item_list_cell.OnLongTapCell += OnCellLongTapped;

			for (int i = 0; i < kNumberOfIconsInLine; i++)
			{
				if (current_index + i < content_count)
				{
					item_list_cell.SetCellInfoIndex(i, current_index + i);
				}
				else
				{
					item_list_cell.SetCellInfoIndex(i, CpAuxiliaryEquipmentListCell.kNotSetting);
				}
			}

			// Refreshes lock text on every cached cell, not only on this row.
			RefreshLock();

			return (item_list_cell);
		}

		#endregion
		#region デリゲートメソッド

		/// <summary>Cellをタップした</summary>
		/// <param name="cell_index">CellのIndex</param>
		protected void OnCellTaped(int cell_index)
		{
			if (null != OnTapCell)
			{
				OnTapCell.Invoke(cell_index);
			}

			is_scrolled_ = false;
		}

		/// <summary>Cellをロングタップした</summary>
		/// <param name="cell_index">CellのIndex</param>
		protected void OnCellLongTapped(int cell_index)
		{
			if (null != OnLongTapCell)
			{
				OnLongTapCell.Invoke(cell_index);
			}

			is_scrolled_ = false;
		}

		#endregion

		/// <summary>
		/// Owners fill and edit this list directly. Its count sets the row count, and its order
		/// sets which item index each slot shows.
		/// </summary>
		public List<CpAuxiliaryEquipmentCellParamInfo> ListItemCellParamInfo
		{
			get { return list_cell_param_info_; }
		}

		public List<int> UnlockRankList
        {
			set { list_unlock_rank_ = value; }
		}

		#region メンバ変数

		/// <summary>Cell用のPrefab</summary>
		[SerializeField]
		protected UnityEngine.Object cell_prefab_;

		/// <summary>何もアイテムが入っていない場合のアイコン</summary>
		protected Sprite sprite_null_icon_;
		/// <summary>ロックアイコン</summary>
		protected Sprite sprite_lock_icon_;

		/// <summary>
		/// Slots per row. HideAllCell writes 5 as a literal, so the two must change together.
		/// </summary>
		private const int kNumberOfIconsInLine = 5;
		/// <summary>一つのCellの高さ</summary>
		private const float kCellHeight = 114f;
		/// <summary>サムネイルをリクエストするデリゲート</summary>
		protected Func<CpBaseItemThumbnailInfo, Sprite> get_sprite_func_;
		/// <summary>サムネイルをリクエストするデリゲート</summary>
		protected Action<int, Action<Sprite, bool>> request_thumbnail_func_;
		/// <summary>スキル情報を格納する配列</summary>
		protected List<CpAuxiliaryEquipmentCellParamInfo> list_cell_param_info_;
		/// <summary>解放までのランク</summary>
		protected List<int> list_unlock_rank_;
		/// <summary>装備コンテナ</summary>
		protected CpEquipmentContainer equipment_container_;
		/// <summary>属性イメージ取得用</summary>
		protected Func<int, Sprite> get_attr_icon_func_;
        #endregion
        public Func<int, Sprite> GetAttributeIconFunction
		{
            set
            {
				get_attr_icon_func_ = value;
			}
		}
		public CpEquipmentContainer EquipmentContainer
		{
			set
			{
				equipment_container_ = value;
			}
		}

	}
}
