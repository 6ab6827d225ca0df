using System;
using System.Collections.Generic;
using System.Linq;
using Convert = System.Convert;


namespace SELLEVIK.Chopin {

/// <summary>
/// アビリティコンテナ
/// </summary>
public class CharacterAbilityContainer : CpSaveData {

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CharacterAbilityContainer() {
    // Both slot lists start empty; slots exist only after an import.
    CommandList = new List<CharacterAbilityInfo>();
    PassiveList = new List<CharacterAbilityInfo>();
  }

  /// <summary>
  /// コマンド枠数
  /// </summary>
  public static int CommandLimitCount { get; private set; }

  /// <summary>
  /// パッシブ枠数
  /// </summary>
  public static int PassiveLimitCount { get; private set; }

  /// <summary>
  /// コマンド一覧
  /// </summary>
  public List<CharacterAbilityInfo> CommandList { get; private set; }

  /// <summary>
  /// パッシブ一覧
  /// </summary>
  public List<CharacterAbilityInfo> PassiveList { get; private set; }





  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public new CharacterAbilityContainer Clone() {
    // Copies both lists and their entries, so SetCommandAbility on the clone leaves the original
    // as it was.
    return new CharacterAbilityContainer {
      CommandList = CommandList.ConvertAll((info) => info.Clone()),
      PassiveList = PassiveList.ConvertAll((info) => info.Clone())
    };
  }

  /// <summary>
  /// アビリティデータのアップデート
  /// </summary>
  /// <param name="json_dic">アビリティ情報が格納されるJSONDictionary </param>
  public override void ImportFromJSON(Dictionary<string, object> json_dic) {
    // Each list is cleared right before it is read, so a missing key leaves that list empty.
    CommandList.Clear();
    object value;
    if (json_dic.TryGetValue("commandList", out value)) {
      List<object> value_list = (List<object>)value;
      value_list.ForEach((item) => {
        int slot_id;
        ulong user_ability_id;
        // Entries with no "slot" key default to slot 1; entries with no "uaid" key get user
        // ability ID 0.
        GetCharacterAbilityInfoValue((Dictionary<string, object>)item, out slot_id, out user_ability_id);
        CommandList.Add(new CharacterAbilityInfo(slot_id, user_ability_id));
      });
    }
    
    PassiveList.Clear();
    if (json_dic.TryGetValue("passiveList", out value)) {
      List<object> value_list = (List<object>)value;
      value_list.ForEach((item) => {        
        int slot_id;
        ulong user_ability_id;
        GetCharacterAbilityInfoValue((Dictionary<string, object>)item, out slot_id, out user_ability_id);
        PassiveList.Add(new CharacterAbilityInfo(slot_id, user_ability_id));
      });
    }
  }

  /// <summary>
  /// コマンドアビリティ情報を持っているかどうか
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <returns>持っている場合はtrue</returns>
  public bool IsContainsCommandAbility(ulong user_ability_id) {
    // An ID of zero also matches empty slots that were imported without "uaid".
    return CommandList.Any((info) => info.UserAbilityId == user_ability_id);
  }
  

  /// <summary>
  /// コマンドアビリティ情報のセット
  /// </summary>
  /// <param name="slot_id">スロットID</param>
  /// <param name="user_ability_id">ユーザーアビリティID</param>
  public void SetCommandAbility(int slot_id, ulong user_ability_id) {
    // Find returns null for an unknown slot, so this throws; slots can only be changed, not
    // created.
    GetCommandAbility(slot_id).UserAbilityId = user_ability_id;
  }

  /// <summary>
  /// コマンドアビリティ情報の取得
  /// </summary>
  /// <param name="slot_id">スロットID</param>
  /// <returns>コマンドアビリティ</returns>
  public CharacterAbilityInfo GetCommandAbility(int slot_id) {
    // Returns null when the slot is missing. This differs from AbilityContainer, which returns a
    // placeholder instead.
    return CommandList.Find((info) => { return info.SlotId == slot_id; });
  }

  /// <summary>
  /// コマンドアビリティ情報の取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <returns>コマンドアビリティ</returns>
  public CharacterAbilityInfo GetCommandAbility(ulong user_ability_id) {
    // If the same ID appears in several slots, only the first one in list order is returned.
    return CommandList.Find((info) => { return info.UserAbilityId == user_ability_id; });
  }

