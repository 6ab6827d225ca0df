using System;
using System.Collections.Generic;
using Convert = System.Convert;
using Math = System.Math;


namespace SELLEVIK.Chopin {

/// <summary>
/// アビリティ情報（ステータスなし）
/// </summary>
public class AbilityInfoBase : CpSaveData {

  /// <summary>
  /// アビリティレベルの初期値
  /// </summary>
  public static readonly int kInitialLevel = 1;

  /// <summary>
  /// アビリティIDの無効な値
  /// </summary>
  public static readonly int kInvalidAbilityId;

  /// <summary>
  /// アビリティレベルの無効な値
  /// </summary>
  public static readonly int kInvalidLevel;


  /// <summary>
  /// レベル
  /// </summary>
  private int level_ = kInvalidLevel;


  /// <summary>
  /// 実効ステータス
  /// </summary>
  public class AbilityStatus {

    /// <summary>
    /// 消費TP
    /// </summary>
    public double UseTp { get; set; }

    /// <summary>
    /// 詠唱時間
    /// </summary>
    public double CastTime { get; set; }

    /// <summary>
    /// 再詠唱時間
    /// </summary>
    public double RecastTime { get; set; }

    /// <summary>
    /// リミットブレイクダメージ
    /// </summary>
    public double DamageLimitbreak { get; set; }

    /// <summary>
    /// 効果倍率
    /// </summary>
    public double AbilityRate { get; set; }

    /// <summary>
    /// 属性倍率
    /// </summary>
    public double ElementRate { get; set; }

    /// <summary>
    /// 敵対心倍率
    /// </summary>
    public double HateRate { get; set; }

    /// <summary>
    /// 最大回数
    /// </summary>
    public double LimitUsageTimes { get; set; }

    /// <summary>
    /// HP
    /// </summary>
    public double Hp { get; set; }

    /// <summary>
    /// TP
    /// </summary>
    public double Tp { get; set; }

    /// <summary>
    /// 力
    /// </summary>
    public double Str { get; set; }

    /// <summary>
    /// 魔力
    /// </summary>
    public double Int { get; set; }

    /// <summary>
    /// 生命力
    /// </summary>
    public double Vit { get; set; }

    /// <summary>
    /// 精神力
    /// </summary>
    public double Mnd { get; set; }

    /// <summary>
    /// 素早さ
    /// </summary>
    public double Agi { get; set; }

    /// <summary>
    /// 命中
    /// </summary>
    public double Hit { get; set; }

    /// <summary>
    /// 回避
    /// </summary>
    public double Dodge { get; set; }

    /// <summary>
    /// 会心
    /// </summary>
    public double Cri { get; set; }

    /// <summary>
    /// 武器コマンドランク
    /// </summary>
    public double Cmd { get; set; }

  }  // class AbilityStatus


  /// <summary>
  /// アビリティ実行データ
  /// </summary>
  public class AbilityAction {

    /// <summary>
    /// アビリティ効果種別
    /// </summary>
    public int ActionType { get; set; }

    /// <summary>
    /// アビリティ効果対象
    /// </summary>
    public int ActionTarget { get; set; }

    /// <summary>
    /// 対象タイプ名
    /// </summary>
    public string TargetTypeName { get; set; }

    /// <summary>
    /// 状態異常ID
    /// </summary>
    public int StatusAilmentId { get; set; }

    /// <summary>
    /// 状態異常グループID
    /// </summary>
    public int StatusAilmentGroupId { get; set; }

    /// <summary>
    /// アビリティ絞込名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// アビリティ絞込説明
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// アビリティ効果値
    /// </summary>
    public double EffectValue { get; set; }

    /// <summary>
    /// アビリティ効果時間
    /// </summary>
    public double EffectTime { get; set; }

    /// <summary>
    /// 状態異常種別
    /// </summary>
    public EnumDefine.ABILITY_STATUS_AILMENT_TYPE StatusAilmentType { get; set; }

    /// <summary>
    /// 重複計算
    /// </summary>
    public int OverlapCalculate { get; set; }
    
    /// <summary>
    /// アイコンを表示するか
    /// </summary>
    public bool IsIconShow { get; set; }
    
    /// <summary>
    /// アイコンのパス
    /// </summary>
    public string IconPath { get; set; }
    
    /// <summary>
    /// 基礎計算
    /// </summary>
    public int BaseCalculate { get; set; }
    
    /// <summary>
    /// 効果表示数値
    /// </summary>
    public int ValueDisplay { get; set; }

  }  // class AbilityAction


