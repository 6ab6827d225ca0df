/*
 * Matches every registered chat view, and an optional area rectangle, to this object's own
 * anchored position and size. Each target keeps its own x. The first active entry in
 * list_ignore_area_ shifts the shared y and shrinks the shared height before they are applied.
 * Views added with AddChatView before Awake are dropped, because the list is created in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// CpChatAreaBinder.
	/// </summary>
	public class CpChatAreaBinder : MonoBehaviour
	{
		/// <summary>
		/// Initial capacity of the view list.
		/// </summary>
		protected const int kDefaultListSize = 4;								// デフォルト配列要素.

		protected RectTransform transform_ = null;								// トランスフォーム.
		/// <summary>
		/// Created in Awake; until then AddChatView returns without adding.
		/// </summary>
		protected List<RectTransform> list_target_transform_ = null;			// ターゲットトランスフォーム配列.
		[SerializeField] protected RectTransform trans_area_ = null;			// エリアモーダル情報;
		[SerializeField] protected List<RectTransform> list_ignore_area_ = new List<RectTransform>();	// 先頭位置修正が必要リスト.

		/// <summary>
		/// チャットビューを登録する.
		/// </summary>
		/// <param name="trans">Trans.</param>
		public void AddChatView(RectTransform trans)
		{
			if (null == list_target_transform_)
			{
				return;
			}

			if (null != trans)
			{
				list_target_transform_.Add(trans);
			}
		}

		/// <summary>
		/// レイアウト更新.
		/// </summary>
		public void UpdateLayout()
		{
			Vector2 anchored_pos = transform_.anchoredPosition;
			Vector2 size = transform_.sizeDelta;

			// Only the first active ignore entry is applied, because of the break. For example,
			// own y 0 and height 800 with an active entry at y -80 and height 80 give y -80 and
			// height 720.
			foreach (RectTransform igrnore_trans in list_ignore_area_)
			{
				if (igrnore_trans.gameObject.activeSelf)
				{
					anchored_pos.y += igrnore_trans.anchoredPosition.y;
					size.y -= igrnore_trans.sizeDelta.y;
					break;
				}
			}

			foreach (RectTransform trans in list_target_transform_)
			{
				// Each view keeps its own x; only y and size are shared.
				anchored_pos.x = trans.anchoredPosition.x;

				trans.anchoredPosition = anchored_pos;
				trans.sizeDelta = size;
			}

			if (null != trans_area_)
			{
				anchored_pos.x = trans_area_.anchoredPosition.x;
				trans_area_.anchoredPosition = anchored_pos;
				trans_area_.sizeDelta = size;
			}
		}

		#region -Unity LifeCycle-

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			transform_ = gameObject.GetComponent<RectTransform>();
			// Creating the list here is what lets AddChatView store views from this point on.
			list_target_transform_ = new List<RectTransform>(kDefaultListSize);
		}

		#endregion
	}
}
