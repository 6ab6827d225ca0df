/*
 * Master table for nether beast types, built like the other master tables here: a serialized row
 * list that starts empty, grows through AddData during import and is exposed live by GetAllData.
 * Each row links a beast type id to an enemy character id and a stamina consume type. It also
 * carries audit columns keyed by their CpSerializeField index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

/// -----------------------------------------------------------------------------
/// <summary>
/// "nether_beast_type"テーブルが保持するデータのクラス
/// </summary>
/// -----------------------------------------------------------------------------
namespace SELLEVIK.Chopin
{
  public class NetherBeastTypeTable : CpMasterTable
  {
    /// <summary>テーブルの各行データをリスト化したもの</summary>
    [SerializeField]
    protected List<NetherBeastTypeData> data_list;

    /// <summary>コンストラクタ</summary>
    public NetherBeastTypeTable()
    {
      data_list = new List<NetherBeastTypeData>();
    }

    /// <summary>テーブル名を取得する</summary>
    public virtual string GetMasterTableName()
    {
      // Fixed table name string, returned unchanged on every call.
      return "nether_beast_type_m";
    }

    /// <summary>全データを返します。システム向け情報です。</summary>
    /// <returns>全データのリスト</returns>
    public List<NetherBeastTypeData> GetAllData
    {
      get { return data_list; }
    }

    /// <summary>データを追加。インポート時用</summary>
    /// <param name="item">データ</param>
    public void AddData(NetherBeastTypeData item)
    {
      // Appends without checking for a repeated id, so duplicates are kept in import order.
      data_list.Add(item);
    }

    /// <summary>
    /// Unlike the page row class, this row type also carries CpLuaClass with the name
    /// NetherBeastTypeData.
    /// </summary>
    [CpLuaClass("NetherBeastTypeData")]
    [Serializable]
    public class NetherBeastTypeData
    {
      /// <summary>魔獣マスタID</summary>
      [CpSerializeField(0, "0")]
      public int nether_beast_type_id_;
      /// <summary>キャラクターID</summary>
      [CpSerializeField(1, "1")]
      public int enemy_character_id_;
      /// <summary>
      /// Held as text rather than a number, and empty when unset.
      /// </summary>
      [CpSerializeField(2, "2")]
      public string stamina_consume_type_ = string.Empty;
      [CpSerializeField(3, "3")]
      public long create_time_;
      [CpSerializeField(4, "4")]
      public string create_user_id_ = string.Empty;
      [CpSerializeField(5, "5")]
      public long update_time_;
      [CpSerializeField(6, "6")]
      public string update_user_id_ = string.Empty;
      [CpSerializeField(7, "7")]
      public long delete_time_;
      [CpSerializeField(8, "8")]
      public string delete_user_id_ = string.Empty;
      /// <summary>
      /// Nothing in this class filters on the flag; rows with any value stay in GetAllData.
      /// </summary>
      [CpSerializeField(9, "9")]
      public int delete_flg_;

      /// <summary>
      /// Each property returns its field as is, with no conversion or check.
      /// </summary>
      public int NetherBeastTypeId
      {
        get { return nether_beast_type_id_; }
      }

      public int EnemyCharacterId
      {
        get { return enemy_character_id_; }
      }

      public string StaminaConsumeType
      {
        get { return stamina_consume_type_; }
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
