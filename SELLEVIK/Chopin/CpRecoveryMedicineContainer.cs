/*
 * Tracks owned recovery medicine counts per id, starting empty and then merged from API lists or
 * changed by local adds and subtractions. Every operation finds entries through
 * GetRecoveryMedicineInfo, a linear scan for the first entry with the id. When the id is missing,
 * the operation creates an entry, so each id seen through these methods gets one entry. ImportData
 * overwrites counts for the ids it receives and leaves all other entries as they were.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
  /// <summary>
  /// ユーザー所持回復薬情報(毎回代入していくのでインポート時に値を代入する必要はなく、専用のImport関数で必要な値を入れていく)
  /// </summary>
  public class CpRecoveryMedicineContainer
  {
    /// <summary>回復薬リスト</summary>
    public List<CpUserRecoveryMedicineInfo> RecoveryMedicineInfoList { get; private set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CpRecoveryMedicineContainer()
    {
      RecoveryMedicineInfoList = new List<CpUserRecoveryMedicineInfo>();
    }

    /// <summary>
    /// データのインポート
    /// </summary>
    /// <param name="data_list">API経由で返すリスト</param>
    public void ImportData(List<UserRecoveryMedicineInfo> data_list)
    {
      int data_count = data_list.Count;
      for (int i = 0; i < data_count; ++i)
      {
        UserRecoveryMedicineInfo user_recovery_info = data_list[i];
        // A known id takes the API count as is rather than adding to it.
        CpUserRecoveryMedicineInfo current = GetRecoveryMedicineInfo(user_recovery_info.recovery_medicine_id);
        if (current != null)
        {
          current.RecoveryMedicineId = user_recovery_info.recovery_medicine_id;
          current.PossessionCount = user_recovery_info.user_number;
        }
        else
        {
          RecoveryMedicineInfoList.Add(new CpUserRecoveryMedicineInfo(data_list[i].recovery_medicine_id, data_list[i].user_number));
        }
      }
    }

    /// <summary>
    /// 回復薬を追加
    /// </summary>
    public void AddRecoveryMedicine(int recovery_medicine_id, int count)
    {
      CpUserRecoveryMedicineInfo current = GetRecoveryMedicineInfo(recovery_medicine_id);
      if (current == null)
      {
        // A new id starts at 0, so adding 3 to an unknown medicine gives 3.
        current = new CpUserRecoveryMedicineInfo(recovery_medicine_id, 0);
        RecoveryMedicineInfoList.Add(current);
      }

      current.PossessionCount += count;
    }

    /// <summary>
    /// 回復薬を減らす
    /// </summary>
    /// <param name="recovery_medicine_id"></param>
    /// <param name="count"></param>
    public void SubtractRecoveryMedicine(int recovery_medicine_id, int count)
    {
      CpUserRecoveryMedicineInfo current = GetRecoveryMedicineInfo(recovery_medicine_id);
      if (current == null)
      {
        // A new id is created holding the amount, so the subtraction below leaves it at 0.
        current = new CpUserRecoveryMedicineInfo(recovery_medicine_id, count);
        RecoveryMedicineInfoList.Add(current);
      }
      current.PossessionCount -= count;

      // Counts never go below 0: holding 2 and subtracting 5 gives 0, not -3.
      if (current.PossessionCount < 0)
      {
        current.PossessionCount = 0;
      }
    }

    /// <summary>
    /// 回復薬情報を取得
    /// </summary>
    /// <param name="recovery_medicine_id"></param>
    /// <returns></returns>
    public CpUserRecoveryMedicineInfo GetRecoveryMedicineInfo(int recovery_medicine_id)
    {
      // Null means the id is absent; the methods above use that to decide whether to create an
      // entry.
      CpUserRecoveryMedicineInfo return_data = null;
      int data_count = RecoveryMedicineInfoList.Count;

      for (int i = 0; i < data_count; ++i)
      {
        if (recovery_medicine_id == RecoveryMedicineInfoList[i].RecoveryMedicineId)
        {
          return_data = RecoveryMedicineInfoList[i];
          break;
        }
      }

      return return_data;
    }
  }
}
