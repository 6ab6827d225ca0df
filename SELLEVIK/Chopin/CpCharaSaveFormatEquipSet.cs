using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// キャラクター装備初期化セーブデータの1件分のデータクラス
	/// </summary>
	public sealed class CpCharaSaveFormatEquipSet
	{
		/// <summary>キャラクターID</summary>
		private int character_id_;

		/// <summary>武器ID</summary>
		private int weapon_id_;

		/// <summary>メインジョブID</summary>
		private int main_job_id_;

		/// <summary>サブジョブID</summary>
		private int sub_job_id_;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpCharaSaveFormatEquipSet()
		{
		}

		#region Property
		/// <summary>
		/// キャラクターIDのプロパティ
		/// </summary>
		public int CharacterId
		{
			get { return character_id_; }
			set { character_id_ = value; }
		}

		/// <summary>
		/// 武器IDのプロパティ
		/// </summary>
		public int WeaponId
		{
			get { return weapon_id_; }
			set { weapon_id_ = value; }
		}

		/// <summary>
		/// メインジョブIDのプロパティ
		/// </summary>
		public int MainJobId
		{
			get { return main_job_id_; }
			set { main_job_id_ = value; }
		}

		/// <summary>
		/// サブジョブIDのプロパティ
		/// </summary>
		public int SubJobId
		{
			get { return sub_job_id_; }
			set { sub_job_id_ = value; }
		}
		#endregion
	}
}
