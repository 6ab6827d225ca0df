using System;
using System.Collections.Generic;
using Convert = System.Convert;


namespace SELLEVIK.Chopin {

/// <summary>
/// アビリティ情報（ステータス情報なし）
/// </summary>
public class AbilityInfo : AbilityInfoBase {

  
  /// <summary>
  /// 経験値の初期値
  /// </summary>
  public static readonly long kInitialExp = 1;
  
  /// <summary>
  /// ユーザアビリティIDの無効な値
  /// </summary>
  public static readonly ulong kInvalidUserAbilityId;

  /// <summary>
  /// 経験値の無効な値
  /// </summary>
  public static readonly long kInvalidExp;


  /// <summary>
  /// 経験値
  /// </summary>
  private long exp_ = kInvalidExp;

  
  /// <summary>
  /// コンストラクタ
  /// </summary>
  public AbilityInfo() {
    // An ID of zero means the ability is not held by the user.
    UserAbilityId = kInvalidUserAbilityId;
    AbilityLevelData = new AbilityLevelTable.AbilityLevelData();
    AbilityRiseLevelDataList = new List<AbilityRiseLevelTable.AbilityRiseLevelData>();
    // Goes through the Exp setter, but the setter returns early when the value is unchanged, so
    // the derived level fields keep their defaults here.
    Exp = kInvalidExp;
  }
  
  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  /// <param name="exp">経験値</param>
  public AbilityInfo(int ability_id, EnumDefine.ASSET_CATEGORY asset_category, long exp) : this() {
    // Table lookups must run before Exp is set, because the level calculation reads the rise list
    // and max level.
    SetInfo(ability_id, asset_category, exp);
  }
  
  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  /// <param name="exp">経験値</param>
  public AbilityInfo(ulong user_ability_id, int ability_id, EnumDefine.ASSET_CATEGORY asset_category, long exp) : this(ability_id, asset_category, exp) {
    // Set after the chained constructor, because SetInfo does not touch UserAbilityId.
    UserAbilityId = user_ability_id;
  }

  /// <summary>
  /// ユーザアビリティID
  /// </summary>
  public ulong UserAbilityId { get; set; }

  /// <summary>
  /// アビリティレベルデータ
  /// </summary>
  public AbilityLevelTable.AbilityLevelData AbilityLevelData { get; set; }

  /// <summary>
  /// アビリティライズレベルデータリスト
  /// </summary>
  public List<AbilityRiseLevelTable.AbilityRiseLevelData> AbilityRiseLevelDataList { get; set; }

  /// <summary>
  /// 経験値
  /// </summary>
  public long Exp {
    get {
      return exp_;
    }
    set
    {
      // Skipping equal values avoids recalculating the level and, through Level, the status and
      // action list.
      if (exp_ == value) {
        return;
      }
      
      exp_ = value;
      
      double level_up_exp;
      double exp_on_level;
      double level_up_exp_on_level;
      // The level is computed from the rise-level table of the current ability, so Exp has to be
      // set after AbilityRiseLevelDataList and MaxLevel.
      double level = AbilityUtil.CalculateLevel(
        AbilityRiseLevelDataList, exp_, MaxLevel, out level_up_exp, out exp_on_level, out level_up_exp_on_level);
      LevelupExp = level_up_exp;
      ExpOnLevel = exp_on_level;
      LevelupExpOnLevel = level_up_exp_on_level;
      // The double result is truncated toward zero; for example, 3.0 becomes level 3. Setting
      // Level rebuilds Status, ActionList and Description.
      Level = (int)level;
    }
  }

  /// <summary>
  /// 次レベルに必要な経験値
  /// </summary>
  public double LevelupExp { get; private set; }

  /// <summary>
  /// レベル内経験値
  /// </summary>
  public double ExpOnLevel { get; private set; }

  /// <summary>
  /// レベル内の次レベルに必要な経験値
  /// </summary>
  public double LevelupExpOnLevel { get; private set; }

  /// <summary>
  /// 最大レベル時の経験値
  /// </summary>
  public double MaxLevelExp { get; private set; }

  /// <summary>
  /// ステータスのセット
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  /// <param name="exp">経験値</param>
  public void SetInfo(int ability_id, EnumDefine.ASSET_CATEGORY asset_category, long exp) {
    // アビリティIDを変えるときはステータスを再取得
    if (AbilityId != ability_id) {
      // Tables are reloaded only when the ID changes, so a new category with the same ID keeps the
      // old level data.
      SetInfo(ability_id, asset_category);
      // The level data is chosen by the rarity and kind of the ability record just loaded.
      AbilityLevelData = AbilityLevelTablePeer.GetAbilityLevelData(AbilityData.RarityId, AbilityData.AbilityKind);
      AbilityRiseLevelDataList = AbilityRiseLevelTablePeer.GetListByLevelGroup(AbilityLevelData.LevelGroup);
      MaxLevel = AbilityLevelData.MaxLevel;
      // Derived from the rise list and max level; it is only recalculated when the ability ID
      // changes.
      MaxLevelExp = AbilityUtil.CalculateExperience(AbilityRiseLevelDataList, MaxLevel);
      // Resets the stored level and makes the stored experience differ, so the Exp and Level
      // setters recalculate against the new tables.
      Level = kInvalidLevel;
      exp_ = ~exp;
    }
    // Set last so the level is derived from the freshly loaded tables.
    Exp = exp;
  }

  /// <summary>
  /// JSON形式で配列をインポート
  /// アビリティIDを変えるときはステータスを再取得
  /// </summary>
  /// <param name="json_dic">アビリティ情報が格納されるJSONDictionary </param>
  public override void ImportFromJSON(Dictionary<string, object> json_dic) {
    object value;
    // Missing keys fall back to invalid values, which leave IsValid false.
    int ability_id = kInvalidAbilityId;
    EnumDefine.ASSET_CATEGORY asset_category = EnumDefine.ASSET_CATEGORY.INVALID;
    long exp = kInvalidExp;

    // UserAbilityId is kept in this object only when "uaid" is present; otherwise any earlier
    // value remains.
    if (json_dic.TryGetValue("uaid", out value)) {
      UserAbilityId = Convert.ToUInt64(value);
    }
    if (json_dic.TryGetValue("acid", out value)) {
      // The integer is cast without a range check, so an unknown number becomes an unnamed enum
      // value.
      asset_category = (EnumDefine.ASSET_CATEGORY)Convert.ToInt32(value);
    }
    if (json_dic.TryGetValue("aid", out value)) {
      ability_id = Convert.ToInt32(value);
    }
    if (json_dic.TryGetValue("num", out value)) {
      exp = Convert.ToInt64(value);
    }
    
    // Routed through SetInfo so table data and level are refreshed in the right order.
    SetInfo(ability_id, asset_category, exp);
  }

  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public new AbilityInfo Clone() {
    // Shallow copy: the tables, status, lists and job IDs are shared with the original.
    return (AbilityInfo)this.MemberwiseClone();
  }

}  // class AbilityInfo

}  // namespace SELLEVIK.Chopin
