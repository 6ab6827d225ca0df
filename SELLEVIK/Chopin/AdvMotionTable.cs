using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// アドベンチャーモーションテーブル
  /// </summary>
  public class AdvMotionTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AdvMotionTable()
    {
      // The list is created here, so GetAllData returns an empty list before loading.
      data_list = new System.Collections.Generic.List<AdvMotionData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This name must match the server master table name used when loading.
      return "adv_motion_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AdvMotionData> GetAllData
    {
      // The list itself is returned, not a copy, so callers can change the table.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AdvMotionData item)
    {
      // Every call appends; repeated ids are not rejected.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AdvMotionData> data_list;

    /// <summary>
    /// アドベンチャーモーションデータ
    /// </summary>
    [System.Serializable]
    public class AdvMotionData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AdvMotionData() {}

      /// <summary> adv_motion_id </summary>
      public int AdvMotionId { get { return adv_motion_id_; }}
      /// <summary> adv_motion_name </summary>
      public string AdvMotionName { get { return adv_motion_name_; }}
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
      
      /// <summary> adv_motion_id </summary>
      [CpSerializeField(0, "0")]
      public int adv_motion_id_;
      /// <summary> adv_motion_name </summary>
      [CpSerializeField(1, "1")]
      public string adv_motion_name_ = string.Empty;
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
