/*
 * Master table for special spawn rows, each tying a dungeon id to a spawn point, spawn type, lot
 * group and first open timing. Rows start in an empty serialized list, are appended by AddData
 * during import and are shared live through GetAllData. CpSerializeField gives each field its
 * index, 0 to 12, as key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

/// -----------------------------------------------------------------------------
/// <summary>
/// "special_spawn"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class SpecialSpawnTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<SpecialSpawnData> data_list;

    /// <summary>コンストラクタ</summary>
    public SpecialSpawnTable()
    {
      // Constructed empty, so a table with no imported rows yields an empty list rather than null.
      data_list = new List<SpecialSpawnData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      // Fixed table name string.
      return "special_spawn_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<SpecialSpawnData> GetAllData
    {
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(SpecialSpawnData item)
    {
      // Appends as given; a repeated spawn id is not detected.
      data_list.Add(item);
    }

    /// <summary>
    /// SpecialSpawnDetailData rows carry this id as their parent id; matching the two is left to
    /// callers.
    /// </summary>
    [Serializable]
    public class SpecialSpawnData
    {
      /// <summary>イベント発生条件ID</summary>
      [CpSerializeField(0, "0")]
      public int special_spawn_id_;
      /// <summary>ダンジョンマスタID</summary>
      [CpSerializeField(1, "1")]
      public int world_dungeon_id_;
      /// <summary>出現場所</summary>
      [CpSerializeField(2, "2")]
      public int spawn_point_;
      /// <summary>出現タイプ</summary>
      [CpSerializeField(3, "3")]
      public int spawn_type_;
      /// <summary>抽選グループ</summary>
      [CpSerializeField(4, "4")]
      public int lot_group_;
      /// <summary>初回開放タイミング</summary>
      [CpSerializeField(5, "5")]
      public int open_timing_;
      /// <summary>
      /// Audit columns follow the six data columns, starting at index 6.
      /// </summary>
      [CpSerializeField(6, "6")]
      public long create_time_;
      [CpSerializeField(7, "7")]
      public string create_user_id_ = string.Empty;
      [CpSerializeField(8, "8")]
      public long update_time_;
      [CpSerializeField(9, "9")]
      public string update_user_id_ = string.Empty;
      [CpSerializeField(10, "10")]
      public long delete_time_;
      [CpSerializeField(11, "11")]
      public string delete_user_id_ = string.Empty;
      /// <summary>
      /// Not consulted anywhere in this class; rows stay in GetAllData whatever its value.
      /// </summary>
      [CpSerializeField(12, "12")]
      public int delete_flg_;

      public int SpecialSpawnId
      {
        get { return special_spawn_id_; }
      }

      public int WorldDungeonId
      {
        get { return world_dungeon_id_; }
      }

      public int SpawnPoint
      {
        get { return spawn_point_; }
      }

      public int SpawnType
      {
        get { return spawn_type_; }
      }

      /// <summary>
      /// Lot group, spawn type and spawn point are raw ints with no range check.
      /// </summary>
      public int LotGroup
      {
        get { return lot_group_; }
      }

      /// <summary>
      /// Open timing is an int code, returned unchanged.
      /// </summary>
      public int OpenTiming
      {
        get { return open_timing_; }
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
