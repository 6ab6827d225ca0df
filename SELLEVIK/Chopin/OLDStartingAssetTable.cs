/*
 * Master table for starting asset sets, with the same list handling as the other tables: rows
 * start empty, are appended by AddData during import and are shared live through GetAllData. Each
 * row gives a set id, an asset category and asset id, a starting count and an equipment grant
 * ability id, plus audit columns. Unlike StartingAssetTable, it has no job id or exp column.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

/// -----------------------------------------------------------------------------
/// <summary>
/// "OLD_starting_asset"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class OLDStartingAssetTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<OLDStartingAssetData> data_list;

    /// <summary>コンストラクタ</summary>
    public OLDStartingAssetTable()
    {
      data_list = new List<OLDStartingAssetData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      // Table name string, returned unchanged.
      return "OLD_starting_asset_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<OLDStartingAssetData> GetAllData
    {
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(OLDStartingAssetData item)
    {
      // No duplicate check, so rows with the same set id are all kept in order.
      data_list.Add(item);
    }

    /// <summary>
    /// Registered with CpLuaClass as OLDStartingAssetData, like the nether beast type row.
    /// </summary>
    [CpLuaClass("OLDStartingAssetData")]
    [Serializable]
    public class OLDStartingAssetData
    {
      /// <summary>初期装備セット主キー</summary>
      [CpSerializeField(0, "0")]
      public int starting_asset_id_;
      /// <summary>アセットカテゴリID</summary>
      [CpSerializeField(1, "1")]
      public int asset_category_id_;
      /// <summary>アセットID</summary>
      [CpSerializeField(2, "2")]
      public int asset_id_;
      /// <summary>初期アセット数</summary>
      [CpSerializeField(3, "3")]
      public int asset_number_;
      /// <summary>装備付与アビリティマスタID</summary>
      [CpSerializeField(4, "4")]
      public int equipment_grant_ability_id_;
      [CpSerializeField(5, "5")]
      public long create_time_;
      /// <summary>
      /// User ids are ints here, whereas the page, ranking and spawn tables hold them as strings.
      /// </summary>
      [CpSerializeField(6, "6")]
      public int create_user_id_;
      [CpSerializeField(7, "7")]
      public long update_time_;
      [CpSerializeField(8, "8")]
      public int update_user_id_;
      /// <summary>
      /// Only the flag marks deletion; this table has no delete time or delete user columns.
      /// </summary>
      [CpSerializeField(9, "9")]
      public int delete_flg_;

      public int StartingAssetId
      {
        get { return starting_asset_id_; }
      }

      public int AssetCategoryId
      {
        get { return asset_category_id_; }
      }

      public int AssetId
      {
        get { return asset_id_; }
      }

      public int AssetNumber
      {
        get { return asset_number_; }
      }

      public int EquipmentGrantAbilityId
      {
        get { return equipment_grant_ability_id_; }
      }

      /// <summary>
      /// Create and update times are raw longs, with no conversion in the accessors.
      /// </summary>
      public long CreateTime
      {
        get { return create_time_; }
      }

      public int CreateUserId
      {
        get { return create_user_id_; }
      }

      public long UpdateTime
      {
        get { return update_time_; }
      }

      public int UpdateUserId
      {
        get { return update_user_id_; }
      }

      public int DeleteFlg
      {
        get { return delete_flg_; }
      }
    }
  }
}
