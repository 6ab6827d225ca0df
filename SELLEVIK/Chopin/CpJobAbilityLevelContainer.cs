/*
 * Keeps the user's ability levels as a list rebuilt from a JSON "list_" array, and reads or writes
 * a level by ability id. Both accessors use the first entry with the id. The list stays null until
 * an import has seen the "list_" key, so calling either accessor before that throws.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using System.Linq;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// ユーザー所持アビリティ
  /// </summary>
  public class CpJobAbilityLevelContainer : CpSaveData
  {
    /// <summary>アビリティリスト</summary>
    private List<CpJobAbilityLevel> mJobAbilityLevelList;


    /// <summary>
    /// 条件にあったデータで探索
    /// </summary>
    /// <param name="_id">検索するアビリティid</param>
    /// <returns>指定したアビリティレベル</returns>
    public Int32 GetJobAbilityLevel(Int32 _id)
    {
      // An id not in the list reads as level 0, the same as a stored 0.
      int ret = 0;

      var alist = mJobAbilityLevelList.Where(n => (n.JobAbilityId == _id));
      CpJobAbilityLevel n = alist.FirstOrDefault();
      if (n != null)
      {
        ret = n.JobAbilityLevel;
      }
      return ret;
    }

    /// <summary>
    /// 条件にあったデータのレベルを設定
    /// </summary>
    /// <param name="_id">検索するアビリティid</param>
    /// <param name="_lv">設定するレベル</param>
    /// <returns>設定できたか</returns>
    public bool SetJobAbilityLevel(Int32 _id, Int32 _lv)
    {
      // Only existing entries change; an unknown id adds nothing and returns false.
      bool ret = false;

      var alist = mJobAbilityLevelList.Where(n => (n.JobAbilityId == _id));
      CpJobAbilityLevel n = alist.FirstOrDefault();
      if (n != null)
      {
        n.JobAbilityLevel = _lv;
        ret = true;
      }

      return ret;
    }



    /// <summary>
    /// JSONからインポート
    /// </summary>
    /// <param name="dic">インポートする情報リスト</param>
    [CpLuaIgnoreBind]
    public override void ImportFromJSON(Dictionary<string, object> dic)
    {
      if (dic.ContainsKey("list_"))
      {
        // Each import with the key replaces the whole list; without the key the previous list
        // stays.
        mJobAbilityLevelList = new List<CpJobAbilityLevel>();

        CpJobAbilityLevel data;
        List<object> list = (List<object>)dic["list_"];
        if (list != null)
        {
          foreach (Dictionary<string, object> n in list)
          {
            data = new CpJobAbilityLevel();
            data.ImportFromJSON(n);
            mJobAbilityLevelList.Add(data);
          }
        }
      }
    }

  }
}
