/*
 * Shows one notice in a popup. SetUp writes the title, category, open date and category color,
 * wires the link and close buttons, and lays the detail body out in the scroll content. The body
 * is split at each <sprite> tag into alternating text pieces and sprite paths. Build places them
 * one under another and waits for each sprite to load before moving on, so the pieces keep their
 * order. Link and close taps go to the callbacks given to SetUp.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class CpInformationDetailPopup : CpApplicationPopupUIBase 
	{
		/// <summary>
		/// 閉じるボタン(真ん中下)
		/// </summary>
		[Tooltip("閉じるボタン(真ん中下)を指定")]
		[SerializeField]
		private Button close_btn_2_;

		/// <summary>
		/// リンクボタン
		/// </summary>
		[Tooltip("リンクボタンを指定")]
		[SerializeField]
		private Button link_btn_;

		/// <summary>
		/// リンクボタンのラベル
		/// </summary>
		[Tooltip("リンクボタンのラベル")]
		[SerializeField]
		private Text link_text_var;

		/// <summary>
		/// ScrollRect
		/// </summary>
		[Tooltip("スクロールレクトを指定")]
		[SerializeField]
		ScrollRect scroll_rect_;

		/// <summary>
		///  テキストオブジェクト
		/// </summary>
		[Tooltip("基となるテキストオブジェクト")]
		[SerializeField]
		Text base_text_;

		/// <summary>
		///  Imageオブジェクト
		/// </summary>
		[Tooltip("基となるImageオブジェクト")]
		[SerializeField]
		Image base_image_;

		/// <summary>
		/// Content
		/// </summary>
		[Tooltip("コンテナ")]
		[SerializeField]
		RectTransform inner_base;

		/// <summary>
		/// タイトルのText
		/// </summary>
		[Tooltip("タイトルのTextを指定")]
		[SerializeField]
		Text title_text_;

		/// <summary>
		/// カテゴリのText
		/// </summary>
		[Tooltip("カテゴリのTextを指定")]
		[SerializeField]
		Text category_text_;

		/// <summary>
		/// 日付のText
		/// </summary>
		[Tooltip("日付のTextを指定")]
		[SerializeField]
		Text date_text_;

		/// <summary>
		/// カテゴリの色用カラー背景
		/// </summary>
		[Tooltip("カテゴリ背景")]
		[SerializeField]
		Image category_text_bg_color_var;

		/// <summary>
		/// お知らせ詳細情報
		/// </summary>
		private InformationDetailData detail_data_;

		/// <summary>
		/// リンクボタン押下コールバック
		/// </summary>
		private Action<InformationDetailData> link_callback_;

		/// <summary>
		/// クローズボタン押下コールバック
		/// </summary>
		private Action close_callback_;

		/// <summary>
		/// Clone of inner_base that holds the placed pieces; it is replaced on each BuildContent.
		/// </summary>
		private GameObject inner_container_;

		/// <summary>
		/// Y of the next piece inside inner_container_; it starts at 0 and goes negative as pieces
		/// are added.
		/// </summary>
		private float begin_pos_y;


		/// <summary>
		/// Body pieces from the split: even indices are text and odd indices are sprite paths.
		/// current_build_index_ is the next piece to place.
		/// </summary>
		private string[] substrings_;
		private int current_build_index_;

		public void SetUp(InformationData info, InformationDetailData data, Action close_callback, Action<InformationDetailData> link_callback)
		{
			// Templates are hidden so that only their clones show.
			base_text_.gameObject.SetActive (false);
			inner_base.gameObject.SetActive (false);

			this.close_callback_ = close_callback;
			this.link_callback_ = link_callback;

			this.detail_data_ = data;

			// 閉じるボタンの位置
			RectTransform close_2_rect = close_btn_2_.GetComponent<RectTransform> ();
			Vector2 close_2_rect_new_pos = close_2_rect.anchoredPosition;

			// The link button shows only when the detail has a link, labeled with LinkBtnLabel.
			if ( string.IsNullOrEmpty( detail_data_.Link ) )
			{
				link_btn_.gameObject.SetActive (false);
			} else 
			{
				link_btn_.gameObject.SetActive (true);
				this.link_text_var.text = this.detail_data_.LinkBtnLabel;
			}

			category_text_.text = info.CategoryTitle;
			title_text_.text = info.Title;

			// OpenDateTime is Unix seconds; 0 or less means no date, and the text is cleared.
			if (info.OpenDateTime > 0L) 
			{
				DateTime begin_time = CpGlobalTime.kUnixEpoch.AddSeconds (info.OpenDateTime).ToLocalTime ();
				date_text_.text = begin_time.ToString ("yyyy年M月d日 HH:mm:ss");
			} else 
			{
				// Open日付がない
				date_text_.text = string.Empty;
			}

			// Reset before BuildContent so that a new body starts at the top.
			begin_pos_y = 0f;

			// テキスト配置
			this.BuildContent();

			close_btn_2_.onClick.RemoveAllListeners ();
			close_btn_2_.onClick.AddListener (OnClickClose);

			link_btn_.onClick.RemoveAllListeners ();
			link_btn_.onClick.AddListener (OnClickLink);

			// カテゴリ色変更
			string current_color = info.CategoryTitleColor;

			// Reads the first 8 characters as RRGGBBAA hex, so FF8000FF gives r 1, g about 0.502,
			// b 0 and a 1. Non-hex digits throw FormatException and give white. A null, empty or
			// shorter string leaves the previous color.
			if (!string.IsNullOrEmpty (current_color) && current_color.Length >= 8) 
			{
				// RGBA形式のカラーをUnityのColorに変換
				try
				{
					float r = int.Parse (current_color.Substring (0, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
					float g = int.Parse (current_color.Substring (2, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
					float b = int.Parse (current_color.Substring (4, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
					float a = int.Parse (current_color.Substring (6, 2), System.Globalization.NumberStyles.HexNumber) / 255f;

					category_text_bg_color_var.color = new Color (r, g, b, a);
				} catch (System.FormatException) {
					category_text_bg_color_var.color = new Color (1f, 1f, 1f, 1f);
				}
			}
		}

		private void BuildContent()
		{
			if ( this.inner_container_ != null )
			{
				GameObject.Destroy (this.inner_container_);
				this.inner_container_ = null;
			}

			// The earlier container is destroyed before a fresh clone is made, so the body is
			// never doubled.
			this.inner_container_ = UnityEngine.Object.Instantiate (inner_base.gameObject);
			this.inner_container_.name = "inner";

			RectTransform rect = this.inner_container_.GetComponent<RectTransform> ();
			rect.anchoredPosition = Vector2.zero;
			rect.SetParent (scroll_rect_.content.transform, false);

			this.inner_container_.SetActive (true);

			if (!string.IsNullOrEmpty (detail_data_.InformationDetail)) {
				// 分割
				System.Text.RegularExpressions.Regex split_re = new System.Text.RegularExpressions.Regex("<sprite>");

				// The split keeps empty pieces, so A<sprite>img<sprite>B gives A, img, B. An empty
				// body builds nothing and leaves the content height unchanged.
				substrings_ = split_re.Split(detail_data_.InformationDetail);

				this.current_build_index_ = 0;

				this.Build ();
			}
		}

		private void Build()
		{
			// After the last piece, the content height is set to the total placed height; pieces
			// of 120 and 300 leave begin_pos_y at -420 and give 420.
			if (this.current_build_index_ >= substrings_.Length) 
			{
				RectTransform rect = scroll_rect_.content.GetComponent<RectTransform> ();
				Vector2 new_pos = rect.sizeDelta;
				new_pos.y = -begin_pos_y;
				rect.sizeDelta = new_pos;
				return;
			}

			string string_or_texture_id = substrings_ [this.current_build_index_];

			// 奇数が画像
			if ((this.current_build_index_ % 2) != 0) 
			{
				// 画像
				LoadSprite (string_or_texture_id, (Sprite[] sps) => 
					{
						// Build continues only inside the load callback, so later pieces wait for
						// the image; a failed or empty load skips the image but still advances.
						if(sps != null && sps.Length > 0)
						{
							Image buf = UnityEngine.Object.Instantiate (base_image_);

							RectTransform buf_rect = buf.GetComponent<RectTransform> ();

							buf_rect.SetParent (inner_container_.transform, false);
							buf.transform.localPosition = new Vector3 (0f, begin_pos_y, 0f);
							buf.transform.localScale = Vector3.one;
							buf.gameObject.SetActive (true);

							buf.sprite = sps[0];
							// Pixel size is the sprite bounds times pixelsPerUnit, and begin_pos_y
							// moves down by the same height.
							buf_rect.sizeDelta = new Vector2(sps[0].bounds.size.x * sps[0].pixelsPerUnit, sps[0].bounds.size.y * sps[0].pixelsPerUnit);

							begin_pos_y -= sps[0].bounds.size.y * sps[0].pixelsPerUnit;
						}

						this.current_build_index_++;

						this.Build();
					}
				);
			} 
			else 
			{
				// 文字列
				if (!string.IsNullOrEmpty (string_or_texture_id)) 
				{
					Text buf = UnityEngine.Object.Instantiate (base_text_);

					buf.GetComponent<RectTransform> ().SetParent (inner_container_.transform, false);
					buf.transform.localPosition = new Vector3 (0f, begin_pos_y, 0f);
					buf.GetComponent<RectTransform> ().localScale = base_text_.GetComponent<RectTransform> ().localScale;
					buf.gameObject.SetActive (true);

					buf.text = string_or_texture_id;

					// Height is preferredHeight scaled by the y scale copied from the template.
					begin_pos_y -= buf.preferredHeight * buf.GetComponent<RectTransform> ().localScale.y;
				}
				// Empty text pieces place nothing but still advance the index.
				this.current_build_index_++;
				this.Build();
			}
		}

		/// <summary>
		/// リンクボタンタップ
		/// </summary>
		private void OnClickLink()
		{
			if (link_callback_ != null) 
				{
				link_callback_ (this.detail_data_);
				}
		}

		/// <summary>
		/// クローズボタンタップ
		/// </summary>
		private void OnClickClose()
		{
			if (this.close_callback_ != null) 
				{
				this.close_callback_ ();
			}
		}

		protected override void OnDestroy ()
		{
			close_btn_2_.onClick.RemoveAllListeners ();
			link_btn_.onClick.RemoveAllListeners ();

			base.OnDestroy ();
		}

		public override void Open ()
		{
			// コンテンツの移動を戻ししておく
			RectTransform rect = this.scroll_rect_.content.GetComponent<RectTransform> ();
			// Only y is reset, so the body starts at the top; scrolling stays off until
			// CompleteOpenAnimation.
			Vector2 new_pos = rect.anchoredPosition;
			new_pos.y = 0f;
			rect.anchoredPosition = new_pos;

			// スクロールを一時無効に
			scroll_rect_.enabled = false;

			base.Open();
		}

		public override void CompleteOpenAnimation ()
		{
			base.CompleteOpenAnimation ();
			// スクロールを有効に
			scroll_rect_.enabled = true;
		}


		public override void Close ()
		{
			// Scrolling is turned off while closing.
			scroll_rect_.enabled = false;
			base.Close ();
		}
	}
}
