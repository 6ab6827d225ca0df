/*
 * Pairs a main job id with a sub job id, both set once through the public constructor and then
 * only read. The private parameterless constructor keeps callers from building one without both
 * ids.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_CharacterJobInfo
	{
		[CpSerializeField(tag = 10, c = "mj")]
		private int		main_job_id_ = 0;
		[CpSerializeField(tag = 20, c = "sj")]
		private int		sub_job_id_ = 0;
		
		private CpPostFormat_CharacterJobInfo(){ }
		
		public CpPostFormat_CharacterJobInfo( int main, int sub ){
			main_job_id_ = main;
			sub_job_id_ = sub;
		}
		
		public int MainJobId	{ get{return main_job_id_;} }
		public int SubJobId 	{ get{return sub_job_id_;} }
	}
}
