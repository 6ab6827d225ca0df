/*
 * Pairs an item's status with its recovery medicine table row and exposes both read-only. The
 * constructor looks the row up once, using the item's ItemId as the primary key.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 回復薬事前情報.
	/// </summary>
	public class CpQuestRecoveryMedicineInfo
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="item_status_info">アイテムステータス情報.</param>
		public CpQuestRecoveryMedicineInfo(ItemStatusInfo item_status_info)
		{
			RecoveryMedicineTable.RecoveryMedicineData data = RecoveryMedicineTablePeer.GetDataByPrimarykey(item_status_info.ItemId);

			RecoveryMedicineData = data;
			this.ItemStatusInfo = item_status_info;
		}

		/// <summary>
		/// 回復薬ステータス.
		/// </summary>
		public RecoveryMedicineTable.RecoveryMedicineData RecoveryMedicineData { get; private set; }

		/// <summary>
		/// アイテムステータス情報.
		/// </summary>
		public ItemStatusInfo ItemStatusInfo { get; private set; }
	}
}
