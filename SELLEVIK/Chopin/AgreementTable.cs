using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 利用規約テーブル
  /// </summary>
  public class AgreementTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AgreementTable()
    {
      // The list is created here, so GetAllData is empty rather than null before loading.
      data_list = new System.Collections.Generic.List<AgreementData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This name must match the server master table name.
      return "agreement_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AgreementData> GetAllData
    {
      // The list itself is returned, so changes by a caller are kept in the table.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AgreementData item)
    {
      // Records are appended as given; several records with the same id are all kept.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AgreementData> data_list;

    /// <summary>
    /// 利用規約データ
    /// </summary>
    [System.Serializable]
    public class AgreementData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AgreementData() {}

      /// <summary> agreement_id </summary>
      public int AgreementId { get { return agreement_id_; }}
      /// <summary> agreement_title </summary>
      public string AgreementTitle { get { return agreement_title_; }}
      /// <summary> agreement_detail </summary>
      public string AgreementDetail { get { return agreement_detail_; }}
      /// <summary> device_type </summary>
      public int DeviceType { get { return device_type_; }}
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
      
      /// <summary> agreement_id </summary>
      [CpSerializeField(0, "0")]
      public int agreement_id_;
      /// <summary> agreement_title </summary>
      [CpSerializeField(1, "1")]
      public string agreement_title_ = string.Empty;
      /// <summary> agreement_detail </summary>
      [CpSerializeField(2, "2")]
      public string agreement_detail_ = string.Empty;
      /// <summary> device_type </summary>
      [CpSerializeField(3, "3")]
      public int device_type_;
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
      public int delete_flg_;
    }
  }
}
