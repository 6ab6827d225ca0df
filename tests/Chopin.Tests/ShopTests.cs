using System.Collections.Generic;
using SELLEVIK.Chopin;
using UnityEngine;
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

	[Collection("Engine")]
	public class ShopEngineTests
	{
		public ShopEngineTests()
		{
			EngineHost.Reset();
		}

		// Login bonus: the list shows one bonus a row, in the server's order, and a tap on a row reports its bonus.
		[Fact]
		public void LoginBonusListShowsEachBonusInItsRowAndReportsATap()
		{
			var root = Resources.Load<GameObject>("Test/LoginBonusList");
			root.GetComponent<CpTableView>();
			var controller = CpLoginBonusListTableViewController.AddComponentTo(root, Resources.Load<GameObject>("Test/LoginBonusCell"));
			var bonuses = new List<LoginBonusDetailInfo>
			{
				new LoginBonusDetailInfo { acid = 1, aid = 10, num = 100, description = "day 1" },
				new LoginBonusDetailInfo { acid = 2, aid = 20, num = 5, description = "day 2" },
				new LoginBonusDetailInfo { acid = 1, aid = 30, num = 300, description = "day 3" },
			};
			var tapped = new List<LoginBonusDetailInfo>();
			controller.OnTapCell += tapped.Add;

			controller.SetRecord(bonuses);
			EngineHost.RunFrames(2);

			Assert.Equal(3, controller.NumberOfRowsInSection());
			for (int i = 0; i < bonuses.Count; i++)
			{
				var cell = (CpLoginBonusListTableViewCell)controller.CellForRowAtIndexPath(i);
				Assert.Same(bonuses[i], cell.LoginBonusDetailData);
				Assert.Equal(i, cell.CellIndex);
			}
			Assert.Null(controller.CellForRowAtIndexPath(3));

			((CpLoginBonusListTableViewCell)controller.GetCellAtIndex(1)).OnClick();
			Assert.Equal(new[] { bonuses[1] }, tapped);
		}
	}
}
