using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// アドベンチャー画像テーブル
  /// </summary>
  public class AdvImageTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AdvImageTable()
    {
      // The list is created here, so GetAllData is empty rather than null before loading.
      data_list = new System.Collections.Generic.List<AdvImageData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This name must match the server master table, or loading will not find the records.
      return "adv_image_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AdvImageData> GetAllData
    {
      // The live list is returned, so callers share and can change the table's own data.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AdvImageData item)
    {
      // Rows are appended with no check on id or duplicates.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AdvImageData> data_list;

    /// <summary>
    /// アドベンチャー画像データ
    /// </summary>
    [System.Serializable]
    public class AdvImageData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AdvImageData() {}

      /// <summary> adv_image_id </summary>
      public int AdvImageId { get { return adv_image_id_; }}
      /// <summary> adv_image_name </summary>
      public string AdvImageName { get { return adv_image_name_; }}
      /// <summary> assetbundle_path </summary>
      public string AssetbundlePath { get { return assetbundle_path_; }}
      /// <summary> create_time </summary>
      public long CreateTime { get { return create_time_; }}
      /// <summary> create_user_id </summary>
      public string CreateUserId { get { return create_user_id_; }}
      /// <summary> update_time </summary>
      public long UpdateTime { get { return update_time_; }}
      /// <summary> update_user_id </summary>
      public string UpdateUserId { get { return update_user_id_; }}
      /// <summary> delete_time </summary>
      public long DeleteTime { get { return delete_time_; }}
      /// <summary> delete_user_id </summary>
      public string DeleteUserId { get { return delete_user_id_; }}
      /// <summary> delete_flg </summary>
      public int DeleteFlg { get { return delete_flg_; }}
      
      /// <summary> adv_image_id </summary>
      [CpSerializeField(0, "0")]
      public int adv_image_id_;
      /// <summary> adv_image_name </summary>
      [CpSerializeField(1, "1")]
      public string adv_image_name_ = string.Empty;
      /// <summary> assetbundle_path </summary>
      [CpSerializeField(2, "2")]
      public string assetbundle_path_ = string.Empty;
      /// <summary> create_time </summary>
      [CpSerializeField(3, "3")]
      public long create_time_;
      /// <summary> create_user_id </summary>
      [CpSerializeField(4, "4")]
      public string create_user_id_ = string.Empty;
      /// <summary> update_time </summary>
      [CpSerializeField(5, "5")]
      public long update_time_;
      /// <summary> update_user_id </summary>
      [CpSerializeField(6, "6")]
      public string update_user_id_ = string.Empty;
      /// <summary> delete_time </summary>
      [CpSerializeField(7, "7")]
      public long delete_time_;
      /// <summary> delete_user_id </summary>
      [CpSerializeField(8, "8")]
      public string delete_user_id_ = string.Empty;
      /// <summary> delete_flg </summary>
      [CpSerializeField(9, "9")]
      public int delete_flg_;
    }
  }
}
