using System.Collections.Generic;
using SELLEVIK.Chopin;
using Xunit;

namespace Chopin.Tests
{
	public class ShopTests
	{
		// The recovery medicine purchase grants what it bought through AddRecoveryMedicine.
		[Fact]
		public void BoughtRecoveryMedicineIsAddedOnceAndSubtractStopsAtZero()
		{
			var container = new CpRecoveryMedicineContainer();
			container.ImportData(new List<UserRecoveryMedicineInfo> { new UserRecoveryMedicineInfo { recovery_medicine_id = 1, user_number = 2 } });

			container.AddRecoveryMedicine(1, 3);
			container.AddRecoveryMedicine(7, 5);
			Assert.Equal(5, container.GetRecoveryMedicineInfo(1).PossessionCount);
			Assert.Equal(5, container.GetRecoveryMedicineInfo(7).PossessionCount);

			container.SubtractRecoveryMedicine(1, 9);
			Assert.Equal(0, container.GetRecoveryMedicineInfo(1).PossessionCount);
			Assert.Null(container.GetRecoveryMedicineInfo(2));
		}
	}
}
