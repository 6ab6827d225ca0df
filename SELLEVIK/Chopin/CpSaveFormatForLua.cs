namespace SELLEVIK.Chopin
{
	/// <summary>
	/// プレイヤーデータのスクリプト側のセーブフォーマット
	/// </summary>
	[Script.CpLuaClass("CpSaveFormatForLua")]
	public class CpSaveFormatForLua
	{
		//-----------------------------------------------------------
		// Properties
		//-----------------------------------------------------------
		/// <summary>
		/// メインジョブのID
		/// </summary>
		public int MainJobId
		{ get {  return main_job_id_; } }
		/// <summary>
		/// メインジョブのレベル
		/// </summary>
		public int MainJobLevel
		{ get { return main_job_level_; } }
		/// <summary>
		/// サブジョブのID
		/// </summary>
		public int SubJobId
		{ get { return sub_job_id_; } }
		/// <summary>
		/// サブジョブのレベル
		/// </summary>
		public int SubJobLevel
		{ get { return sub_job_level_; } }
		/// <summary>
		/// 装備情報
		/// </summary>
		public CpEquipmentInfo EquipmentInfo
		{ get { return equipment_info_; } }
		
		//-----------------------------------------------------------
		// Ctor
		//-----------------------------------------------------------
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpSaveFormatForLua()
		{
			main_job_id_ = 0;
			main_job_level_ = 0;
			sub_job_id_ = 0;
			sub_job_level_ = 0;
			// Equipment info starts empty in both constructors; nothing is copied from the save
			// format.
			equipment_info_ = new CpEquipmentInfo();
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpSaveFormatForLua(CpCharaSaveFormat save_format)
		{
			main_job_id_ = save_format.MainJob.JobId;
			main_job_level_ = save_format.MainJob.JobLevel.Value;
			// A player without a sub job is reported to scripts as id 0 and level 0.
			if (save_format.SubJob == null)
			{
				sub_job_id_ = 0;
				sub_job_level_ = 0;
			}
			else
			{
				sub_job_id_ = save_format.SubJob.JobId;
				sub_job_level_ = save_format.SubJob.GetSubJobLevel();
			}
			equipment_info_ = new CpEquipmentInfo();
		}

		//-----------------------------------------------------------
		// Fields
		//-----------------------------------------------------------
		/// <summary>
		/// メインジョブのID
		/// </summary>
		protected int main_job_id_;
		/// <summary>
		/// メインジョブのレベル
		/// </summary>
		protected int main_job_level_;
		/// <summary>
		/// サブジョブのID
		/// </summary>
		protected int sub_job_id_;
		/// <summary>
		/// サブジョブのレベル
		/// </summary>
		protected int sub_job_level_;
		/// <summary>
		/// 装備情報
		/// </summary>
		protected CpEquipmentInfo equipment_info_;
	}
}
