using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストのダンジョン選択
	/// </summary>
	public class CpQuestEventDungeonSelect : CpApplicationUIBase
	{

		#region event
		// 決定ボタンの押下イベント
		public event Action<WorldDungeonTable.WorldDungeonData> OnSelectedDungeonCellEvent;
        // クエストクリア報酬一覧ボタンの押下イベント
        public event Action<WorldDungeonRewardTable.WorldDungeonRewardData> OnSelectedQuestClearRewardEvent;

		// ランキングボタンの押下イベント
		public event Action OnClickRankingButtonEvent;
		// スタミナ回復ボタンの押下イベント
		public event Action OnSelectedStaminaRecoveryEvent;

		#endregion // event

		#region variable

		// ぬるロード用のUI値管理
		private class Components : ITransformToClassBinder
		{
			public Transform area_cell_attachpoint;
			public Transform table_attachpoint;
			public Button ranking_btn;
			public Transform staminabar_attachpoint;
			public Button stamina_recovery_button;
			public Animator new_dungeon_effect;
		}

		// UI値の管理オブジェクト
		private readonly Components components_ = new Components();

		// 上部マージンのセルの段数
		readonly int kCellMarginTop;
		// 下部マージンのセルの段数
		readonly int kCellMarginBottom = 2;

		private WorldAreaTable.WorldAreaData			area_data_;
		private List<WorldDungeonTable.WorldDungeonData>	dungeon_data_list_;
		private List<int>							cleared_world_dungeon_id_list_ = new List<int>();
		private Dictionary<int, List<DungeonCondition>>	dungeon_condition_data_dic_;

		// ダンジョンテーブル
		CpDynamicScrollRectRecycle						dungeon_table_;

		// イベントエリアセル
		CpQuestEventAreaCell								area_cell_;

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
		/// <param name="is_enable_ranking_button"></param>
		/// <param name="complete_callback"></param>
		/// <param name="first_view_world_dungeon_id"></param>
		public void SetUp(WorldAreaTable.WorldAreaData area_data, List<WorldDungeonTable.WorldDungeonData> dungeon_data_list, List<int> cleared_world_dungeon_id_list, Dictionary<int, List<DungeonCondition>> dungeon_condition_data_dic, StaminaInfo user_stamina_info, bool is_enable_ranking_button, Action complete_callback, int first_view_world_dungeon_id = 0)
		{
			// データ作成
			area_data_ = area_data;
			dungeon_data_list_ = dungeon_data_list;
			cleared_world_dungeon_id_list_ = cleared_world_dungeon_id_list;
			dungeon_condition_data_dic_ = dungeon_condition_data_dic;

			// 表を生成
#if UNITY_EDITOR
			Debug.LogFormat("CpDynamicScrollRectRecycle.Create: area_id:{0}", area_data.WorldAreaId);
#endif
			CpDynamicScrollRectRecycle.Create(this.components_.table_attachpoint.gameObject, "UI/QuestSelect/QuestDungeonCell", (CpDynamicScrollRectRecycle list) => {
				this.dungeon_table_ = list;
				this.dungeon_table_.SetCellInstantiateCallback(this.OnComplete_CellInstantiate);
				this.dungeon_table_.SetCellShowCallback(this.OnShow_Cell);
				this.dungeon_table_.ClearCell();
				this.dungeon_table_.AddCell(this.dungeon_data_list_.Count + this.kCellMarginTop + this.kCellMarginBottom, false, 0);

				// 指定されたダンジョンのセルへ移動
				if(first_view_world_dungeon_id > 0)
				{
					int index = this.dungeon_data_list_.Count - this.dungeon_data_list_.FindIndex((WorldDungeonTable.WorldDungeonData obj) => obj.WorldDungeonId == first_view_world_dungeon_id);
					this.dungeon_table_.MoveCell(index + this.kCellMarginTop + this.kCellMarginBottom);
				}

				// 表示のためのコールバック
				complete_callback();
			}, true);

			// イベントエリアセルの設定
			{
				this.area_cell_.SetUp(this);
				this.area_cell_.Show(area_data, MasterDataPeer.GetMasterData().CheckClearedArea(area_data.WorldAreaId, area_data.ViewType));
			}

			// スタミナバーを生成
			QuestStaminaBar.Create(this.components_.staminabar_attachpoint.gameObject, user_stamina_info, 0);
			
			components_.stamina_recovery_button.onClick.RemoveAllListeners();
			components_.stamina_recovery_button.onClick.AddListener(this.OnClick_SelectedStaminaRecoveryButton);
			// ランキングボタン設定
			SetEnableRankingButton (is_enable_ranking_button);	

			CloseNewDungeon();
		}

		/// <summary>
		/// スクロール上下有効可否設定関数
		/// </summary>
		/// <param name="is_enabled"></param>
		public void SetEnableScroll(bool is_enabled)
		{
			// テーブル表示未生成時は処理しない
			if (this.dungeon_table_ == null)
			{
				return;
			}

			var scroll_rect = this.dungeon_table_.GetComponent<ScrollRect>();
			scroll_rect.enabled = is_enabled;
		}
	
		public CpQuestDungeonCell GetDungeonCell(int world_dungeon_id)
		{
			if (dungeon_table_ == null)
				return null;

			var cell = dungeon_table_.CellList.Find((CpScrollRectRecycleCellBase scrollrectcell) =>
			{
				var dungeon_cell = scrollrectcell as CpQuestDungeonCell;
				return dungeon_cell.DungeonData.WorldDungeonId == world_dungeon_id;
			});

			return cell as CpQuestDungeonCell;
		}

		/// <summary>
		/// ランキングボタンの有効具合を設定
		/// </summary>
		/// <param name="is_enable_ranking_button">true : 有効, false: 無効</param>
		public void SetEnableRankingButton(bool is_enable_ranking_button)
		{
			this.components_.ranking_btn.onClick.RemoveAllListeners();

			if (is_enable_ranking_button) 
			{
				this.components_.ranking_btn.gameObject.SetActive (true);

				this.components_.ranking_btn.onClick.AddListener (this.OnClick_RankingButton);
			}
			else 
			{
				this.components_.ranking_btn.gameObject.SetActive (false);
			}
		}


		public void OpenNewDungeon()
		{
			this.components_.new_dungeon_effect.gameObject.SetActive(true);
			this.components_.new_dungeon_effect.gameObject.transform.SetAsLastSibling();
			this.components_.new_dungeon_effect.SetTrigger("Open");
		}
		public void CloseNewDungeon()
		{
			this.components_.new_dungeon_effect.gameObject.SetActive(false);
		}

		#endregion // public

		#region unity event

		private void Awake()
		{
			components_.Bind(transform);

			// プレハブを取得
			area_cell_ = Instantiate(Resources.Load<CpQuestEventAreaCell>("UI/QuestEvent/QuestEventAreaCell"));
			area_cell_.transform.SetParent(components_.area_cell_attachpoint.transform, false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Listの参照を消しておかないと残り続けてMissingExceptionになる
			dungeon_table_ = null;

			components_.ranking_btn.onClick.RemoveAllListeners();
			components_.stamina_recovery_button.onClick.RemoveAllListeners();
		}
		#endregion // unity event


		#region private

		/// <summary>
		/// ダンジョン選択セルを生成した
		/// </summary>
		/// <param name="cell_gameobject">セル</param>
		private void OnComplete_CellInstantiate(GameObject cell_gameobject)
		{
			// ダンジョンセルを取得し、設定
			CpQuestDungeonCell dungeon_cell = cell_gameobject.GetComponent<CpQuestDungeonCell>();
			dungeon_cell.SetUp(this);

			// ダンジョンセルにイベント追加
			dungeon_cell.SetOnClick(delegate (CpScrollRectRecycleCellBase cell)
			{
				// ダンジョンを決定するとクエストの進行度など各種情報をサーバーから取得する
				
				int add_count = dungeon_data_list_.Count - 1 - cell.DataIndex;
				WorldDungeonTable.WorldDungeonData dungeon_data = dungeon_data_list_[add_count - kCellMarginTop];

				if (OnSelectedDungeonCellEvent != null)
				{
					OnSelectedDungeonCellEvent(dungeon_data);
				}
			});

			// ダンジョンセルにクリア報酬ポップアップのイベント追加
			dungeon_cell.SetOnRewardClick(delegate (CpScrollRectRecycleCellBase cell)
			{
				if (OnSelectedQuestClearRewardEvent != null)
				{
					OnSelectedQuestClearRewardEvent((cell as CpQuestDungeonCell).RewardData);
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

				// 戦闘報酬の情報を作成する。
				// クリア済みダンジョンには報酬の情報が設定されていないようなのでクリア済みリストから判定
				bool is_cleared = cleared_world_dungeon_id_list_.Contains(dungeon_data.WorldDungeonId);

				// バトル報酬の種別を選択し、データを作成する。
				WorldDungeonRewardTable.WorldDungeonRewardData reward_data = null;
				List<WorldDungeonRewardTable.WorldDungeonRewardData> worldDungeonRewardRecords = WorldDungeonRewardTablePeer
					.GetWorldDungeonRecords(dungeon_data.WorldDungeonId, is_cleared ? 2 : 1);
				if (worldDungeonRewardRecords != null && worldDungeonRewardRecords.Count > 0)
				{
					//検索
					foreach (WorldDungeonRewardTable.WorldDungeonRewardData worldDungeonRewardData in worldDungeonRewardRecords)
					{
						if (worldDungeonRewardData.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET)
						{	
							//アイテムがガチャチケットだった場合適応
							reward_data = worldDungeonRewardData;
							break;
						}
					}

					if (reward_data == null)
					{ 
						//ガチャチケット以外の一つ目
						reward_data = worldDungeonRewardRecords.First();
					}
				}

				List<DungeonCondition> dungeon_condition_list;
				if (!dungeon_condition_data_dic_.TryGetValue(dungeon_data.WorldDungeonId, out dungeon_condition_list))
				{
					dungeon_condition_list = new List<DungeonCondition>();
				}

				// 描画
				dungeon_cell.Show(area_data_.CategoryType, dungeon_data, dungeon_condition_list, is_cleared, reward_data);
			}
		}


		/// <summary>
		/// ボタンを押下した
		/// </summary>
		private void OnClick_RankingButton()
		{
			if ( OnClickRankingButtonEvent != null )
			{
				// ランキング表示イベントを投げる
				OnClickRankingButtonEvent ();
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
	}
}
