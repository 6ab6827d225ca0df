/*
 * Lays out the world selection icons with their map objects and drives two animations. Initialize
 * must run first: it adds an icon root to the scene canvas and reads the map bounds from two limit
 * locators under locator_root, which Setup also uses to find each world's icon. Setup pairs each
 * selectable world's icon with the map object at index WorldId - 1. ReadyNewWorldAnimation then
 * hides and locks newly opened worlds, and StartNewWorldAnimation reveals them. OpenQuestDimension
 * fires the open trigger, and Update polls the Animator until the Opened state finishes, then runs
 * the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ワールド選択画面のワールドアイコン一覧
	/// </summary>
	public class CpWorldSelectItem : CpApplicationUIBase
	{
		private readonly Components ui_ = new Components();

		/// <summary>
		/// Setup sets this and Start reads it to pick the opened or closed trigger, so Start
		/// reflects it only if Setup ran first.
		/// </summary>
		private bool is_opened_quest_dimension_;

		private GameObject icon_root_;

		private Transform locator_root_;

		private CpWorldMapListItem world_map_list_;

		/// <summary>
		/// ワールドアイコンを押したときの処理
		/// </summary>
		public System.Action<WorldTable.WorldData, GameObject> OnClickIcon;

		/// <summary>
		/// ワールドボタンを押したときの処理
		/// </summary>
		public System.Action OnClickWorldButton;

		public System.Action OnSelectedQuestDimension;

		public float XMin { get; private set; }
		public float XMax { get; private set; }
		public float YMin { get; private set; }
		public float YMax { get; private set; }

		public List<CpIconButtonItem> WorldIconList
		{
			get { return ui_.world_object_data_list.Select((data) => data.WorldIcon).ToList(); }
		}

		private class Components : ITransformToClassBinder
		{
			public Button btn_dimension;			
			public Animator db_open;
			
			public List<WorldObjectData> world_object_data_list = new List<WorldObjectData>();
			public List<WorldObjectData> new_world_object_data_list = new List<WorldObjectData>();
		}
		
		private bool is_playing_open_quest_dimension_animation_;
		
		private System.Action open_quest_dimension_complete_callback_ = () => {};
		
		#region LifeCycle
		void Awake()
		{
			this.ui_.Bind(transform);
		}

		void Start()
		{
			if (is_opened_quest_dimension_ && this.ui_.db_open.gameObject.activeSelf)
			{
				this.ui_.db_open.SetTrigger("opened");
			} else {
				this.ui_.db_open.SetTrigger("closed");
			}
		}

		void Update()
		{
			if (this.is_playing_open_quest_dimension_animation_)
			{
				// normalizedTime reaches 1 once the Opened state has played through. The flag is
				// cleared before the callback, so the callback fires once per OpenQuestDimension.
				if (this.ui_.db_open.GetCurrentAnimatorStateInfo(0).IsName("Opened"))
				{
					if (this.ui_.db_open.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
					{
						this.is_playing_open_quest_dimension_animation_ = false;
						this.open_quest_dimension_complete_callback_();
					}
				}
			}
		}

		public override void Open()
		{
			base.Open();

			if (icon_root_ != null)
			{
				icon_root_.SetActive(true);
			}
		}
		public override void Close()
		{
			base.Close();

			if (icon_root_ != null)
			{
				icon_root_.SetActive(false);
			}

			// Cancels the sprite manager's pending loads whose user object is this instance.
			GetSpriteManager().LoadCancel((obj) => obj as CpWorldSelectItem == this);
		}
		#endregion

		public void Initialize(CpQuestSceneFsm fsm, Transform locator_root)
		{
			locator_root_ = locator_root;

			icon_root_ = new GameObject();
			icon_root_.name = "world_icon_root";
			icon_root_.AddComponent<RectTransform>();

			fsm.DynamicCpCanvas.AddUI(icon_root_);

			// Find returns null for a missing locator, and then the bound reads below throw.
			var limit_locator_min = locator_root.Find("locator_limit_leftbottom");
			var limit_locator_max = locator_root.Find("locator_limit_righttop");

			XMin = limit_locator_min.transform.localPosition.x;
			XMax = limit_locator_max.transform.localPosition.x;
			YMin = limit_locator_min.transform.localPosition.y;
			YMax = limit_locator_max.transform.localPosition.y;
		}

		public void Setup(List<WorldTable.WorldData> selectable_world_data_list, List<int> cleared_world_id_list, List<int> newest_world_id_list, bool is_opened_quest_dimension)
		{
			is_opened_quest_dimension_		= is_opened_quest_dimension;
			this.world_map_list_			= GameObject.FindObjectOfType<CpWorldMapListItem>();

			// Cleared so that a repeated Setup does not pile up entries. Worlds whose locator is
			// not found are skipped, and their map object is left as it is.
			ui_.world_object_data_list.Clear();
			selectable_world_data_list.ForEach((world_data) =>
			{
				var locator = GetIconLocator(world_data.Locator);

				if (locator != null)
				{
					var world_icon = locator.GetComponent<CpIconButtonItem>();
					world_icon.SetUp(world_data, cleared_world_id_list.Contains(world_data.WorldId), newest_world_id_list.Contains(world_data.WorldId));
					world_icon.SetBtnCallback(OnClick);
					
					world_icon.UnLocked();

					// World ids are 1-based: WorldId 1 uses WorldObjectList[0].
					var world_object = world_map_list_.WorldObjectList[world_data.WorldId - 1];
					world_object.SetActive(true);
					ui_.world_object_data_list.Add(new WorldObjectData(world_icon, world_object));
				}
			});

			// Listeners are removed first so that repeated Setup calls leave a single handler.
			ui_.btn_dimension.onClick.RemoveAllListeners();
			ui_.btn_dimension.onClick.AddListener(() =>
			{
				OnSelected_QuestDimension();
			});
			ui_.db_open.gameObject.SetActive(is_opened_quest_dimension);
		}

		public Transform GetIconLocator(int world_locator_id)
		{
			return locator_root_.Find(string.Format("locator_{0}", world_locator_id));
		}
		
		public void ReadyNewWorldAnimation(List<WorldTable.WorldData> new_open_world_list)
		{
			// An empty list returns without clearing new_world_object_data_list, so entries from
			// an earlier call remain; only worlds already placed by Setup can match.
			if (new_open_world_list.Count <= 0)
				return;
			
			// それぞれの情報をリストに追加
			ui_.new_world_object_data_list.Clear();
			ui_.world_object_data_list.ForEach((world_object_data) =>
			{
				var match_world_data = new_open_world_list.Find((world_data) => world_data.WorldId == world_object_data.WorldIcon.WorldData.WorldId);

				if (match_world_data != null)
				{
					// 表示と非表示を調整
					world_object_data.WorldObject.SetActive(false);
					world_object_data.WorldIcon.Locked();

					ui_.new_world_object_data_list.Add(world_object_data);
				}
			});
		}

		public void StartNewWorldAnimation()
		{
			ui_.new_world_object_data_list.ForEach((world_object_data) =>
			{
				world_object_data.WorldObject.SetActive(true);
				world_object_data.WorldIcon.UnLock();
			});
			// Cleared so that a second call does nothing until ReadyNewWorldAnimation runs again.
			ui_.new_world_object_data_list.Clear();
		}
		
		public void OpenQuestDimension(System.Action complete_callback)
		{
			this.is_playing_open_quest_dimension_animation_ = true;
			this.open_quest_dimension_complete_callback_ = complete_callback;
			
			this.ui_.db_open.gameObject.SetActive(true);
			this.ui_.db_open.SetTrigger("open");
		}

		#region Callback

		void OnClick(WorldTable.WorldData world_data, GameObject target)
		{
			if (OnClickIcon != null)
			{
				OnClickIcon(world_data, target.gameObject);
			}
		}

		void OnSelected_QuestDimension()
		{
			if (OnSelectedQuestDimension != null)
			{
				OnSelectedQuestDimension();
			}

		}

		#endregion

		/// <summary>
		/// Pairs a world's icon with its map object so both can be hidden and shown together.
		/// </summary>
		public class WorldObjectData
		{
			public WorldObjectData(CpIconButtonItem world_icon, GameObject world_object)
			{
				WorldIcon = world_icon;
				WorldObject = world_object;
			}

			public CpIconButtonItem WorldIcon { get; private set; }
			public GameObject WorldObject { get; private set; }
		}
	}
}
