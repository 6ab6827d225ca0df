/*
 * Cell and controller components for a crystal shop table. Each cell shows one ShopCellInfo (name
 * with an optional hex colour, crystal count, price, buy button state and thumbnail) and tells a
 * tap from a long tap. The controller supplies one row per list item to a CpTableView and relays
 * the cells' tap, long-tap and image-load events through its own events. CellForRowAtIndexPath
 * subscribes to a cell when it is shown and DidEndDisplayingCellForRowAtIndexPath unsubscribes.
 * Loading images is left to the OnLoadSprite handler, which receives the path and the cell and can
 * answer with SetThumb.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// クリスタル購入ショップセル
    /// </summary>
    public class CpShopCrystalBuyTableViewCell : CpTableViewCell
    {
		/// <summary>
		/// Hold time in seconds before OnDown's delayed call fires OnLongTap.
		/// </summary>
		private const float kLongTapJudgeTime = 0.500f;
		//
		#region Editor Section...
		//
		[SerializeField] private Image item_image;					// 商品画像
		[SerializeField] private Text item_name_text;				// 商品名
		[SerializeField] private Text crystal_num_text;				// クリスタル数
		[SerializeField] private Text price_text;					// 価格
		[SerializeField] private Button buy_btn;					// 購入ボタン
		//
		#endregion...
		//
		#region Public Prop
		//
		public ShopCellInfo ShopCrystalBuyInfo {					// セル情報
			// Must be set before Layout, which reads it without a null check.
			get	{ return info; }
			set { info = value; }
		}
		//
		public int CellIndex {										// セルのインデックス
			get { return cell_index_; }
			set { cell_index_ = value; }
		}
        #endregion...
		//
		#region Public Event
		//
		public event Action<ShopCellInfo> OnTapCell;				// セルタップ時
		public event Action<ShopCellInfo> OnLongTapCell;			// セルロングタップ時
        /// <summary>
        /// Raised from Layout with the thumbnail path and this cell, so the handler can call
        /// SetThumb later.
        /// </summary>
        public event Action<string, CpShopCrystalBuyTableViewCell> OnLoadSprite;	// 画像ロード時
		#endregion...
		//
		#region Private Prop
		//
		private ShopCellInfo info;					// セル情報
        private int cell_index_;					// セルのインデックス
		/// <summary>
		/// Set when the long tap fires, so the click on release is ignored; OnDown resets it.
		/// </summary>
		private bool is_long_tap_;					// ロングタップ判定
		#endregion...
		//
		#region Public Function
		//
        public CpShopCrystalBuyTableViewCell()
        {
        }
		//
		/// <summary>
		/// 指定ゲームオブジェクトにこのコンポーネントが存在していなければアタッチして処理続行
		/// </summary>
		/// <param name="target">対象ゲームオブジェクト</param>
		/// <returns>セルクラスのインスタンス</returns>
        public static CpShopCrystalBuyTableViewCell AddComponentTo(
            GameObject target)
        {
			// Reuses an existing cell component if present, otherwise adds one.
			CpShopCrystalBuyTableViewCell obj =
                target.GetComponent<CpShopCrystalBuyTableViewCell>();
            if (obj == null)
            {
                obj = target.AddComponent<CpShopCrystalBuyTableViewCell>();
            }
            return obj;
        }
		//
		/// <summary>
		/// セル情報を元に再描画
		/// </summary>
        public override void Layout()
        {
			// 商品名の色情報が取得できる場合は設定。解析できない場合は黒で表示
			if (!String.IsNullOrEmpty(info.TitleColorCode) && info.TitleColorCode.Length >= 8) {
				// Reads the colour as RRGGBBAA hex pairs, each divided by 255; "FF800080" gives
				// (1, 0.502, 0, 0.502). Characters after the eighth are ignored. Codes shorter
				// than eight characters leave the current colour unchanged, and only a
				// FormatException falls back to black.
				try {
					float red	= (float)System.Int32.Parse(info.TitleColorCode.Substring(0, 2),
								  System.Globalization.NumberStyles.HexNumber) / 255;
					float green	= (float)System.Int32.Parse(info.TitleColorCode.Substring(2, 2),
								  System.Globalization.NumberStyles.HexNumber) / 255;
					float blue	= (float)System.Int32.Parse(info.TitleColorCode.Substring(4, 2),
								  System.Globalization.NumberStyles.HexNumber) / 255;
					float alpha	= (float)System.Int32.Parse(info.TitleColorCode.Substring(6, 2),
								  System.Globalization.NumberStyles.HexNumber) / 255;
					item_name_text.color = new Color(red, green, blue, alpha);
				} catch (FormatException) {
					item_name_text.color = new Color(0f, 0f, 0f, 1f);
				}
			}
			item_name_text.text = info.ItemName;
			// For example, a CrystalNum of 30 shows as "x30".
			crystal_num_text.text = "x" + info.CrystalNum;
			// A preformatted price string takes priority; otherwise the numeric price is shown
			// after a yen sign.
			if (!String.IsNullOrEmpty(info.PriceString)) {
				price_text.text = info.PriceString;
			} else {
				price_text.text = "￥" + info.Price;
			}
			buy_btn.interactable = info.BuyFlag;
			// 画像を持つ場合のみロードファンクションを通して、処理を親クラスに委任
            if (!String.IsNullOrEmpty(info.ThumbPath)) {
                // With an empty path or no subscriber, the image is left as it was.
                if (OnLoadSprite != null) {
                    OnLoadSprite(info.ThumbPath, this);
                }
            }

        }
		//
		/// <summary>
		/// 画像のセット
		/// </summary>
		/// <param name="sprite">スプライト画像</param>
		public void SetThumb(Sprite sprite) {
			if (item_image != null)
			{
				item_image.sprite = sprite;
			}
		}
		//
		/// <summary>
		/// オブジェクト破棄時
		/// </summary>
		private void OnDestroy()
		{
		}

		#endregion...
		//
		#region Ugui Event Function
		//
		/// <summary>
		/// タッチ検出
		/// </summary>
		public void OnDown()
		{
			// ロングタップ判定を初期化し、一定時間経った時にロングタップ判定時処理を呼び起こす
			is_long_tap_ = false;
			// The call is made by method name, so it depends on OnLongTap keeping that name.
			this.Invoke("OnLongTap", kLongTapJudgeTime);
		}
		//
		/// <summary>
		/// クリック検出
		/// </summary>
		public void OnClick()
		{
			// ロングタップ判定されている時は処理を行わない
			if (is_long_tap_) return;
			// ロングタップ判定の前にクリックされていた場合はロングタップ処理が行われないようにする
			this.CancelInvoke();
			// Reached only before the long tap fired; the CancelInvoke just above stops the
			// pending OnLongTap, so a release under 0.5 seconds gives only a tap.
			if (OnTapCell != null) {
				OnTapCell(info);
			}
		}
		//
		/// <summary>
		/// ロングタップ検出
		/// </summary>
		public void OnLongTap()
		{
			is_long_tap_ = true;
			if (OnLongTapCell != null) {
				OnLongTapCell(info);
			}
		}
		//
		#endregion...
	}


	public class CpShopCrystalBuyTableViewController : CpTableViewController
    {
        /// <summary>
        /// Every row uses this height, whatever its index.
        /// </summary>
        [SerializeField, TooltipAttribute("CELL縦幅")]
        private float item_height_ = 100.0f;

        #region Public Prop
        //

        /// <summary>
        /// ソート・絞込み後インデックスリスト
        /// </summary>
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }

        //
        #endregion...


        #region Private Prop
        //
        private const int kNumberOfIconsInLine = 1;

        /// <summary>
        /// Set by AddComponentTo; CreateCell instantiates it.
        /// </summary>
        [SerializeField, TooltipAttribute("cell_prefab_")]
        private UnityEngine.Object cell_prefab_;
        private List<int> index_sort_list_;
        protected UnityEngine.UI.ScrollRect scroll_rect_script_;
        // ショップリスト
        private List<ShopCellInfo> shop_list_;
        // セットアップ済みか
        private bool setuped;

        //
        #endregion...


        #region Public Event
        //

        public event Action<ShopCellInfo> OnTapCell;
        public event Action<ShopCellInfo> OnLongTapCell;
        public event Action<string, CpShopCrystalBuyTableViewCell> OnLoadSprite;

        #endregion...


        #region Public Function
        //

        /// <summary>
        /// 指定ゲームオブジェクトにこのコンポーネントが存在していなければアタッチし、初期化処理
        /// </summary>
        /// <param name="target">対象ゲームオブジェクト</param>
        /// <returns>ショップクラスのインスタンス</returns>
        public static CpShopCrystalBuyTableViewController AddComponentTo(
            GameObject target,
            UnityEngine.Object prefab)
        {
            // Always adds a new controller, with no check for an existing one. It finds the
            // CpTableView and ScrollRect among the target's children and registers itself as the
            // table's view controller.
            CpShopCrystalBuyTableViewController obj = target.AddComponent<CpShopCrystalBuyTableViewController>();

            obj.table_view_ = target.GetComponentInChildren<CpTableView>();
            obj.table_view_.ViewController = obj;
            obj.cell_prefab_ = prefab;
            obj.scroll_rect_script_ = target.GetComponentInChildren<UnityEngine.UI.ScrollRect>();
            return obj;
        }
        //
        #endregion...


        #region Private Function
        //
        /// <summary>
        /// 実行可能化時処理
        /// </summary>
        void Awake()
        {
        }

        //
        /// <summary>
        /// 新規データ登録
        /// </summary>
        /// <param name="list">ショップリスト</param>
        public void SetRecord(List<ShopCellInfo> list)
        {
            // セットアップ未実施かつリスト数が0や-1の場合は無視
            if (!setuped && list.Count <= 0)
            {
                // Before the first successful call, an empty list is ignored and the table is not
                // built.
                return;
            }

            if (list_cell_cache_ != null)
            {
                HideAllCell();
            }
            // Keeps the caller's list by reference; rows read it directly by index.
            shop_list_ = list;

            if (IndexSortList != null)
            {
                IndexSortList.Clear();
            }

            // Identity order, so three items give [0, 1, 2].
            List<int> idx_list = new List<int>(list.Count);
            for (int idx = 0; idx < list.Count; idx++)
            {
                idx_list.Add(idx);
            }

            IndexSortList = idx_list;

            // テーブルビューの登録と再作成
            TableView.Setup();
            Setup();

            // The first successful call sets up the table view and controller a second time and
            // marks the controller as set up; later calls set up once and then relayout.
            if (!setuped)
            {
                // ここ実行しないとビルド時Awake未実行
                setuped = true;
                TableView.Setup();
                Setup();

            }
            else
            {
                // テーブルビューの再調整（スクロール解除やセルフォース再生成含む）
                TableView.ReLayout();
            }
        }

        //
        void OnDisable()
        {
        }

        //
        protected override GameObject CreateCell()
        {
            // Instantiates the prefab and attaches the cell component if the prefab lacks it.
            GameObject original = UnityEngine.Object.Instantiate(cell_prefab_) as GameObject;

            CpShopCrystalBuyTableViewCell new_cell = CpShopCrystalBuyTableViewCell.AddComponentTo(original);

            return new_cell.gameObject;
        }

        //
        /// <summary>
        /// セルの縦幅作成
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <returns>縦幅</returns>
        public override float CellSizeForRowAtIndexPath(int index)
        {

            return item_height_;
        }

        //
        /// <summary>
        /// セル数取得
        /// </summary>
        /// <returns>セル数</returns>
        public override int NumberOfRowsInSection()
        {
            if (index_sort_list_ == null)
            {
                return 0;
            }
            // One icon per line, so the row count equals the item count.
            return index_sort_list_.Count / kNumberOfIconsInLine;
        }

        //
        /// <summary>
        /// 再表示時イベント
        /// </summary>
        /// <param name="index"></param>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // Undoes the subscriptions made in CellForRowAtIndexPath, so reused cells do not
            // accumulate handlers.
            CpShopCrystalBuyTableViewCell cell = GetCellAtIndex(index) as CpShopCrystalBuyTableViewCell;
            if (null == cell) return;
            cell.OnTapCell -= OnCellTaped;
            cell.OnLongTapCell -= OnCellLongTaped;
            cell.OnLoadSprite -= OnLoadSpriteCall;
        }

        //
        /// <summary>
        /// 指定インデックスのセル情報を取得
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <returns>セルクラス</returns>
        override public ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            CpShopCrystalBuyTableViewCell cell = GetCellAtIndex(index) as CpShopCrystalBuyTableViewCell;
            if (null == cell)
            {
                return null;
            }
            // The row index reads shop_list_ directly; this matches the data order because
            // IndexSortList is the identity.
            cell.ShopCrystalBuyInfo = shop_list_[index];
            cell.CellIndex = index;

            cell.OnTapCell += OnCellTaped;
            cell.OnLongTapCell += OnCellLongTaped;
            cell.OnLoadSprite += OnLoadSpriteCall;
            return cell;
        }

        /// <summary>
        /// The controller relays the cell events, so outside code subscribes once here instead of
        /// on each cell.
        /// </summary>
        private void OnLoadSpriteCall(string path, CpShopCrystalBuyTableViewCell cell)
        {
            if (OnLoadSprite != null)
            {
                OnLoadSprite(path, cell);
            }
        }

		private void OnCellTaped(ShopCellInfo info) {
			if (OnTapCell != null) {
				OnTapCell(info);
			}
		}
		private void OnCellLongTaped(ShopCellInfo info) {
			if (OnLongTapCell != null) {
				OnLongTapCell(info);
			}
		}

        #endregion...

    }
}
