/*
 * Static lookups over the nether beast page master table from the shared master data. Both
 * searches walk the rows in list order and return the first row whose key matches and whose delete
 * flag is 0, or null when none does.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// -----------------------------------------------------------------------------
  /// <summary>
  /// "nether_beast_page"テーブル操作用Peer
  /// </summary>
  /// -----------------------------------------------------------------------------
  public class NetherBeastPageTablePeer
  {
    /// <summary>Page kinds (NetherBeastPageData.PageType).</summary>
    public static class TYPE
    {
      /// <summary>
      /// PageType value of the new year page.
      /// </summary>
      public const int NEW_YEAR = 1;
    }

    /// <summary>
    /// "NetherBeastPage"テーブルを取得。APIなどでインポートされていない場合はアセットデータを, している場合はキャッシュデータを取得。
    /// </summary>
    /// <returns>テーブル本体</returns>
    public static NetherBeastPageTable GetTable()
    {
      return MasterDataPeer.GetMasterData().NetherBeastPageTable;
    }

    /// <summary>
    /// PKを指定しデータを取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static NetherBeastPageTable.NetherBeastPageData GetDataByPrimarykey(int id)
    {
      NetherBeastPageTable.NetherBeastPageData page_data = null;
      // The count is read once, while each pass fetches the table again through GetTable.
      int data_count = GetTable().GetAllData.Count;

      for (int i = 0; i < data_count; ++i)
      {
        page_data = GetTable().GetAllData[i];

        if ((id == page_data.NetherBeastPageId)
          && (page_data.DeleteFlg == 0))
        {
          break;
        }

        // Resetting on every miss is what makes the loop end with null when no live row matches,
        // including on an empty table.
        page_data = null;
      }

      return page_data;

    }

    /// <summary>
    /// 魔界エリアIDを指定しデータを取得
    /// </summary>
    /// <param name="world_area_id"></param>
    /// <returns></returns>
    public static NetherBeastPageTable.NetherBeastPageData GetDataByWorldAreaId(int world_area_id)
    {
      // Rows may share an area id; only the first live one is returned.
      NetherBeastPageTable.NetherBeastPageData page_data = null;
      int data_count = GetTable().GetAllData.Count;

      for (int i = 0; i < data_count; ++i)
      {
        page_data = GetTable().GetAllData[i];

        if ((world_area_id == page_data.WorldAreaId)
          && (page_data.DeleteFlg == 0))
        {
          break;
        }

        page_data = null;
      }

      return page_data;
    }
  }
}
