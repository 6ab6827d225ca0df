/*
 * Master table for nether beast pages. Rows sit in a serialized list that starts empty and grows
 * one row at a time through AddData during import. GetAllData hands out that live list, so callers
 * share the stored rows and can change them. Each row holds page and area ids, three image paths,
 * an open and close time, a page type and audit columns. CpSerializeField tags each field with its
 * index and uses the same index as its key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

/// -----------------------------------------------------------------------------
/// <summary>
/// "nether_beast_page"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class NetherBeastPageTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<NetherBeastPageData> data_list;

    /// <summary>コンストラクタ</summary>
    public NetherBeastPageTable()
    {
      // Never null after construction, so GetAllData on a table with no rows returns an empty
      // list.
      data_list = new List<NetherBeastPageData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      return "nether_beast_page_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<NetherBeastPageData> GetAllData
    {
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(NetherBeastPageData item)
    {
      data_list.Add(item);
    }

    /// <summary>
    /// Row values come only from import. The table itself does no filtering, while the peer lookups
    /// skip rows whose delete flag is not 0.
    /// </summary>
    [Serializable]
    public class NetherBeastPageData
    {
      /// <summary>魔獣ページマスタID</summary>
      [CpSerializeField(0, "0")]
      public int nether_beast_page_id_;
      /// <summary>魔界エリアID</summary>
      [CpSerializeField(1, "1")]
      public int world_area_id_;
      [CpSerializeField(2, "2")]
      public string name_image_path_ = string.Empty;
      [CpSerializeField(3, "3")]
      public string beast_image_path_ = string.Empty;
      [CpSerializeField(4, "4")]
      public string back_image_path_ = string.Empty;
      [CpSerializeField(5, "5")]
      public long open_date_time_;
      [CpSerializeField(6, "6")]
      public long close_date_time_;
      /// <summary>
      /// Compared with NetherBeastPageTablePeer.TYPE constants such as NEW_YEAR, which is 1.
      /// </summary>
      [CpSerializeField(7, "7")]
      public int page_type_;
      [CpSerializeField(8, "8")]
      public long create_time_;
      [CpSerializeField(9, "9")]
      public string create_user_id_ = string.Empty;
      [CpSerializeField(10, "10")]
      public long update_time_;
      [CpSerializeField(11, "11")]
      public string update_user_id_ = string.Empty;
      [CpSerializeField(12, "12")]
      public long delete_time_;
      [CpSerializeField(13, "13")]
      public string delete_user_id_ = string.Empty;
      /// <summary>
      /// 0 marks a live row; any other value hides the row from the peer lookups.
      /// </summary>
      [CpSerializeField(14, "14")]
      public int delete_flg_;

      /// <summary>
      /// The properties are read-only, but the public fields behind them can still be written
      /// directly.
      /// </summary>
      public int NetherBeastPageId
      {
        get { return nether_beast_page_id_; }
      }

      public int WorldAreaId
      {
        get { return world_area_id_; }
      }

      public string NameImagePath
      {
        get { return name_image_path_; }
      }

      public string BeastImagePath
      {
        get { return beast_image_path_; }
      }

      public string BackImagePath
      {
        get { return back_image_path_; }
      }

      public long OpenDateTime
      {
        get { return open_date_time_; }
      }

      public long CloseDateTime
      {
        get { return close_date_time_; }
      }

      public int PageType
      {
        get { return page_type_; }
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
