using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// アドベンチャーエフェクトテーブル
  /// </summary>
  public class AdvEffectTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AdvEffectTable()
    {
      // The list is created here, so GetAllData is empty rather than null before any records are
      // loaded.
      data_list = new System.Collections.Generic.List<AdvEffectData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This string is the key for the server master table; renaming it breaks the match with the
      // stored data.
      return "adv_effect_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AdvEffectData> GetAllData
    {
      // The list itself is returned, so changes made by a caller are kept in the table.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AdvEffectData item)
    {
      // Rows are appended in the order given; duplicate ids are kept.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AdvEffectData> data_list;

    /// <summary>
    /// アドベンチャーエフェクトデータ
    /// </summary>
    [System.Serializable]
    public class AdvEffectData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AdvEffectData() {}

      /// <summary> adv_effect_id </summary>
      public int AdvEffectId { get { return adv_effect_id_; }}
      /// <summary> adv_effect_name </summary>
      public string AdvEffectName { get { return adv_effect_name_; }}
      /// <summary> adv_effect_category </summary>
      public int AdvEffectCategory { get { return adv_effect_category_; }}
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
      
      /// <summary> adv_effect_id </summary>
      [CpSerializeField(0, "0")]
      public int adv_effect_id_;
      /// <summary> adv_effect_name </summary>
      [CpSerializeField(1, "1")]
      public string adv_effect_name_ = string.Empty;
      /// <summary> adv_effect_category </summary>
      [CpSerializeField(2, "2")]
      public int adv_effect_category_;
      /// <summary> assetbundle_path </summary>
      [CpSerializeField(3, "3")]
      public string assetbundle_path_ = string.Empty;
      /// <summary> create_time </summary>
      [CpSerializeField(4, "4")]
      public long create_time_;
      /// <summary> create_user_id </summary>
      [CpSerializeField(5, "5")]
      public string create_user_id_ = string.Empty;
      /// <summary> update_time </summary>
      [CpSerializeField(6, "6")]
      public long update_time_;
      /// <summary> update_user_id </summary>
      [CpSerializeField(7, "7")]
      public string update_user_id_ = string.Empty;
      /// <summary> delete_time </summary>
      [CpSerializeField(8, "8")]
      public long delete_time_;
      /// <summary> delete_user_id </summary>
      [CpSerializeField(9, "9")]
      public string delete_user_id_ = string.Empty;
      /// <summary> delete_flg </summary>
      [CpSerializeField(10, "10")]
      public int delete_flg_;
    }
  }
}
