/*
 * Shows one notice in full. SetUp fills the header texts, shows the link button only when the
 * detail has a link, formats the open time and then rebuilds the body. The body is split on
 * <sprite> markers. Each kept piece becomes a copy of a hidden template Text under a fresh inner
 * container, stacked downward by its preferred height. Show and Hide toggle the GameObject and
 * raise OnShowed or OnHid, and the back button hides the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;


namespace SELLEVIK.Chopin
{
	/// <summary>お知らせ一覧での詳細表示</summary>
	public class CpInformationDetail : ICpUIBase
	{
		public event Action<ICpUIBase> OnShowed;        //アニメーション表示後に呼ばれる
		public event Action<ICpUIBase> OnHid;        //Hidアニメーション後に呼ばれる

		[SerializeField]
		private Button		btn_back_;	// 戻るボタン
		[SerializeField]
		private Button		btn_link_;	// リンクボタン
		[SerializeField]
		private GameObject 	anchor_container_;	// info_dataを表示するためのView Containerのルート
		[SerializeField]
		private Text		category_text_;	// 表記用のカテゴリーテキスト
		[SerializeField]
		private Text		title_text_;	// 表記用のタイトルテキスト
		[SerializeField]
		private Text		date_text_;	// 表記用の日付テキスト
		[SerializeField]
		private Text		detail_scroll;
		private InformationDetailData	detail_data_; 	// 表示内容
		private Text		base_text_; 	// 表示内容
		private GameObject	inner_container_;
		/// <summary>
		/// Running y offset for the next body piece. SetUp resets it to 0 and each placed piece
		/// lowers it by that piece's height.
		/// </summary>
		private float		begin_pos_y;	// 開始位置

		/// <summary>
		/// セットアップ
		/// </summary>
		public void SetUp(InformationData info, InformationDetailData data)
		{
			// The template is looked up once by child name and hidden, so only its copies appear.
			if(base_text_ == null) {
				base_text_ = anchor_container_.transform.FindChild("TextBase").GetComponent<Text>();
				base_text_.gameObject.SetActive(false);
			}
			detail_data_ = data;
			if(string.IsNullOrEmpty(detail_data_.Link)) {
				btn_link_.gameObject.SetActive(false);
				// With no link the back button sits at the origin; with a link it moves 120 units
				// left.
				btn_back_.transform.localPosition = Vector3.zero;
			} else {
				btn_link_.gameObject.SetActive(true);
				btn_back_.transform.localPosition = new Vector3(-120, 0, 0);
			}
			// 情報をセット
			category_text_.text = info.CategoryTitle;
			
			title_text_.text = info.Title;
			
			if(info.OpenDateTime > 0) {
				// OpenDateTime is read as seconds since the Unix epoch in UTC and converted to
				// local time before display.
				var base_time =  new DateTime(1970, 1, 1, 0,0,0, DateTimeKind.Utc);
				
				var open_time = base_time.AddSeconds(info.OpenDateTime).ToLocalTime();
				// Year, month and day without zero padding, followed by 24-hour time with
				// two-digit hours, minutes and seconds.
				date_text_.text = open_time.ToString("yyyy年M月d日 HH:mm:ss");
			} else {
				date_text_.text = string.Empty;
			}

			// Reset before the rebuild so the first piece starts at the top.
			begin_pos_y = 0;
			BuildContent();
		}

		public bool IsVisible {
			get { return gameObject.activeSelf; }
		}

		public void Show()
		{
			gameObject.SetActive(true);
			CompleteShowTween();
		}
		
		private void CompleteShowTween()
		{
			if ( OnShowed != null )
			{
				OnShowed(this);
			}
		}

		public void Hide()
		{
			CompleteHideTween();
		}
		
		private void CompleteHideTween()
		{
			gameObject.SetActive(false);
			CompleteHide();
			
			if ( OnHid != null )
			{
				OnHid(this);
			}
		}

		private void CompleteHide()
		{
		}

		private void OnClickBack()
		{
			Hide();
		}

		private void OnClickLink()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
		}

		private void BuildContent()
		{
			// inner_containerを置き換えれば良い
			if(inner_container_ != null) {
				// The old container and every piece under it are destroyed, so repeated SetUp
				// calls replace the content instead of adding to it.
				Destroy(inner_container_);
				inner_container_ = null;
			}
			inner_container_ = new GameObject();
			inner_container_.name = "inner";
			inner_container_.transform.parent = anchor_container_.transform;
			inner_container_.transform.localPosition = Vector3.zero;
			inner_container_.transform.localScale = Vector3.one;

			// Regex.Split with no capture groups drops the markers, and odd-index pieces are
			// skipped. For example, "a<sprite>b<sprite>c" splits into a, b, c; a and c are shown
			// and b is not.
			var reg = new Regex(@"<sprite>");
			var strs = reg.Split(detail_data_.InformationDetail);
			for(var i=0; i < strs.Length; i++) {
				var str = strs[i];
				if((i % 2) != 0) {	// スプライト表示用の文字列は奇数にしか入ってない
					continue;
				}
				// Empty pieces, such as the one before a leading marker, create nothing and leave
				// the offset unchanged.
				if(! string.IsNullOrEmpty(str)) {
					var t = Instantiate(base_text_.gameObject).GetComponent<Text>();
					t.transform.parent = inner_container_.transform;
					// Every piece is placed at begin_pos_y, which moves down by the height of each
					// piece.
					t.transform.localPosition = new Vector3(0, begin_pos_y, 0);
					t.transform.localScale = Vector3.one;
					t.gameObject.SetActive(true);
					t.text = str;
					// Example: pieces 30 and 45 high land at y = 0 and y = -30, leaving the offset
					// at -75.
					begin_pos_y -= t.preferredHeight;
				}
			}
		}
	}
}
