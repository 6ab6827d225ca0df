/*
 * Runs a shop purchase confirmation popup. SetUp fills the title, icon, held counts and a quantity
 * counter from a BuyShopItemInfo, and the counter keeps BuyNumber and the gem cost in step. OK
 * publishes the current BuyNumber through OnClickOkEvent, and cancel publishes through
 * OnClickCancelEvent. Awake must run before SetUp or any subscription, since it creates both
 * subjects and binds the components.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpCommonShopBuyPopup : CpApplicationPopupUIBase
	{
		readonly Components ui_ = new Components();

		public Subject<int>       OnClickOkEvent     { get; private set; }
		public Subject<Unit>      OnClickCancelEvent { get; private set; }
		public int                BuyNumber          { get; private set; }

		readonly Dictionary<EnumDefine.SHOP_BUY_ITEM_TYPE, string> title_icon_sprite_name_dic = new Dictionary<EnumDefine.SHOP_BUY_ITEM_TYPE, string>()
		{
			{ EnumDefine.SHOP_BUY_ITEM_TYPE.STAMINA_RECOVERY_ITEM, "shop_list_icon_08" },
			{ EnumDefine.SHOP_BUY_ITEM_TYPE.EQUIPMENT_LIMIT_ADD,   "shop_list_icon_02" },
			{ EnumDefine.SHOP_BUY_ITEM_TYPE.FOLLOW_LIMIT_ADD,      "shop_list_icon_06" },
		};

		void Awake()
		{
			OnClickOkEvent     = new Subject<int>();
			OnClickCancelEvent = new Subject<Unit>();

			// The click subscriptions after binding are tied to this object by AddTo, so they end
			// when it is destroyed. OK reads BuyNumber at click time.
			ui_.Bind(transform);
			
			(ui_.ok_btn    .OnClickAsObservable() ).Subscribe(_ => OnClickOkEvent.OnNext(BuyNumber) ).AddTo(this);
			(ui_.cancel_btn.OnClickAsObservable() ).Subscribe(_ => OnClickCancelEvent.OnNext(Unit.Default) ).AddTo(this);
		}

		public void SetUp(CpSceneBaseFsm fsm, BuyShopItemInfo buy_item_info)
		{
			BuyNumber = buy_item_info.ShopData.sales_unit;
			
			ui_.title_text.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SHOP_ITEM_BUY_TITLE), buy_item_info.ShopData.name);

			string sprite_name = string.Empty;
			// Buy types without an entry keep whatever sprite the icon image already had.
			if (title_icon_sprite_name_dic.TryGetValue(buy_item_info.BuyType, out sprite_name))
			{
				ui_.title_icon.sprite = GetSpriteManager().GetSprite(sprite_name);
			}

			ui_.possession_count.text       = buy_item_info.PossessionCount.ToString();
			ui_.possession_count_limit.text = buy_item_info.PossessionLimitCount.ToString();

			// Integer unit price per sales unit, so sales_unit must be nonzero: price 300 with
			// sales_unit 3 gives a rate of 100.
			int price_rate = buy_item_info.ShopData.price / buy_item_info.ShopData.sales_unit;

			// The counter is created once and reused by later SetUp calls. OnUpdateCount is
			// reassigned, not added to, so only the latest handler runs.
			ui_.counter = ui_.counter ?? CpUINumberCounter.Create(ui_.counter_attachpoint.gameObject, fsm);
			ui_.counter.SetUp(buy_item_info.ShopData.sales_unit, (int)buy_item_info.BuyLimitCount, buy_item_info.ShopData.sales_unit, (int)buy_item_info.BuyLimitCountByGem, buy_item_info.ShopData.sales_unit);
			ui_.counter.OnUpdateCount = count =>
			{
				BuyNumber = count;
				// With rate 100, a count of 6 shows 600.
				ui_.jem_count.text = (count * price_rate).ToString();
			};

			// The initial cost is the full price, matching the starting count of one sales unit.
			ui_.jem_count.text = buy_item_info.ShopData.price.ToString();

			ui_.confirm_text.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SHOP_ITEM_BUY_TEXT), buy_item_info.ShopData.name);
		}

		class Components : ITransformToClassBinder
		{
			public Text                         title_text;
			public Image                        title_icon;

			public Text                         possession_count;
			public Text                         possession_count_limit;
			public Transform                    counter_attachpoint;
			public CpUINumberCounter            counter;
			public Text                         jem_count;
			public Text                         confirm_text;

			public Button                       ok_btn;
			public Button                       cancel_btn;
		}
	}
}
