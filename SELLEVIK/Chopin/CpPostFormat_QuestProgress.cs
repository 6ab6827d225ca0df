/*
 * Tracks a progress value per quest id. UpdateProgress adds an entry the first time a quest id is
 * seen and overwrites its progress afterwards, so the list holds at most one entry per id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_QuestProgress
	{

		protected class ProgressInfo
		{
			[CpSerializeField(tag = 10, c = "id")]
			public int		quest_id_ = -1;
			[CpSerializeField(tag = 20, c = "p")]
			public int		progress_ = 0;
			
			public ProgressInfo(){ }
			
			public ProgressInfo( int id, int p ){
				quest_id_ = id;
				progress_ = p;
			}
		}
		
		private List<ProgressInfo>		list_progress_info_ = null;
		
		
		public CpPostFormat_QuestProgress(){
			list_progress_info_ = new List<ProgressInfo>();
		}

		///<summary>
		/// クエスト進捗情報を登録する
		/// </summary>
		public void UpdateProgress( int quest_id, QuestProgressInfo progress ) 
		{
			// Only progress.Progress is kept, and progress must be non-null. Example: updating
			// quest 12 with progress 1 and then 3 leaves a single entry with progress 3.
			var progress_info = list_progress_info_.Where( x => x.quest_id_ == quest_id );

			int progress_count = progress_info.Count();
			switch( progress_count ){
			case 0:
				list_progress_info_.Add( new ProgressInfo( quest_id, progress.Progress ) );
				break;

			case 1:
				progress_info.First().progress_ = progress.Progress;
				break;

			default:
				break;
			}
		}
	}
}
