/*
 * Shows one selectable category icon. SetUp binds its child components on first use, then creates
 * a subject that publishes this icon's category info when the button is clicked, and loads the
 * thumbnail through the owner's sprite loader. The selected state is kept only in whether the
 * "selected" child object is active, not in a field. While an icon is selected its button is
 * non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK.Chopin.Graphic;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class CpRewardExchangeCategoryIcon : ICpUIBase
	{
		public Subject<CpExchangeItemCategoryDetailInfo> OnSelected { get; private set; }

		public CpExchangeItemCategoryDetailInfo CategoryInfo { get; private set; }

		public bool Selected {
			// The state is read back from the scene hierarchy, so it always matches what is on
			// screen.
			get { return components_.selected.gameObject.activeSelf; }
			set {
				components_.button.interactable = !value;
				components_.selected.gameObject.SetActive(value);
			}
		}

		// ========== ========== ========== ========== ==========
		#region メソッド

		public void SetUp(CpApplicationUIBase owner, CpExchangeItemCategoryDetailInfo category_info)
		{
			// A null selected reference means binding has not run yet, so later SetUp calls skip
			// the lookups.
			if (components_.selected == null) {
				components_.Bind(transform);
				components_.button = GetComponent<Button>();
				components_.icon_image = GetComponent<Image>();
			}
			if (OnSelected == null) {
				OnSelected = new Subject<CpExchangeItemCategoryDetailInfo>();
				// AddTo ties disposal of the subject to destruction of this game object.
				OnSelected.AddTo(gameObject);
			}
			
			CategoryInfo = category_info;

			Selected = false;
			owner.LoadSprite(CategoryInfo.ThumbPath, sprites => {
				// An empty sprite array clears the image rather than indexing past the end.
				components_.icon_image.sprite = (sprites.Length > 0) ? sprites[0] : null;
			});

			components_.button.OnClickAsObservable().Subscribe(_ => {
				if (OnSelected != null) {
					OnSelected.OnNext(CategoryInfo);
				}
			});
		}
		#endregion
		
		// ========== ========== ========== ========== ==========
		#region 内部定義

		// Transform基底クラス
		private class Components : ITransformToClassBinder
		{
			public Transform selected;
			public Button button;
			public Image icon_image;
		};

		private readonly Components components_ = new Components();
		#endregion
	}
}
