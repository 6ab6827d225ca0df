namespace SELLEVIK.Chopin {
/// <summary>
/// アビリティ情報（ステータス情報なし）
/// </summary>
public class CharacterAbilityInfo : CpSaveData {

  /// <summary>
  /// 無効なスロットID
  /// </summary>
  public const int kInvalidSlotId = 0;

  /// <summary>
  /// スロットIDの初期値
  /// </summary>
  public const int kInitialSlotId = 1;

  /// <summary>
  /// セット無しを意味する値
  /// </summary>
  public const int kNotSet = 0;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CharacterAbilityInfo() {
    // Starts in the first slot rather than the invalid slot 0, with no ability set.
    SlotId = kInitialSlotId;
    UserAbilityId = 0;
  }
  
  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="slot_id">スロットID</param>
  /// <param name="user_ability_id">ユーザアビリティID</param>
  public CharacterAbilityInfo(int slot_id, ulong user_ability_id) {
    // The values are stored as given; zero or a duplicate slot ID is not rejected.
    SlotId = slot_id;
    UserAbilityId = user_ability_id;
  }
  
  /// <summary>
  /// スロットID
  /// </summary>
  public int SlotId { get; set; }

  /// <summary>
  /// ユーザアビリティID
  /// </summary>
  public ulong UserAbilityId { get; set; }

  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public new CharacterAbilityInfo Clone() {
    // Shallow copy, which is enough because every field is a value type.
    return (CharacterAbilityInfo)this.MemberwiseClone();
  }

}  // class CharacterAbilityInfo

}  // namespace SELLEVIK.Chopin
