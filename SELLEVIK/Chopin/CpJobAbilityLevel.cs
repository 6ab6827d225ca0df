/*
 * One owned ability as save data: an ability id and its level. Both are filled from JSON by the
 * base class's ImportAutoPrimitive, using the keys "id" and "lv" given in the serialize
 * attributes.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// ユーザー所持アビリティ
  /// </summary>
  public class CpJobAbilityLevel : CpSaveData
  {
    /// <summary>アビリティ主キーID</summary>
    [CpSerializeField(0, "id")]
    private int job_ability_id;

    /// <summary>アビリティレベル</summary>
    [CpSerializeField(1, "lv")]
    private int ability_level;

    /// <summary>アビリティ取得</summary>
    public int JobAbilityId
    {
      get { return job_ability_id; }
    }

    /// <summary>アビリティ取得/設定</summary>
    public int JobAbilityLevel
    {
      get { return ability_level; }
      // Only the level can change after import; the id has no setter.
      set { ability_level = value; }
    }

    /// <summary>
    /// JSONからインポート
    /// </summary>
    /// <param name="json_dic">インポートする情報リスト</param>
    [CpLuaIgnoreBind]
    public override void ImportFromJSON(Dictionary<string, object> json_dic)
    {
      ImportAutoPrimitive(json_dic);
    }
  }
}
