using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// 対象タイプテーブル
  /// </summary>
  public class AbilityTargetTypeTable : CpMasterTable
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AbilityTargetTypeTable()
    {
      // The list is created in the constructor, so GetAllData returns an empty list, not null,
      // before loading.
      data_list = new System.Collections.Generic.List<AbilityTargetTypeData>();
    }

    /// <summary> マスター名取得 </summary>
    public virtual string GetMasterTableName()
    {
      // This name must match the server master table name, or this table will not be found when
      // loading.
      return "ability_target_type_m";
    }

    /// <summary> 全データ </summary>
    public System.Collections.Generic.List<AbilityTargetTypeData> GetAllData
    {
      // The live list is returned, not a copy, so callers that change it change the table itself.
      get { return data_list; }
    }

    /// <summary> データ追加 </summary>
    public void AddData(AbilityTargetTypeData item)
    {
      // Every call appends; no check is made for duplicate ids.
      data_list.Add(item);
    }

    /// <summary> データリスト </summary>
    [SerializeField]
    protected System.Collections.Generic.List<AbilityTargetTypeData> data_list;

    /// <summary>
    /// 対象タイプデータ
    /// </summary>
    [System.Serializable]
    public class AbilityTargetTypeData
    {
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AbilityTargetTypeData() {}

      /// <summary> ability_target_type_id </summary>
      public int AbilityTargetTypeId { get { return ability_target_type_id_; }}
      /// <summary> name </summary>
      public string Name { get { return name_; }}
      /// <summary> delete_flg </summary>
      public int DeleteFlg { get { return delete_flg_; }}
      
      /// <summary> ability_target_type_id </summary>
      [CpSerializeField(0, "0")]
      public int ability_target_type_id_;
      /// <summary> name </summary>
      [CpSerializeField(1, "1")]
      public string name_ = string.Empty;
      /// <summary> delete_flg </summary>
      [CpSerializeField(2, "2")]
      public int delete_flg_;
    }
  }
}
