namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 報酬データ
    /// </summary>
    public class CpRewardData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CpRewardData()
        {
            // Both info objects are created so that reading them never gives null on a
            // default-built reward.
            EquipmentStatusInfo = new CpEquipmentStatusInfo();
            AbilityInfo = new AbilityInfo();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="asset_category_id">Asset category identifier.</param>
        /// <param name="asset_id">Asset identifier.</param>
        /// <param name="asset_num">Asset number.</param>
        /// <param name="equipment_status_info">Equipment status info.</param>
        /// <param name="ability_info">Ability info.</param>
        public CpRewardData(int asset_category_id, int asset_id, long asset_num, CpEquipmentStatusInfo equipment_status_info, AbilityInfo ability_info)
        {
            // The category id is cast without a range check, so an unknown id becomes an unnamed
            // enum value.
            AssetCategory = (EnumDefine.ASSET_CATEGORY)asset_category_id;
            AssetId = asset_id;
            AssetNum = asset_num;
            EquipmentStatusInfo = equipment_status_info;
            AbilityInfo = ability_info;
        }

        /// <summary>
        /// These overloads fill whichever info was not given with an empty instance, keeping both
        /// properties non-null.
        /// </summary>
        public CpRewardData(int asset_category_id, int asset_id, long asset_num, CpEquipmentStatusInfo equipment_status_info)
        : this(asset_category_id, asset_id, asset_num, equipment_status_info, new AbilityInfo())
        { }

        public CpRewardData(int asset_category_id, int asset_id, long asset_num, AbilityInfo ability_info)
            : this(asset_category_id, asset_id, asset_num, new CpEquipmentStatusInfo(), ability_info)
        { }

        public CpRewardData(int asset_category_id, int asset_id, long asset_num, EnumDefine.Element element = EnumDefine.Element.RANDOM)
        {
            AssetCategory = (EnumDefine.ASSET_CATEGORY)asset_category_id;
            AssetId = asset_id;
            AssetNum = asset_num;
            // Only equipment builds equipment info from the id and element; element defaults to
            // RANDOM when not given.
            if (AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP)
            {
                EquipmentStatusInfo = new CpEquipmentStatusInfo(AssetId, element);
                AbilityInfo = new AbilityInfo();
            }
            else if (AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
            {
                EquipmentStatusInfo = new CpEquipmentStatusInfo();
                AbilityInfo = new AbilityInfo(AssetId, AssetCategory, AssetNum);
            }
            else
            {
                EquipmentStatusInfo = new CpEquipmentStatusInfo();
                AbilityInfo = new AbilityInfo();
            }
        }

        /// <summary>
        /// Gets the type of the asset category.
        /// </summary>
        /// <value>The type of the asset category.</value>
        public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }

        /// <summary>
        /// Gets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public int AssetId { get; set; }

        /// <summary>
        /// Gets the asset number.
        /// </summary>
        /// <value>The asset number.</value>
        public long AssetNum { get; set; }

        /// <summary>The category, id and number under the names the quest reward lists read.</summary>
        public int ItemType { get { return (int)AssetCategory; } }
        public int ItemId { get { return AssetId; } }
        public long ItemNum { get { return AssetNum; } }

        /// <summary>
        /// Equipment情報
        /// </summary>
        public CpEquipmentStatusInfo EquipmentStatusInfo { get; set; }

        /// <summary>
        /// まてりあ情報
        /// </summary>
        public AbilityInfo AbilityInfo { get; set; }

        /// <summary>
        /// 指定回数変化する前の結果情報
        /// </summary>
        public EnumDefine.ASSET_CATEGORY BeforeAssetCategory { get; set; }

        /// <summary>
        /// 新規
        /// </summary>
        public bool IsNew { get; set; }
    }
}
