/*
 * Builds and owns the battle screen UI. Init instantiates the configured prefabs onto the main and
 * foreground canvases, attaches the command UI to the footer, gives every CpBattleUIBase this
 * object as Parent, and adds the boss status component. Other code then reaches individual UI
 * pieces through GetUI, which searches the tracked objects in creation order, and through cached
 * getters built on it. The class also forwards calls to damage, status, dialog and result UI,
 * swaps raycaster blocking modes around a battle, and maps world positions into UI space.
 * OnDestroy destroys the objects it created.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// <para>バトルのUIクラス</para>
	/// </summary>
	[CpLuaClass]
	public class CpBattleUI : MonoBehaviour
	{
		/// <summary>
		/// Instantiated onto canvas_ in Init. The Canvas setter must run before Init; otherwise
		/// these objects are created and tracked but added to no canvas.
		/// </summary>
		[SerializeField]
		private GameObject[] prefab_list_ = null;
        [SerializeField]
        private GameObject[] foreground_prefab_list_ = null;
		[SerializeField]
        private CpBattleCamera battle_camera_ = null;
		[CpLuaIgnoreBind] public CpBattleCamera BattleCamera { get { return battle_camera_; } }

		private CpUICamera ui_camera_ = null;
		public CpUICamera UICamera { get { return ui_camera_; } }


		[SerializeField]
		private GameObject battle_ui_command_prefab_ = null;
		/// <summary>
		/// Transform of the instantiated command UI, kept so DeleteCommandUI can detach and destroy
		/// it.
		/// </summary>
		private RectTransform transform_battle_ui_command_prefab_ = null;
		
		/// <summary>
		/// Cached results of GetUI lookups. While no tracked object has the component, each field
		/// stays null and is searched again on the next call.
		/// </summary>
		private CpBattleUICommandControl command_control_ = null;
		private CpBattleUIEnemyStatusContainer enemy_status_container_ = null;
		private CpBattleUIPlayerStatusContainer player_status_container_ = null;
		private CpBattleUIStatusLabelContainer status_label_container_ = null;
		private CpBattleUIChainCount chain_count_ = null;

		private CpCanvas canvas_ = null;
        private CpCanvas foreground_ = null;

		[CpLuaIgnoreBind]
		public CpCanvas Canvas { set { canvas_ = value; } }

		/// <summary>
		/// Every object instantiated by AddUI and CreateCommandUI, in creation order. GetUI and
		/// Reset search this list, and OnDestroy destroys its entries.
		/// </summary>
		private List<GameObject> ui_list_ = new List<GameObject>();

		[SerializeField]
		private GameObject debug_command_ui_ = null;

		private CpBattleSpriteManager sprite_manager_ = null;
		public CpBattleSpriteManager SpriteManager { get { return sprite_manager_; } }

		private CpBattleUIDialogControl dialog_control_ = null;
		public CpBattleUIDialogControl DialogControl { get { return dialog_control_; } }
		
		private CpBattleUIBossEnemyStatus ui_boss_enemy_status_ = null;
		public CpBattleUIBossEnemyStatus BattleUIBossEnemyStatus { get { return ui_boss_enemy_status_; } }

		[CpLuaIgnoreBind]
		public bool SetBattleCamera(CpBattleCamera camera)
		{
			battle_camera_ = camera;
			return true;
		}

		[SerializeField]
		private Dictionary<int, UnityEngine.UI.GraphicRaycaster.BlockingObjects> raycaster_setting_dictionary_ = new Dictionary<int, UnityEngine.UI.GraphicRaycaster.BlockingObjects>(); 

		/// <summary>
		/// 初期化
		/// </summary>
		[CpLuaIgnoreBind]
		public void Init(CpHeader header, CpFooter footer, CpCanvas foreground)
		{
			foreground_ = foreground;
			// Main-canvas prefabs are added first, so GetUI finds their components before those of
			// the foreground prefabs or the command UI.
			for (int i = 0; i < prefab_list_.Length; ++i)
			{
				AddUI(prefab_list_[i], GetCanvas());
			}
            for (int i = 0; i < foreground_prefab_list_.Length; ++i)
            {
                AddUI(foreground_prefab_list_[i], foreground_);
            }

            CreateCommandUI(footer);

			// Both components are taken from this GameObject. The sprite manager must be assigned
			// before the status close label below receives it.
			dialog_control_ = GetComponent<CpBattleUIDialogControl>();
			sprite_manager_ = GetComponent<CpBattleSpriteManager>();

			ui_camera_ = FindObjectOfType<CpUICamera>();

			CpBattleUIStatusCloseLabel status_close_label = GetUI<CpBattleUIStatusCloseLabel>();
			if (status_close_label != null)
			{
				status_close_label.SpriteManager = sprite_manager_;
			}
			
			// This is added at runtime rather than looked up, so each Init call adds another
			// CpBattleUIBossEnemyStatus component.
			ui_boss_enemy_status_ = gameObject.AddComponent<CpBattleUIBossEnemyStatus>();
			ui_boss_enemy_status_.Initialize(header);
		}

		[CpLuaIgnoreBind]
		private void AddUI(GameObject ui_prefab, CpCanvas canvas)
		{
			GameObject new_object = null;

			// A null entry in a prefab list is skipped without error.
			if (ui_prefab == null)
			{
				return;
			}

			new_object = Instantiate(ui_prefab);
			// Copying the prefab name drops the (Clone) suffix that Unity appends on Instantiate.
			new_object.name = ui_prefab.name;

			CpBattleUIBase[] ui_components = new_object.GetComponents<CpBattleUIBase>();
			if (ui_components != null)
			{
				foreach (CpBattleUIBase cs in ui_components)
				{
					cs.Parent = this;
				}
			}

			if (canvas != null)
			{
				// With no canvas, the object is still tracked in ui_list_ but is not added to any
				// canvas.
				canvas.AddUI(new_object);
				canvas.ReorderUI();
			}

			ui_list_.Add(new_object);
		}

        [CpLuaIgnoreBind]
		private void CreateCommandUI(CpFooter footer)
		{
			if (null != battle_ui_command_prefab_)
			{
				GameObject command_ui_object = Instantiate(battle_ui_command_prefab_);
				command_ui_object.name = battle_ui_command_prefab_.name;
				transform_battle_ui_command_prefab_ = command_ui_object.GetComponent<RectTransform>();

				// Unlike the other UI, the command UI goes to the footer rather than a canvas. The
				// footer must be non-null whenever the prefab is set.
				footer.AttachBattleUICommand(transform_battle_ui_command_prefab_);

				CpBattleUIBase[] ui_components = command_ui_object.GetComponents<CpBattleUIBase>();
				if (ui_components != null)
				{
					foreach (CpBattleUIBase cs in ui_components)
					{
						cs.Parent = this;
					}
				}
				ui_list_.Add(command_ui_object);
			}
		}

		private void DeleteCommandUI()
		{
			if (null != transform_battle_ui_command_prefab_)
			{
				// Detaching first removes the object from the footer's hierarchy at once, because
				// Destroy only takes effect later in the frame.
				transform_battle_ui_command_prefab_.SetParent(null);
				GameObject.Destroy(transform_battle_ui_command_prefab_.gameObject);
			}
		}

		[CpLuaIgnoreBind]
		public void OnDestroy()
		{
			DeleteCommandUI();

			for (int i = 0; i < ui_list_.Count; i++)
			{
				// Destroyed objects compare equal to null in Unity, so entries that are already
				// destroyed are skipped.
				if (ui_list_[i] == null)
				{
					continue;
				}

				Destroy(ui_list_[i]);
			}

			ui_list_.Clear();

			ReleaseCanvas();
		}

		[CpLuaIgnoreBind]
		public Type GetUI<Type>() where Type : MonoBehaviour
		{
			// A linear search that returns the first tracked object's component of the requested
			// type. Returns null when nothing matches or the list is empty.
			Type ui_component = null;
			foreach (GameObject ui_obj in ui_list_)
			{
				ui_component = ui_obj.GetComponent<Type>();
				if (ui_component != null)
				{
					break;
				}
			}
			return ui_component;
		}

		[CpLuaIgnoreBind]
		public void SetDamage(CpBattleUIDamageContainer.ShowData show_data)
		{
			CpBattleUIDamageContainer damage_ui = this.GetUI<CpBattleUIDamageContainer>();
			if (damage_ui != null)
			{
				damage_ui.SetDamageUI(show_data);
			}
		}

		[CpLuaIgnoreBind]
		public Sprite GetBossIcon(int enemy_character_id)
		{
			if (sprite_manager_ == null)
			{
				return null;
			}

			return sprite_manager_.GetEncountBossEnemyIcon(enemy_character_id);
		}

		[CpLuaIgnoreBind]
		public void ShowBattleSystemMessage(string text, float display_time_second)
		{
			CpBattleUICommandControl command_control = GetCommandControl();
			if (command_control == null)
			{
				return;
			}

			command_control.ShowBattleSystemMessage(text, display_time_second);
		}

		[CpLuaIgnoreBind]
		public void GenerateMissUI(CpBattleUIDamageContainer.ShowData show_data)
		{
			CpBattleUIDamageContainer damage_ui = GetUI<CpBattleUIDamageContainer>();
			if (damage_ui != null)
			{
				damage_ui.SetMiss(show_data);
			}
		}

		public CpBattleUICommandControl GetCommandControl()
		{
			// Lazy lookup: the first non-null result is cached for later calls.
			if (command_control_ == null)
			{
				command_control_ = GetUI<CpBattleUICommandControl>();
			}
			return command_control_;
		}

		public CpBattleUIEnemyStatusContainer GetEnemyStatusContainer()
		{
			if (enemy_status_container_ == null)
			{
				enemy_status_container_ = GetUI<CpBattleUIEnemyStatusContainer>();
			}
			return enemy_status_container_;
		}

		public CpBattleUIPlayerStatusContainer GetPlayerStatusContainer()
		{
			if (player_status_container_ == null)
			{
				player_status_container_ = GetUI<CpBattleUIPlayerStatusContainer>();
			}

			return player_status_container_;
		}
		
		[CpLuaIgnoreBind]
		public CpBattleUIChainCount GetChainCount()
		{
			if (chain_count_ == null)
			{
				chain_count_ = GetUI<CpBattleUIChainCount>();
			}

			return chain_count_;
		}

		private CpCanvas GetCanvas()
		{
			return canvas_;
		}

		private void ReleaseCanvas()
		{
			canvas_ = null;
		}

		/// <summary>
		/// Calls Reset on every CpBattleUIBase of every tracked object, including the command UI.
		/// </summary>
		public void Reset()
		{
			CpBattleUIBase[] battle_ui = null;
			foreach (GameObject ui_object in ui_list_)
			{
				battle_ui = ui_object.GetComponents<CpBattleUIBase>();
				if (battle_ui == null)
				{
					continue;
				}

				foreach (CpBattleUIBase ui in battle_ui)
				{
					ui.Reset();
				}
			}
		}

		public bool IsReady()
		{
			// Returns false until Init has found a CpBattleSpriteManager, then defers to that
			// manager.
			if (sprite_manager_ == null)
			{
				return false;
			}

			return sprite_manager_.IsReady();
		}


		public void GenerateStatusLabelUI(CpBattleCharaAccessor target, int groupid, int ailmentid, bool regist)
		{
			CpBattleUIStatusLabelContainer container = GetStatusLabelContainer();
			if (container != null)
			{
				container.AddStatus(target, groupid, ailmentid, regist);
			}
		}

		[CpLuaIgnoreBind]
		public CpBattleUIStatusLabelContainer GetStatusLabelContainer()
		{
			if (status_label_container_ != null)
			{
				return status_label_container_;
			}

			status_label_container_ = GetUI<CpBattleUIStatusLabelContainer>();

			return status_label_container_;
		}

		[CpLuaIgnoreBind]
		public void GenerateStatusCloseUI(int groupid)
		{
			CpBattleUIStatusCloseLabel label = GetUI<CpBattleUIStatusCloseLabel>();
			if (label == null)
			{
				return;
			}

			label.Add(groupid);
		}

		[CpLuaIgnoreBind]
		public CpBattleUIWinResult StartJobExpWindow(System.Action callback, CpCanvas canvas)
		{
			// The foreground canvas is reordered before the result window is shown. Returns null
			// without opening anything when no tracked object has CpBattleUIWinResult.
			CpBattleUIWinResult result = GetUI<CpBattleUIWinResult>();
            
            if(foreground_ != null)  foreground_.ReorderUI();

            if (result != null)
			{
				result.gameObject.SetActive(true);
				result.Open(callback);
			}

			return result;
		}

		public void OpenCommonPopUp1Btn(string message, string ok)
		{
			// The dialog methods use dialog_control_ from Init, so Init must have run with a
			// CpBattleUIDialogControl on this GameObject.
			dialog_control_.OpenDialog1Btn(message, ok);
		}

		public void OpenCommonPopUp2Btn(string title, string message, string ok, string cancel)
		{
			dialog_control_.OpenDialog2Btn(title, message, ok, cancel);
		}

		public void CloseCommonPopUp()
		{
			dialog_control_.Close();
		}

		public bool IsOpenCommonPopUp()
		{
			return dialog_control_.IsActive();
		}

		public int GetCommonPopUpResult()
		{
			return dialog_control_.GetState();
		}


		/// <summary>
		/// コマンドカーソルUI設定
		/// </summary>
		public void SetCommandCursorUI(int index, bool enable)
		{
			// Searches ui_list_ on each call instead of using the command_control_ cache.
			CpBattleUICommandControl control = GetUI<CpBattleUICommandControl>();
			if (control != null)
			{
				control.SetCommandCursorUI(index, enable);
			}
		}

		public void GenerateMonsterGroupUI(int group)
		{
			// Group 0 shows nothing. Otherwise the label opens with true only for group 2, and
			// with false for any other value such as 1 or 3.
			if (group == 0)
			{
				return;
			}

			CpBattleUIEnemyGroupLabel label = GetUI<CpBattleUIEnemyGroupLabel>();
			if (label == null)
			{
				return;
			}

			label.Open(group == 2);
		}

        [CpLuaIgnoreBind]
        public void ReorderUI()
        {
            if(canvas_ != null) canvas_.ReorderUI();
        }

		[CpLuaIgnoreBind]
		public void PreBattleUISetting(CpGameMain game_main, UnityEngine.UI.GraphicRaycaster.BlockingObjects block_layer)
		{
			// Inactive children are included, so raycasters on hidden UI are changed too.
			UnityEngine.UI.GraphicRaycaster[] components = game_main.GetComponentsInChildren<UnityEngine.UI.GraphicRaycaster>(true);
			if (components == null)
			{
				return;
			}
			string debug_log = "--------------------------------------------------------------------\n";
			debug_log += "PreBattleUISetting\n";
			debug_log += "--------------------------------------------------------------------\n";
			int instance_id = 0;
			for (int i = 0; i < components.Length; i++)
			{
				if (components[i] == null)
				{
					continue;
				}
				instance_id = components[i].GetInstanceID();
				if (!raycaster_setting_dictionary_.ContainsKey(instance_id))
				{
					// The saved value is the raycaster's setting at call time. A second call
					// before PostBattleUISetting therefore saves block_layer itself, and the first
					// saved value is overwritten.
					raycaster_setting_dictionary_.Add(instance_id, 0);
				}

				raycaster_setting_dictionary_[instance_id] = components[i].blockingObjects;

				debug_log += string.Format("InstanceID[{0}] : {1} -> {2}\n", instance_id, components[i].blockingObjects, block_layer);

				components[i].blockingObjects = block_layer;
			}
		}

		[CpLuaIgnoreBind]
		public void PostBattleUISetting(CpGameMain game_main)
		{
			UnityEngine.UI.GraphicRaycaster[] components = game_main.GetComponentsInChildren<UnityEngine.UI.GraphicRaycaster>(true);
			if (components == null)
			{
				return;
			}
			string debug_log = "--------------------------------------------------------------------\n";
			debug_log += "PostBattleUISetting\n";
			debug_log += "--------------------------------------------------------------------\n";
			int instance_id = 0;
			for (int i = 0; i < components.Length; i++)
			{
				if (components[i] == null)
				{
					continue;
				}
				instance_id = components[i].GetInstanceID();
				// Raycasters with no saved entry, such as ones created after PreBattleUISetting,
				// keep their current setting.
				if (!raycaster_setting_dictionary_.ContainsKey(instance_id))
				{
					continue;
				}

				debug_log += string.Format("InstanceID[{0}] : {1} -> {2}\n", instance_id, components[i].blockingObjects, raycaster_setting_dictionary_[instance_id]);

				components[i].blockingObjects = raycaster_setting_dictionary_[instance_id];
			}
		}

		[CpLuaIgnoreBind]
		public Vector3 CalcUIScreenPosition(Vector3 world_position, RectTransform ui_transform)
		{
			Vector3 screen_position = Vector3.zero;
			// Projects with the battle camera to screen space, then into ui_transform's local
			// space through the UI camera. A missing camera returns Vector3.zero.
			Camera camera = BattleCamera.GetCamera();
			if (camera == null)
			{
				return screen_position;
			}

			Camera ui_camera = UICamera.UICamera;
			if (ui_camera == null)
			{
				return screen_position;
			}

	        Vector2 screen_point = RectTransformUtility.WorldToScreenPoint(camera, world_position);
	        Vector2 local_pos = Vector2.zero;
	        // With no ui_transform, x and y stay zero. The z value is always zero, since only the
	        // local 2D point is copied.
	        if (ui_transform != null)
	        {
				RectTransformUtility.ScreenPointToLocalPointInRectangle(ui_transform, screen_point, ui_camera, out local_pos);
			}
	        screen_position.x = local_pos.x;
	        screen_position.y = local_pos.y;

	        return screen_position;
		}
	}
}
