/*
 * Shows one help entry as a popup: the title goes into a label, and the detail text is split on
 * "<sprite>" markers into pieces that are laid out top to bottom. The pieces alternate between
 * text blocks and sprite images inside a freshly built inner container. SetUp must run before
 * Open, and it wires both close buttons to raise OnClickCloseEvent. Build walks the pieces by
 * index, calling itself again after each one (for sprite pieces, from the LoadSprite callback) and
 * lowering begin_pos_y by that piece's height. After the last piece it sizes the scroll content to
 * the total height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System.Text.RegularExpressions;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ヘルプ詳細
	/// </summary>
	public class CpHelpDetail : CpApplicationPopupUIBase
	{
		[SerializeField]
		private GameObject container_;
		[SerializeField]
		private Text title_label_;
		[SerializeField]
		private Text detail_label_;

		[Tooltip("右上の×ボタン")]
		[SerializeField]
		private Button close_small_btn_;

		[Tooltip("下部の×ボタン")]
		[SerializeField]
		private Button close_big_btn_;
		[Tooltip("スクロールレクと")]
		[SerializeField]
		private ScrollRect scroll_rect;
		[Tooltip("スクロールレクトを指定")]
		[SerializeField]
		private ScrollRect scroll_rect_;

		[Tooltip("基となるテキストオブジェクト")]
		[SerializeField]
		private Text base_text_;
		[Tooltip("基となるImageオブジェクト")]
		[SerializeField]
		private Image base_image_;
		private GameObject inner_container_;

		/// <summary>
		/// 閉じる
		/// </summary>
		public event Action OnClickCloseEvent;

        public bool IsVisible
        {
            get
            {
                return this.activeSelf;
            }
        }

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="help_data"></param>
		public void SetUp(SELLEVIK.Chopin.HelpTable.HelpData help_data)
		{
			help_data_ = help_data;
			title_label_.text = help_data_.HelpTitle;

			detail_label_.gameObject.SetActive(false);

			// Layout restarts at the top, so content from an earlier SetUp does not offset the new
			// content.
			begin_pos_y = 0;
			BuildContent();

			// Clearing the listeners first means that calling SetUp again does not make one press
			// run OnClickClose several times.
			close_small_btn_.onClick.RemoveAllListeners();
			close_big_btn_.onClick.RemoveAllListeners();
			close_small_btn_.onClick.AddListener(OnClickClose);
			close_big_btn_.onClick.AddListener(OnClickClose);
			// begin_pos_y is zero or negative, so negating it gives a positive height; here it
			// holds whatever Build has laid out by the time BuildContent returns.
			container_.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -begin_pos_y);
		}

		private void OnClickClose()
		{
			if (OnClickCloseEvent != null)
			{
				OnClickCloseEvent();
			}
		}

		/// <summary>
		/// Running y offset for the next piece: it starts at 0 and decreases by each placed piece's
		/// pixel height.
		/// </summary>
		private float begin_pos_y;
		private string[] substrings_;
		private int current_build_index_;
		private void BuildContent()
		{
			if (inner_container_ != null)
			{
				// Drops the previous entry's text and image objects so repeated SetUp calls do not
				// stack content.
				GameObject.Destroy(inner_container_);
				inner_container_ = null;
			}

			inner_container_ = new GameObject();
			inner_container_.name = "inner";
			inner_container_.AddComponent<RectTransform>().SetParent(container_.transform, false);
			inner_container_.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

			// Anchoring to the top-left lets children be placed at y = begin_pos_y downward from
			// the container's top.
			inner_container_.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
			inner_container_.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
			inner_container_.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

			var regex = new Regex("<sprite>");


			// For example, "Intro<sprite>icon_a<sprite>More" splits into ["Intro", "icon_a",
			// "More"], so every odd index holds a sprite name.
			substrings_ = regex.Split(help_data_.HelpDetail);
			current_build_index_ = 0;
			Build();
		}

		private void Build()
		{
			// Past the last piece, the scroll content height becomes the accumulated height; for
			// example, begin_pos_y = -640 gives a height of 640.
			if (current_build_index_ >= substrings_.Length)
			{
				var content = scroll_rect_.content.GetComponent<RectTransform>();
				Vector2 size = content.sizeDelta;
				size.y = -begin_pos_y;
				content.sizeDelta = size;
				return;
			}

			var str = substrings_[current_build_index_];
			if (current_build_index_ % 2 != 0)
			{
				LoadSprite(str, (sps) =>
				{
					// If no sprite comes back, nothing is placed and no height is used, but the
					// index still advances so the remaining pieces are built.
					if (sps != null && sps.Length > 0)
					{
						var res = Instantiate(base_image_);
						var rect_t = res.GetComponent<RectTransform>();
						rect_t.SetParent(inner_container_.transform, false);
						res.transform.localPosition = new Vector3(0, begin_pos_y, 0);
						res.transform.localScale = Vector3.one;
						res.gameObject.SetActive(true);
						res.sprite = sps[0];
						// Bounds are in world units, so multiplying by pixelsPerUnit gives pixels;
						// for example, 2.56 units at 100 ppu gives 256.
						rect_t.sizeDelta = new Vector2(sps[0].bounds.size.x * sps[0].pixelsPerUnit, sps[0].bounds.size.y * sps[0].pixelsPerUnit);
						begin_pos_y -= sps[0].bounds.size.y * sps[0].pixelsPerUnit;

					}
					current_build_index_++;
					Build();
				});
				return;
			}
			// Empty pieces, which come from a leading marker or two adjacent markers, are skipped
			// without taking space.
			if (!string.IsNullOrEmpty(str))
			{
				var res_text = Instantiate(base_text_);
				res_text.GetComponent<RectTransform>().SetParent(inner_container_.transform, false);
				res_text.transform.localPosition = new Vector3(0, begin_pos_y, 0);
				res_text.transform.localScale = Vector3.one;
				res_text.gameObject.SetActive(true);
				res_text.text = str;
				begin_pos_y -= res_text.preferredHeight;
			}
			current_build_index_++;
			Build();
		}

		private SELLEVIK.Chopin.HelpTable.HelpData help_data_;

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// scroll_rect is turned off while the popup opens; scrolling is enabled through
			// scroll_rect_ once the open animation completes.
			scroll_rect.enabled = false;

			base.Open();
		}

		/// <summary>
		/// オープンアニメーションを終了時
		/// </summary>
		public override void CompleteOpenAnimation()
		{
			base.CompleteOpenAnimation();

			scroll_rect_.enabled = true;
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			scroll_rect.enabled = false;

			base.Close();
		}

		private void Update()
		{
		}

		protected override void OnDestroy()
		{
			
			// ボタンの参照をクリア
			close_small_btn_.onClick.RemoveAllListeners();
            close_big_btn_.onClick.RemoveAllListeners();

			base.OnDestroy();
		}
	}
}
