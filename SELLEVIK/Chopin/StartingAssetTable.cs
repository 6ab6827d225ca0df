/*
 * Master table for starting asset sets per job. Rows start in an empty serialized list, are
 * appended by AddData during import and are shared live through GetAllData. Compared with
 * OLDStartingAssetTable, each row adds a job id at index 1 and an exp value at index 6. That
 * shifts every later column key up by one or two.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

/// -----------------------------------------------------------------------------
/// <summary>
/// "starting_asset"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class StartingAssetTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<StartingAssetData> data_list;

    /// <summary>コンストラクタ</summary>
    public StartingAssetTable()
    {
      // Starts empty, so GetAllData never returns null on a fresh table.
      data_list = new List<StartingAssetData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      return "starting_asset_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<StartingAssetData> GetAllData
    {
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(StartingAssetData item)
    {
      // Rows are kept in arrival order, with no duplicate check.
      data_list.Add(item);
    }

    /// <summary>
    /// Unlike the row class of OLDStartingAssetTable, this one has no CpLuaClass attribute.
    /// </summary>
    [Serializable]
    public class StartingAssetData
    {
      /// <summary>初期セット主キー</summary>
      [CpSerializeField(0, "0")]
      public int starting_asset_id_;
      /// <summary>ジョブID</summary>
      [CpSerializeField(1, "1")]
      public int job_id_;
      /// <summary>アセットカテゴリID</summary>
      [CpSerializeField(2, "2")]
      public int asset_category_id_;
      /// <summary>アセットID</summary>
      [CpSerializeField(3, "3")]
      public int asset_id_;
      /// <summary>初期アセット数</summary>
      [CpSerializeField(4, "4")]
      public int asset_number_;
      /// <summary>装備付与アビリティマスタID</summary>
      [CpSerializeField(5, "5")]
      public int equipment_grant_ability_id_;
      /// <summary>経験値</summary>
      [CpSerializeField(6, "6")]
      public int exp_;
      [CpSerializeField(7, "7")]
      public long create_time_;
      /// <summary>
      /// User ids are ints, matching OLDStartingAssetTable rather than the string ids of the other
      /// tables.
      /// </summary>
      [CpSerializeField(8, "8")]
      public int create_user_id_;
      [CpSerializeField(9, "9")]
      public long update_time_;
      [CpSerializeField(10, "10")]
      public int update_user_id_;
      /// <summary>
      /// Only a flag marks deletion; there are no delete time or delete user columns.
      /// </summary>
      [CpSerializeField(11, "11")]
      public int delete_flg_;

      public int StartingAssetId
      {
        get { return starting_asset_id_; }
      }

      /// <summary>
      /// Job id is returned as stored; no lookup against a job table happens here.
      /// </summary>
      public int JobId
      {
        get { return job_id_; }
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
      /// Exp is an int with no range check.
      /// </summary>
      public int Exp
      {
        get { return exp_; }
      }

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
