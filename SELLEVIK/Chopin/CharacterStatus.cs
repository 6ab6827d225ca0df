using System;
using Convert = System.Convert;


namespace SELLEVIK.Chopin {
/// <summary>
/// キャラステータス
/// </summary>
public class CharacterStatus {

  /// <summary>
  /// HPの最小値
  /// </summary>
  public static readonly int kMinHp = 1;

  /// <summary>
  /// 初期HP
  /// </summary>
  public static readonly int kInitialHp;

  /// <summary>
  /// 初期力
  /// </summary>
  public static readonly int kInitialStr;

  /// <summary>
  /// 力の最小値
  /// </summary>
  public static readonly int kMinStr;

  /// <summary>
  /// 魔力
  /// </summary>
  public static readonly int kInitialInt;

  /// <summary>
  /// 魔力の最小値
  /// </summary>
  public static readonly int kMinInt;
  
  /// <summary>
  /// 生命力
  /// </summary>
  public static readonly int kInitialVit;

  /// <summary>
  /// 生命力の最小値
  /// </summary>
  public static readonly int kMinVit;
  
  /// <summary>
  /// 精神性
  /// </summary>
  public static readonly int kInitialMnd;

  /// <summary>
  /// 精神性の最小値
  /// </summary>
  public static readonly int kMinMnd;

  /// <summary>
  /// 素早さ
  /// </summary>
  public static readonly int kInitialAgi;

  /// <summary>
  /// 素早さの最小値
  /// </summary>
  public static readonly int kMinAgi;

  /// <summary>
  /// 命中
  /// </summary>
  public static readonly int kInitialHit;

  /// <summary>
  /// 命中の最小値
  /// </summary>
  public static readonly int kMinHit;

  /// <summary>
  /// 回避
  /// </summary>
  public static readonly int kInitialDodge;

  /// <summary>
  /// 回避の最小値
  /// </summary>
  public static readonly int kMinDodge;

  /// <summary>
  /// 会心
  /// </summary>
  public static readonly int kInitialCri;

  /// <summary>
  /// 会心の最小値
  /// </summary>
  public static readonly int kMinCri;

  /// <summary>
  /// 耐火
  /// </summary>
  public static readonly int kInitialResistFire;

  /// <summary>
  /// 耐火の最小値
  /// </summary>
  public static readonly int kMinResistFire;
  
  /// <summary>
  /// 耐雷
  /// </summary>
  public static readonly int kInitialResistThunder;

  /// <summary>
  /// 耐雷の最小値
  /// </summary>
  public static readonly int kMinResistThunder;
  
  /// <summary>
  /// 耐氷
  /// </summary>
  public static readonly int kInitialResistIce;

  /// <summary>
  /// 耐氷の最小値
  /// </summary>
  public static readonly int kMinResistIce;
  
  /// <summary>
  /// 耐風
  /// </summary>
  public static readonly int kInitialResistWind;

  /// <summary>
  /// 耐風の最小値
  /// </summary>
  public static readonly int kMinResistWind;
  
  /// <summary>
  /// 耐光
  /// </summary>
  public static readonly int kInitialResistLight;

  /// <summary>
  /// 耐光の最小値
  /// </summary>
  public static readonly int kMinResistLight;
  
  /// <summary>
  /// 耐闇
  /// </summary>
  public static readonly int kInitialResistDark;

  /// <summary>
  /// 耐闇の最小値
  /// </summary>
  public static readonly int kMinResistDark;


  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CharacterStatus() {
    // Every field uses its static default, which stays zero because no initializer is set.
    Hp = kInitialHp;
    Str = kInitialStr;
    Int = kInitialInt;
    Vit = kInitialVit;
    Mnd = kInitialMnd;
    Agi = kInitialAgi;
    Hit = kInitialHit;
    Dodge = kInitialDodge;
    Cri = kInitialCri;
    ResistFire = kInitialResistFire;
    ResistThunder = kInitialResistThunder;
    ResistIce = kInitialResistIce;
    ResistWind = kInitialResistWind;
    ResistLight = kInitialResistLight;
    ResistDark = kInitialResistDark;
  }