  /// <summary>
  /// 指定したユーザアビリティIDのスロットIdを取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID</param>
  /// <param name="slot_id">スロットID</param>
  /// <returns>結果</returns>
  public bool TryGetCommandSlotId(ulong user_ability_id, out int slot_id) {
    CharacterAbilityInfo ability_info = GetCommandAbility(user_ability_id);
    if (ability_info == null) {
      // Zero is the same as kInvalidSlotId.
      slot_id = 0;
      return false;
    }
    slot_id = ability_info.SlotId;
    return true;
  }

  /// <summary>
  /// 指定したスロットIDのユーザアビリティIDを取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID</param>
  /// <param name="slot_id">スロットID</param>
  /// <returns>結果</returns>
  public bool TryGetCommandUserAbilityId(int slot_id, out ulong user_ability_id) {
    CharacterAbilityInfo ability_info = GetCommandAbility(slot_id);
    if (ability_info == null) {
      // Zero is the same as the empty value kNotSet.
      user_ability_id = 0;
      return false;
    }
    user_ability_id = ability_info.UserAbilityId;
    return true;
  }

  /// <summary>
  /// パッシブアビリティ情報を持っているかどうか
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <returns>持っている場合はtrue</returns>
  public bool IsContainsPassiveAbility(ulong user_ability_id) {
    return PassiveList.Any((info) => info.UserAbilityId == user_ability_id);
  }
  
  /// <summary>
  /// パッシブアビリティ情報のセット
  /// </summary>
  /// <param name="slot_id">スロットID</param>
  /// <param name="user_ability_id">ユーザーアビリティID</param>
  public void SetPassiveAbility(int slot_id, ulong user_ability_id) {
    // Throws for a slot missing from PassiveList, like SetCommandAbility.
    GetPassiveAbility(slot_id).UserAbilityId = user_ability_id;
  }
  
  /// <summary>
  /// パッシブアビリティ情報の取得
  /// </summary>
  /// <param name="slot_id">スロットID</param>
  /// <returns>パッシブアビリティ</returns>
  public CharacterAbilityInfo GetPassiveAbility(int slot_id) {
    // Returns null when the slot is missing.
    return PassiveList.Find((info) => { return info.SlotId == slot_id; });
  }

  /// <summary>
  /// パッシブアビリティ情報の取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <returns>パッシブアビリティ</returns>
  public CharacterAbilityInfo GetPassiveAbility(ulong user_ability_id) {
    // If the same ID appears in several slots, only the first one is returned.
    return PassiveList.Find((info) => { return info.UserAbilityId == user_ability_id; });
  }

  /// <summary>
  /// 指定したユーザアビリティIDのスロットIdを取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID</param>
  /// <param name="slot_id">スロットID</param>
  /// <returns>結果</returns>
  public bool TryGetPassiveSlotId(ulong user_ability_id, out int slot_id) {
    CharacterAbilityInfo ability_info = GetPassiveAbility(user_ability_id);
    if (ability_info == null) {
      slot_id = 0;
      return false;
    }
    slot_id = ability_info.SlotId;
    return true;
  }

  /// <summary>
  /// 指定したスロットIDのユーザアビリティIDを取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID</param>
  /// <param name="slot_id">スロットID</param>
  /// <returns>結果</returns>
  public bool TryGetPassiveUserAbilityId(int slot_id, out ulong user_ability_id) {
    CharacterAbilityInfo ability_info = GetPassiveAbility(slot_id);
    if (ability_info == null) {
      user_ability_id = 0;
      return false;
    }
    user_ability_id = ability_info.UserAbilityId;
    return true;
  }

  private void GetCharacterAbilityInfoValue(Dictionary<string, object> target, out int slot_id, out ulong user_ability_id) {
    // Defaults match the parameterless CharacterAbilityInfo constructor: slot 1 and no ability.
    slot_id = CharacterAbilityInfo.kInitialSlotId;
    object value;
    if (target.TryGetValue("slot", out value)) {
      slot_id = Convert.ToInt32(value);
    }
    user_ability_id = 0;
    if (target.TryGetValue("uaid", out value)) {
      user_ability_id = Convert.ToUInt64(value);
    }
  }

}  // class CharacterAbilityContainer

}  // namespace SELLEVIK.Chopin
