/*
 * Displays the raid-participation history list and reports which entry the player picks. Awake
 * binds the child UI fields and creates OnSelectedRaidEvent, which completes when the object is
 * destroyed. SetUp fills in the texts and, only for a non-empty list, asynchronously creates a
 * recycling scroll table with one cell per entry. Each instantiated cell's selection is forwarded
 * to OnSelectedRaidEvent, and each shown cell is filled from the list by its DataIndex.
 */
using SELLEVIK.Chopin;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// レイド参加一覧.
	/// </summary>
	public class RaidHistoryList : CpApplicationUIBase
	{
		/// <summary>
		/// RaidHistoryScene loads the prefab from this path.
		/// </summary>
		public static string kPrefabPath = "UI/Raid/RaidHistoryList";
		private class Components : ITransformToClassBinder
		{
			public Text title_text;
			public Text no_list_text;
			public Transform table_attachpoint;
			public CpDynamicScrollRectRecycle raid_list_table;
			public Text notice_text;
		}
		private readonly Components ui_ = new Components();
		public Subject<RaidInfo> OnSelectedRaidEvent { get; private set; }
		/// <summary>
		/// Replaced by SetUp, and indexed by each cell's DataIndex when the cell is shown.
		/// </summary>
		List<RaidInfo> raid_info_list_ = new List<RaidInfo>();
		/// <summary>
		/// create
		/// </summary>
		private void Awake()
		{
			UnityExtensionMethod.Bind(ui_, transform);
			
			OnSelectedRaidEvent = new Subject<RaidInfo> ();
			// Completing on destroy lets subscribers such as the scene's Idle state see the stream
			// end.
			this.OnDestroyAsObservable ().Subscribe (_ => OnSelectedRaidEvent.OnCompleted ());
		}

		public void SetUp( List<RaidInfo> raid_info_list )
		{
			raid_info_list_ = raid_info_list;

			// タイトル設定
			ui_.title_text.text = TextTablePeer.GetText( TextTablePeer.KEY.QUEST_RAID_HISTORY_TITLE );
			// 履歴なしか
			ui_.no_list_text.gameObject.SetActive(raid_info_list_.Count <= 0);
			ui_.no_list_text.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_HISTORY_NO_LIST_TEXT);
			ui_.notice_text.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_HISTORY_NOTICE_TEXT);

			// An empty list creates no table at all, so the cell callbacks never run.
			if( 0 < raid_info_list_.Count ) {
				// レイド情報表示
				CpDynamicScrollRectRecycle.Create(ui_.table_attachpoint.gameObject, RaidListCell.kPrefabPath, list => {
					ui_.raid_list_table = list;
					// The table arrives in this callback, so cells are cleared and both callbacks
					// are set before AddCell creates the cells.
					ui_.raid_list_table.ClearCell();
					ui_.raid_list_table.SetCellInstantiateCallback(OnComplete_CellInstantiate);
					ui_.raid_list_table.SetCellShowCallback(OnShow_Cell);
					ui_.raid_list_table.AddCell(raid_info_list_.Count, false, 100);
				});
			}
		}

		/// <summary>
		/// ボスを選択するコールバック.
		/// </summary>
		void OnComplete_CellInstantiate (GameObject cell_gameobject)
		{
			RaidListCell cell = cell_gameobject.GetComponent<RaidListCell>();
			cell.OnSelectEvent.Subscribe (info => {
				// AddTo ties each cell subscription to this component's lifetime.
				OnSelectedRaidEvent.OnNext (info);
			}).AddTo(this);
		}

		/// <summary>
		/// 各セル表示ためのコールバック
		/// </summary>
		/// <param name="cell"></param>
		private void OnShow_Cell (CpScrollRectRecycleCellBase cell)
		{
			RaidListCell cell_scp = cell as RaidListCell;
			// DataIndex selects the entry, so it must stay within raid_info_list_.
			cell_scp.Setup(this, raid_info_list_[cell_scp.DataIndex], true, false);
		}
	}
}
