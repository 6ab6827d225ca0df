using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 全 BGM テーブル
  /// </summary>
  public class AllBgmTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AllBgmTable()
    {
      // The list is created here, so GetAllData returns an empty list before loading.
      data_list = new System.Collections.Generic.List<AllBgmData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This name must match the server master table; changing it stops the BGM records from
      // loading.
      return "all_bgm_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AllBgmData> GetAllData
    {
      // The live list is returned, so callers share the table's own data.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AllBgmData item)
    {
      // Every call appends, so duplicate bgm ids are kept.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AllBgmData> data_list;

    /// <summary>
    /// 全 BGM データ
    /// </summary>
    [System.Serializable]
    public class AllBgmData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AllBgmData() {}

      /// <summary> bgm_id </summary>
      public int BgmId { get { return bgm_id_; }}
      /// <summary> bgm_path </summary>
      public string BgmPath { get { return bgm_path_; }}
      /// <summary> bgm_key </summary>
      public string BgmKey { get { return bgm_key_; }}
      /// <summary> filename </summary>
      public string Filename { get { return filename_; }}
      /// <summary> create_time </summary>
      public long CreateTime { get { return create_time_; }}
      /// <summary> create_user_id </summary>
      public int CreateUserId { get { return create_user_id_; }}
      /// <summary> update_time </summary>
      public long UpdateTime { get { return update_time_; }}
      /// <summary> update_user_id </summary>
      public int UpdateUserId { get { return update_user_id_; }}
      /// <summary> delete_flg </summary>
      public bool DeleteFlg { get { return delete_flg_; }}
      
      /// <summary> bgm_id </summary>
      [CpSerializeField(0, "0")]
      public int bgm_id_;
      /// <summary> bgm_path </summary>
      [CpSerializeField(1, "1")]
      public string bgm_path_ = string.Empty;
      /// <summary> bgm_key </summary>
      [CpSerializeField(2, "2")]
      public string bgm_key_ = string.Empty;
      /// <summary> filename </summary>
      [CpSerializeField(3, "3")]
      public string filename_ = string.Empty;
      /// <summary> create_time </summary>
      [CpSerializeField(4, "4")]
      public long create_time_;
      /// <summary> create_user_id </summary>
      [CpSerializeField(5, "5")]
      public int create_user_id_;
      /// <summary> update_time </summary>
      [CpSerializeField(6, "6")]
      public long update_time_;
      /// <summary> update_user_id </summary>
      [CpSerializeField(7, "7")]
      public int update_user_id_;
      /// <summary> delete_flg </summary>
      [CpSerializeField(8, "8")]
      public bool delete_flg_;
    }
  }
}
