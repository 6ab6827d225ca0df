using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストの受注ダンジョン一覧
	/// </summary>
	public class CpQuestDungeonSelect : CpApplicationUIBase
	{

		#region event

		// 決定ボタンの押下イベント
		public event Action<WorldDungeonTable.WorldDungeonData> OnSelectedDungeonCellEvent;

		// スタミナ回復ボタンの押下イベント
		public event Action OnSelectedStaminaRecoveryEvent;


		#endregion // event

		#region variable

		// ぬるロード用のUI値管理
		private class Components : ITransformToClassBinder
		{
			public Text area_name_text;
			public Image area_thumbnail;
			public Transform table_attachpoint;
			public CpDynamicScrollRectRecycle dungeon_table;
			public Transform staminabar_attachpoint;
			public Button stamina_recovery_button;
			public Animator new_dungeon_effect;
		}

		// UI値の管理オブジェクト
		private readonly Components ui_ = new Components();

		// 上部マージンのセルの段数
		readonly int kCellMarginTop;
		// 下部マージンのセルの段数
		readonly int kCellMarginBottom = 2;

		private WorldAreaTable.WorldAreaData			area_data_ = new WorldAreaTable.WorldAreaData();
		private List<WorldDungeonTable.WorldDungeonData>	dungeon_data_list_ = new List<WorldDungeonTable.WorldDungeonData>();
		private List<int>								cleared_world_dungeon_id_list_ = new List<int>();
		private Dictionary<int, List<DungeonCondition>>	dungeon_condition_data_dic_ = new Dictionary<int, List<DungeonCondition>>();
		private WorldDungeonTable.WorldDungeonData selected_dungeon_data_ = new WorldDungeonTable.WorldDungeonData();

		#endregion // variable


		#region public

		/// <summary>
		/// 追加の初期化を行う
		/// </summary>
		/// <param name="area_data"></param>
		/// <param name="dungeon_data_list"></param>
		/// <param name="cleared_world_dungeon_id_list"></param>
		/// <param name="dungeon_condition_data_dic"></param>
		/// <param name="user_stamina_info"></param>
		public void SetUp(WorldAreaTable.WorldAreaData area_data, List<WorldDungeonTable.WorldDungeonData> dungeon_data_list, List<int> cleared_world_dungeon_id_list, Dictionary<int, List<DungeonCondition>> dungeon_condition_data_dic, StaminaInfo user_stamina_info)
		{
			// データ作成
			area_data_ = area_data;
			dungeon_data_list_ = dungeon_data_list;
			cleared_world_dungeon_id_list_ = cleared_world_dungeon_id_list;
			dungeon_condition_data_dic_ = dungeon_condition_data_dic;

			// 表を生成
#if UNITY_EDITOR
			Debug.LogFormat("CpDynamicScrollRectRecycle.Create: area_id:{0}", area_data_.WorldAreaId);
#endif
			CpDynamicScrollRectRecycle.Create(this.ui_.table_attachpoint.gameObject, "UI/QuestSelect/QuestDungeonCell", (CpDynamicScrollRectRecycle list) => {
				this.ui_.dungeon_table = list;
				this.ui_.dungeon_table.SetCellInstantiateCallback(this.OnComplete_CellInstantiate);
				this.ui_.dungeon_table.SetCellShowCallback(this.OnShow_Cell);
				this.ui_.dungeon_table.ClearCell();
				this.ui_.dungeon_table.AddCell(this.dungeon_data_list_.Count + kCellMarginTop + kCellMarginBottom, false, 0);
			}, true);

			// エリア名を設定
			this.ui_.area_name_text.text = this.area_data_.AreaName;

			// エリアサムネを設定
			if (area_data.CategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.VALOR)
			{
				// 武勇の時はAssetBundleにソースがないため、くえす要塞のサムネを一般アイコンスプライトから流用する
				this.ui_.area_thumbnail.sprite = GetSpriteManager().GetSprite("faith_que_icon");
				this.ui_.area_thumbnail.SetNativeSize();    // オリジナル画像のサイズに戻す
			}
            else
			{
				string thumbnail_bundle_path = area_data.PrefabName;
				if (this.IsLobbyArea())
				{
					// ロビーエリアはサムネ画像をバンドル（BundlePathUtil.CreatePath）で指定する
					var uri_origin = new Uri(thumbnail_bundle_path);
					var str_builder = new StringBuilder();
					str_builder.Append("AssetBundleS://").Append(uri_origin.Host);
					for (int i = 0, i_max = uri_origin.Segments.Length - 1; i < i_max; ++i)
					{
						str_builder.Append(uri_origin.Segments[i]);
					}
					str_builder.AppendFormat("quest_map_lobby_{0}.png", area_data.WorldAreaId);
					thumbnail_bundle_path = str_builder.ToString();
				}

				this.LoadSprite(thumbnail_bundle_path, delegate (Sprite[] thumbnail_sprite)
				{
					if (thumbnail_sprite.Length > 0)
					{
						// スプライト設定
						this.ui_.area_thumbnail.sprite = thumbnail_sprite[0];
					}
				});
			}

			// スタミナバーを生成
			QuestStaminaBar.Create(ui_.staminabar_attachpoint.gameObject, user_stamina_info, 0);
			ui_.stamina_recovery_button.onClick.RemoveAllListeners();
			ui_.stamina_recovery_button.onClick.AddListener(this.OnClick_SelectedStaminaRecoveryButton);

			CloseNewDungeon();
		}

		public void OpnenNewDungeon()
		{
			ui_.new_dungeon_effect.gameObject.SetActive(true);
			ui_.new_dungeon_effect.gameObject.transform.SetAsLastSibling();
			ui_.new_dungeon_effect.SetTrigger("Open");
		}
		public void CloseNewDungeon()
		{
			ui_.new_dungeon_effect.gameObject.SetActive(false);
		}

		#endregion // public

		#region protected

		/// <summary>
		/// UI値の管理オブジェクトを結び付ける
		/// </summary>
		private void Awake()
		{
			ui_.Bind(transform);
		}

		/// <summary>
		/// UIが破棄される時に呼ばれる
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			this.ui_.stamina_recovery_button.onClick.RemoveAllListeners();
		}
		#endregion // protected


		#region private

		/// <summary>
		/// ロビーエリアが設定されているか
		/// </summary>
		/// <returns></returns>
		private bool IsLobbyArea()
		{
			return dungeon_data_list_.Any(delegate (WorldDungeonTable.WorldDungeonData world_dungeon_data)
			{
				return world_dungeon_data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.LOBBY;
			});
		}
		/// <summary>
		/// ダンジョン選択セルを生成した
		/// </summary>
		/// <param name="cell_gameobject">セル</param>
		private void OnComplete_CellInstantiate(GameObject cell_gameobject)
		{
			// ダンジョンセルを取得し、設定
			CpQuestDungeonCell dungeon_cell = cell_gameobject.GetComponent<CpQuestDungeonCell>();
			dungeon_cell.SetUp(this);

			// セルにイベント追加
			dungeon_cell.SetOnClick(delegate (CpScrollRectRecycleCellBase cell)
			{
				// ダンジョンを決定するとクエストの進行度など各種情報をサーバーから取得する
				int add_count = dungeon_data_list_.Count - 1 - cell.DataIndex;
				WorldDungeonTable.WorldDungeonData dungeon_data = dungeon_data_list_[add_count - kCellMarginTop];

				// 確認
				selected_dungeon_data_ = dungeon_data;

				if (OnSelectedDungeonCellEvent != null)
				{
					OnSelectedDungeonCellEvent(selected_dungeon_data_);
				}
			});
		}

		/// <summary>
		/// セルを表示した
		/// </summary>
		/// <param name="cell"></param>
		private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
		{
			// 型変換
			CpQuestDungeonCell dungeon_cell = cell as CpQuestDungeonCell;

			// マージンのセルには表示しない
			if (dungeon_cell.DataIndex < kCellMarginTop || dungeon_cell.DataIndex >= dungeon_data_list_.Count + kCellMarginTop)
			{
				dungeon_cell.gameObject.SetActive(false);
			}
			else
			{
				dungeon_cell.gameObject.SetActive(true);

				// 順序がリスト番号と逆なので逆順に修正
				int add_count = dungeon_data_list_.Count - 1 - cell.DataIndex;
				WorldDungeonTable.WorldDungeonData dungeon_data = dungeon_data_list_[add_count - kCellMarginTop];

				List<DungeonCondition> dungeon_condition_list;
				if (!dungeon_condition_data_dic_.TryGetValue(dungeon_data.WorldDungeonId, out dungeon_condition_list))
				{
					dungeon_condition_list = new List<DungeonCondition>();
				}

				// 描画
				dungeon_cell.Show(area_data_.CategoryType, dungeon_data, dungeon_condition_list, cleared_world_dungeon_id_list_.Contains(dungeon_data.WorldDungeonId), null);
			}
		}

		private void OnClick_SelectedStaminaRecoveryButton()
		{
			if (OnSelectedStaminaRecoveryEvent != null)
			{
				OnSelectedStaminaRecoveryEvent();
			}
		}
		#endregion // private


	} // CpQuestDungeonSelect
}
