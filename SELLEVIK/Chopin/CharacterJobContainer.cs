/*
 * Holds one JobInfo per job in the job table and updates those entries in place. The List getter
 * fills the list on first read when it is empty and the table is loaded, building each entry from
 * the job's ID, 0 and false, sorted by JobSortId. ImportFromJSON, SetJobExp and SetJobAvailable
 * all find jobs through TryGetJob, so they change only jobs already in the list and never add one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



namespace SELLEVIK.Chopin {

/// <summary>
/// キャラジョブクラス
/// </summary>
public class CharacterJobContainer : CpSaveData {

  private List<JobInfo> list_ = new List<JobInfo>();

  /// <summary>
  /// コンストラクタ
  /// </summary>
  public CharacterJobContainer() {
    List = new List<JobInfo>();
  }

  /// <summary>
  /// 経験値リスト
  /// </summary>
  public List<JobInfo> List {
    get {
      // Fills only while empty; if the table is not loaded yet, the empty list is returned and the
      // fill is tried again on the next read.
      if (list_.Count <= 0 && JobTablePeer.GetTable() != null) {
        List<JobTable.JobData> list = JobTablePeer.GetTable().GetAllData;
        list.Sort(JobComparer);
        foreach (JobTable.JobData data in list) {
          list_.Add(new JobInfo(data.JobId, 0, false));
        }
      }

      return list_;
    }
    
    private set {
      list_ = value;
    }
  }
  
  
  
  

  /// <summary>
  /// クローン作成
  /// </summary>
  /// <returns>クローン</returns>
  public new CharacterJobContainer Clone() {
    CharacterJobContainer clone = (CharacterJobContainer)this.MemberwiseClone();
    list_ = new List<JobInfo>(list_);
    return clone;
  }

  private static int JobComparer(JobTable.JobData x, JobTable.JobData y) {
    // Sorts ascending by JobSortId: for sort IDs 3 and 1, 3 - 1 = 2 is positive, so the job with 1
    // comes first.
    return x.JobSortId - y.JobSortId;
  }

  /// <summary>
  /// キャラジョブ情報の更新
  /// </summary>
  /// <param name="json_dic">キャラジョブ情報が格納されるJSONDictionary </param>
  public override void ImportFromJSON(Dictionary<string, object> json_dic) {
    object value;
    if (json_dic.TryGetValue("list", out value)) {
      List<object> value_list = (List<object>)value;
      value_list.ForEach((item) => {
        Dictionary<string, object> info_dic = (Dictionary<string, object>)item;

        object info_value;
        // A missing "jid" leaves 0, which TryGetJob does not accept, so that entry is skipped.
        int job_id = 0;
        if (info_dic.TryGetValue("jid", out info_value)) {
          job_id = Convert.ToInt32(info_value);
        }
        JobInfo job_info;
        if (TryGetJob(job_id, out job_info)) {
          job_info.ImportFromJSON(info_dic);
        }
      });
    }
  }


  /// <summary>
  /// ジョブ経験値の設定
  /// </summary>
  /// <param name="job_id">ジョブID </param>
  /// <param name="job_exp">ジョブ経験値 </param>
  public void SetJobExp(int job_id, int job_exp) {
    JobInfo job_info;
    if (TryGetJob(job_id, out job_info)) {
      job_info.SetExp(job_exp);
    }
  }

  /// <summary>
  /// ジョブ解放状態の設定
  /// </summary>
  /// <param name="job_id">ジョブID </param>
  /// <param name="is_available">解放状態</param>
  public void SetJobAvailable(int job_id, bool is_available) {
    JobInfo job_info;
    if (TryGetJob(job_id, out job_info)) {
      job_info.SetAvailable(is_available);
    }
  }

  /// <summary>
  /// ジョブ経験値を取得
  /// </summary>
  /// <param name="job_id">ジョブID </param>
  /// <returns>ジョブ経験値</returns>
  public JobInfo GetJob(int job_id) {
    return List.Find((info) => { return info.JobId == job_id; }) ?? new JobInfo();
  }

  /// <summary>
  /// ジョブ経験値を安全に取得
  /// </summary>
  /// <param name="job_id">ジョブID </param>
  /// <param name="job_info">ジョブ情報 </param>
  /// <returns>該当する有効なジョブがあればtrue</returns>
  public bool TryGetJob(int job_id, out JobInfo job_info) {
    job_info = GetJob(job_id);
    // Only a positive JobId counts as found.
    if (job_info.JobId > 0) {
      return true;
    }
    return false;
  }


}  // class CharacterJobContainer

}  // namespace SELLEVIK.Chopin
