/*
 * Runs the shop panel's buttons, price labels and discount balloon. Awake binds the child
 * components, then turns each button's click stream into a C# event; a click passes only while the
 * panel is open and has a listener. SetUp fills the price labels and the first-time-free badges
 * from a list of ShopData records, looked up by function key. SetShopBargainBalloon sets up and
 * opens a discount balloon. CpShopSceneFsm's Idle state subscribes to the events and calls SetUp
 * each time it is entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ショップUI
    /// </summary>

    public class CpShop : CpApplicationUIBase
    {
        /// <summary>
        /// Holds the child references that Bind fills in Awake; SetUp and the other setters read
        /// these fields, so they depend on Awake having run first.
        /// </summary>
        private readonly Components ui_ = new Components();

        /// <summary>
        /// Adds a trailing 〜 to a price, so price 120 shows as "120〜"; only the three item prices
        /// use it, and the two edit prices are shown bare.
        /// </summary>
        readonly string kPriceTextFormat = "{0}〜";
        /// <summary>
        /// Starts empty, so a lookup made before SetUp falls back to the blank default record.
        /// </summary>
        List<ShopData> shop_data_list_ = new List<ShopData>();


        /// <summary>
        /// Raised with NORMAL by the gem button and with TICKET by the ticket button, so one
        /// listener handles both.
        /// </summary>
        public event Action<CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE> OnClickJemBuyEvent;
        public event Action OnClickRecoveryMedicineBuyEvent;
        public event Action OnClickEquipBoxExEvent;
        public event Action OnClickFollowLimitExtendEvent;
        public event Action OnClickCharaEditEvent;
        public event Action OnClickEditNickNameEvent;

        void Awake()
        {
            ui_.Bind(transform);

            // Each subscription checks IsOpened and a non-null handler, so a click while the panel
            // is closed or has no listener is dropped instead of invoking a null event; AddTo
            // disposes the subscription along with this component.
            ui_.gem_buy_btn
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickJemBuyEvent != null)
                .Subscribe((_) =>
                {
                    OnClickJemBuyEvent(CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE.NORMAL);
                }).AddTo(this);

            // Uses the same event as the gem button and differs only in the display type it
            // passes.
            ui_.ticket_buy_btn
    .OnClickAsObservable()
    .Where(_ => IsOpened && OnClickJemBuyEvent != null)
    .Subscribe((_) =>
    {
        OnClickJemBuyEvent(CpCrystalBuySceneFsm.SceneParam.DISPLAY_TYPE.TICKET);
    }).AddTo(this);

            ui_.recovery_item_buy_btn
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickRecoveryMedicineBuyEvent != null)
                .Subscribe((_) =>
                {
                    OnClickRecoveryMedicineBuyEvent();
                }).AddTo(this);

            ui_.equip_box_extend_btn
               .OnClickAsObservable()
               .Where(_ => IsOpened && OnClickEquipBoxExEvent != null)
               .Subscribe((_) =>
               {
                   OnClickEquipBoxExEvent();
               }).AddTo(this);

            ui_.follow_limit_extend_btn
               .OnClickAsObservable()
               .Where(_ => IsOpened && OnClickFollowLimitExtendEvent != null)
               .Subscribe((_) =>
               {
                   OnClickFollowLimitExtendEvent();
               }).AddTo(this);

            ui_.user_name_edit_btn
               .OnClickAsObservable()
               .Where(_ => IsOpened && OnClickEditNickNameEvent != null)
               .Subscribe((_) =>
               {
                   OnClickEditNickNameEvent();
               }).AddTo(this);

            ui_.chara_edit_btn
                .OnClickAsObservable()
                .Where(_ => IsOpened && OnClickCharaEditEvent != null)
                .Subscribe((_) =>
                {
                    OnClickCharaEditEvent();
                }).AddTo(this);
        }

        public void SetUp(List<ShopData> shop_data_list) 
        {
            // A null list becomes an empty one, so Find still runs and every label falls back to
            // the default record.
            shop_data_list_ = shop_data_list ?? new List<ShopData>();
            // A missing key does not throw; it yields the default record, whose price is formatted
            // like any other.
            ui_.recovery_item_buy_price_text.text = string.Format(kPriceTextFormat, GetShopData(CpGetShopDataClient.kFunctionKeyRecoveryMedicine).price);
            ui_.equip_box_extend_price_text.text = string.Format(kPriceTextFormat, GetShopData(CpGetShopDataClient.kFunctionKeyExtendEquipmentBox).price);
            ui_.follow_limit_extend_price_text.text = string.Format(kPriceTextFormat, GetShopData(CpGetShopDataClient.kFunctionKeyExtendFollow).price);

            ShopData userNameData = GetShopData(CpGetShopDataClient.kFunctionKeyEditUserName);
            ui_.user_name_edit_price_text.text = userNameData.price.ToString();
            // The badge shows only when first_time_flag is exactly 1; any other value, the default
            // record's included, hides it.
            ui_.user_name_edit_first_free_badge.gameObject.SetActive(userNameData.first_time_flag == 1);

            ShopData editAvatarData = GetShopData(CpGetShopDataClient.kFunctionKeyEditAvatar);
            ui_.chara_edit_price_text.text = editAvatarData.price.ToString();
            ui_.chara_edit_first_free_badge.gameObject.SetActive(editAvatarData.first_time_flag == 1);
        }
        public void SetTicketBuyEnable(bool active)
        {
            ui_.ticket_buy_btn.gameObject.SetActive(active);
        }

        /// <summary>
        /// Sets the parameters before opening, then assigns the close callback; assignment replaces
        /// any earlier callback rather than adding to it.
        /// </summary>
        public void SetShopBargainBalloon(string title, long time_limit, bool is_button_enable, Action close_callback)
        {
            ui_.shop_bargain_balloon.SetupParamater(title, time_limit, is_button_enable);
            ui_.shop_bargain_balloon.OpenShopBargainBalloon();
            ui_.shop_bargain_balloon.OnCloseEvent = close_callback;
        }

        /// <summary>
        /// Returns the first record whose function_key matches, so with duplicate keys the earliest
        /// one wins. With no match it returns a new record with empty name and key instead of null,
        /// so callers can read price and first_time_flag without a null check.
        /// </summary>
        ShopData GetShopData(string function_key )
        {
            ShopData shopData = shop_data_list_.Find((ShopData data) =>data.function_key == function_key);
            if( shopData == null )
            {
                shopData = new ShopData()
                {
                    name = string.Empty,
                    function_key = string.Empty,
                };
            }
            return shopData;
        }

        /// <summary>
        /// Holds the child components that Bind fills in from the panel's transform.
        /// </summary>
        class Components : ITransformToClassBinder
        {
            public Button gem_buy_btn;
            public ShopBargainBalloon shop_bargain_balloon;
            public Button ticket_buy_btn;

            public Button recovery_item_buy_btn;
            public Text recovery_item_buy_price_text;
            public Button equip_box_extend_btn;
            public Text equip_box_extend_price_text;
            public Button follow_limit_extend_btn;
            public Text follow_limit_extend_price_text;
            public Button user_name_edit_btn;
            public Transform user_name_edit_first_free_badge;
            public Text user_name_edit_price_text;
            public Button chara_edit_btn;
            public Transform chara_edit_first_free_badge;
            public Text chara_edit_price_text;
        }
    }
}
