/*
 * A popup that shows a current item count against a limit and relays clicks on three buttons to
 * three events. SetUp must run before the buttons do anything, because it is the only place
 * listeners are attached and the count labels are written. OnDestroy runs the base cleanup, then
 * strips the listeners and drops the serialized references.
 */
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// アイテムの所持数が上限を超えた時のアラート
	/// </summary>
	public class CpOverEquipAlert : CpApplicationPopupUIBase
	{
		public event System.Action OnClickBlackSmithEvent;
		public event System.Action OnClickShopEvent;
		public event System.Action OnClickSellItemEvent;

		[Tooltip("強化ボタン")][SerializeField] private Button btn_blacksmith_var;
		[Tooltip("拡張ボタン")][SerializeField] private Button btn_shop_var;
		[Tooltip("売却ボタン")][SerializeField] private Button btn_sell_var;
		[Tooltip("現在所持数")][SerializeField] private Text current_count_var;
		[Tooltip("所持条件数")][SerializeField] private Text max_count_var;

		/// <summary>
		/// These counts are stored only to be written into the two labels; nothing else in the
		/// class reads them.
		/// </summary>
		int current_count_;
		int max_count_;

		protected override void OnDestroy ()
		{
			base.OnDestroy();

			// The listeners are removed first, while the button references are still set.
			btn_blacksmith_var.onClick.RemoveAllListeners();
			btn_blacksmith_var = null;

			btn_shop_var.onClick.RemoveAllListeners();
			btn_shop_var = null;

			btn_sell_var.onClick.RemoveAllListeners();
			btn_sell_var = null;

			current_count_var = null;
			max_count_var = null;
		}

		public void SetUp(int current_count, int max_count)
		{
			current_count_ = current_count;
			max_count_ = max_count;

			// Clearing before adding lets SetUp be called repeatedly with new counts while each
			// button keeps exactly one listener instead of firing its event several times.
			btn_blacksmith_var.onClick.RemoveAllListeners();
			btn_shop_var.onClick.RemoveAllListeners();
			btn_sell_var.onClick.RemoveAllListeners();
			btn_blacksmith_var.onClick.AddListener(OnClickBlackSmith);
			btn_shop_var.onClick.AddListener(OnClickShop);
			btn_sell_var.onClick.AddListener(OnClickSellItem);

			// For example, SetUp(105, 100) shows "105" and "100" as plain integers, with no
			// formatting or comparison done here.
			current_count_var.text = current_count_.ToString();
			max_count_var.text = max_count_.ToString();
		}

		private void OnClickBlackSmith()
		{
			// Each click handler forwards to its event only when something has subscribed; with no
			// subscribers the click does nothing.
			if(OnClickBlackSmithEvent != null) OnClickBlackSmithEvent();
		}

		private void OnClickShop()
		{
			if(OnClickShopEvent != null) OnClickShopEvent();
		}

		private void OnClickSellItem()
		{
			if(OnClickSellItemEvent != null) OnClickSellItemEvent();
		}
	}
}
