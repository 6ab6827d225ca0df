/*
 * Builds a vertical list of title rows from an array of help data. Rows created in earlier calls
 * are reused, and new ones are instantiated from title_base_ only when the array is longer than
 * the pool. Open and Close toggle the GameObject and raise OnShowed or OnHid immediately, with no
 * animation between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpHelpListBefore : ICpUIBase
	{
		[SerializeField]
		private GameObject container_;
		[SerializeField]
		private GameObject title_base_;
		/// <summary>
		/// The row pool only grows; rows beyond the current entry count stay hidden.
		/// </summary>
		private List<GameObject> titles_;
		/// <summary>
		/// 開く時コールバック(非アニメーション)
		/// </summary>
		public event Action<ICpUIBase> OnShowed;

		/// <summary>
		/// 閉じた時コールバック(非アニメーション)
		/// </summary>
		public event Action<ICpUIBase> OnHid;

		public bool IsVisible
		{
			get
			{
				return this.gameObject.activeSelf;
			}
		}

		HelpTable.HelpData[] help_data_list_;
		public void SetUp(HelpTable.HelpData[] help_data_list, Action<int> callback)
		{
			help_data_list_ = help_data_list;

			if (titles_ == null)
			{
				titles_ = new List<GameObject>();
			}

			// 全て非表示
			foreach (var info in titles_)
			{
				info.SetActive(false);
			}
			// num is both the row index and the pool index; for example, with 5 pooled rows and 3
			// entries, rows 0 to 2 are reused and rows 3 and 4 stay inactive.
			int num = 0;
			float size = 0;
			float item_size = 100f;
			foreach (var info in help_data_list_)
			{

				GameObject target;
				if (titles_.Count > num)
				{
					target = titles_[num];
				}
				else
				{
					target = Instantiate<GameObject>(title_base_);
					var pos = target.transform.localPosition;
					// Position is set only when a row is created; a reused row keeps its slot
					// because index num always maps to the same row. For example, num 2 sits at y
					// = -200.
					pos.y = -num * item_size;
					// Setting parent keeps the world position, so the local position is assigned
					// after reparenting.
					target.transform.parent = container_.transform;
					target.transform.localPosition = pos;
					titles_.Add(target);
				}
				target.name = info.HelpId + string.Empty;

				size += item_size;
				// Each row needs a child named "Title" with a Text component; otherwise Find or
				// GetComponent returns null and setting the text throws.
				target.transform.Find("Title").GetComponent<Text>().text = info.HelpTitle;
				target.SetActive(true);
				num++;

			}

		}


		public void OnClickItem()
		{

		}

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			this.gameObject.SetActive(true);
			CompleteShowTween();
		}

		/// <summary>
		/// 四角が出終わった後に呼ぶコールバックメソッド
		/// </summary>
		private void CompleteShowTween()
		{
			if (OnShowed != null)
			{
				OnShowed(this);
			}
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			// Close does not animate: it hides the list at once and raises OnHid.
			CompleteHideTween();
		}

		/// <summary>
		/// 非表示アニメーション終了時
		/// </summary>
		private void CompleteHideTween()
		{
			this.gameObject.SetActive(false);
			if (OnHid != null)
			{
				OnHid(this);
			}
		}

		private void OnDestroy()
		{
		}
	}
}
