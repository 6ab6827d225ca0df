using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 事後告知テーブル
  /// </summary>
  public class AfterNoticeTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AfterNoticeTable()
    {
      // The list is created here, so GetAllData is never null.
      data_list = new System.Collections.Generic.List<AfterNoticeData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This name must match the server table, or its notices will not be loaded.
      return "after_notice_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AfterNoticeData> GetAllData
    {
      // The live list is returned; callers that sort or remove items change the table.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AfterNoticeData item)
    {
      // Notices are appended in the order they are added, with no duplicate check.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AfterNoticeData> data_list;

    /// <summary>
    /// 事後告知データ
    /// </summary>
    [System.Serializable]
    public class AfterNoticeData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AfterNoticeData() {}

      /// <summary> after_notice_id </summary>
      public int AfterNoticeId { get { return after_notice_id_; }}
      /// <summary> notice_title </summary>
      public string NoticeTitle { get { return notice_title_; }}
      /// <summary> notice_detail </summary>
      public string NoticeDetail { get { return notice_detail_; }}
      /// <summary> create_time </summary>
      public long CreateTime { get { return create_time_; }}
      /// <summary> create_user_id </summary>
      public int CreateUserId { get { return create_user_id_; }}
      /// <summary> update_time </summary>
      public long UpdateTime { get { return update_time_; }}
      /// <summary> update_user_id </summary>
      public int UpdateUserId { get { return update_user_id_; }}
      /// <summary> delete_flg </summary>
      public int DeleteFlg { get { return delete_flg_; }}
      
      /// <summary> after_notice_id </summary>
      [CpSerializeField(0, "0")]
      public int after_notice_id_;
      /// <summary> notice_title </summary>
      [CpSerializeField(1, "1")]
      public string notice_title_ = string.Empty;
      /// <summary> notice_detail </summary>
      [CpSerializeField(2, "2")]
      public string notice_detail_ = string.Empty;
      /// <summary> create_time </summary>
      [CpSerializeField(3, "3")]
      public long create_time_;
      /// <summary> create_user_id </summary>
      [CpSerializeField(4, "4")]
      public int create_user_id_;
      /// <summary> update_time </summary>
      [CpSerializeField(5, "5")]
      public long update_time_;
      /// <summary> update_user_id </summary>
      [CpSerializeField(6, "6")]
      public int update_user_id_;
      /// <summary> delete_flg </summary>
      [CpSerializeField(7, "7")]
      public int delete_flg_;
    }
  }
}
