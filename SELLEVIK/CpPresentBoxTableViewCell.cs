/*
 * Displays one present-box entry (title, item name with amount, remaining days, icon) and reports
 * taps on its receive button and, when the cell root has one, on the root button. Both taps are
 * published through two subjects, carrying the PresentInfo currently shown. Show stores the info
 * that later clicks emit, so it should run before a click can carry data. The detail popup reuses
 * this cell with both buttons switched off.
 */
using System;

using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
namespace Chopin
{
	/// <summary>
	/// プレゼントボックスに表示するアイテム情報
	/// </summary>
	public class CpPresentBoxTableViewCell : CpScrollRectRecycleCellBase
	{
		/// <summary>
		/// Emits the PresentInfo last passed to Show when the receive button is clicked.
		/// </summary>
		public Subject<PresentInfo>					OnClickReceivePresent{ get; private set; }
		public Subject<PresentInfo>					OnClickOpenPresentDetail{ get; private set; }
		public PresentInfo							PresentInfo{ get; private set; }

		class Components : ITransformToClassBinder
		{
			public Text						title_text;
			public Text						item_name_text;
			public Text						at_day_text;
			public CpItemIcon				item_icon;
			public Button					get_button;
		}
		/// <summary>
		/// Filled by Bind in Awake from the child transforms.
		/// </summary>
		private readonly Components					components_ = new Components();
		/// <summary>
		/// Stays null when the cell root has no Button, in which case SetDetailButtonEnable does
		/// nothing.
		/// </summary>
		private Button								detail_button_;


		void Awake()
		{
			this.Bind(components_, this.transform);
			components_.get_button.OnClickAsObservable().Subscribe(OnClick_ReceivePresent);

			// The detail click is wired only if the root object carries a Button.
			transform.TryGetComponent<Button>(button =>
			{
				detail_button_ = button;
				detail_button_.OnClickAsObservable().Subscribe(OnClick_OpenPresentDetail);
			});

			// AddTo ties the disposal of these subjects to this GameObject's lifetime.
			OnClickReceivePresent = new Subject<PresentInfo>().AddTo(gameObject);
			OnClickOpenPresentDetail = new Subject<PresentInfo>().AddTo(gameObject);
		}

		/// <summary>
		/// 表示します.
		/// </summary>
		/// <param name="present_info">受け取ったプレゼント情報</param>
		public void	Show(PresentInfo present_info)
		{
			PresentInfo							= present_info;

			components_.title_text.text			= PresentInfo.Title;

			string	item_name_text_string		= string.Empty;
			// Ability entries show the count as experience, e.g. name "Fire" with count 50 gives
			// "Fire 50EXP", while any other category gives "Fire x50".
			if (PresentInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || PresentInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
			{
				item_name_text_string		= string.Format("{0} {1}EXP", PresentInfo.AssetName, PresentInfo.ItemCount);
			}
			else
			{
				item_name_text_string		= string.Format("{0} x{1}", PresentInfo.AssetName, PresentInfo.ItemCount);
			}
			components_.item_name_text.text = item_name_text_string;

			components_.at_day_text.text		= string.Format("あと{0}日", PresentInfo.AtDay);

			components_.item_icon.SetItemImage(PresentInfo.AssetCategory, PresentInfo.AssetId, null);
			components_.item_icon.SetElement(PresentInfo.Element);
		}

		/// <summary>
		/// 受取ボタンの表示切り替え
		/// </summary>
		/// <param name="is_active">受取ボタンを表示するか</param>
		public void	SetReceiveButtonActive(bool is_active)
		{
			// Returns early when the bound button is missing.
			if (components_.get_button == null)
			{
				return;
			}

			components_.get_button.gameObject.SetActive(is_active);
		}

		public void	SetDetailButtonEnable(bool is_enable)
		{
			if (detail_button_ == null)
			{
				return;
			}

			// Turns off only the Button component, so the cell stays visible but ignores taps.
			detail_button_.enabled	= is_enable;
		}

		/// <summary>
		/// 受取をクリックしたとき
		/// </summary>
		public void		OnClick_ReceivePresent(Unit unit)
		{
			// Emits null if Show has not run yet, since PresentInfo starts unset.
			OnClickReceivePresent.OnNext(PresentInfo);
		}

		public void OnClick_OpenPresentDetail(Unit unit)
		{
			OnClickOpenPresentDetail.OnNext(PresentInfo);
		}
	};
}
}
