using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Chopin.Player;
using SELLEVIK.Chopin;
using UnityEngine;
using Valvador;
using Valvador.MessagePack;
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

		sealed class PurchaseListener : ICpPurchaseListener, ICpRequestProductsListener
		{
			public readonly List<CpPurchaseModuleStatusCode> Errors = new List<CpPurchaseModuleStatusCode>();
			public int Successes, CommitErrors;
			public List<CpPurchaseProductData> Products;
			public void OnPurchaseSuccess(PurchaseCommitResponse response) { Successes++; }
			public void OnPurchaseError(CpPurchaseModuleStatusCode statusCode, string error_message) { Errors.Add(statusCode); }
			public void OnPurchaseCommitErr(string bridgeTransId, NpPurchaseReceiptData receiptData, string error_message) { CommitErrors++; }
			public void OnRequestProductsSuccess(List<CpPurchaseProductData> productDataList) { Products = productDataList; }
			public void OnRequestProductsError(CpPurchaseModuleStatusCode statusCode, string error_message) { Errors.Add(statusCode); }
		}

		static GameApi StartApi()
		{
			File.Delete(Path.Combine(Application.persistentDataPath, "Purchase.bin"));
			NpPurchase.TestProductsJson = null;
			NpPurchase.TestReceipt = null;
			new GameObject("Net").AddComponent<CpWWWLoader>().gameObject.AddComponent<CpServerTimeUpdater>();
			var server = new GameApi();
			server.Connect();
			return server;
		}

		static bool Pump(Func<bool> done, int milliseconds = 5000)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.ElapsedMilliseconds < milliseconds) { EngineHost.Frame(); Thread.Sleep(5); }
			return done();
		}

		// Crystal purchase: the server opens the purchase, the store (unpaid) refuses it, so the module cancels it on the
		// server, reports PurchaseErr and never commits or reports a success; the cancelled record leaves the local file.
		[Fact]
		public void UnpaidCrystalPurchaseIsCancelledOnTheServerAndGrantsNothing()
		{
			using (var server = StartApi())
			{
				server.On<PurchaseStartRequest, PurchaseStartResponse>(r => new PurchaseStartResponse { bridgeTransId = "b1" });
				server.On<PurchaseCancelRequest, PurchaseCancelResponse>(r => new PurchaseCancelResponse { bridgeTransId = "b1", productId = "gem_100" });
				var listener = new PurchaseListener();

				new CpPurchaseModule().PurchaseStart(120, "gem_100", 0, listener);

				Assert.True(Pump(() => listener.Errors.Count > 0));
				Assert.Equal(new[] { CpPurchaseModuleStatusCode.PurchaseErr }, listener.Errors);
				Assert.Equal(0, listener.Successes);
				Assert.Equal(0, listener.CommitErrors);
				Assert.Equal(new[] { (int)PurchaseStartRequest.CommandID, PurchaseCancelRequest.CommandID }, server.Requests.ConvertAll(r => r.GetCommandID()));

				// Nothing abandoned is left on file, so a new module sends no background cancel.
				new CpPurchaseModule();
				Assert.False(Pump(() => server.Requests.Count > 2, 1000));
			}
		}

		// A refused server start (age limit) reaches the store never; any other failure is a connection error.
		[Fact]
		public void RefusedPurchaseStartNeverReachesTheStore()
		{
			using (var server = StartApi())
			{
				int result = 200;
				server.On<PurchaseStartRequest, PurchaseStartResponse>(r => new PurchaseStartResponse { result = result });
				var listener = new PurchaseListener();
				var module = new CpPurchaseModule();

				module.PurchaseStart(120, "gem_100", 0, listener);
				Assert.True(Pump(() => listener.Errors.Count == 1));
				result = 1;
				module.PurchaseStart(120, "gem_100", 0, listener);
				Assert.True(Pump(() => listener.Errors.Count == 2));

				Assert.Equal(new[] { CpPurchaseModuleStatusCode.PurchaseStartAgeErr, CpPurchaseModuleStatusCode.ServerStartConnErr }, listener.Errors);
				Assert.Equal(2, server.Requests.Count);
				Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Purchase.bin")));
			}
		}

		// The product list: the unpaid store lists nothing (RequestProductsErr); a listed product's price keeps its digits only.
		[Fact]
		public void ProductListFailsWithoutAStoreAndParsesPricesWhenListed()
		{
			NpPurchase.TestProductsJson = null;
			var listener = new PurchaseListener();
			var module = new CpPurchaseModule();
			module.RequestProductsDetail(new List<string> { "gem_100" }, listener);
			Assert.Equal(new[] { CpPurchaseModuleStatusCode.RequestProductsErr }, listener.Errors);
			Assert.Null(listener.Products);

			NpPurchase.TestProductsJson = "[{\"sku\":\"gem_100\",\"price\":\"$1,204.99\",\"title\":\"100 gems\",\"description\":\"d\"}]";
			try { module.RequestProductsDetail(new List<string> { "gem_100" }, listener); }
			finally { NpPurchase.TestProductsJson = null; }
			var product = Assert.Single(listener.Products);
			Assert.Equal("gem_100", product.ProductId);
			Assert.Equal("120499", product.PriceNumber);
			Assert.Equal("100 gems", product.Title);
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
