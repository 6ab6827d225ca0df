using System;
using System.Collections.Generic;
using Convert = System.Convert;


namespace SELLEVIK.Chopin {

/// <summary>
/// アビリティコンテナ
/// </summary>
public class AbilityContainer : CpSaveData {

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public AbilityContainer() {
    // Starts empty; ImportFromJSON and AddAbility are the only ways entries arrive.
    List = new List<AbilityInfo>();
  }

  /// <summary>
  /// 保持するアビリティのリスト
  /// </summary>
  public List<AbilityInfo> List { get; private set; }

  /// <summary>
  /// アビリティデータのアップデート
  /// </summary>
  /// <param name="json_dic">アビリティ情報が格納されるJSONDictionary </param>
  public override void ImportFromJSON(Dictionary<string, object> json_dic) {
    // Import replaces the whole list, so entries missing from the new JSON are dropped rather than
    // kept.
    List.Clear();

    object value;
    // With no "list" key the container stays empty after the Clear above.
    if (json_dic.TryGetValue("list", out value)) {
      // Each element must be a JSON object; any other element type throws on these casts.
      List<object> value_list = (List<object>)value;
      value_list.ForEach((item) => {
        AbilityInfo ability = new AbilityInfo();
        ability.ImportFromJSON((Dictionary<string, object>)item);
        List.Add(ability);
      });
    }
  }

  /// <summary>
  /// アビリティの追加
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <param name="ability_id">アビリティID</param>
  /// <param name="asset_category">アセットカテゴリ</param>
  /// <param name="exp">アビリティ経験値</param>
  public void AddAbility(ulong user_ability_id, int ability_id, EnumDefine.ASSET_CATEGORY asset_category, long exp) {
    // Builds the entry, which looks up its table data through SetInfo before it is stored.
    AddAbility(new AbilityInfo(user_ability_id, ability_id, asset_category, exp));
  }

  /// <summary>
  /// アビリティの追加
  /// </summary>
  /// <param name="ability_info">アビリティ情報 </param>
  public void AddAbility(AbilityInfo ability_info) {
    // Keyed on UserAbilityId: an entry with the same ID is replaced, so the list holds at most one
    // entry per ID added this way.
    AbilityInfo info;
    // TryGetAbility reports false for the default placeholder, so a placeholder is never passed on
    // for removal.
    if (TryGetAbility(ability_info.UserAbilityId, out info)) {
      RemoveAbility(info);
    }
    // The new entry goes to the end, so replacing an entry moves it to the back of the list.
    List.Add(ability_info);
  }

  /// <summary>
  /// アビリティの削除
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  public void RemoveAbility(ulong user_ability_id) {
    // GetAbility never returns null; when nothing matches, the fresh placeholder is not in the
    // list and the removal does nothing.
    RemoveAbility(GetAbility(user_ability_id));
  }

  /// <summary>
  /// アビリティの削除
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  public void RemoveAbility(int ability_id, EnumDefine.ASSET_CATEGORY asset_category) {
    // Matches on ability ID and category together; only the first match is removed.
    RemoveAbility(GetAbility(ability_id, asset_category));
  }

  /// <summary>
  /// アビリティの削除
  /// </summary>
  /// <param name="ability_info">アビリティ情報 </param>
  public void RemoveAbility(AbilityInfo ability_info) {
    // Contains uses reference equality for this class as shown, so only the stored instance itself
    // is removed.
    if (!List.Contains(ability_info)) {
      return;
    }
    List.Remove(ability_info);
  }

  /// <summary>
  /// アビリティ情報を取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <returns>アビリティ情報、なければデフォルトデータを返す</returns>
  public AbilityInfo GetAbility(ulong user_ability_id) {
    // Returns a new default AbilityInfo instead of null, so callers can read fields without a null
    // check; use IsValid to tell a miss from a hit.
    return List.Find((info) => { return info.UserAbilityId == user_ability_id; }) ?? new AbilityInfo();
  }

