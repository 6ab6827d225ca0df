using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// マスターデータ ピア
	/// </summary>
	public static class MasterDataPeer
	{

		static CpMasterData master_data_;

		/// <summary>
		/// マスターデータクラスの取得
		/// </summary>
		/// <returns>The master data.</returns>
		public static CpMasterData GetMasterData()
		{
	
			if ( master_data_ == null )
			{
				// Cached after the first lookup; throws if no CpGameMain exists in the scene at
				// that time.
				master_data_ = Object.FindObjectOfType<CpGameMain>().MasterData;
			}

			return master_data_;
		}
	}
}
