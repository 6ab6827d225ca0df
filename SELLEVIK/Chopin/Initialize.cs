/*
 * Entry state. It limits downloads to one worker, clears the pushed scene name, sets the footer to
 * tutorial mode and closes it, sets the header to Normal and closes it, and builds the
 * job-to-equipment table. It then sends Finished at once, which moves the machine to
 * CheckTutorial.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** 初期化 */
		private class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpFirstTutorialSceneFsm fsm = Owner as CpFirstTutorialSceneFsm;
				fsm.GetDownloadManager().ChangeDownloaderWorkerCnt( fsm.kMaxDownloaderWorkerCnt );
				fsm.CurrentPushSceneName = null;
				fsm.GetFooter().SetTutorialMode( true );
				fsm.GetFooter().Close();
				fsm.GetHeader().SetHeaderType( CpHeader.HeaderType.Normal );
				fsm.GetHeader().Close();
                fsm.ExchangeEquipmentIds = CreateExchangeEquipmentIds();
                Fsm.SendEvent((byte)StateEvent.Finished);
            }

            Dictionary<int, int> CreateExchangeEquipmentIds()
            {
                Dictionary<int, int> job_ids = new Dictionary<int, int>();
                // Walks every job row and skips rows with DeleteFlg 1. A fixed equipment id is
                // added only for jobs 1, 2, 3, 4 and 6, and other jobs get no entry. Example: a
                // live row for job 4 adds the pair 4 and 136. A job id that appears twice among
                // live rows makes Add throw ArgumentException.
                List<JobTable.JobData> job_datas = JobTablePeer.GetTable().GetAllData;
                int all_size = job_datas.Count;
                for( int i1 = 0; i1 < all_size; ++i1 )
                {
                    JobTable.JobData jobData = job_datas[ i1 ];
                    if( jobData.DeleteFlg == 1 ) continue;
                    else if( jobData.JobId == 1 ) job_ids.Add( jobData.JobId, 123 );     // 適当
                    else if( jobData.JobId == 2 ) job_ids.Add( jobData.JobId, 1489 );    // 適当
                    else if( jobData.JobId == 3 ) job_ids.Add( jobData.JobId, 1914 );    // 適当
                    else if( jobData.JobId == 4 ) job_ids.Add( jobData.JobId, 136 );     // 剣士フィニッシュ
                    else if( jobData.JobId == 6 ) job_ids.Add( jobData.JobId, 1899 );
                }
                return job_ids;
            }
        }
    }
}
