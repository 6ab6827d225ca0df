/*
 * Shows a popup listing the quest rooms of one dungeon, with optional server toggles above the
 * list. SetUp stores the dungeon data and room count and builds a recycling scroll table.
 * OnShow_Cell fills each cell on demand from room_list_, and UpdateRoomList swaps that array and
 * repaints. SetToggleNum stores the server list and shows only the toggles whose numeric names
 * match a server. A room choice, a server change and closing go out through
 * OnSelectedPhotonRoomCellEvent, OnClickToggle and OnClickCloseButtonEvent, and the Escape key
 * takes the same close path while the popup is open.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Class for Quest's room select item
	/// </summary>
	public class CpQuestRoomSelectItem : CpApplicationPopupUIBase 
	{
		[Tooltip("ワールドトグルグループ"), SerializeField]
		private ToggleGroup qsrsp_server_toggle;
		[Tooltip("ワールドトグルグループ1ルート"), SerializeField]
		GameObject toggle_group1_root_;
		[Tooltip("ワールドトグルグループ2ルート"), SerializeField]
		GameObject toggle_group2_root_;
		[Tooltip("リスト表示テーブル"), SerializeField]
		GameObject table_attachpoint_;
		[Tooltip("閉じるボタン"), SerializeField]
		Button close_button_;

		/// <summary>
		/// Called with the new server number only when the active toggle's server differs from the
		/// stored one.
		/// </summary>
		System.Action<int> on_click_toggle_;

		Toggle[] world_toggle_array_;

		private CpDynamicScrollRectRecycle room_table_;
		public List<PhotonServerData> photon_server_list_;
		int element_id_;
		/// <summary>
		/// Cells look a room up by the number at the end of its name, so this array need not be
		/// ordered or complete.
		/// </summary>
		RoomInfo[] room_list_ = null;
		int room_list_max_count_;
		int selected_photon_server_no_;
		int selected_photon_room_id_;
		public System.Action<int> OnClickToggle
		{
			set { on_click_toggle_ = value; }
			get { return on_click_toggle_; }
		}
		public event Action<int> OnSelectedPhotonRoomCellEvent;
		public event Action OnClickCloseButtonEvent;

		readonly int kWorldToggleRowMax = 6;
		string dungeon_name_ = string.Empty;

		public bool IsEnableBackKeyClose { set; get; }

		#region LifeCycle

		void Awake()
		{
			Toggle[] world_toggle_array1 = toggle_group1_root_.GetComponentsInChildren<Toggle>(true);
			Toggle[] world_toggle_array2 = toggle_group2_root_.GetComponentsInChildren<Toggle>(true);

			// Group 1 toggles come first in the array, and the row split in
			// SetupPhotonServerToggle depends on that order.
			world_toggle_array_ = new Toggle[world_toggle_array1.Length + world_toggle_array2.Length];
			
			world_toggle_array1.CopyTo(world_toggle_array_, 0);
			world_toggle_array2.CopyTo(world_toggle_array_, world_toggle_array1.Length);
		}

		void Update()
		{
			if (IsOpened == false)
				return;

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// CloseAnimation clears this flag, so pressing Escape during the close animation
				// does not raise the close event again.
				if (IsEnableBackKeyClose)
				{
					OnClick_CloseButton();
				}
			}
		}

		#endregion

		public void SetUp(string dungeon_name, int element_id, RoomInfo[] room_list, int room_list_max_count)
		{
			dungeon_name_ = dungeon_name;
			element_id_ = element_id;
			room_list_ = room_list;
			room_list_max_count_ = room_list_max_count;

			IsEnableBackKeyClose = true;
			
			// The callback wires the instantiate and show handlers, then creates
			// room_list_max_count_ cells. If the popup is not open yet, the table stays hidden
			// until CompleteOpenAnimation activates it.
			CpDynamicScrollRectRecycle.Create(table_attachpoint_, "UI/QuestSelect/QuestRoomSelectCell", (CpDynamicScrollRectRecycle list) =>
			{
				room_table_ = list;
				room_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
				room_table_.SetCellShowCallback(OnShow_Cell);

				room_table_.ClearCell();
				room_table_.AddCell(room_list_max_count_, false, 0f);

				if (IsOpened == false)
				{
					room_table_.gameObject.SetActive(false);
				}
			}, true);

			// Removing the listeners first stops repeated SetUp calls from stacking close
			// handlers.
			close_button_.onClick.RemoveAllListeners();
			close_button_.onClick.AddListener(OnClick_CloseButton);
		}

		public override void CloseAnimation(Action callback)
		{
			IsEnableBackKeyClose = false;
			base.CloseAnimation(callback);			
		}

		public void UpdateRoomList(RoomInfo[] room_list)
		{
			room_list_ = room_list;
			// Needs the table that SetUp created; only the data changes, and the cell count stays
			// room_list_max_count_.
			room_table_.RepaintAllCell();
		}

		public void SetToggleNum(List<PhotonServerData> photon_server_list, int select_photon_server_no)
		{
			selected_photon_server_no_ = select_photon_server_no;
			photon_server_list_ = photon_server_list;			
			SetupPhotonServerToggle(world_toggle_array_, selected_photon_server_no_);
		}

		public override void CompleteOpenAnimation()
		{
			if (room_table_ != null)
			{
				room_table_.gameObject.SetActive(true);

				var scroll_rect = room_table_.gameObject.GetComponentInChildren<ScrollRect>();
				scroll_rect.StopMovement();
				// 1 is the top of a vertical ScrollRect, so the list opens at its first room.
				scroll_rect.verticalNormalizedPosition = 1;
			}

			base.CompleteOpenAnimation();
		}

		private void SetupPhotonServerToggle(Toggle[] world_toggle_array, int select_photon_server_no)
		{
			int array_length = world_toggle_array.Length;
			int hit_num = 0;
			bool row_1_hit = false;
			bool row_2_hit = false;

			for (int lp = 0; lp < array_length; lp++)
			{
				var world_toggle = world_toggle_array[lp];

				// Each toggle's GameObject name must be an integer server number, or int.Parse
				// throws. Example: with 8 toggles and servers matching entries 2 and 7, both rows
				// are shown, and the toggle whose server no equals the selection is turned on.
				var world_num = int.Parse(world_toggle.gameObject.name);
				PhotonServerData data = GetPhotonServerData(world_num);
				if (data != null)
				{
					world_toggle.gameObject.SetActive(true);
					hit_num++;
					if (lp < kWorldToggleRowMax)
					{
						row_1_hit = true;
					}
					else
					{
						row_2_hit = true;
					}

					if (data.no == select_photon_server_no)
					{
						world_toggle.isOn = true;
					}
					else
					{
						world_toggle.isOn = false;
					}
				}
				else
				{
					world_toggle.gameObject.SetActive(false);
				}
			}

			// With zero or one matching server the whole group is hidden; the row roots are set
			// only when two or more servers match.
			if (hit_num <= 1)
			{
				qsrsp_server_toggle.gameObject.SetActive(false);
			}
			else
			{
				toggle_group1_root_.gameObject.SetActive(row_1_hit);
				toggle_group2_root_.gameObject.SetActive(row_2_hit);
			}
		}

		private void OnComplete_CellInstantiate(GameObject cell_gameobject)
		{
			var select_cell = cell_gameobject.GetComponent<CpQuestRoomSelectCellItem>();

			select_cell.SetOnClick((CpScrollRectRecycleCellBase target_cell) =>
			{
				// Room ids are 1-based, so the cell at DataIndex 0 selects room 1.
				selected_photon_room_id_ = target_cell.DataIndex + 1;

				if (OnSelectedPhotonRoomCellEvent != null)
				{
					OnSelectedPhotonRoomCellEvent(selected_photon_room_id_);
				}
			});
		}

		private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
		{
			var cell_item = cell as CpQuestRoomSelectCellItem;
			float current_level = 0.0f;
			int target_room_id = cell_item.DataIndex + 1;
			var target_room_info = GetRoomInfo(target_room_id);

			// The fill is players over capacity, e.g. 3 of 4 gives 0.75; a missing, empty or
			// zero-capacity room shows 0.
			if (target_room_info != null && target_room_info.MaxPlayers > 0 && target_room_info.PlayerCount > 0)
			{
				current_level = target_room_info.PlayerCount / (float)target_room_info.MaxPlayers;
			}

			cell_item.Show(target_room_id, dungeon_name_, element_id_, current_level, this);
		}

		private void OnClick_CloseButton()
		{
			if (OnClickCloseButtonEvent != null)
			{
				OnClickCloseButtonEvent();
			}
		}

		public void OnClickToggleBtn()
		{
			int server_no = 0;
			// If several toggles are active, the last one's name wins. With none active, server_no
			// stays 0, which counts as a change when the stored number is not 0.
			foreach (var toggle in qsrsp_server_toggle.ActiveToggles()) {
				server_no = Convert.ToInt32(toggle.name);
			}

			// サーバーが変わった場合はコールバック
			if (selected_photon_server_no_ != server_no)
			{
				selected_photon_server_no_ = server_no;

				if (on_click_toggle_ != null)
					on_click_toggle_(selected_photon_server_no_);
			}
		}

		/// <summary>
		/// Searches photon_server_list_ in order by no and returns null when nothing matches;
		/// SetToggleNum must have set the list first.
		/// </summary>
		private PhotonServerData GetPhotonServerData(int server_num)
		{
			PhotonServerData result = null;
			int cnt = photon_server_list_.Count;
			for (int lp=0; lp<cnt; lp++)
			{
				result = photon_server_list_[lp];
				if (server_num==result.no)
				{
					break;
				}
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Matches rooms by the integer after the last underscore of their name, e.g. a name ending
		/// in _3 is room 3. Returns null when no room matches; a non-numeric last segment makes
		/// Convert.ToInt32 throw.
		/// </summary>
		private RoomInfo GetRoomInfo(int room_id)
		{
			RoomInfo result = null;
			int cnt = room_list_.Length;
			for (int lp=0; lp<cnt; lp++)
			{
				result = room_list_[lp];
				string[] name_result = result.Name.Split('_');

				if (room_id == Convert.ToInt32(name_result[name_result.Length-1]))
				{
					break;
				}
				result = null;
			}
			return result;
		}
	}
}
