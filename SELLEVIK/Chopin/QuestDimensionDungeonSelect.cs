/*
 * Screen that lists the dungeons of one area and forwards dungeon and stamina recovery selections
 * through its events. SetUp builds or reuses one cell per dungeon id. ADV dungeons use the generic
 * quest dungeon cell and all others the dimension dungeon cell, each kept in its own dictionary
 * keyed by world dungeon id. It then shows the area name, loads the area icon asynchronously into
 * its locator, creates the stamina bar and wires the recovery button. Close destroys every cell
 * and the area icon and empties both dictionaries, so the next SetUp starts from fresh instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class QuestDimensionDungeonSelect : CpApplicationUIBase
	{
		/// <summary>
		/// Resources path of the cell used for ADV dungeons.
		/// </summary>
		private readonly string kDungeonCellPrefabPath = "UI/QuestSelect/QuestDungeonCell";

		/// <summary>
		/// Resources path of the cell used for every other dungeon type.
		/// </summary>
		private readonly string kQuestDimensionDungeonCellPrefabPath = "UI/InterdimensionalRift/DungeonCell";

		private readonly Components components_ = new Components();

		private readonly Dictionary<int, CpQuestDungeonCell> dungeon_cell_dic_ = new Dictionary<int, CpQuestDungeonCell>();

		private readonly Dictionary<int, QuestDimensionDungeonCell> quest_dimension_dungeon_cell_dic_ = new Dictionary<int, QuestDimensionDungeonCell>();

		/// <summary>
		/// Assigned only when the asynchronous icon load completes, which is why Close checks it
		/// for null.
		/// </summary>
		private QuestDimensionAreaIcon area_icon_ = null;

		public event Action<WorldDungeonTable.WorldDungeonData> SelectedDungeonEvent;

		public event Action SelectedStaminaRecoveryEvent;

		private void Awake()
		{
			this.components_.Bind(base.transform);
		}

		public override void Close()
		{
			foreach (KeyValuePair<int, QuestDimensionDungeonCell> item in this.quest_dimension_dungeon_cell_dic_)
			{
				UnityEngine.Object.DestroyObject(item.Value.gameObject);
			}
			// Emptied after destroying so a following SetUp creates new cells instead of finding
			// destroyed ones.
			this.quest_dimension_dungeon_cell_dic_.Clear();
			foreach (KeyValuePair<int, CpQuestDungeonCell> item in this.dungeon_cell_dic_)
			{
				UnityEngine.Object.DestroyObject(item.Value.gameObject);
			}
			this.dungeon_cell_dic_.Clear();
			if (this.area_icon_ != null)
			{
				UnityEngine.Object.DestroyObject(this.area_icon_.gameObject);
			}
			base.Close();
		}

		public void SetUp(WorldAreaTable.WorldAreaData world_area_data, List<WorldDungeonTable.WorldDungeonData> world_dungeon_data_list, List<int> cleared_world_dungeon_id_list, List<EnemyPickupData> enemy_pickup_data_list, Dictionary<int, List<DungeonCondition>> condition_data_dic, List<int> unlock_animation_world_dungeon_id_list, StaminaInfo user_stamina_info)
		{
			// Walks the list from the end, so newly created cells join scroll_content in reversed
			// order. For dungeons A, B, C, the children become C, B, A.
			for (int i = world_dungeon_data_list.Count - 1; i >= 0; i--)
			{
				WorldDungeonTable.WorldDungeonData dungeon_data = world_dungeon_data_list[i];
				// A dungeon with no entry in condition_data_dic gets an empty list. The dimension
				// cell then shows no condition text and treats it as enterable.
				List<DungeonCondition> condition_data_list = (!condition_data_dic.ContainsKey(dungeon_data.WorldDungeonId)) ? new List<DungeonCondition>() : condition_data_dic[dungeon_data.WorldDungeonId];
				bool is_cleared = cleared_world_dungeon_id_list.Contains(dungeon_data.WorldDungeonId);
				if (dungeon_data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV)
				{
					CpQuestDungeonCell dungeon_cell;
					// An existing cell for the same id is reused and refreshed rather than
					// duplicated.
					if (!this.dungeon_cell_dic_.TryGetValue(dungeon_data.WorldDungeonId, out dungeon_cell))
					{
						dungeon_cell = UnityEngine.Object.Instantiate<CpQuestDungeonCell>(UnityEngine.Resources.Load<CpQuestDungeonCell>(this.kDungeonCellPrefabPath));
						dungeon_cell.GetComponent<RectTransform>().SetParent(this.components_.scroll_content, false);
						this.dungeon_cell_dic_.Add(dungeon_data.WorldDungeonId, dungeon_cell);
					}
					dungeon_cell.SetUp(this);
					dungeon_cell.Show(world_area_data.CategoryType, dungeon_data, condition_data_list, is_cleared, null);
					dungeon_cell.SetOnClick(delegate (CpScrollRectRecycleCellBase cell)
					{
						this.OnSelected_Dungeon(((CpQuestDungeonCell)cell).DungeonData);
					});
				}
				else
				{
					QuestDimensionDungeonCell dimension_dungeon_cell;
					if (!this.quest_dimension_dungeon_cell_dic_.TryGetValue(dungeon_data.WorldDungeonId, out dimension_dungeon_cell))
					{
						dimension_dungeon_cell = UnityEngine.Object.Instantiate<QuestDimensionDungeonCell>(UnityEngine.Resources.Load<QuestDimensionDungeonCell>(this.kQuestDimensionDungeonCellPrefabPath));
						dimension_dungeon_cell.GetComponent<RectTransform>().SetParent(this.components_.scroll_content, false);
						this.quest_dimension_dungeon_cell_dic_.Add(dungeon_data.WorldDungeonId, dimension_dungeon_cell);
					}
					// Falls back to a new EnemyPickupData when no entry matches the dungeon id, so
					// the cell always receives an object.
					EnemyPickupData enemy_pickup_data = enemy_pickup_data_list.Find((EnemyPickupData data) => data.world_dungeon_id == dungeon_data.WorldDungeonId) ?? new EnemyPickupData();
					bool is_unlock_animation_dungeon = unlock_animation_world_dungeon_id_list.Contains(dungeon_data.WorldDungeonId);
					dimension_dungeon_cell.SetUp(this, dungeon_data, enemy_pickup_data, condition_data_list, is_cleared, is_unlock_animation_dungeon, OnSelected_Dungeon);
				}
			}
			this.components_.area_name_text.text = world_area_data.AreaName;
			// Loaded asynchronously, so area_icon_ stays null until this callback runs.
			QuestDimensionAreaIcon.Create(this, this.components_.area_icon_locator.gameObject, world_area_data, delegate (QuestDimensionAreaIcon area_icon)
			{
				this.area_icon_ = area_icon;
			});
			QuestStaminaBar.Create(this.components_.staminabar_attachpoint.gameObject, user_stamina_info, 0);
			// Cleared first so repeated SetUp calls leave a single recovery handler.
			this.components_.stamina_recovery_button.onClick.RemoveAllListeners();
			this.components_.stamina_recovery_button.onClick.AddListener(OnSelected_StaminaRecovery);
		}

		/// <summary>
		/// Only the dimension cells are told to unlock. Each plays its animation at most once.
		/// </summary>
		public void UnlockCondition()
		{
			foreach (KeyValuePair<int, QuestDimensionDungeonCell> item in this.quest_dimension_dungeon_cell_dic_)
			{
				item.Value.UnlockCondition();
			}
		}

		private void OnSelected_Dungeon(WorldDungeonTable.WorldDungeonData world_dungeon_data)
		{
			// Shared by both cell kinds, so every dungeon click leaves through the same event.
			if (this.SelectedDungeonEvent != null)
			{
				this.SelectedDungeonEvent(world_dungeon_data);
			}
		}

		private void OnSelected_StaminaRecovery()
		{
			if (this.SelectedStaminaRecoveryEvent != null)
			{
				this.SelectedStaminaRecoveryEvent();
			}
		}

		private class Components : ITransformToClassBinder
		{
			public Text area_name_text;

			public Transform area_icon_locator;

			public Transform staminabar_attachpoint;

			public Button stamina_recovery_button;

			public Transform scroll_content;
		}
	}
}
