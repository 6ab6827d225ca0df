using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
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

				Assert.True(ScreensTests.Pump(() => listener.Errors.Count > 0, 5000));
				Assert.Equal(new[] { CpPurchaseModuleStatusCode.PurchaseErr }, listener.Errors);
				Assert.Equal(0, listener.Successes);
				Assert.Equal(0, listener.CommitErrors);
				Assert.Equal(new[] { (int)PurchaseStartRequest.CommandID, PurchaseCancelRequest.CommandID }, server.Requests.ConvertAll(r => r.GetCommandID()));

				// Nothing abandoned is left on file, so a new module sends no background cancel.
				new CpPurchaseModule();
				Assert.False(ScreensTests.Pump(() => server.Requests.Count > 2, 1000));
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
				Assert.True(ScreensTests.Pump(() => listener.Errors.Count == 1, 5000));
				result = 1;
				module.PurchaseStart(120, "gem_100", 0, listener);
				Assert.True(ScreensTests.Pump(() => listener.Errors.Count == 2, 5000));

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

		// The start as the program runs it (GameStart: assets, game main and its scene stack, Boot), and its game API.
		static GameApi StartGame(out CpGameMain main)
		{
			GameStart.Start();
			// the start's server in maintenance holds its login, and so its splash, while the screen runs
			GameStart.GameApi.GameInit.result = 10;
			main = CpGameMain.GetInstance();
			GameStart.GameApi.Connect();
			var m = main;
			Assert.True(Until(() => m.TopScene is CpSplashSceneFsm));
			return GameStart.GameApi;
		}

		// Frames until done, as long as a busy machine may need.
		static bool Until(Func<bool> done)
		{
			return ScreensTests.Pump(done, 20000);
		}

		static void StopGame()
		{
			GameStart.GameServer.Dispose();
			GameStart.GameApi.Dispose();
		}

		// The one-button popup the scene shows (completion, error), while it is open.
		static CpCommonPopS1Btn OpenPopup()
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<CpCommonPopS1Btn>(), p => p.IsOpened);
		}

		static void Constants(params (ConstantNumberTablePeer.KEY key, int value)[] values)
		{
			var table = ScriptableObject.CreateInstance<ConstantNumberTable>();
			foreach (var v in values) table.AddData(new ConstantNumberTable.ConstantNumberData { constant_number_id_ = (int)v.key, value_ = v.value });
			ConstantNumberTablePeer.Initialize(table);
		}

		// Shop: an amount the gems don't cover shows the shortage popup and sends nothing; the equipment box extension
		// is then bought with gems, taking the server's gem and box counts.
		[Fact]
		public void ShopItemIsBoughtWithGemsAndAShortageSendsNothing()
		{
			var api = StartGame(out var main);
			try
			{
				Constants((ConstantNumberTablePeer.KEY.EQUIPMENT_5, 500), (ConstantNumberTablePeer.KEY.EQUIPMENT_6, 100));
				main.UserInfo.RecalcMaxEquipmentCount();
				main.UserInfo.UserGem.Value = 100;
				string box = CpGetShopDataClient.kFunctionKeyExtendEquipmentBox;
				api.On<GetShopDataRequest, GetShopDataResponse>(r => new GetShopDataResponse { shopList = { new ShopData { name = "box", function_key = box, price = 50, sales_unit = 5 } } });
				api.On<BuyShopItemRequest, BuyShopItemResponse>(r => new BuyShopItemResponse { function_key = box, gem_number = 50, num = 105 });

				main.PushScene("BuyShopItem", new BuyShopItemScene.SceneParam { BuyType = EnumDefine.SHOP_BUY_ITEM_TYPE.EQUIPMENT_LIMIT_ADD }, false);
				// The buy popup listens once the shop data is in.
				Assert.True(Until(() => main.TopScene is BuyShopItemScene s && s.CommonShopBuyPopup != null && s.CommonShopBuyPopup.OnClickOkEvent.HasObservers));
				var scene = (BuyShopItemScene)main.TopScene;
				Assert.Equal(box, ((GetShopDataRequest)Assert.Single(api.Requests)).function_key);

				// 15 cost 150 gems: the shortage popup.
				scene.CommonShopBuyPopup.OnClickOkEvent.OnNext(15);
				Assert.True(Until(() => scene.JemLackPopup != null));
				Assert.Single(api.Requests);
				// The back key cancels it, back to the buy popup.
				scene.BackKeyAction.Do();
				Assert.True(Until(() => scene.JemLackPopup == null && scene.CommonShopBuyPopup.OnClickOkEvent.HasObservers));

				scene.CommonShopBuyPopup.OnClickOkEvent.OnNext(5);
				Assert.True(Until(() => main.UserInfo.UserGem.Value == 50));
				var bought = (BuyShopItemRequest)api.Requests[1];
				Assert.Equal((box, 5), (bought.function_key, bought.buy_number));
				Assert.Equal(105, main.UserInfo.MaxEquipmentCount);
				Assert.True(Until(() => OpenPopup() != null));
			}
			finally { StopGame(); }
		}

		// What the scene hands a popup to call back (a cell's tap, a button), as the popup keeps it.
		static T Callback<T>(object popup, string field)
		{
			return (T)popup.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup);
		}

		// Present box: a cell's receive sends that present, the all-receive button every present listed; what the
		// server grants reaches the user (gems and gil as the new totals, items added), and the list is asked for again.
		[Fact]
		public void PresentBoxReceivesOnePresentThenAllOfThem()
		{
			var api = StartGame(out var main);
			try
			{
				var box = new List<PresentBoxData>
				{
					new PresentBoxData { user_present_box_id = 11, acid = (int)EnumDefine.ASSET_CATEGORY.GEM, num = 30, message = "gems" },
					new PresentBoxData { user_present_box_id = 12, acid = (int)EnumDefine.ASSET_CATEGORY.GIL, num = 500, message = "gil" },
					new PresentBoxData { user_present_box_id = 13, acid = (int)EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE, aid = 2, num = 3, message = "medicine" },
				};
				var kind = new Dictionary<int, PresentBoxData>();
				box.ForEach(p => kind[p.user_present_box_id] = p);
				main.UserInfo.UserGem.Value = 100;
				main.UserInfo.UserGil.Value = 1000;
				Constants((ConstantNumberTablePeer.KEY.STAMINA_RECOVERY_97, 99));
				// the master data the tables' peers read (kept from the first game main)
				MasterDataPeer.GetMasterData().RecoveryMedicineTable = new RecoveryMedicineTable();
				MasterDataPeer.GetMasterData().RecoveryMedicineTable.AddData(new RecoveryMedicineTable.RecoveryMedicineData { recovery_medicine_id_ = 2, name_ = "ether" });
				api.On<PresentBoxListRequest, PresentBoxListResponse>(r => new PresentBoxListResponse { presentBoxList = new List<PresentBoxData>(box) });
				api.On<ReceivedPresentsRequest, ReceivedPresentsResponse>(r =>
				{
					var res = new ReceivedPresentsResponse();
					foreach (int id in r.UserPresentBoxIdList)
					{
						var p = kind[id];
						box.Remove(p);
						long total = p.acid == (int)EnumDefine.ASSET_CATEGORY.GEM ? 100 + p.num : p.acid == (int)EnumDefine.ASSET_CATEGORY.GIL ? 1000 + p.num : p.num;
						res.acceptList.Add(new PresentAcceptData { acid = p.acid, aid = p.aid, num = total });
					}
					return res;
				});

				main.PushScene("PresentBox", new PresentBoxScene.SceneStartParameter(), false);
				Assert.True(Until(() => main.TopScene is PresentBoxScene s && s.PresentBoxPopupUI != null));
				var scene = (PresentBoxScene)main.TopScene;
				Assert.Equal(new[] { 11, 12, 13 }, scene.PresentInfoList.ConvertAll(p => p.PresentBoxId));
				Assert.Equal(EnumDefine.ASSET_CATEGORY.GIL, scene.PresentInfoList[1].AssetCategory);

				// one: the gems
				Callback<Action<List<PresentInfo>>>(scene.PresentBoxPopupUI, "selected_callback_")(new List<PresentInfo> { scene.PresentInfoList[0] });
				Assert.True(Until(() => OpenPopup() != null));
				Assert.Equal(new List<int> { 11 }, ((ReceivedPresentsRequest)api.Requests[1]).UserPresentBoxIdList);
				Assert.Equal(130, main.UserInfo.UserGem.Value);
				Assert.Equal(1000, main.UserInfo.UserGil.Value);
				OpenPopup().OnClickOk();
				Assert.True(Until(() => api.Requests.Count == 3 && scene.PresentInfoList.Count == 2 && OpenPopup() == null));
				EngineHost.RunFrames(2);

				// all that are left
				var popup = scene.PresentBoxPopupUI;
				popup.GetType().GetMethod("OnClick_AllGet", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(popup, new object[] { UniRx.Unit.Default });
				Assert.True(Until(() => OpenPopup() != null));
				Assert.Equal(new List<int> { 12, 13 }, ((ReceivedPresentsRequest)api.Requests[3]).UserPresentBoxIdList);
				Assert.Equal(1500, main.UserInfo.UserGil.Value);
				Assert.Equal(3, main.UserInfo.ItemContainer.GetItem(2, EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE).Count);
				OpenPopup().OnClickOk();
				Assert.True(Until(() => api.Requests.Count == 5 && scene.PresentInfoList.Count == 0));
			}
			finally { StopGame(); }
		}

		// Missions: the list is asked for on opening (its missions unpacked with their constants); receiving all on the
		// cleared tab asks for the rewards of the cleared missions listed, by their user mission ids.
		[Fact]
		public void MissionListAsksForTheRewardsOfTheClearedMissions()
		{
			var api = StartGame(out var main);
			try
			{
				Func<int, int, MissionInfo> mission = (id, end) => new MissionInfo { mission_id = id, title = "m" + id, mission_group = MissionInfo.MISSION_GROUP_DAY, mission_number = 1,
					userData = new MissionUserData { user_mission_id = 100 + id, mission_id = id, end_status = end } };
				api.On<MissionListRequest, MissionListResponse>(r => new MissionListResponse { missionList = { mission(1, 1), mission(2, 0), mission(3, 1) } });

				main.PushScene("MissionMoguri", new CpMissionMoguriSceneFsm.MissionMoguriSceneParam(), false);
				CpMissionMoguriPopup popup = null;
				// (its first visit's tutorial popup may stand above it)
				Assert.True(Until(() => (popup = UnityEngine.Object.FindObjectOfType<CpMissionMoguriSceneFsm>()?.MissionMoguriPopup) != null && api.Requests.Count == 1));
				// the list view comes back once the list is in and the popup open
				Assert.True(Until(() => popup.GetComponentInChildren<CpScrollRectRecycle>(true).gameObject.activeSelf));
				// The cleared tab; its list view (a blank placeholder prefab: a scroll view without content) can't draw its cells.
				try { popup.OnToggle_Cleared(true); } catch (NullReferenceException) { }
				popup.OnClick_GetAll();
				Assert.True(Until(() => api.Requests.Count == 2));
				Assert.Equal(new List<int> { 101, 103 }, ((MissionRewardRequest)api.Requests[1]).UserMissionIdList);
			}
			finally { StopGame(); }
		}

		// A tap on the button a popup holds under that name.
		static void Click(Component popup, string button)
		{
			Array.Find(popup.GetComponentsInChildren<UnityEngine.UI.Button>(true), b => b.name == button).onClick.Invoke();
		}

		// Happy power: starting it while it cools down costs the gems per minute left (10 minutes begun: 30), asked
		// first; the server's gem count is taken.
		[Fact]
		public void HappyPowerStartsForTheGemsOfTheMinutesLeft()
		{
			var api = StartGame(out var main);
			try
			{
				main.UserInfo.UserGem.Value = 100;
				long now = 1700000000;
				main.GetComponent<CpServerTimeUpdater>().AdjustTheTime(now);
				api.On<GetHappyPowerDataRequest, GetHappyPowerDataResponse>(r => new GetHappyPowerDataResponse { startDateTime = now - 900, endDateTime = now - 300,
					canInvocationDateTime = now + 590, gemNumberPerMinute = 3 });
				api.On<ExecuteHappyPowerRequest, ExecuteHappyPowerResponse>(r => new ExecuteHappyPowerResponse { startDateTime = now, endDateTime = now + 600, canInvocationDateTime = now + 1800, gemNumber = 70 });

				main.PushScene("HappyPower", new CpHappyPowerScene.CpSceneStartParameter(), false);
				Assert.True(Until(() => main.TopScene is CpHappyPowerScene s && s.HappyPowerDetailPopup != null));
				var scene = (CpHappyPowerScene)main.TopScene;
				Assert.Equal(30, scene.UseGemNumber);

				Click(scene.HappyPowerDetailPopup, "execute_button_");
				Assert.True(Until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<CpCommonPopS2Btn>(), p => p.IsOpened)));
				Assert.Single(api.Requests);
				Click(Array.Find(UnityEngine.Object.FindObjectsOfType<CpCommonPopS2Btn>(), p => p.IsOpened), "btn_ok_var");
				Assert.True(Until(() => main.UserInfo.UserGem.Value == 70));
				Assert.Equal(1, ((ExecuteHappyPowerRequest)api.Requests[1]).useGem);
			}
			finally { StopGame(); }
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


		// A child object at the path under the parent (made as needed), with the component.
		static T Child<T>(GameObject parent, string path) where T : Component
		{
			var t = parent.transform;
			foreach (var name in path.Split('/'))
			{
				var c = t.Find(name);
				if (c == null) { c = new GameObject(name).transform; c.SetParent(t, false); }
				t = c;
			}
			return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
		}

		// The state a scene's machine is in.
		static string State(object scene)
		{
			var f = typeof(CpSceneBaseFsm).GetField("state_machine_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			return ((dynamic)f.GetValue(scene)).CurrentStateType.Name;
		}

		// A reward thumbnail as its prefab holds it: an item icon (button, picture, count, badges), stamp number and clear mark.
		static CpResultThumbnailItem Thumbnail(Transform parent)
		{
			var thumb = new GameObject("Thumb");
			thumb.transform.SetParent(parent, false);
			var icon = Child<UnityEngine.UI.Button>(thumb, "ItemIcon").gameObject;
			foreach (var path in new[] { "lock_icon_var", "equiped_icon_var", "item_image_var", "attribute_icon_var", "free_text_area/tximg_x_var", "free_text_area/tximg_lv_var", "free_text_area/getexp_label_var" })
				Child<UnityEngine.UI.Image>(icon, path);
			Child<UnityEngine.UI.Text>(icon, "selected_num_var/txt_count_var");
			Child<UnityEngine.UI.Text>(icon, "free_text_area/free_text");
			Child<RectTransform>(icon, "free_text_area/txplus");
			icon.AddComponent<CpItemIcon>();
			Child<UnityEngine.UI.Text>(thumb, "no_badge/no_text");
			Child<UnityEngine.UI.Image>(thumb, "clear_stamp_img");
			return thumb.AddComponent<CpResultThumbnailItem>();
		}

		// Stamp card: the card is asked for (its dungeon), its stamps are shown five a row with their numbers and the
		// pressed ones marked; a tap on a stamp shows its reward's detail.
		[Fact]
		public void StampCardShowsTheServersStampsAndATapShowsItsReward()
		{
			var api = StartGame(out var main);
			try
			{
				// The card's row, as its prefab gives it: five thumbnails, under the card's scrolled content.
				var fsm = Resources.Load<GameObject>("Scene/StampCard").GetComponent<CpStampCardFsm>();
				var item = (CpStampCardItem)fsm.GetType().GetField("ui_stampcard_prefab_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(fsm);
				var row = Child<RectTransform>(item.gameObject, "Scroll/Content/Row").gameObject;
				var thumbs = new List<CpResultThumbnailItem>();
				for (int i = 0; i < 5; i++) thumbs.Add(Thumbnail(row.transform));
				ScreensTests.SerializedField(row.AddComponent<CpResultUiCellItem>(), "tumbnail_item_", thumbs);
				ScreensTests.SerializedField(item, "cell_item_", row);

				Func<int, int, StampCardDetailData> stamp = (no, pressed) => new StampCardDetailData { stamp_no = no, pressed = pressed,
					reward = { new Map106_reward { acid = (int)EnumDefine.ASSET_CATEGORY.GIL, num = 100 * no } } };
				api.On<StampCardRequest, StampCardResponse>(r => new StampCardResponse { stampCard = new StampCard { stamp_card_id = 4, stamp_thumbnail = "stamp",
					stamp_detail = { stamp(1, 1), stamp(2, 1), stamp(3, 0), stamp(4, 0), stamp(5, 0), stamp(6, 0), stamp(7, 0) } } });

				main.PushScene("StampCard", new CpStampCardFsm.SceneStartParameter { WorldDungeonId = 9 }, false);
				CpStampCardFsm scene = null;
				Assert.True(Until(() => (scene = main.TopScene as CpStampCardFsm) != null && scene.UIStampCard != null && scene.UIStampCard.ThumbnailItemList.Count > 0));
				Assert.Equal(9, ((StampCardRequest)Assert.Single(api.Requests)).did);
				Assert.True(Until(() => State(scene) == "Idle"));
				var shown = scene.UIStampCard.CellList;
				Assert.Equal(new[] { true, true, false }, new[] { shown[0].gameObject.activeSelf, shown[1].gameObject.activeSelf, shown[2].gameObject.activeSelf });
				Assert.Equal(new[] { true, true, false, false, false }, shown[1].ThumbnailItem.ConvertAll(t => t.gameObject.activeSelf));
				Func<int, int, string, Transform> part = (y, x, path) => shown[y].ThumbnailItem[x].transform.Find(path);
				Assert.Equal("7", part(1, 1, "no_badge/no_text").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Equal(new[] { true, true, false }, new[] { part(0, 0, "clear_stamp_img").gameObject.activeSelf, part(0, 1, "clear_stamp_img").gameObject.activeSelf, part(0, 2, "clear_stamp_img").gameObject.activeSelf });

				// A tap on the third stamp: its reward's detail.
				part(0, 2, "ItemIcon").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				Assert.True(Until(() => main.TopScene is CpMyEquipmentSceneFsm));
				var detail = (CpMyEquipmentSceneFsm.CpMyEquipmentSceneParam)((CpMyEquipmentSceneFsm)main.TopScene).StartParameter;
				Assert.Equal((EnumDefine.ASSET_CATEGORY.GIL, 300L), (detail.ItemStatusInfo.AssetCategory, detail.AvailableCount));
			}
			finally { StopGame(); }
		}

		// Exchange: the categories and the first category's items are asked for and shown; exchanging an item sends it with
		// its count, takes its materials and grants what the server gives.
		[Fact]
		public void RewardExchangeListsTheServersItemsAndExchangingGrantsTheReward()
		{
			var api = StartGame(out var main);
			try
			{
				// The top screen's parts, as its prefab gives them, found by name.
				var fsm = Resources.Load<GameObject>("Scene/RewardExchange").GetComponent<CpRewardExchangeSceneFsm>();
				var top = (CpRewardExchangeTop)fsm.GetType().GetField("reward_exchange_top_ui_base_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(fsm);
				var categories = new GameObject("category_icon_list");
				categories.transform.SetParent(top.transform, false);
				var icon = Child<UnityEngine.UI.Button>(categories, "base_category_icon").gameObject;
				icon.AddComponent<UnityEngine.UI.Image>();
				Child<RectTransform>(icon, "selected");
				icon.AddComponent<CpRewardExchangeCategoryIcon>();
				Child<UnityEngine.UI.ScrollRect>(categories, "scroll").content = Child<RectTransform>(categories, "scroll/content");
				categories.AddComponent<CpRewardExchangeCategoryList>();
				var items = new GameObject("item_list_table_view_ctrl");
				items.transform.SetParent(top.transform, false);
				Child<RectTransform>(items, "table_attachpoint");
				Child<UnityEngine.UI.Text>(items, "notice_text");
				items.AddComponent<CpRewardExchangeItemTableViewController>();
				Child<UnityEngine.UI.Text>(top.gameObject, "item_list_title");
				Child<UnityEngine.UI.Text>(top.gameObject, "sort_and_filter_button_label");
				Child<RectTransform>(top.gameObject, "order_button_asc_label");
				Child<RectTransform>(top.gameObject, "order_button_desc_label");
				foreach (var name in new[] { "order_button", "sort_and_filter_button", "material_list_button", "help_button" }) Child<UnityEngine.UI.Button>(top.gameObject, name);

				// its guide seen
				var flags = ScriptableObject.CreateInstance<EventFlagTable>();
				flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 1, search_key_ = "TUTORIAL_EXCHANGE" });
				MasterDataPeer.GetMasterData().EventFlagTable = flags;
				flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 2, search_key_ = "EXISTING_USER_EXCHANGE" });
				CpGameEventFlagAccessor.SetFlag("TUTORIAL_EXCHANGE", true);
				CpGameEventFlagAccessor.SetFlag("EXISTING_USER_EXCHANGE", true);
				main.UserInfo.UserGil.Value = 1000;
				main.UserInfo.UserGem.Value = 5;
				api.On<GetExchangeItemCategoryListRequest, GetExchangeItemCategoryListResponse>(r => new GetExchangeItemCategoryListResponse { menu_list = {
					new ExchangeItemCategoryInfo { exchange_category_id = 3, title = "later", display_order = 2 }, new ExchangeItemCategoryInfo { exchange_category_id = 2, title = "first", display_order = 1 } } });
				api.On<GetExchangeItemListRequest, GetExchangeItemListResponse>(r => new GetExchangeItemListResponse { item_list = {
					new ExchangeItemInfo { exchange_prize_id = 21, acid = (int)EnumDefine.ASSET_CATEGORY.GEM, num = 10, replaceable_number = 5,
						require_list = { new ExchangeMaterialInfo { acid = (int)EnumDefine.ASSET_CATEGORY.GIL, aid = 1, num = 300 } } } } });
				api.On<ExchangeItemRequest, ExchangeItemResponse>(r => new ExchangeItemResponse { exchange_number = r.exchange_number,
					exchangeList = { new RecievedExchangeItemInfo { acid = (int)EnumDefine.ASSET_CATEGORY.GEM, num = 10 * r.exchange_number } } });

				main.PushScene("RewardExchange", null, false);
				CpRewardExchangeSceneFsm scene = null;
				Assert.True(Until(() => (scene = main.TopScene as CpRewardExchangeSceneFsm) != null && scene.RewardExchangeTopUi != null && scene.RewardExchangeTopUi.IsOpened));
				Assert.Equal(2, ((GetExchangeItemListRequest)api.Requests[1]).category_id);
				Assert.Equal("first", scene.RewardExchangeTopUi.transform.Find("item_list_title").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Equal(new[] { 21 }, scene.CurrentExchangeItemInfoList.ConvertAll(i => i.ExchangeId));
				Assert.True(Until(() => State(scene) == "SelectExchangeItem"));

				// The item chosen; its confirm popup (a blank placeholder: no counter, icon or material thumbnails to set up)
				// held open, its execute answers with a count of 2.
				scene.RewardExchangeConfirmUi.Open();
				scene.RewardExchangeTopUi.OnSelectedExchangeItem.OnNext(scene.CurrentExchangeItemInfoList[0]);
				Assert.True(Until(() => State(scene) == "ConfirmExchangeItem"));
				scene.RewardExchangeConfirmUi.OnExecuteExchange.OnNext(2);
				Assert.True(Until(() => State(scene) == "ConfirmSaveExchangeItem" && OpenPopup() != null));
				var exchanged = (ExchangeItemRequest)api.Requests.Find(r => r is ExchangeItemRequest);
				Assert.Equal((21, 2), (exchanged.exchange_prize_id, exchanged.exchange_number));
				Assert.Equal(400, main.UserInfo.UserGil.Value);
				Assert.Equal(25, main.UserInfo.UserGem.Value);
				Assert.Equal(2, scene.CurrentExchangeItemInfoList[0].UserExchangeNumber);
			}
			finally { StopGame(); }
		}

		// Gacha: the draw step sends the gacha, its action and event menu, adds the drawn equipment to the user's box,
		// hands it to the result step and takes the server's gem count.
		[Fact]
		public void GachaDrawSendsTheGachaAndAddsTheDrawnEquipment()
		{
			var api = StartGame(out var main);
			try
			{
				main.UserInfo.UserGem.Value = 300;
				api.On<GachaRequest, GachaResponse>(r => new GachaResponse { gem = 50, gil = 10, gachaHitList = {
					new GachaHitInfo { acid = (int)EnumDefine.ASSET_CATEGORY.EQUIP, aid = 7, num = 1, equipment = new Map2_equipment { ueid = 901, ei = 7 } } } });
				main.PushScene("Gacha", new CpGachaSceneFsm.SceneStartParameter { init_gacha_type = CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT }, false);
				CpGachaSceneFsm scene = null;
				Assert.True(Until(() => (scene = main.TopScene as CpGachaSceneFsm) != null && scene.NowGachaType == CpGachaSceneFsm.GACHA_TYPE.EQUIPMENT));

				// Its loads from asset bundles (not shipped) hold it there; what the master, the top screen and the confirm would
				// leave is set: the chosen gacha (no box) and its ten-draw action for gems.
				var details = new GameObject("details").AddComponent<GachaDetails>();
				typeof(CpGachaTop).GetProperty("GachaDetails").SetValue(scene.GachaTopUI, details);
				((IGachaScene)scene).GachaMaster = new GachaMasterResponse { gachaOpenList = { gachaMenuList = { new GachaMenuInfo { gacha_menu_id = 2, gacha_event_menu_id = 6 } } } };
				scene.ExecuteGachaInfo = new GachaInfo { gacha_id = 4, gacha_menu_id = 2, boxInfo = null };
				scene.ExecuteGachaAction = new GachaActionInfo { gacha_action_id = 5, lot_times = 10, acid = (int)EnumDefine.ASSET_CATEGORY.GEM, num = 250 };
				// The draw step entered, as the confirm enters it by its event.
				var machine = typeof(CpSceneBaseFsm).GetField("state_machine_", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scene);
				var current = (Type)((dynamic)machine).CurrentStateType;
				var execute = typeof(CpGachaSceneFsm).GetNestedType("Execute", System.Reflection.BindingFlags.NonPublic);
				machine.GetType().GetMethod("AddTransition").MakeGenericMethod(current, execute).Invoke(machine, new object[] { 1000 });
				((dynamic)machine).SendEvent(1000);

				Assert.True(Until(() => scene.GachaResults != null));
				var sent = (GachaRequest)api.Requests.Find(r => r is GachaRequest);
				Assert.Equal((4, 5, 6), (sent.gacha_id, sent.gacha_action_id, sent.gacha_event_menu_id));
				Assert.Equal(50, main.UserInfo.UserGem.Value);
				var drawn = Assert.Single(scene.GachaResults).EquipmentStatusInfo;
				Assert.Equal((7, 901UL), (drawn.EquipmentId, drawn.UserEquipmentId));
				Assert.Contains(drawn, main.UserInfo.EquipmentContainer.List);
			}
			finally { StopGame(); }
		}

		// Ability gacha: its background's bundle (not shipped) fails to load, so there is no gacha to show and the scene
		// leaves for Home instead of keeping the loading screen up.
		[Fact]
		public void AbilityGachaWhoseBackgroundFailsToLoadLeavesForHome()
		{
			StartGame(out var main);
			try
			{
				main.PushScene("Gacha", new CpGachaSceneFsm.SceneStartParameter { init_gacha_type = CpGachaSceneFsm.GACHA_TYPE.ABILITY }, false);
				Assert.True(Until(() => main.TopScene is CpHomeSceneFsm));
			}
			finally { StopGame(); }
		}
	}
}
