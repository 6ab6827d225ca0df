/*
 * Keeps stamina counts for each nether beast type on the client. CpStaminaContainer merges server
 * UserStaminaInfo entries through ImportData, then changes counts with AddStamina, SubtractStamina
 * and SetStaminaCount. All four find their entry through GetStaminaInfo by NetherBeastTypeId. The
 * three modifiers return silently for an unknown type id, so that type must have come in through
 * ImportData first.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class CpStaminaContainer
	{
		public List<CpUserStaminaInfo> StaminaInfoList { get; private set; }

		public CpStaminaContainer()
		{
			StaminaInfoList = new List<CpUserStaminaInfo>();
		}

		/// <summary>
		/// Updates the matching entry or appends a new one for each item. Entries absent from
		/// data_list are kept. If a type id repeats within data_list, the later item's values win,
		/// because the first one was appended before the second lookup.
		/// </summary>
		public void ImportData(List<UserStaminaInfo> data_list)
		{
			int data_list_count = data_list.Count;
			for (int i = 0; i < data_list_count; ++i)
			{
				UserStaminaInfo data = data_list[i];

				var hint = GetStaminaInfo(data.nether_beast_type_id);
				if (hint != null)
				{
					hint.NetherBeastTypeId = data.nether_beast_type_id;
					hint.StaminaCount = data.stamina;
					hint.StaminaCountMax = data.stamina_max;
				}
				else
				{
					StaminaInfoList.Add(new CpUserStaminaInfo(data.nether_beast_type_id, data.stamina, data.stamina_max));
				}
			}
		}

		// スタミナ追加
		public void AddStamina(int nether_beast_type_id, int count)
		{
			var data = GetStaminaInfo(nether_beast_type_id);
			if (data == null)
			{
				return;
			}
			
			// Only the upper bound is applied here. With 8 of 10, adding 5 gives 13, which is
			// stored as 10.
			data.StaminaCount += count;
			if (data.StaminaCount > data.StaminaCountMax)
			{
				data.StaminaCount = data.StaminaCountMax;
			}
		}

		// スタミナ減算
		public void SubtractStamina(int nether_beast_type_id, int count)
		{
			var data = GetStaminaInfo(nether_beast_type_id);
			if (data == null)
			{
				return;
			}

			// Clamped at zero: 3 minus 5 gives -2, which is stored as 0.
			data.StaminaCount -= count;
			if (data.StaminaCount < 0)
			{
				data.StaminaCount = 0;
			}
		}

		// スタミナセット
		public void SetStaminaCount(int nether_beast_type_id, int count)
		{
			var data = GetStaminaInfo(nether_beast_type_id);
			if (data == null)
			{
				return;
			}

			// Only the lower bound is applied, so a value above StaminaCountMax is stored as
			// given.
			data.StaminaCount = count;
			if (data.StaminaCount < 0)
			{
				data.StaminaCount = 0;
			}
		}

		/// <summary>
		/// A linear search that returns the first entry with this id, or null when none matches.
		/// </summary>
		public CpUserStaminaInfo GetStaminaInfo(int nether_beast_type_id)
		{
			CpUserStaminaInfo info = null;
			int info_count = StaminaInfoList.Count;
			for (int i = 0; i < info_count; ++i)
			{
				if (nether_beast_type_id == StaminaInfoList[i].NetherBeastTypeId)
				{
					info = StaminaInfoList[i];
					break;
				}
			}
			return info;
		}
	}


	public class CpUserRecoveryMedicineInfo
	{
		public CpUserRecoveryMedicineInfo(int recovery_medicine_id, int user_number)
		{
			RecoveryMedicineId = recovery_medicine_id;
			PossessionCount = user_number;
		}

		public int RecoveryMedicineId { get; set; }
		public int PossessionCount { get; set; }
	}

	public class CpUserStaminaInfo
	{
		public CpUserStaminaInfo(int nether_beast_type_id, int count, int count_max)
		{
			NetherBeastTypeId = nether_beast_type_id;
			StaminaCount = count;
			StaminaCountMax = count_max;
		}

		public int NetherBeastTypeId { get; set; }
		public int StaminaCount { get; set; }
		public int StaminaCountMax { get; set; }
	}
}
