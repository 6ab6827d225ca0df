/*
 * Keeps one experience value per job id in a list that only grows. UpdateJobExp either appends a
 * new job or overwrites the stored experience of the job already present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_CharacterJobContainer
	{
		protected class JobInfo
		{
			[CpSerializeField(tag = 10, c = "id")]
			public int		job_id_ = 0;
			[CpSerializeField(tag = 20, c = "e")]
			public int		exp_ = 0;
			
			public JobInfo(){ }
			
			public JobInfo( int id, int e ){
				job_id_ = id;
				exp_ = e;
			}
		}
		
		private List<JobInfo>		list_job_info_ = null;
		
		
		public CpPostFormat_CharacterJobContainer(){
			list_job_info_ = new List<JobInfo>();
		}

		///<summary>
		/// ジョブ情報を登録する
		/// </summary>
		public void UpdateJobExp( int job_id, int exp ) 
		{
			// The Where query is lazy, so Count and First each run it over the list again. A job
			// is appended only when none matches, so ids stay unique and the default case changes
			// nothing. Example: calls (3, 100) then (3, 250) leave one entry with exp 250.
			var job_info = list_job_info_.Where( x => x.job_id_ == job_id );

			int job_count = job_info.Count();
			switch( job_count ){
			case 0:
				list_job_info_.Add( new JobInfo( job_id, exp ) );
				break;

			case 1:
				job_info.First().exp_ = exp;
				break;

			default:
				break;
			}
		}
	}
}
