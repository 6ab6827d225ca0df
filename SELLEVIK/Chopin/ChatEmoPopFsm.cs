/*
 * Drives an emotion picker panel through a state machine. InitState builds favourite slots from
 * PlayerPrefs data and creates one cell per chat-enabled emotion record, then Finished moves to
 * IdelState; the edit button toggles between IdelState and EditState, where cells shake and can be
 * dragged. Drops go through ChatEmoDropComponent.OnDropEvent to OnDropFavoriteSlot or
 * OnDropDefaultList, which reparent cells, update favorite_dic_ (slot id to emotion id, with 0
 * used for empty) and save it. In chat mode a cell click runs the hide callback, then
 * on_click_emotion_ with the emotion id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class ChatEmoPopFsm : global::SELLEVIK.Chopin.CpStateMachineBehaviourBaseWithManager
	{
		public enum StateEvent
		{
			Idel,
			Edit,
			Finished,
		}

		protected class StartState : Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			public override void Enter()
			{
				base.Enter();
			}

			public override void Exit()
			{
				base.Exit();
			}
		}

		protected class InitState : Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			private ChatEmoPopFsm fsm_;
			private Dictionary<int, GameObject> favorite_slot_list_;

			public override void Enter()
			{
				base.Enter();

				// list_ and favorite_dic_ are created only here, so they are null until InitState
				// is entered.
				this.fsm_ = this.Owner as ChatEmoPopFsm;
				this.fsm_.list_ = new List<Cell>();
				this.fsm_.favorite_dic_ = new Dictionary<int, int>();
				this.favorite_slot_list_ = new Dictionary<int, GameObject>();

				// The edit button is disabled for the whole InitState and re-enabled in Exit.
				if (this.fsm_.btn_editor_ != null)
				{
					this.fsm_.btn_editor_.GetComponent<Button>().enabled = false;
					this.fsm_.btn_editor_.onClick.AddListener(this.fsm_.OnClickEdit);
				}

				// Must run before CreateEmotionList, which reads favorite_dic_ and
				// favorite_slot_list_ to decide whether each cell goes into a slot or the grid.
				this.SetupFavoriteSlot();

				this.fsm_.StartCoroutine(this.CreateEmotionList());
			}

			public override void Exit()
			{
				base.Exit();

				ChatEmoPopFsm fsm = this.Owner as ChatEmoPopFsm;
				// Every cell is switched to chat mode: shake stopped, button on, drop and drag
				// components off.
				foreach (var cell in fsm.list_)
				{
					cell.ModeChat();
				}

				if (this.fsm_.btn_editor_ != null)
				{
					this.fsm_.btn_editor_.GetComponent<Button>().enabled = true;
				}

				if (this.fsm_.edit_ef_ != null)
				{
					this.fsm_.edit_ef_.SetActive(false);
				}
			}

			protected IEnumerator CreateEmotionList()
			{
				GameObject tableview = GameObject.Instantiate(this.fsm_.prefab_tableview_);
				RectTransform trans = tableview.GetComponent<RectTransform>();
				trans.SetParent(this.fsm_.trans_emotion_area_, false);

				// Waits one frame at a time until the master data has loaded ChatEmoTable.
				while (null == this.fsm_.GetGameMain().MasterData.ChatEmoTable)
				{
					yield return null;
				}

				// Routes drops on the list area to OnDropDefaultList so a favourite dragged there
				// returns to the grid; removing first avoids a second subscription of the same
				// handler.
				this.fsm_.emo_list_.TryGetComponent<ChatEmoDropComponent>(obj =>
				{
					obj.OnDropEvent -= this.fsm_.OnDropFavoriteSlot;
					obj.OnDropEvent += this.fsm_.OnDropDefaultList;
				});

				// Cells are parented under the first child of the emotion area, which is the
				// tableview instantiated above when the area had no other children.
				Transform grid = this.fsm_.trans_emotion_area_.GetChild(0);
				this.fsm_.list_emo_ = ChatEmoTablePeer.GetRecords();
				for (int i = 0; i < this.fsm_.list_emo_.Length; i++)
				{
					if (this.fsm_.list_emo_[i].ChatEnable == 0)
						continue;
					// True when any slot in favorite_dic_ holds this emotion id; it is captured
					// per iteration for the load callback.
					bool is_foavorite = this.fsm_.favorite_dic_.ContainsValue(this.fsm_.list_emo_[i].ChatEmoId);
					// The record is passed as user data and read back as emo in the callbacks, so
					// each cell is built only after its sprite loads.
					this.fsm_.GetSpriteManager().Load(
						this.fsm_.list_emo_[i].btn_icon_assetbundle_path_,
						this.fsm_.list_emo_[i],
						success =>
					{
						ChatEmoDropComponent drop = null;
						ChatEmoDragComponent drag = null;
						Button button = null;
						ChatEmoTable.ChatEmoData emo = success.UserData as ChatEmoTable.ChatEmoData;
						GameObject cell = GameObject.Instantiate(this.fsm_.prefab_emotion_cell_);
						cell.TryGetComponent<Image>(image =>
						{
							image.sprite = success.LoadedSpriteList[0];

							// Only grid cells get their own List-mode drop component; a favourite
							// cell relies on the drop component of the slot holding it.
							if (!is_foavorite)
							{
								drop = cell.AddComponent<ChatEmoDropComponent>();
								drop.Mode = ChatEmoDropComponent.ComponentMode.List;
								drop.SlotId = 0;
								drop.OnDropEvent -= this.fsm_.OnDropFavoriteSlot;
								drop.OnDropEvent += this.fsm_.OnDropDefaultList;
							}

							cell.TryGetComponent<ChatEmoDragComponent>(obj =>
							{
								obj.thumbnail_ = image;
								obj.AddCanvas = this.fsm_.AddForeGroundCanvas;
								obj.EmoId = emo.ChatEmoId;
								drag = obj;
							});
						});
						if (!is_foavorite)
						{
							cell.transform.SetParent(grid, false);
						}
						else
						{
							// Finds the first slot holding this id; for example a saved "3=12"
							// puts emotion 12 under the slot registered as id 3, which is the
							// child at index 2 of grid_slot_.
							int key = this.fsm_.favorite_dic_.First(arg => arg.Value == emo.ChatEmoId).Key;
							cell.transform.SetParent(this.favorite_slot_list_[key].transform, false);
						}

						cell.TryGetComponent<Button>(obj =>
						{
							// ButtonAction binds the emotion id so the click passes it to
							// OnClickEmotion; listeners set on the prefab are removed first.
							ButtonAction action = new ButtonAction(emo.ChatEmoId, this.fsm_.OnClickEmotion);
							obj.onClick.RemoveAllListeners();
							obj.onClick.AddListener(action.OnClick);
							button = obj;
						});

						Cell cell_data = new Cell(
							favorite: is_foavorite,
							id: emo.ChatEmoId,
							button_: button,
							drop_: drop,
							drag_: drag,
							shake_: cell.GetComponent<ShakeComponent>()
							);
						cell_data.ModeChat();
						this.fsm_.list_.Add(cell_data);
					},
					failed =>
					{
						ChatEmoTable.ChatEmoData emo = failed.UserData as ChatEmoTable.ChatEmoData;
					}
					);

				}

				// Finished moves the machine to IdelState once every record has been queued for
				// loading.
				this.Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void SetupFavoriteSlot()
			{
				if (this.fsm_.grid_slot_ == null)
					return;

				this.fsm_.LoadFavorite();

				int sibling_count = this.fsm_.grid_slot_.transform.childCount;
				// Slot ids are child index plus one, matching the keys 1 to MAX_SLOT that
				// LoadFavorite writes by default.
				for (int slot_index = 0; slot_index < sibling_count; ++slot_index)
				{
					Transform slot = this.fsm_.grid_slot_.transform.GetChild(slot_index);
					int slot_id = slot_index + 1;

					// set up filter element
					ChatEmoDropComponent component = slot.gameObject.GetComponent<ChatEmoDropComponent>();
					if (component == null)
						component = slot.gameObject.AddComponent<ChatEmoDropComponent>();

					component.SlotId = slot_id;
					component.Mode = ChatEmoDropComponent.ComponentMode.Favorite;
					// Removing the list handler before adding the slot handler leaves a reused
					// component routed only to OnDropFavoriteSlot.
					component.OnDropEvent -= this.fsm_.OnDropDefaultList;
					component.OnDropEvent += this.fsm_.OnDropFavoriteSlot;

					// favorite_slot_list_ is recreated in Enter, so each slot id is added once per
					// initialisation.
					this.favorite_slot_list_.Add(slot_id, slot.gameObject);
				}
			}

		}

		/// <summary>
		/// 編集モード
		/// </summary>
		protected class EditState : Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			private ChatEmoPopFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as ChatEmoPopFsm;
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				if (fsm_.edit_ef_ != null)
				{
					fsm_.edit_ef_.SetActive(true);
				}

				// Each cell starts shaking, its button is disabled and its drop and drag
				// components are enabled so it can be moved.
				foreach (var cell in fsm_.list_)
				{
					cell.ModeEdit();
				}
			}

			public override void Exit()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				if (fsm_.edit_ef_ != null)
				{
					fsm_.edit_ef_.SetActive(false);
				}

				ChatEmoPopFsm fsm = this.Owner as ChatEmoPopFsm;
				foreach (var cell in fsm.list_)
				{
					cell.ModeChat();
					// Any dragged copy still alive is destroyed when edit mode ends.
					cell.Drag.DestoryDraggingObject();
				}

				base.Exit();
			}
		}

		/// <summary>
		/// 通常動作するモード
		/// </summary>
		protected class IdelState : Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			public override void Enter()
			{
				base.Enter();
			}

			public override void Exit()
			{
				base.Exit();
			}
		}

		public const int MAX_SLOT = 10;

		[SerializeField]
		private GameObject emo_list_;
		[SerializeField]
		protected RectTransform trans_emotion_area_;
		[SerializeField]
		protected GameObject prefab_tableview_;
		[SerializeField]
		private GameObject prefab_emotion_cell_;
		[SerializeField]
		private GameObject grid_slot_;
		[SerializeField]
		private Button btn_editor_;
		[SerializeField]
		private GameObject edit_ef_;

		private Action callback_hide_;

		public Action<int> on_click_emotion_;

		protected ChatEmoTable.ChatEmoData[] list_emo_;
		private List<Cell> list_;
		private Dictionary<int, int> favorite_dic_;
		private readonly string kSaveFavoriteEmotion = "FavoriteEmotion";

		private List<GameObject> ui_object_list_;

		public Action CallbackHide
		{
			set{ this.callback_hide_ = value; }
		}

		/// <summary>
		/// 無効になった時に編集モードを解除する
		/// </summary>
		private void OnDisable()
		{
			// Leaving edit mode here runs EditState.Exit, so cells are back in chat mode when the
			// panel is shown again.
			if (this.state_machine_.CurrentStateType == typeof(EditState))
			{
				this.state_machine_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// 破棄された時
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Objects handed to the foreground canvas are outside this hierarchy, so they are
			// destroyed explicitly.
			this.RemoveAllForeGroundUI();

			if (this.list_ != null)
			{
				this.list_.Clear();
			}
			if (this.favorite_dic_ != null)
			{
				this.favorite_dic_.Clear();
			}
		}

		public void OnClickEdit()
		{
			// Toggles edit mode; clicks during InitState match neither state and are ignored.
			if (this.state_machine_.CurrentStateType == typeof(EditState))
			{
				this.state_machine_.SendEvent((int)StateEvent.Finished);
			}
			else if (this.state_machine_.CurrentStateType == typeof(IdelState))
			{
				this.state_machine_.SendEvent((int)StateEvent.Edit);
			}
		}

		private void OnClickEmotion(int i)
		{
			if (this.callback_hide_ != null)
			{
				this.callback_hide_();
			}
			if (this.on_click_emotion_ != null)
			{
				this.on_click_emotion_(i);
			}
		}

		protected override void InitStateTable()
		{
			// Finished leads to IdelState from both InitState and EditState; only IdelState
			// accepts Edit.
			this.state_machine_.AddTransition<InitState, IdelState>((int)StateEvent.Finished);
			this.state_machine_.AddTransition<IdelState, EditState>((int)StateEvent.Edit);
			this.state_machine_.AddTransition<EditState, IdelState>((int)StateEvent.Finished);

			this.state_machine_.SetStartState<InitState>();
		}

		/// <summary>
		/// ゲーム本編のキャンバスに項目を追加する
		/// </summary>
		/// <param name="go"></param>
		private void AddForeGroundCanvas(GameObject go)
		{
			if (this.ui_object_list_ == null)
			{
				this.ui_object_list_ = new List<GameObject>();
			}
			// The Contains check adds each object to the foreground canvas once, and the canvas is
			// reordered after every addition.
			if (!ui_object_list_.Contains(go))
			{
				this.GetForeGroundCanvas().AddUI(go);
				this.ui_object_list_.Add(go);
				this.GetForeGroundCanvas().ReorderUI();
			}
		}

		/// <summary>
		/// ゲーム本編のキャンバスを消す
		/// </summary>
		private void RemoveAllForeGroundUI()
		{
			if (this.ui_object_list_ != null)
			{
				foreach (var go in this.ui_object_list_)
				{
					if (go != null)
					{
						// Detaching first takes the object off the canvas at once, because Destroy
						// takes effect only at the end of the frame.
						go.GetComponent<RectTransform>().SetParent(null);
						if (go.gameObject != null)
						{
							GameObject.Destroy(go.gameObject);
						}
					}
				}
				this.ui_object_list_.Clear();
			}
		}

		/// <summary>
		/// お気に入りスロットにダロップしたとき
		/// </summary>
		/// <param name="go_slot"></param>
		/// <param name="go"></param>
		private void OnDropFavoriteSlot(GameObject go_slot, GameObject go_draging_cell)
		{
			ChatEmoDragComponent drag = go_draging_cell.GetComponent<ChatEmoDragComponent>();
			if (drag == null)
			{
				return;
			}

			// Grid cells carry a List-mode drop component; cells already in a slot had theirs
			// destroyed below.
			ChatEmoDropComponent drop_go_draging_cell = go_draging_cell.GetComponent<ChatEmoDropComponent>();
			int go_slot_child_count = go_slot.transform.childCount;
			bool is_empty = true;
			// is_empty becomes false only when the slot is occupied and the dragged cell comes
			// from the grid, which sends the occupant back to the grid instead of swapping it.
			if (go_slot_child_count > 0)
			{
				Transform t = go_slot.transform.GetChild(0);
				// リストのとき
				if (drop_go_draging_cell != null && drop_go_draging_cell.Mode == ChatEmoDropComponent.ComponentMode.List)
				{
					is_empty = false;
				}
			}


			ChatEmoDropComponent source_slot = go_draging_cell.transform.parent.GetComponent<ChatEmoDropComponent>();
			int source_emo_id = Cell.INVALID_EMO_ID;
			ChatEmoDragComponent existing_cell = go_slot.GetComponentInChildren<ChatEmoDragComponent>();
			// Swap case: dragging slot 2's emotion 7 onto slot 5 holding emotion 4 moves 4 into
			// slot 2 and sets source_emo_id to 4, then favorite_dic_ becomes 2=4 and 5=7.
			if (existing_cell != null && drag.Use)
			{
				ChatEmoDropComponent parent = go_draging_cell.gameObject.transform.parent.GetComponent<ChatEmoDropComponent>();
				if (parent != null && is_empty)
				{
					existing_cell.transform.SetParent(parent.gameObject.transform, false);
					source_emo_id = existing_cell.EmoId;
				}
				else
				{
					this.SetEmoList(existing_cell.gameObject);
				}

				existing_cell.transform.TryGetComponent<ChatEmoDragComponent>(obj =>
				{
					// The displaced cell's thumbnail colour is reset to white.
					obj.thumbnail_.color = Color.white;
				});

			}

			ChatEmoDropComponent drop = go_draging_cell.GetComponent<ChatEmoDropComponent>();
			if (drop != null)
			{
				// The cell now sits in a slot whose own drop component handles drops, so its list
				// drop component is removed.
				GameObject.Destroy(drop);
				drop = null;
			}

			go_draging_cell.transform.SetParent(go_slot.transform, false);

			RectTransform rect = go_draging_cell.gameObject.GetComponent<RectTransform>();
			// Centre anchors and a zero local position centre the cell inside the slot.
			rect.anchorMax = new Vector2(0.5f, 0.5f);
			rect.anchorMin = new Vector2(0.5f, 0.5f);
			rect.localPosition = Vector3.zero;

			Cell cell = list_.Find(obj=>
				obj.Id == drag.EmoId
			);
			if (cell != null)
			{
				cell.Favorite = true;
				// Drop is cleared so later ModeEdit and ModeChat calls do not touch the destroyed
				// component.
				cell.Drop = null;
			}

			go_slot.transform.TryGetComponent<ChatEmoDropComponent>(obj => 
			{
				if (source_slot != null && source_slot.Mode == ChatEmoDropComponent.ComponentMode.Favorite)
				{
					// A source favourite slot receives the swapped occupant's id, or
					// INVALID_EMO_ID (0) when nothing moved there, which marks it empty.
					this.favorite_dic_[source_slot.SlotId] = source_emo_id;
				}
				this.favorite_dic_[obj.SlotId] = drag.EmoId;

				this.SaveFavorite();
			});
		}

		/// <summary>
		/// リストにドロップしたら
		/// </summary>
		/// <param name="go_list"></param>
		/// <param name="go"></param>
		private void OnDropDefaultList(GameObject go_list, GameObject go_draging_cell)
		{
			// Returns when the dragged cell's parent has no ChatEmoDropComponent; otherwise that
			// parent is the source slot whose entry is cleared below.
			ChatEmoDropComponent s = go_draging_cell.transform.parent.GetComponent<ChatEmoDropComponent>();
			if (s == null)
			{
				return;
			}

			this.SetEmoList(go_draging_cell);

			this.favorite_dic_[s.SlotId] = 0;

			this.SaveFavorite();
		}

		/// <summary>
		/// リストセットする
		/// </summary>
		/// <param name="go_emo"></param>
		private void SetEmoList(GameObject go_emo)
		{
			ChatEmoDragComponent drag = go_emo.GetComponent<ChatEmoDragComponent>();
			if (drag == null)
			{
				return;
			}

			// Moves the cell into the grid and gives it a List-mode drop component routed to
			// OnDropDefaultList.
			Transform child = this.trans_emotion_area_.GetChild(0);
			go_emo.transform.SetParent(child, false);

			ChatEmoDropComponent component = go_emo.GetComponent<ChatEmoDropComponent>();
			if (component == null)
			{
				component = go_emo.AddComponent<ChatEmoDropComponent>();
			}
			component.Mode = ChatEmoDropComponent.ComponentMode.List;
			component.OnDropEvent -= this.OnDropFavoriteSlot;
			component.OnDropEvent += this.OnDropDefaultList;

			Cell cell = list_.Find(obj=>
				obj.Id == drag.EmoId
			);
			if (cell != null)
			{
				cell.Favorite = false;
				cell.Drop = component;
			}

			// Sorts the grid's drag components by EmoId and moves each in turn to index count
			// minus one; ids 9, 3, 5 are moved in the order 3, 5, 9 and end in that order.
			ChatEmoDragComponent[] drag_component_list = child.transform.GetComponentsInChildren<ChatEmoDragComponent>();
			int childCount = drag_component_list.Length;
			List<ChatEmoDragComponent> list = new List<ChatEmoDragComponent>(drag_component_list);
			list.Sort((x, y) =>
			{
				return x.EmoId - y.EmoId;
			});
			foreach (var l in list)
			{
				l.transform.SetSiblingIndex(childCount - 1);
			}
		}

		/// <summary>
		/// お気に入りセットを保存
		/// </summary>
		private void SaveFavorite()
		{
			if (this.favorite_dic_ == null)
			{
				return;
			}

			// Writes "slot=emotion" pairs joined by commas, so slots 1 and 2 holding 12 and 0 give
			// "1=12,2=0".
			List<string> save_data = new List<string>(this.favorite_dic_.Count);
			foreach( KeyValuePair<int, int> pair in this.favorite_dic_)
			{
				save_data.Add(string.Format("{0}={1}", pair.Key, pair.Value));
			}

			PlayerPrefs.SetString(kSaveFavoriteEmotion, string.Join(",", save_data.ToArray()));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// セットを読み込む
		/// </summary>
		private void LoadFavorite()
		{
			if (this.favorite_dic_ == null)
			{
				this.favorite_dic_ = new Dictionary<int, int>();
			}
			this.favorite_dic_.Clear();

			string save_data = PlayerPrefs.GetString(kSaveFavoriteEmotion);

			// Without saved data, slots 1 to MAX_SLOT are created, all holding 0.
			if (string.IsNullOrEmpty(save_data))
			{
				for (int i = 1; i <= MAX_SLOT; i++)
				{
					this.favorite_dic_.Add(i, 0);
				}
				return;
			}

			string[] slot_array = save_data.Split(',');
			foreach (var slot_key in slot_array)
			{
				var emo_key = slot_key.Split('=');
				// int.Parse throws on a malformed pair and Add throws on a repeated slot id.
				this.favorite_dic_.Add(int.Parse(emo_key[0]), int.Parse(emo_key[1]));
			}

		}


		/// <summary>
		/// ボタンインスタンスの保持（クリック時の処理）
		/// </summary>
		private class ButtonAction
		{
			private System.Action<int> action_;
			private int id_ = -1;

			public ButtonAction(int id, System.Action<int> action)
			{
				this.id_ = id;
				this.action_ = action;
			}

			public void OnClick()
			{
				this.action_(this.id_);
			}
		}

		public class Cell
		{
			public const int INVALID_INDEX = 0;
			/// <summary>
			/// 0 is the emotion id used for an empty favourite slot.
			/// </summary>
			public const int INVALID_EMO_ID = 0;

			private bool favorite_;
			private int id_;
			private Button button_;
			private ChatEmoDropComponent drop_;
			private ChatEmoDragComponent drag_;
			private ShakeComponent shake_;

			public bool Favorite
			{
				get{ return favorite_; }
				set{ favorite_ = value; }
			}
			public int Id
			{
				get { return id_; }
			}

			public Button Button
			{
				get { return button_; }
			}

			public ChatEmoDropComponent Drop
			{
				get { return drop_; }
				set { drop_ = value; }
			}

			public DragComponent Drag
			{
				get { return drag_; }
			}

			public ShakeComponent Shake
			{
				get { return shake_; }
			}

			public Cell(bool favorite, int id, Button button_, ChatEmoDropComponent drop_, ChatEmoDragComponent drag_, ShakeComponent shake_)
			{
				this.favorite_ = favorite;
				this.id_ = id;
				this.button_ = button_;
				this.drop_ = drop_;
				this.drag_ = drag_;
				this.shake_ = shake_;
			}

			/// <summary>
			/// The drag component's Use stays true in both modes; only its enabled flag differs
			/// between ModeEdit and ModeChat.
			/// </summary>
			public void ModeEdit()
			{
				if (shake_ != null)
				{
					this.shake_.StartShake(50f);
				}
				if (button_ != null)
				{
					this.button_.enabled = false;
				}
				if (drop_ != null)
				{
					this.drop_.enabled = true;
				}
				if (drag_ != null)
				{
					this.drag_.Use = true;
					this.drag_.enabled = true;
				}
			}

			public void ModeChat()
			{
				if (this.shake_ != null)
				{
					this.shake_.StopShake();
				}
				if (this.button_ != null)
				{
					this.button_.enabled = true;
				}
				if (this.drop_ != null)
				{
					this.drop_.enabled = false;
				}
				if (this.drag_ != null)
				{
					this.drag_.Use = true;
					this.drag_.enabled = false;
				}
			}
		}
	}
}
