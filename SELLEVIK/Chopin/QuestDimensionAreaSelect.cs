/*
 * Screen that hosts the area map inside a scroll view and relays selections outward. SetUp loads
 * the map prefab asynchronously, parents it under the scroll viewport, sets it up with this screen
 * as resource owner and makes it the scroll content. The quest button is wired immediately,
 * without waiting for the load. Until the map has loaded, area_map_ is null and each forwarding
 * method does nothing. The exception is MoveShip with a callback, which calls the callback at once
 * so the caller still gets its completion. Area and quest selections leave through
 * SelectedAreaEvent and SelectedQuestEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class QuestDimensionAreaSelect : CpApplicationUIBase
	{
		private readonly string area_map_assetbundle_uri_ = "AssetBundle://2017-ver200_questdimension/Package/2017-ver200/QuestDimension/AreaMap.prefab";

		private readonly Components components_ = new Components();

		private QuestDimensionAreaMap area_map_ = null;

		public event Action<WorldAreaTable.WorldAreaData> SelectedAreaEvent;

		public event Action SelectedQuestEvent;
		private void Awake()
		{
			this.components_.Bind(base.transform);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Releases the map asset under the same URI that SetUp loaded it with.
			this.GetResourceManager().Unload(area_map_assetbundle_uri_);
		}

		public override void Open()
		{
			base.Open();
			this.area_map_.Open();
		}

		public void SetUp(List<WorldAreaTable.WorldAreaData> world_area_data_list, List<int> cleared_world_area_id_list, List<int> newest_world_area_id_list, int focus_world_area_id, Action complete_setup_action)
		{
			this.GetResourceManager().LoadAsync<GameObject>(this.area_map_assetbundle_uri_, null, delegate (object resource, object user_data)
			{
				RectTransform map_transform = UnityEngine.Object.Instantiate<GameObject>((GameObject)resource).GetComponent<RectTransform>();
				map_transform.SetParent(this.components_.scroll_viewport, false);
				this.area_map_ = map_transform.GetComponent<QuestDimensionAreaMap>();
				// OnSelected_Area is passed down so that an icon click on the map reaches
				// SelectedAreaEvent.
				this.area_map_.SetUp(this, world_area_data_list, cleared_world_area_id_list, newest_world_area_id_list, focus_world_area_id, new Action<WorldAreaTable.WorldAreaData>(this.OnSelected_Area), complete_setup_action);
				// Making the instance the scroll content lets the ScrollRect drag the map itself,
				// which is the transform that MoveMap repositions.
				this.components_.scroll_rect.content = map_transform;
			}, delegate (string uri, object user_data)
			{
			});
			// Listeners are cleared first so repeated SetUp calls do not raise SelectedQuestEvent
			// several times per click.
			this.components_.quest_button.onClick.RemoveAllListeners();
			this.components_.quest_button.onClick.AddListener(this.OnSelected_Quest);
		}

		public void MoveMap(int world_area_id)
		{
			if (this.area_map_ == null)
			{
				return;
			}
			this.area_map_.MoveMap(world_area_id);
		}

		/// <summary>
		/// Keeps the callback contract even before the map exists, so callers waiting on it are not
		/// left hanging.
		/// </summary>
		public void MoveShip(int world_area_id, Action move_complete_callback)
		{
			if (this.area_map_ == null)
			{
				move_complete_callback();
			}
			else
			{
				this.area_map_.MoveShip(world_area_id, move_complete_callback);
			}
		}

		public void MoveShip(int world_area_id)
		{
			if (this.area_map_ == null)
			{
				return;
			}
			this.area_map_.MoveShip(world_area_id);
		}

		public void ReadyNewAreaAnimation(List<WorldAreaTable.WorldAreaData> new_open_world_area_list)
		{
			if (this.area_map_ == null)
			{
				return;
			}
			this.area_map_.ReadyNewAreaAnimation(new_open_world_area_list);
		}

		public void StartNewAreaAnimation()
		{
			if (this.area_map_ == null)
			{
				return;
			}
			this.area_map_.StartNewAreaAnimation();
		}

		private void OnSelected_Area(WorldAreaTable.WorldAreaData world_area_data)
		{
			if (this.SelectedAreaEvent != null)
			{
				this.SelectedAreaEvent(world_area_data);
			}
		}

		private void OnSelected_Quest()
		{
			if (this.SelectedQuestEvent != null)
			{
				this.SelectedQuestEvent();
			}
		}

		private class Components : ITransformToClassBinder
		{
			public ScrollRect scroll_rect;

			public Transform scroll_viewport;

			public Button quest_button;
		}
	}
}
