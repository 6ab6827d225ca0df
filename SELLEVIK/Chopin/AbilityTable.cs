/*
 * Builds one flat list of ability definitions from the command and passive ability masters, so
 * both kinds can be read through the same AbilityData shape. The two-argument constructor converts
 * every command row and then every passive row, each through its own AbilityData constructor, and
 * appends them with AddData to the shared AllData list. AssetCategory records which master a row
 * came from and decides which field group holds data: command rows fill AttackType,
 * AttackActionType and AssetUseType, passive rows fill ActionType, InvocationType, PassiveType and
 * TargetLocation, and both fill the common group.
 */
namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 能力テーブル
  /// </summary>
  public class AbilityTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AbilityTable()
    {
      // Created before the two-argument constructor body runs through : this(), which then appends
      // into it; this constructor alone leaves the table empty.
      AllData = new System.Collections.Generic.List<AbilityData>();
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="command_table">コアビリティフォーム_m</param>
    /// <param name="passive_table">パッシブスキルフォーム_m</param>
    public AbilityTable(AbilityCommandTable command_table, AbilityPassiveTable passive_table) : this()
    {
      // Command rows go first and passive rows after, with no merging, so a command ability and a
      // passive ability that share an id become two entries told apart only by AssetCategory. A
      // null table argument throws on its GetAllData access.
      command_table.GetAllData.ForEach(
        command_data =>
        {
          AddData(new AbilityData(command_data));
        });

      passive_table.GetAllData.ForEach(
        passive_data =>
        {
          AddData(new AbilityData(passive_data));
        });
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AbilityData> AllData { get; private set; }
    /// <summary>
    /// Same list reference as AllData, not a copy, so edits through it change the table.
    /// </summary>
    public System.Collections.Generic.List<AbilityData> GetAllData { get { return AllData; } }

    /// <summary> データ追加 </summary>
    public void AddData(AbilityData item)
    {
      // Appends without a null or duplicate-id check.
      AllData.Add(item);
    }

    /// <summary>
    /// 能力テーブルデータ
    /// </summary>
    public class AbilityData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AbilityData()
      {
        // INVALID stays only on rows made directly with this constructor, because both converting
        // constructors overwrite it. Name and ThumbPath start as empty strings rather than null.
        AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
        Name = string.Empty;
        ThumbPath = string.Empty;
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="command_data">マスターデータ</param>
      public AbilityData(AbilityCommandTable.AbilityCommandData command_data) : this()
      {
        // 共通
        AbilityId = command_data.AbilityCommandId;
        AssetCategory = EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
        Name = command_data.Name;
        RarityId = command_data.RarityId;
        AbilityKind = command_data.AbilityKind;
        ThumbPath = command_data.ThumbPath;
        AbilityInstallGroup = command_data.AbilityInstallGroup;
        // ElementId is cast straight to EnumDefine.Element. C# does not check such casts, so an id
        // with no matching enum member is still stored as that raw number.
        Element = (EnumDefine.Element)command_data.ElementId;
        TargetType = command_data.TargetType;
        ActionGroup = command_data.ActionGroup;

        // コマンド系
        AttackType = command_data.AttackType;
        AttackActionType = command_data.AttackActionType;
        AssetUseType = command_data.AssetUseType;
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="passive_data">マスターデータ</param>
      public AbilityData(AbilityPassiveTable.AbilityPassiveData passive_data) : this()
      {
        // Passive rows take AbilityId from the passive id. The command-only fields AttackType,
        // AttackActionType and AssetUseType stay at 0 for these rows.
        AbilityId = passive_data.AbilityPassiveId;
        AssetCategory = EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY;
        Name = passive_data.Name;
        RarityId = passive_data.RarityId;
        AbilityKind = passive_data.AbilityKind;
        ThumbPath = passive_data.ThumbPath;
        AbilityInstallGroup = passive_data.AbilityInstallGroup;
        // Same unchecked cast as for command rows; an unknown element id is kept as a raw enum
        // value.
        Element = (EnumDefine.Element)passive_data.ElementId;
        TargetType = passive_data.TargetType;
        ActionGroup = passive_data.ActionGroup;

        // パッシブ
        ActionType = passive_data.ActionType;
        InvocationType = passive_data.InvocationType;
        PassiveType = passive_data.PassiveType;
        TargetLocation = passive_data.TargetLocation;
      }

      //
      // 共通
      //

      /// <summary> 能力ID </summary>
      public int AbilityId { get; internal set; }
      /// <summary> アセットカテゴリ </summary>
      public EnumDefine.ASSET_CATEGORY AssetCategory { get; private set; }
      /// <summary> 名称 </summary>
      public string Name { get; internal set; }
      /// <summary> 希少度ID </summary>
      public int RarityId { get; private set; }
      /// <summary> 能力種別 </summary>
      public int AbilityKind { get; private set; }
      /// <summary> サムネイルテクスチャパス </summary>
      public string ThumbPath { get; private set; }
      /// <summary>
      /// Returns ThumbPath unchanged, so both names always read the same value.
      /// </summary>
      public string ThumbPass { get { return ThumbPath; } }
      /// <summary> 所持者を置き換えて良い能力か (排他グループ) </summary>
      public int AbilityInstallGroup { get; private set; }
      /// <summary> 対象属性ID </summary>
      public EnumDefine.Element Element { get; private set; }
      /// <summary> 対象種別 </summary>
      public int TargetType { get; private set; }
      /// <summary> 行動区分 </summary>
      public int ActionGroup { get; private set; }

      //
      // コマンド系
      //

      /// <summary> 発動可能対象(攻撃条件) </summary>
      public int AttackType { get; private set; }
      /// <summary> 攻撃方法 </summary>
      public int AttackActionType { get; private set; }
      /// <summary> 汎用化可能コアビリティフラグ </summary>
      public int AssetUseType { get; private set; }

      //
      // パッシブ
      //
      /// <summary> 種別(戦闘開始にチェックするのは0、ターン開始にチェックするのは1、ターン終了にチェックするのは2、 </summary>
      public int ActionType { get; private set; }
      /// <summary> 発動方法　(0：Ability、1：Index、2：Target) </summary>
      public int InvocationType { get; private set; }
      /// <summary> パッシブの許容範囲種別 (0：単発、1：複数) </summary>
      public int PassiveType { get; private set; }
      /// <summary> 手札効果対象位置 (0：前衛、1：後衛) </summary>
      public int TargetLocation { get; private set; }
        public string NameNewline { get; private set; }
        public string LuaPath { get; private set; }
        public int TutFlg { get; private set; }
        public int AbilityCommandTypeId { get; internal set; }
        public int AbilityTypeId { get; private set; }
        public int AbilityActionTypeId { get; private set; }
        public int AbilityRangeTypeId { get; private set; }
        public int HitMode { get; private set; }
        public int CriticaMode { get; private set; }
        public int EquipmentKindJob { get; private set; }
        public int HateKind { get; private set; }
        public int HateType { get; private set; }
        public int DeleteFlg { get; private set; }
    }
  }
}
