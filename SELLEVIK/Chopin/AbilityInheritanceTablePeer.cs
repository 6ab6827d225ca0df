/*
 * Static lookups over the ability inheritance master table, fetched anew from the shared master
 * data on every call. GetByParam scans all rows and returns the first whose element kind and
 * rarity both equal the arguments.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Linq;

namespace SELLEVIK.Chopin
{
  /// -----------------------------------------------------------------------------
  /// <summary>
  /// "ability_inheritance"テーブル操作用Peer
  /// </summary>
  /// -----------------------------------------------------------------------------
  public class AbilityInheritanceTablePeer
  {
    /// <summary>
    /// "AbilityInheritance"テーブルを取得。APIなどでインポートされていない場合はアセットデータを, している場合はキャッシュデータを取得。
    /// </summary>
    /// <returns>テーブル本体</returns>
    public static AbilityInheritanceTable GetTable()
    {
      return MasterDataPeer.GetMasterData().AbilityInheritanceTable;
    }

    public static AbilityInheritanceTable.AbilityInheritanceData GetByParam(int _attr, int _rarity)
    {
      var matches = GetTable().GetAllData.Where(n => n.ElementKindId == _attr && n.RarityId == _rarity);
      // No match gives null. Among duplicates the earliest row wins.
      if (!matches.Any()) return null;
      return matches.First();
    }
    
  }
}
