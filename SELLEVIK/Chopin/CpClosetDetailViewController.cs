/*
 * Drives a table view that lists closets as blocks of equipment icons. AddComponentTo attaches the
 * controller, links it to the child CpTableView and stores the cell prefabs. Row count and row
 * heights come from list_block_param_, which starts empty and is filled through ListBlockParam.
 * Per-closet names, jobs and power are read from closet_container_ by index. Cell taps record the
 * selected index and forward it to the registered handler. Long taps resolve one equipment entry
 * and route it to either the ability handler or the equipment handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/** クローゼット一覧ViewController */
    public class CpClosetDetailViewController : CpTableViewController
	{
		protected Sprite invalid_job_icon_;                         /**< メインジョブが指定されていないときのジョブアイコン */
		protected GameObject cell_prefab_;                          /**< cell の雛形となる GameObject */
		protected GameObject inner_cell_prefab_;					/**< cell 内部のアイコン群の雛形となる GameObject */
		protected List<int> index_list_;							/**< 表示するクローゼットリスト(ユーザ登録順) */
		protected Func<int, string> get_thumbnail_path_function_;	/**< 装備品サムネイルのパスを取得する delegate */
        protected Action<CpBaseItemThumbnailInfo> request_thumbnail_func_; /**< 装備品アイコンリクエスト */
        protected CpClosetContainer closet_container_ = null;       /**< クローゼット管理コンテナ */
        protected List<CpClosetDetailViewCellBlockParam> list_block_param_ = null;		/**< セルブロックのリソース群 */
		/// <summary>
		/// Stays -1 until the first tap.
		/// </summary>
		protected int now_selected_index_ = -1;						/**< 現在選択しているクローゼットの index_list_ での位置 */

		/// <summary>
		/// Serves as the initial capacity of list_block_param_ and as the number of cached cells
		/// reported to the table view.
		/// </summary>
		private static readonly int kCellLimitCount = 5;			/**< cell をキャッシュする最大数 */

		/**
		 * コンポーネントを追加する
		 * @param[in] target 対象 GameObject
		 */
		public static CpClosetDetailViewController AddComponentTo(GameObject target, GameObject prefab, GameObject inner_prefab)
		{
			var component = target.AddComponent<CpClosetDetailViewController>();
			
			// GetComponentInChildren also searches target itself, so the table view may sit on the
			// same object.
			component.table_view_ = target.GetComponentInChildren<CpTableView>();
			// Capacity only; the list is empty, so the table shows 0 rows until blocks are added.
			component.list_block_param_ = new List<CpClosetDetailViewCellBlockParam>(kCellLimitCount);

			component.table_view_.ViewController = component;
			component.cell_prefab_ = prefab;					// cell の雛形を登録
			component.inner_cell_prefab_ = inner_prefab;		// cell 内アイコン群の雛形を登録
			
			return component;
		}

		/**
		 * クローゼットが有効かどうか
		 * @param[in] index クローゼットの番号
		 * @return 指定した番号のクローゼットが有効かどうか
		 */
		public bool IsValidSet(int index)
		{
			if (index < 0) {
				return false;
			}
			
			// Bounds checks come first; for example, with 3 closets, index 3 returns false without
			// touching the list.
			if (index >= closet_container_.List.Count) {
				return false;
			}
			
			return closet_container_.List [index].IsValid ();
		}

		/**
		 * クローゼットの名前を取得
		 * @param[in] index クローゼットの番号
		 * @return 指定した番号のクローゼットの名前
		 */
		public string GetSetNameAtIndex(int index)
		{
			// Unlike IsValidSet, this does no range check, so callers should pass an index that
			// IsValidSet accepts.
			return closet_container_.List [index].ClosetName;
		}

		/**
		 * メインジョブの名称を取得
		 * @param[in] index クローゼットの番号
		 * @return 指定した番号のクローゼットに登録されたメインジョブの名称
		 */
		public string GetJobNameAtIndex(int index)
		{
			return closet_container_.List [index].MainJobName;
		}

		/**
		 * 合計パワーを取得
		 * @param[in] index クローゼットの番号
		 * @return 指定した番号のクローゼットの合計パワー
		 */
		public string GetTotalValueAtIndex(int index)
		{
			// Power is formatted with default ToString, so cells receive text, not a number.
			return closet_container_.List [index].TotalPower.ToString();
		}

		/**
		 * 操作有効時の名前とパワーの色を取得
		 */
		public Color GetValidSetColor()
		{
			return Color.black;
		}

		public Color GetInValidSetColor()
		{
			// Returns the same black as GetValidSetColor, so valid and invalid set names look
			// alike.
			return Color.black;
		}

		/**
		 * 操作有効時の装備アイコンの色を取得
		 */
		public Color GetValidColor()
		{
			return Color.white;
		}

		/**
		 * 操作無効時の装備アイコンの色を取得
		 */
		public Color GetInValidColor()
		{
			return Color.gray;
		}

		public CpClosetDetailViewCellBlockParam GetCellBlockParamAtIndex(int index)
		{
			return list_block_param_ [index];
		}

		// 外部からブロック内の Cell を生成する
		public GameObject CreateBlockInnerCell()
		{
			// Returns null without a prefab, and callers must handle that case.
			if (null != inner_cell_prefab_) {
				return GameObject.Instantiate (inner_cell_prefab_);
			}
			
			return null;
		}

		/**
		 * cell を生成する
		 * @return 生成した cell
		 */
		protected override GameObject CreateCell()
		{
			var cell = GameObject.Instantiate (cell_prefab_);
			
			//装備品情報設定コンポーネント更新
			var component = cell.GetComponent<CpClosetDetailViewCell>();
			// Adds the cell component when the prefab lacks one, so every created cell can hold
			// its controller and callbacks.
			if (null == component) {
				component = CpClosetDetailViewCell.AddComponentTo(cell);
			}
			
			component.ClosetListController = this;
			// Routes the cell's taps back to this controller, which then forwards them to the
			// external handlers.
			component.SetTapCallback( OnCellTapped );
			component.SetLongTapCallback( OnLongTappedCell );

			return component.gameObject;
		}

		/**
		 * 指定する Cell を何個に limit するか取得する
		 */
		public override int GetReserveCacheCount()
		{
			return kCellLimitCount;
		}


		/**
		 * 指定の cell の大きさを決める
		 * @param[in] index cell の位置
		 * @return cell の大きさ
		 */
		public override float CellSizeForRowAtIndexPath(int index)
		{
			// An index past the block list gets height 0 instead of an exception.
			if (list_block_param_.Count <= index) {
				return 0;
			}
			return list_block_param_ [index].GetNeedHeight ();
		}

		//セル数を応答する
		public override int NumberOfRowsInSection()
		{
			// A null list reports zero rows.
			if (null == list_block_param_) {
				return 0;
			}
			return list_block_param_.Count;
		}
		
		/**
		 * cell 消す時のイベントハンドラ
		 * @param[in] index 右上の cell から数えて何番目か
		 */
		public override void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			var component = GetCellAtIndex(index) as CpClosetDetailViewCell;
			if (null == component) {
				return;
			}	
		}

		/**
		 * cell で使われている GameObject
		 * @param[in] index 右上の cell から数えて何番目か
		 * @return cell
		 */
		public override ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			// Out-of-range rows return null rather than a cell.
			if (list_block_param_.Count <= index) {
				return null;
			}

			var component = GetCellAtIndex(index) as CpClosetDetailViewCell;
			if (null == component) {
				return null;
			}		
			
			// Reassigned on every request so a reused cell points to its current row.
			component.BlockIndex = index;
			
			return component;
		}

		/**
		 * tap イベントハンドラを外部に公開する
		 * @param[in] target 選択された cell
		 */
		private event Action<int> OnTapCell;
		/// <summary>
		/// Stores the index before notifying, so the handler and later reads see the same
		/// selection.
		/// </summary>
		protected void OnCellTapped( int closet_index )
		{
			// 今選択した番号をハンドラに送る
			now_selected_index_ = closet_index;
			
			if (null != OnTapCell) {
				OnTapCell(now_selected_index_);
			}
		}

        /**
         * ロングタップイベントを外部に公開する
         * @param[in] target 選択された cell
         */
        private event Action<UInt64> OnLongTapCell;
        private event Action<EnumDefine.ASSET_CATEGORY, UInt64> OnLongTapAbilityCell;
        protected void OnLongTappedCell(int block_index, int line_index, int icon_index)
        {
            // If no equipment handler is registered, every long tap is ignored, ability taps
            // included.
            if( OnLongTapCell != null ) {
                CpClosetDetailViewCellBlockParam param = ListBlockParam[block_index];
                int index = line_index * CpClosetDetailViewCell.kNumberOfIconsInLine + icon_index;
                // Command and passive abilities go to the ability handler with their category; all
                // other items go to the equipment handler.
                if (param.EquipmentList[index].AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || param.EquipmentList[index].AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
                    if (OnLongTapAbilityCell != null) {
                        OnLongTapAbilityCell(param.EquipmentList[index].AssetCategory, param.EquipmentList[index].UserEquipmentId);
                    }
                } else {
                    OnLongTapCell(param.EquipmentList[index].UserEquipmentId);
                }
            }
        }
        
        protected override void Update()
        {
            base.Update();
        }

		/**
		 * tap したイベントを登録する
		 * @param[in] callback tap イベントのハンドラー
		 */
		public void SetOnTapCell(Action<int> callback)
		{
			// Plain assignment replaces any earlier handler rather than adding one.
			OnTapCell = callback;
		}

        /**
         * longtap したイベントを登録する
         * @param[in] callback longtap イベントのハンドラー
         */
        public void SetOnLongTapCell(Action<UInt64> callback)
        {
            // Also replaces the previous handler, and a null callback here silences all long taps.
            OnLongTapCell = callback;
        }

        public void SetOnLongTapAbilityCell(Action<EnumDefine.ASSET_CATEGORY, UInt64> callback)
        {
            OnLongTapAbilityCell = callback;
        }

       
        /** プロパティ: ジョブ不正時のジョブアイコン取得/設定 */
        public Sprite InValidJobIcon {
            get { return invalid_job_icon_; }
            set { invalid_job_icon_ = value; }
        }

		/** プロパティ: クローゼットのインデックス番号リスト取得 */
		public List<int> IndexList {
			get { return index_list_; }
		}

		/** プロパティ: サムネイルパス取得関数の外部設定 */
		public Func<int, string> GetThumbnailPathFunction {
			set { get_thumbnail_path_function_ = value; }
		}

        /** プロパティ: アイコンの非同期読み込みリクエスト登録 */
        public Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction {
            get { return request_thumbnail_func_; }
			set { request_thumbnail_func_ = value; }
        }

		/** プロパティ: クローゼットコンテナ設定 */
		public CpClosetContainer ClosetContainer {
			// Must be set before any index-based lookup, because those methods read the container
			// directly.
			set { closet_container_ = value; }
		}

		/** プロパティ: 各 Closet 内の状態を取得する */
		public List<CpClosetDetailViewCellBlockParam> ListBlockParam {
			// Returns the live list, so blocks the caller adds change the row count and heights
			// directly.
			get { return list_block_param_; }
		}
		
    }
}
