/*
 * Builds a horizontal row of category icons inside a scroll view by cloning a hidden template once
 * per category, and keeps only the matching icon highlighted. Each icon's OnSelected feeds
 * OnSelected_CategoryIcon. That handler ignores the current category; otherwise it moves the
 * highlight and republishes on OnChangeCategory. Awake must run first, because it binds the
 * components and creates that subject. Icons are built only on the first SetUp, and later calls
 * only change the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class CpRewardExchangeCategoryList : ICpUIBase
	{
		public Subject<CpExchangeItemCategoryDetailInfo> OnChangeCategory { get; private set; }

		public void SetUp(CpApplicationUIBase owner, List<CpExchangeItemCategoryDetailInfo> category_list, CpExchangeItemCategoryDetailInfo selected_category_info)
		{
			// The template stays hidden; each clone is activated separately below.
			components_.base_category_icon.gameObject.SetActive(false);

			if (category_icon_list_ == null) {
				category_icon_list_ = new List<CpRewardExchangeCategoryIcon>();

				var begin_x = 0f;
				for (int i = 0, size = category_list.Count; i < size; ++i) {
					var category_info = category_list[i];

					var category_icon = CpRewardExchangeCategoryIcon.Instantiate(components_.base_category_icon);
					var rt = category_icon.GetComponent<RectTransform>();
					rt.SetParent(components_.scroll.content.transform, false);
					rt.gameObject.SetActive(true);

					var p = rt.anchoredPosition;
					// Icons sit at fixed steps. For example, with 100-wide icons and a margin of
					// 10, they go to x = 0, 110 and 220.
					p.x = (rt.sizeDelta.x + kCategoryIconMargin) * i;
					rt.anchoredPosition = p;

					category_icon.SetUp(owner, category_info);
					category_icon.OnSelected.Subscribe(OnSelected_CategoryIcon);
					category_icon_list_.Add(category_icon);

					// This ends as the right edge of the last icon. In the example that is 220 +
					// 100 = 320, so the content becomes 330 wide. An empty list leaves the content
					// 10 wide.
					begin_x = p.x + rt.sizeDelta.x;
				}
			
				var content_size = components_.scroll.content.sizeDelta;
				content_size.x = kCategoryIconMargin + begin_x;
				components_.scroll.content.sizeDelta = content_size;
			}

			SetSelectedCategoryIcon(selected_category_info);
			// Stored so the first click on the already highlighted category is ignored.
			selected_category_id_ = selected_category_info.CategoryId;
		}

		private void Awake()
		{
			components_.Bind(transform);
			OnChangeCategory = new Subject<CpExchangeItemCategoryDetailInfo>();
			OnChangeCategory.AddTo(gameObject);
		}

		private void OnSelected_CategoryIcon(CpExchangeItemCategoryDetailInfo category_info)
		{
			// Reselecting the current category publishes nothing.
			if (selected_category_id_ == category_info.CategoryId) {
				return;
			}
			selected_category_id_ = category_info.CategoryId;
			SetSelectedCategoryIcon(category_info);

			if (OnChangeCategory != null) {
				OnChangeCategory.OnNext(category_info);
			}
		}

		private void SetSelectedCategoryIcon(CpExchangeItemCategoryDetailInfo category_info)
		{
			if (category_icon_list_ == null) {
				return;
			}
			category_icon_list_.ForEach(category_icon => {
				// Matching is by CategoryId. An id that matches no icon leaves every icon
				// unselected.
				category_icon.Selected = category_icon.CategoryInfo.CategoryId == category_info.CategoryId;
			});
		}

		// Transform基底クラス
		private class Components : ITransformToClassBinder
		{
			public CpRewardExchangeCategoryIcon base_category_icon;
			public ScrollRect scroll;
		};

		private readonly Components components_ = new Components();

		private List<CpRewardExchangeCategoryIcon> category_icon_list_;
		private readonly float kCategoryIconMargin = 10;
		private int? selected_category_id_;
	}
}