  /// <summary>
  /// アビリティ情報の取得
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  /// <returns>アビリティ情報、なければデフォルトデータを返す</returns>
  public AbilityInfo GetAbility(int ability_id, EnumDefine.ASSET_CATEGORY asset_category) {
    // The same ability ID can exist in several asset categories, so both must match.
    return List.Find((info) => { return info.AbilityId == ability_id && info.AssetCategory == asset_category; }) ?? new AbilityInfo();
  }

  /// <summary>
  /// アビリティ情報を安全に取得
  /// </summary>
  /// <param name="user_ability_id">ユーザアビリティID </param>
  /// <param name="ability_info">アビリティ情報 </param>
  /// <returns>アビリティを持ってたらtrue</returns>
  public bool TryGetAbility(ulong user_ability_id, out AbilityInfo ability_info) {
    ability_info = GetAbility(user_ability_id);
    // Valid means the ability ID is above the invalid value.
    return ability_info.IsValid();
  }

  /// <summary>
  /// アビリティ情報を安全に取得
  /// </summary>
  /// <param name="ability_id">アビリティID</param>
  /// <param name="ability_info">アビリティ情報 </param>
  /// <returns>アビリティを持ってたらtrue</returns>
  public bool TryGetAbility(int ability_id, EnumDefine.ASSET_CATEGORY asset_category, out AbilityInfo ability_info) {
    ability_info = GetAbility(ability_id, asset_category);
    return ability_info.IsValid();
  }

  /// <summary>
  /// アビリティ一覧の取得
  /// </summary>
  /// <param name="user_ability_ids">ユーザアビリティIDが入っているリスト </param>
  /// <returns>アビリティリスト</returns>
  public List<AbilityInfo> GetAbilities(ICollection<ulong> user_ability_ids) {
    // An empty collection yields an empty list; the order follows the stored list, not the
    // argument.
    return List.FindAll((info) => { return user_ability_ids.Contains(info.UserAbilityId); });
  }

  /// <summary>
  /// アビリティ一覧の取得
  /// </summary>
  /// <param name="ability_ids">アビリティIDが入っているリスト</param>
  /// <returns>アビリティリスト</returns>
  public List<AbilityInfo> GetAbilities(ICollection<int> ability_ids) {
    // Matches on ability ID across every category, so one ID can return entries from several
    // categories.
    return List.FindAll((info) => { return ability_ids.Contains(info.AbilityId); });
  }

  public List<AbilityInfo> GetAbilities(EnumDefine.ASSET_CATEGORY asset_category) {
    return List.FindAll((e) =>
    {
      return e.AssetCategory == asset_category;
    });
  }

  public List<AbilityInfo> GetAbilities(EnumDefine.ASSET_CATEGORY asset_category, int main_job_id, int sub_job_id) {
    // INVALID is used as a wildcard here, meaning no category filter.
    List<AbilityInfo> category_limit_ab_list = asset_category == EnumDefine.ASSET_CATEGORY.INVALID ? List : List.FindAll((e) =>
    {
      return e.AssetCategory == asset_category;
    });

    // Filters by the job IDs the ability can be equipped on, as loaded from the install table.
    List<AbilityInfo> main_abilities = category_limit_ab_list.FindAll((e) => {
      return e.EquippedJobIds.Contains(main_job_id);
    });

    // A positive sub job ID adds the sub job's abilities not already in the main job's list; zero
    // or a negative value returns the main job's list alone.
    if (sub_job_id > 0) {
      List<AbilityInfo> sub_abilities = category_limit_ab_list.FindAll((e) => {
        return e.EquippedJobIds.Contains(sub_job_id);
      });
      main_abilities.AddRange(sub_abilities.FindAll((e) => { return !main_abilities.Contains(e); }));
    }

    return main_abilities;
  }

  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public new AbilityContainer Clone() {
    // MemberwiseClone copies only the list reference, so the list is copied next.
    AbilityContainer clone = (AbilityContainer)this.MemberwiseClone();
    // The new list shares the same AbilityInfo objects, so changing an entry through the clone
    // also changes the original.
    clone.List = new List<AbilityInfo>(List);
    return clone;
  }

}  // class AbilityContainer

}  // namespace SELLEVIK.Chopin
