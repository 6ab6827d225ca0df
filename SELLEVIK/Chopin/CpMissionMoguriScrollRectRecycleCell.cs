/*
 * Recycled scroll cell holding a mission row's text and image references; a tap is forwarded to
 * whichever handler OnTapCell holds, passing the cell so the owner can read its DataIndex.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpMissionMoguriScrollRectRecycleCell : CpScrollRectRecycleCellBase
	{
		/// <summary>
		/// A single delegate; the popup adds its handler when the cell is shown and removes it when
		/// hidden.
		/// </summary>
		private Action<CpScrollRectRecycleCellBase> on_tap_cell;

		// タイトル番号
		[SerializeField]
		Text	text_title_number_;
		public Text TextTitleNumber{ get { return text_title_number_; } }

		// タイトルアイコン画像
		[SerializeField]
		Image	img_title_icon_;
		public Image ImgTitleIcon{ get { return img_title_icon_; } }

		// タイトル名
		[SerializeField]
		Text	text_title_;
		public Text TextTitle{ get { return text_title_; } }

		// 報酬アイコン画像
		[SerializeField]
		Image	img_present_icon_;
		public Image ImgPressentIcon{ get { return img_present_icon_; } }

		// 報酬テキスト
		[SerializeField]
		Text	text_present_;
		public Text TextPresent{ get { return text_present_; } }

		// 進行状況テキスト
		[SerializeField]
		Text	text_progress_;
		public Text TextProgress{ get { return text_progress_; } }

		// 新規アイコン
		[SerializeField]
		Image	img_new_icon_;
		public Image ImgNewIcon{ get { return img_new_icon_; } }

		/// <summary> クリア判子表示用変数 </summary>
		[SerializeField]
		Image	img_clear_stamp_;
		public Image ImgClearStamp{ get { return img_clear_stamp_; } }

		/// <summary>
		/// タップイベント
		/// </summary>
		public Action<CpScrollRectRecycleCellBase> OnTapCell
		{
			set { on_tap_cell = value; }
			get { return on_tap_cell; }
		}

		public void OnClick_Cell()
		{
			// Does nothing when no handler is set.
			if( this.on_tap_cell != null)
			{
				this.on_tap_cell(this);
			}
		}

	}
}