  /// <summary>
  /// コンストラクタ
  /// </summary>
  public AbilityInfoBase() {
    // Defaults mark the object as invalid, meaning no ability, until SetInfo runs.
    AbilityId = kInvalidAbilityId;
    AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
    AbilityData = new AbilityTable.AbilityData();
    // Empty table records keep Level's setter from dereferencing null before SetInfo runs.
    AbilityStatusData = new AbilityStatusTable.AbilityStatusData();
    Status = new AbilityStatus();
    ActionList = new List<AbilityAction>();
    EquippedJobIds = new List<int>();
    // Equal to level_'s initial value, so the setter returns early and nothing is calculated.
    Level = kInvalidLevel;
    MaxLevel = kInvalidLevel;
    TargetTypeName = string.Empty;
  }
  
  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  public AbilityInfoBase(int ability_id, EnumDefine.ASSET_CATEGORY asset_category) : this() {
    SetInfo(ability_id, asset_category);
  }

  /// <summary>
  /// アビリティID
  /// </summary>
  public int AbilityId { get; set; }

  /// <summary>
  /// アセットカテゴリ
  /// </summary>
  public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }

  /// <summary>
  /// レベル
  /// </summary>
  public int Level {
    get
    {
      return level_;
    }
    set {
      // Skipping equal values keeps an unchanged level from rebuilding the status and action list.
      if (level_ == value) {
        return;
      }
      
      level_ = value;
      // Status comes first, because the description below is formatted from it.
      Status = AbilityUtil.CalculateAbilityStatus(AbilityStatusData, level_);
      // Actions depend on the action group, target type and level, so setting Level while
      // AbilityData is still empty yields actions for empty data.
      ActionList = AbilityUtil.CalculateAbilityActionList(AbilityData.ActionGroup, AbilityData.TargetType, level_);
      // The description text is filled in with values from the status just calculated.
      Description = AbilityUtil.FormatDescription(AbilityStatusData.Description, Status);
    }
  }

  /// <summary>
  /// 最大レベル
  /// </summary>
  public int MaxLevel { get; set; }

  /// <summary>
  /// 説明
  /// </summary>
  public string Description { get; set; }
  
  /// <summary>
  /// アビリティ対象タイプ
  /// </summary>
  public string TargetTypeName { get; set; }

  /// <summary>
  /// アビリティデータ
  /// </summary>
  public AbilityTable.AbilityData AbilityData { get; set; }

  /// <summary>
  /// アビリティステータスデータ
  /// </summary>
  public AbilityStatusTable.AbilityStatusData AbilityStatusData { get; set; }

  /// <summary>
  /// ステータス
  /// </summary>
  public AbilityStatus Status { get; set; }

  /// <summary>
  /// アビリティ実行データ
  /// </summary>
  public List<AbilityAction> ActionList { get; set; }

  /// <summary>
  /// 装着可能ジョブIDのリスト
  /// </summary>
  public List<int> EquippedJobIds { get; private set; }

  /// <summary>
  /// 全ジョブ装着可能判定
  /// </summary>
  public bool IsEquippedAllJob { get; private set; }

  /// <summary>
  /// ステータスのセット
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  public void SetInfo(int ability_id, EnumDefine.ASSET_CATEGORY asset_category) {
    AbilityId = ability_id;
    AssetCategory = asset_category;
    // Lookup needs the ID and category together, matching how the container identifies abilities.
    AbilityData = AbilityTablePeer.GetAbilityData(AbilityId, AssetCategory);
    // The target type is read from the ability record that was just loaded, so this must come
    // after it.
    TargetTypeName = AbilityTargetTypeTablePeer.GetByPrimaryKey(AbilityData.TargetType).Name;

    // The status data is not recalculated into Status here; that happens only when Level changes.
    AbilityStatusData = AbilityStatusTablePeer.GetAbilityStatusDataByAbilityId(AbilityId, AssetCategory);

    // 装着可能ジョブ一覧取得
    EquippedJobIds = AbilityInstallTablePeer.GetJobIdsByInstallGroup(AbilityData.AbilityInstallGroup);
    // install_groupが0ならすべてのジョブで装着可能
    IsEquippedAllJob = AbilityData.AbilityInstallGroup == 0;
  }

  /// <summary>
  /// 不正な値でないことをチェックする
  /// </summary>
  /// <returns>不正値でなければtrue</returns>
  public bool IsValid() {
    // IDs at or below the invalid value, including negative ones, count as not held.
    return AbilityId > kInvalidAbilityId;
  }
  
  /// <summary>
  /// 状態異常アクションデータのみ返す
  /// </summary>
  /// <returns>状態異常アクションデータ配列</returns>
  public List<AbilityAction> GetStatusAilmentList() {
    // Actions with a status ailment ID of zero or less are treated as having no ailment.
    return ActionList.FindAll((action) => { return action.StatusAilmentId > 0; });
  }

}  // class AbilityInfoBase

}  // namespace SELLEVIK.Chopin
