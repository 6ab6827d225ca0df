/*
 * Holds what the purchase screen needs for one shop item: its shop data, how many the user holds,
 * the hold limit and how many more can be bought. The full constructor picks a setup method by
 * purchase type, which reads the current count and limit and then subscribes to PossessionCount.
 * Each later write to PossessionCount pushes a higher count back into the user info and recomputes
 * both buy limits through UpdateBuyLimitCount.
 */
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ショップアイテムの購入に必要な情報を保持するクラス
    /// </summary>
    public class BuyShopItemInfo
    {
        /// <summary>
        /// Gives every property a usable empty value; the full constructor chains here so that
        /// PossessionCount exists before any setup method writes to it or subscribes to it.
        /// </summary>
        public BuyShopItemInfo()
        {
            BuyType = EnumDefine.SHOP_BUY_ITEM_TYPE.NONE;
            PossessionCount = new ReactiveProperty<long>();
            ShopData = new ShopData();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="buy_type">購入アイテムの種別</param>
        public BuyShopItemInfo(
            EnumDefine.SHOP_BUY_ITEM_TYPE buy_type,
            CpUserInfo user_info,
            ShopData shop_data) : this()
        {
            BuyType = buy_type;
            ShopData = shop_data;

            // 全ショップアイテムで保有数操作できるわけではないので
            switch (BuyType)
            {
                case EnumDefine.SHOP_BUY_ITEM_TYPE.STAMINA_RECOVERY_ITEM:
                    SetStaminaRecoveryPossessionCountInfo(user_info);
                    break;

                case EnumDefine.SHOP_BUY_ITEM_TYPE.EQUIPMENT_LIMIT_ADD:
                    SetEquipmentPossessionCountInfo(user_info);
                    break;

                case EnumDefine.SHOP_BUY_ITEM_TYPE.FOLLOW_LIMIT_ADD:
                    SetFollowPossessionCountInfo(user_info);
                    break;
            }
        }

        public EnumDefine.SHOP_BUY_ITEM_TYPE BuyType        { get; private set; }   // 購入アイテムの種別
        public ShopData ShopData                            { get; private set; }   // ショップデータ
        public long PossessionLimitCount                    { get; private set; }   // 保有数上限
        public ReactiveProperty<long> PossessionCount       { get; private set; }   // 保有数
        public long BuyLimitCount                           { get; private set; }   // 購入最大数上限
        public long BuyLimitCountByGem                      { get; private set; }   // 所持青の結晶で購入可能な最大数

        /// <summary>
        /// スタミナ回復アイテム保有数情報の契約
        /// </summary>
        /// <param name="user_info">ユーザー情報</param>
        private void SetStaminaRecoveryPossessionCountInfo(CpUserInfo user_info)
        {
            var recovery_item_data = RecoveryMedicineTablePeer.GetDataByPrimarykey(ShopData.aid);
            var recovery_item_info = user_info.ItemContainer.GetItem(ShopData.aid, EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE);
            PossessionLimitCount = (long)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.STAMINA_RECOVERY_97);
            // The value is seeded before Subscribe because a UniRx ReactiveProperty sends its
            // current value to a new subscriber, so the handler runs once straight away and fills
            // in the buy limits.
            PossessionCount.Value = recovery_item_info.Count;

            PossessionCount.Subscribe(count =>
            {
                // ユーザー情報のアイテム情報を更新
                if (count > recovery_item_info.Count)
                {
                    // Only an increase is written back, compared against the Count of the item
                    // entry read during setup.
                    user_info.ItemContainer.SetItem(recovery_item_data.RecoveryMedicineId, EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE, count);
                }

                // Stamina items also cap a single purchase at the BUY_MAX_STAMINA_RECOVERY_ITEM
                // constant.
                UpdateBuyLimitCount(user_info, PossessionLimitCount, count, (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.BUY_MAX_STAMINA_RECOVERY_ITEM));
            });
        }

        /// <summary>
        /// 装備所持上限数情報の契約
        /// </summary>
        /// <param name="user_info">ユーザー情報</param>
        private void SetEquipmentPossessionCountInfo(CpUserInfo user_info)
        {
            PossessionCount.Value = user_info.MaxEquipmentCount;
            PossessionLimitCount = (long)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EQUIPMENT_5);
            PossessionCount.Subscribe(count =>
            {
                if (count > user_info.MaxEquipmentCount)
                {
                    // Only the extra above the default is stored: with a default of 100 and a new
                    // total of 150 it becomes 50, and RecalcMaxEquipmentCount rebuilds the total.
                    // Convert.ToInt32 throws OverflowException for a count outside the int range.
                    user_info.UserEquipmentPossessionNumber = System.Convert.ToInt32(count) - user_info.EquipmentDefaultCount;
                    user_info.RecalcMaxEquipmentCount();
                }

                UpdateBuyLimitCount(user_info, PossessionLimitCount, count);
            });
        }

        /// <summary>
        /// 契約情報所持上限数情報の契約
        /// </summary>
        /// <param name="user_info">ユーザー情報</param>
        private void SetFollowPossessionCountInfo(CpUserInfo user_info)
        {
            PossessionCount.Value = user_info.MaxFollowLimitCount;
            PossessionLimitCount = (long)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FOLLOW_USER_59);
            PossessionCount.Subscribe(count =>
            {
                if (count > user_info.MaxFollowLimitCount)
                {
                    // Same split as for equipment: the extra above FollowListDefaultCount is
                    // stored and the maximum is recomputed.
                    user_info.UserFollowLimitNumber = System.Convert.ToInt32(count) - user_info.FollowListDefaultCount;
                    user_info.RecalcMaxFollowCount();
                }

                UpdateBuyLimitCount(user_info, PossessionLimitCount, count);
            });
        }

        /// <summary>
        /// 購入数上限情報の更新
        /// </summary>
        /// <param name="user_info">ユーザー情報.</param>
        /// <param name="possession_limit_count">所持数上限.</param>
        /// <param name="possession_count">所持数.</param>
        /// <param name="limit">リミット値.</param>
        private void UpdateBuyLimitCount(CpUserInfo user_info, long possession_limit_count, long possession_count, int limit = -1)
        {
            // Room left under the hold limit; this goes negative if the count already exceeds the
            // limit.
            var temp_buy_limit_count = possession_limit_count - possession_count;
            // The default of -1 means there is no per-purchase cap. With a hold limit of 99, a
            // count of 90 and a limit of 5, the room of 9 is cut to 5.
            if (limit > -1)
            {
                BuyLimitCount = temp_buy_limit_count > limit ? limit : temp_buy_limit_count;
            }
            else
            {
                BuyLimitCount = temp_buy_limit_count;
            }
            // Converts gems to purchasable units: 300 gems at a price of 100 per bundle of
            // sales_unit 10 give 30, which is then capped by BuyLimitCount. Zero gems give 0.
            BuyLimitCountByGem = user_info.UserGem.Value > 0 ? (user_info.UserGem.Value / ShopData.price) * ShopData.sales_unit : 0;
            if (BuyLimitCountByGem > BuyLimitCount)
            {
                BuyLimitCountByGem = BuyLimitCount;
            }
        }
    }
}