  /// <summary>
  /// HP
  /// </summary>
  public int Hp { get; set; }

  /// <summary>
  /// 力
  /// </summary>
  public int Str { get; set; }

  /// <summary>
  /// 魔力
  /// </summary>
  public int Int { get; set; }

  /// <summary>
  /// 生命力
  /// </summary>
  public int Vit { get; set; }

  /// <summary>
  /// 精神性
  /// </summary>
  public int Mnd { get; set; }

  /// <summary>
  /// 素早さ
  /// </summary>
  public int Agi { get; set; }

  /// <summary>
  /// 命中
  /// </summary>
  public int Hit { get; set; }

  /// <summary>
  /// 回避
  /// </summary>
  public int Dodge { get; set; }

  /// <summary>
  /// 会心
  /// </summary>
  public int Cri { get; set; }

  /// <summary>
  /// 耐火
  /// </summary>
  public int ResistFire { get; set; }

  /// <summary>
  /// 耐雷
  /// </summary>
  public int ResistThunder { get; set; }

  /// <summary>
  /// 耐氷
  /// </summary>
  public int ResistIce { get; set; }

  /// <summary>
  /// 耐風
  /// </summary>
  public int ResistWind { get; set; }
  
  /// <summary>
  /// 耐光
  /// </summary>
  public int ResistLight { get; set; }
  
  /// <summary>
  /// 耐闇
  /// </summary>
  public int ResistDark { get; set; }

  /// <summary>
  /// 総合火力
  /// </summary>
  public int TotalPower {
    // A plain sum of all fifteen fields with no weighting. For example, Hp 100 and Str 20 with
    // every other field 0 give 120. Very large values can overflow int.
    get { return Hp + Str + Int + Vit + Mnd + Agi + Hit + Dodge + Cri + ResistFire + ResistThunder + ResistIce + ResistWind + ResistLight + ResistDark; }
  }

  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public CharacterStatus Clone() {
    // Shallow copy, which is enough because every field is an int.
    return (CharacterStatus)this.MemberwiseClone();
  }

  /// <summary>
  /// 最小値以下の場合、最小値を設定する
  /// </summary>
  /// <returns>自身のステータス</returns>
  public CharacterStatus Regulation() {
    // Only raises values that are too low; there is no upper limit. HP has a floor of 1, and every
    // other field uses its kMin value.
    if (Hp < kMinHp) {
      Hp = kMinHp;
    }
    if (Str < kMinStr) {
      Str = kMinStr;
    }
    if (Int < kMinInt) {
      Int = kMinInt;
    }
    if (Vit < kMinVit) {
      Vit = kMinVit;
    }
    if (Mnd < kMinMnd) {
      Mnd = kMinMnd;
    }
    if (Agi < kMinAgi) {
      Agi = kMinAgi;
    }
    if (Hit < kMinHit) {
      Hit = kMinHit;
    }
    if (Dodge < kMinDodge) {
      Dodge = kMinDodge;
    }
    if (Cri < kMinCri) {
      Cri = kMinCri;
    }
    if (ResistFire < kMinResistFire) {
      ResistFire = kMinResistFire;
    }
    if (ResistThunder < kMinResistThunder) {
      ResistThunder = kMinResistThunder;
    }
    if (ResistIce < kMinResistIce) {
      ResistIce = kMinResistIce;
    }
    if (ResistWind < kMinResistWind) {
      ResistWind = kMinResistWind;
    }
    if (ResistLight < kMinResistLight) {
      ResistLight = kMinResistLight;
    }
    if (ResistDark < kMinResistDark) {
      ResistDark = kMinResistDark;
    }
    // Returns itself so the call can be chained, for example status.Clone().Regulation().
    return this;
  }

}  // class CharacterStatus

}  // namespace SELLEVIK.Chopin
