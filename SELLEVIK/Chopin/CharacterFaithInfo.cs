using System;
using System.Collections.Generic;
using Convert = System.Convert;


namespace SELLEVIK.Chopin {

/// <summary>
/// フェイス情報
/// </summary>
public class CharacterFaithInfo : CpSaveData {

  /// <summary>
  /// 無効なスロットID
  /// </summary>
  public const int kInvalidSlotId = 0;

  /// <summary>
  /// スロットIDの初期値
  /// </summary>
  public const int kInitialSlotId = 1;

  /// <summary>
  /// ユーザフェイスIDの初期値
  /// </summary>
  public const ulong kInitialUserFaithId = 0UL;

  /// <summary>
  /// 役割IDの初期値
  /// </summary>
  public const int kInitialRoleId = 0;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CharacterFaithInfo() {
    // Starts in slot 1 with no companion and role 0, so IsValid is true even though no companion
    // is set.
    SetInfo(kInitialSlotId, kInitialUserFaithId, kInitialRoleId);
  }

  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="slot_id">スロットID</param>
  /// <param name="user_faith_id">ユーザフェイスID </param>
  public CharacterFaithInfo(int slot_id, ulong user_faith_id, int role_id) {
    SetInfo(slot_id, user_faith_id, role_id);
  }
  
  /// <summary>
  /// スロットID
  /// </summary>
  public int SlotId { get; set; }
  /// <summary>
  /// ユーザフェイスID
  /// </summary>
  public ulong UserFaithId { get; set; }

  /// <summary>
  /// 役割ID
  /// </summary>
  public int RoleId { get; set; }
  
  /// <summary>
  /// JSON形式で配列をインポート
  /// </summary>
  /// <param name="json_dic">フェイス情報が格納されるJSONDictionary </param>
  public override void ImportFromJSON(Dictionary<string, object> json_dic) {
    object value;
    // Defaults match the constructor, so a missing key resets that field instead of keeping the
    // old value.
    int slot_id = kInitialSlotId;
    ulong user_faith_id = kInitialUserFaithId;
    int role_id = kInitialRoleId;

    if (json_dic.TryGetValue("slot", out value)) {
      slot_id = Convert.ToInt32(value);
    }
    if (json_dic.TryGetValue("ufid", out value)) {
      user_faith_id = Convert.ToUInt64(value);
    }
    if (json_dic.TryGetValue("roleId", out value)) {
      role_id = Convert.ToInt32(value);
    }
    
    SetInfo(slot_id, user_faith_id, role_id);
  }

  /// <summary>
  /// フェイス情報の設定
  /// </summary>
  /// <param name="slot_id">スロットID </param>
  /// <param name="user_faith_id">ユーザフェイスID </param>
  public void SetInfo(int slot_id, ulong user_faith_id, int role_id) {
    SlotId = slot_id;
    UserFaithId = user_faith_id;
    RoleId = role_id;
  }

  /// <summary>
  /// 不正な値でないことをチェックする
  /// </summary>
  /// <returns>不正値でなければtrue</returns>
  public bool IsValid() {
    // Checks only the slot; a UserFaithId of zero still counts as valid.
    return SlotId > kInvalidSlotId;
  }
  
  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public new CharacterFaithInfo Clone() {
    // Shallow copy, which is enough because every field is a value type.
    return (CharacterFaithInfo)this.MemberwiseClone();
  }

}  // class CharacterFaithInfo

}  // namespace SELLEVIK.Chopin
