/*
 * Master table for rankings. Rows are kept in a serialized list that starts empty, is filled
 * through AddData during import and is shared live by GetAllData. Each row gives a ranking and
 * area id, name and description text, a sort order, a kind and a job flag. It also holds summary
 * settings, a display count, two time windows and audit columns, with CpSerializeField keys 0 to
 * 20 in declaration order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

/// -----------------------------------------------------------------------------
/// <summary>
/// "ranking"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class RankingTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<RankingData> data_list;

    /// <summary>コンストラクタ</summary>
    public RankingTable()
    {
      // Starts empty, so a table with no imported rows yields an empty list rather than null.
      data_list = new List<RankingData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      return "ranking_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<RankingData> GetAllData
    {
      // This is the live list, not a copy; changes by callers affect every later reader.
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(RankingData item)
    {
      // Rows are appended in arrival order; nothing here sorts them.
      data_list.Add(item);
    }

    [Serializable]
    public class RankingData
    {
      /// <summary>ランキングマスタID</summary>
      [CpSerializeField(0, "0")]
      public int ranking_id_;
      /// <summary>魔界エリアID</summary>
      [CpSerializeField(1, "1")]
      public int world_area_id_;
      /// <summary>
      /// Text columns default to empty strings before import.
      /// </summary>
      [CpSerializeField(2, "2")]
      public string name_ = string.Empty;
      [CpSerializeField(3, "3")]
      public string description_ = string.Empty;
      /// <summary>
      /// Only stored: GetAllData returns rows in insertion order, not ordered by this value.
      /// </summary>
      [CpSerializeField(4, "4")]
      public int sort_order_;
      [CpSerializeField(5, "5")]
      public int ranking_kind_;
      /// <summary>
      /// An int flag, not a bool; IsJob returns the raw number.
      /// </summary>
      [CpSerializeField(6, "6")]
      public int is_job_;
      /// <summary>
      /// Summary type and number are plain ints with no range check here.
      /// </summary>
      [CpSerializeField(7, "7")]
      public int summary_type_;
      [CpSerializeField(8, "8")]
      public int summary_number_;
      [CpSerializeField(9, "9")]
      public int display_number_;
      /// <summary>
      /// The ranking keeps two time pairs: its own open and close at keys 10 and 11, and a display
      /// open and close at keys 12 and 13. Nothing in this class relates one pair to the other.
      /// </summary>
      [CpSerializeField(10, "10")]
      public long open_date_time_;
      [CpSerializeField(11, "11")]
      public long close_date_time_;
      [CpSerializeField(12, "12")]
      public long display_open_date_time_;
      [CpSerializeField(13, "13")]
      public long display_close_date_time_;
      [CpSerializeField(14, "14")]
      public long create_time_;
      [CpSerializeField(15, "15")]
      public string create_user_id_ = string.Empty;
      [CpSerializeField(16, "16")]
      public long update_time_;
      [CpSerializeField(17, "17")]
      public string update_user_id_ = string.Empty;
      [CpSerializeField(18, "18")]
      public long delete_time_;
      [CpSerializeField(19, "19")]
      public string delete_user_id_ = string.Empty;
      /// <summary>
      /// Deletion is only a flag value here; rows stay in the list whatever it holds.
      /// </summary>
      [CpSerializeField(20, "20")]
      public int delete_flg_;

      /// <summary>
      /// Each property returns its field unchanged.
      /// </summary>
      public int RankingId
      {
        get { return ranking_id_; }
      }

      public int WorldAreaId
      {
        get { return world_area_id_; }
      }

      public string Name
      {
        get { return name_; }
      }

      public string Description
      {
        get { return description_; }
      }

      public int SortOrder
      {
        get { return sort_order_; }
      }

      public int RankingKind
      {
        get { return ranking_kind_; }
      }

      public int IsJob
      {
        get { return is_job_; }
      }

      public int SummaryType
      {
        get { return summary_type_; }
      }

      public int SummaryNumber
      {
        get { return summary_number_; }
      }

      public int DisplayNumber
      {
        get { return display_number_; }
      }

      public long OpenDateTime
      {
        get { return open_date_time_; }
      }

      public long CloseDateTime
      {
        get { return close_date_time_; }
      }

      public long DisplayOpenDateTime
      {
        get { return display_open_date_time_; }
      }

      public long DisplayCloseDateTime
      {
        get { return display_close_date_time_; }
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
