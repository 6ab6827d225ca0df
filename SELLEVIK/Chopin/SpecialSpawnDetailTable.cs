/*
 * Master table for special spawn detail rows, each naming a condition with a target id and a
 * target count under a parent special spawn id. The table keeps rows in a serialized list that
 * starts empty, receives them through AddData during import and shares it live through GetAllData.
 * CpSerializeField tags every field with its index, 0 to 11, as key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

/// -----------------------------------------------------------------------------
/// <summary>
/// "special_spawn_detail"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class SpecialSpawnDetailTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<SpecialSpawnDetailData> data_list;

    /// <summary>コンストラクタ</summary>
    public SpecialSpawnDetailTable()
    {
      data_list = new List<SpecialSpawnDetailData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      return "special_spawn_detail_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<SpecialSpawnDetailData> GetAllData
    {
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(SpecialSpawnDetailData item)
    {
      // No check for repeated detail ids; every imported row is kept in order.
      data_list.Add(item);
    }

    /// <summary>
    /// Detail rows point to their parent through special_spawn_id_, the same value
    /// SpecialSpawnTable rows hold as their key. The table does no join, so grouping details under
    /// a spawn is left to callers.
    /// </summary>
    [Serializable]
    public class SpecialSpawnDetailData
    {
      /// <summary>イベント発生条件詳細ID</summary>
      [CpSerializeField(0, "0")]
      public int special_spawn_detail_id_;
      /// <summary>イベント発生条件ID</summary>
      [CpSerializeField(1, "1")]
      public int special_spawn_id_;
      /// <summary>条件</summary>
      [CpSerializeField(2, "2")]
      public int conditions_;
      /// <summary>対象ID</summary>
      [CpSerializeField(3, "3")]
      public int target_id_;
      /// <summary>対象数</summary>
      [CpSerializeField(4, "4")]
      public int target_number_;
      [CpSerializeField(5, "5")]
      public long create_time_;
      /// <summary>
      /// Audit user ids are strings and default to empty.
      /// </summary>
      [CpSerializeField(6, "6")]
      public string create_user_id_ = string.Empty;
      [CpSerializeField(7, "7")]
      public long update_time_;
      [CpSerializeField(8, "8")]
      public string update_user_id_ = string.Empty;
      [CpSerializeField(9, "9")]
      public long delete_time_;
      [CpSerializeField(10, "10")]
      public string delete_user_id_ = string.Empty;
      /// <summary>
      /// Rows keep their place in the list whatever this flag holds.
      /// </summary>
      [CpSerializeField(11, "11")]
      public int delete_flg_;

      public int SpecialSpawnDetailId
      {
        get { return special_spawn_detail_id_; }
      }

      public int SpecialSpawnId
      {
        get { return special_spawn_id_; }
      }

      /// <summary>
      /// Condition is an int code; its values are not interpreted here.
      /// </summary>
      public int Conditions
      {
        get { return conditions_; }
      }

      public int TargetId
      {
        get { return target_id_; }
      }

      /// <summary>
      /// Returned as stored, with no check that the count is positive.
      /// </summary>
      public int TargetNumber
      {
        get { return target_number_; }
      }

      public long CreateTime
      {
        get { return create_time_; }
      }

      public string CreateUserId
      {
        get { return create_user_id_; }
      }

      public long UpdateTime
      {
        get { return update_time_; }
      }

      public string UpdateUserId
      {
        get { return update_user_id_; }
      }

      public long DeleteTime
      {
        get { return delete_time_; }
      }

      public string DeleteUserId
      {
        get { return delete_user_id_; }
      }

      public int DeleteFlg
      {
        get { return delete_flg_; }
      }
    }
  }
}
