/*
 * Builds the scene's UI once boot data is ready. It binds the five named canvases and sets their
 * sorting order, instantiates the world map background, world map, area map, both ships, the cloud
 * transition and the select UIs onto their canvases, and sets plane distances and render modes. It
 * then places the camera and world ship on the last selectable normal world and opens header and
 * footer before sending Finished to CheckSkip.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class InitializeUiView : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;
			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				// Wait with zero delay defers SetUiView out of Enter instead of running it inline.
				fsm_.Wait(0.0f, () => { SetUiView(); });
			}

			private void SetUiView()
			{
				// Each CpCanvas wrapper is taken from the scene renderer and its Unity canvas is
				// found by the same object name.
				fsm_.DynamicCpCanvas = fsm_.GetSceneRenderer().GetCanvas("world_canvas");

				fsm_.DynamicCanvas = UnityEngine.GameObject.Find("world_canvas").GetComponent<UnityEngine.Canvas>();

				fsm_.DynamicCanvas.planeDistance = 500f;

				fsm_.ShipCpCanvas = fsm_.GetSceneRenderer().GetCanvas("ship_canvas");

				fsm_.ShipCanvas = UnityEngine.GameObject.Find("ship_canvas").GetComponent<UnityEngine.Canvas>();

				// The ship canvases lose their raycasters here; OnDestroy adds new ones back.
				UnityEngine.Object.Destroy(fsm_.ShipCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>());

				fsm_.StaticCpCanvas = fsm_.GetSceneRenderer().GetCanvas("st_canvas");

				fsm_.StaticCanvas = UnityEngine.GameObject.Find("st_canvas").GetComponent<UnityEngine.Canvas>();

				fsm_.ShipAreaCpCanvas = fsm_.GetSceneRenderer().GetCanvas("ship_area_canvas");

				fsm_.ShipAreaCanvas = UnityEngine.GameObject.Find("ship_area_canvas").GetComponent<UnityEngine.Canvas>();

				fsm_.StaticLastCpCanvas = fsm_.GetSceneRenderer().GetCanvas("st_last_canvas");

				fsm_.StaticLastCanvas = UnityEngine.GameObject.Find("st_last_canvas").GetComponent<UnityEngine.Canvas>();

				// Draw order from back to front: world map canvas 1, static and ship-area canvases
				// 2, ship canvas 3, last static canvas 4.
				fsm_.DynamicCanvas.sortingOrder = 1;
				fsm_.StaticCanvas.sortingOrder = 2;
				fsm_.ShipCanvas.sortingOrder = 3;
				fsm_.ShipAreaCanvas.sortingOrder = 2;
				fsm_.StaticLastCanvas.sortingOrder = 4;

				//***** ダイナミックUI作成
				fsm_.WorldMapBG = UnityEngine.Object.Instantiate(fsm_.world_map_list_item_);

				fsm_.DynamicCpCanvas.AddUI(fsm_.WorldMapBG.gameObject);

				// The input layer is a child of the world map background prefab.
				fsm_.InputLayer = fsm_.WorldMapBG.GetComponentInChildren<CpQuestInputLayer>();

				//***** スタティックUI作成

				// ワールド選択
				fsm_.WorldMap = UnityEngine.Object.Instantiate(fsm_.world_select_item_);

				fsm_.StaticCpCanvas.AddUI(fsm_.WorldMap.gameObject);

				// The world and area maps start closed; their select states open them on first
				// entry.
				fsm_.WorldMap.Close();

				// エリア選択
				fsm_.AreaMap = UnityEngine.Object.Instantiate(fsm_.area_select_item_);

				fsm_.StaticCpCanvas.AddUI(fsm_.AreaMap.gameObject);

				fsm_.AreaMap.Close();

				UnityEngine.Object.Destroy(fsm_.ShipAreaCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>());

				// 船（ワールド用）
				fsm_.ShipWorld = UnityEngine.Object.Instantiate(fsm_.ship_item_);

				fsm_.ShipCpCanvas.AddUI(fsm_.ShipWorld.gameObject);

				// 船（エリア用）
				fsm_.ShipArea = UnityEngine.Object.Instantiate(fsm_.ship_item_);

				fsm_.ShipAreaCpCanvas.AddUI(fsm_.ShipArea.gameObject);

				fsm_.ShipArea.gameObject.SetActive(false);

				// 雲アニメーション用（再生はワールドとエリアを跨ぐため再生タイミングおよび終了コールバックは呼び出し側で設定）
				fsm_.CloudTransition = UnityEngine.Object.Instantiate(fsm_.cloud_transition_item_);

				fsm_.StaticLastCpCanvas.AddUI(fsm_.CloudTransition.gameObject);

				// The select UIs are created only when missing; each is closed right away except
				// the category selector, which stays active.
				if(fsm_.DungeonSelectUi == null)
				{
					// ダンジョン選択
					fsm_.DungeonSelectUi = UnityEngine.Object.Instantiate(fsm_.dungeon_select_ui_base_);

					fsm_.StaticLastCpCanvas.AddUI(fsm_.DungeonSelectUi.gameObject);

					fsm_.DungeonSelectUi.Close();
				}

				if(fsm_.EventAreaSelectUi == null)
				{
					// イベントエリア選択
					fsm_.EventAreaSelectUi = UnityEngine.Object.Instantiate(fsm_.event_area_select_ui_base_);

					fsm_.StaticLastCpCanvas.AddUI(fsm_.EventAreaSelectUi.gameObject);

					fsm_.EventAreaSelectUi.Close();
				}

				if(fsm_.EventDungeonSelectUi == null)
				{
					// イベントダンジョン選択
					fsm_.EventDungeonSelectUi = UnityEngine.Object.Instantiate(fsm_.event_dungeon_select_ui_base_);

					fsm_.StaticLastCpCanvas.AddUI(fsm_.EventDungeonSelectUi.gameObject);

					fsm_.EventDungeonSelectUi.Close();
				}

				if(fsm_.QuestCategorySelectUi == null)
				{
					fsm_.QuestCategorySelectUi = UnityEngine.Object.Instantiate(fsm_.quest_category_select_ui_base_);

					fsm_.StaticLastCpCanvas.AddUI(fsm_.QuestCategorySelectUi.gameObject);

					fsm_.QuestCategorySelectUi.gameObject.SetActive(true);
				}

				// Reorders the last static canvas after the dungeon, event and category UIs have
				// been added to it.
				fsm_.StaticLastCpCanvas.ReorderUI();

				// タイトル表示
				fsm_.InstantiateTitlePanel();

				// Read after world_canvas was set to 500 above, so the value later restored by
				// OnDestroy is 500.
				fsm_.PlaneDistance = fsm_.DynamicCanvas.planeDistance;
				fsm_.DynamicCanvas.planeDistance = 500f;
				fsm_.ShipCanvas.planeDistance = 500f;
				fsm_.ShipAreaCanvas.planeDistance = 90f;
				fsm_.StaticCanvas.planeDistance = 100f;

				fsm_.DynamicCanvas.renderMode = UnityEngine.RenderMode.WorldSpace;
				fsm_.DynamicCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
				fsm_.DynamicCanvas.renderMode = UnityEngine.RenderMode.WorldSpace;
				fsm_.ShipCanvas.renderMode = UnityEngine.RenderMode.WorldSpace;
				fsm_.ShipCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
				fsm_.ShipCanvas.renderMode = UnityEngine.RenderMode.WorldSpace;

				// ワールドロードとカメラ位置調整はInitializeStateから移行
				var select_wordld_data = Enumerable.Last(fsm_.GetMasterData().GetSelectableWorldDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL));

				var is_far_area = select_wordld_data.AreaLocator == 1;

				var y_value = ConstantNumberTablePeer.GetValue(is_far_area ? ConstantNumberTablePeer.KEY.WORLD_POS_Y1 : ConstantNumberTablePeer.KEY.WORLD_POS_Y2) ;

				fsm_.CameraWorldPosition = new UnityEngine.Vector3(y_value, 0.0f, -135f);

				UnityEngine.Camera.main.transform.position = fsm_.CameraWorldPosition;

				var world_x = ConstantNumberTablePeer.GetValue(is_far_area ? ConstantNumberTablePeer.KEY.WORLD_COORDINATE_X1 : ConstantNumberTablePeer.KEY.WORLD_COORDINATE_X2);
				var world_y = ConstantNumberTablePeer.GetValue(is_far_area ? ConstantNumberTablePeer.KEY.WORLD_COORDINATE_Y1 : ConstantNumberTablePeer.KEY.WORLD_COORDINATE_Y2);
				fsm_.ShipWorld.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector2(world_x, world_y);

				fsm_.GetHeader().Open();
				fsm_.GetFooter().Open();

				// 処理終了してスキップチェック
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}
