/*
 * Lays out the area icons of a world map and moves a ship marker between them. SetUp sorts the
 * area list by ascending SortWeight and creates one icon per area under the child locator named
 * from the area's Locator value. Each icon is recorded in area_icons_ by area id, and
 * complete_setup_action runs once the created count equals the list length. MoveMap and both
 * MoveShip overloads look icons up in that dictionary, so they find nothing to move to until the
 * asynchronous creation has finished. ReadyNewAreaAnimation hides newly opened areas and queues
 * them; StartNewAreaAnimation reopens and animates them, then empties the queue.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class QuestDimensionAreaMap : ICpUIBase
	{
		/// <summary>
		/// Formatted with an area's Locator value: Locator 3 gives the child name locator_3.
		/// </summary>
		private readonly string kLocatorNameFormat = "locator_{0}";

		private readonly string kShipIconPrefabPath = "UI/QuestSelect/ship";

		private readonly Components components_ = new Components();

		private readonly Dictionary<int, QuestDimensionAreaIcon> area_icons_ = new Dictionary<int, QuestDimensionAreaIcon>();

		/// <summary>
		/// Icons hidden by ReadyNewAreaAnimation that are waiting for StartNewAreaAnimation.
		/// </summary>
		private readonly List<QuestDimensionAreaIcon> new_area_icon_list_ = new List<QuestDimensionAreaIcon>();

		private CpQuestShipItem ship_icon_ = null;

		private List<WorldAreaTable.WorldAreaData> world_area_data_list_ = new List<WorldAreaTable.WorldAreaData>();

		/// <summary>
		/// Zero or less means no focus area, and Open then leaves the map and ship where they are.
		/// </summary>
		private int focus_world_area_id_;

		private void Awake()
		{
			this.components_.Bind(base.transform);
			// Every locator child starts inactive, and SetUp reactivates only those that receive
			// an icon. The lookup also returns the locators root itself, which is skipped so the
			// whole map is not hidden.
			this.components_.locators.TryGetComponentsInChildren<Transform>(delegate (Transform[] locators)
			{
				foreach (Transform transform in locators)
				{
					if (!(this.components_.locators == transform))
					{
						transform.gameObject.SetActive(false);
					}
				}
			});
		}

		public override void Open()
		{
			base.Open();
			if (0 < this.focus_world_area_id_)
			{
				this.MoveMap(this.focus_world_area_id_);
				this.MoveShip(this.focus_world_area_id_);
			}
		}

		public override void Close()
		{
			base.Close();
		}

		public void SetUp(CpApplicationUIBase owner, List<WorldAreaTable.WorldAreaData> world_area_data_list, List<int> cleared_world_area_id_list, List<int> newest_world_area_id_list, int focus_world_area_id, Action<WorldAreaTable.WorldAreaData> selected_area_action, Action complete_setup_action)
		{
			this.world_area_data_list_ = world_area_data_list;
			// Sorts the caller's list in place, so the caller sees the new order too. For example,
			// weights 30, 10, 20 become 10, 20, 30.
			this.world_area_data_list_.Sort(delegate (WorldAreaTable.WorldAreaData x, WorldAreaTable.WorldAreaData y)
			{
				return x.SortWeight - y.SortWeight;
			});
			this.focus_world_area_id_ = focus_world_area_id;
			// Incremented inside the asynchronous creation callback. complete_setup_action fires
			// when it reaches the list's Count.
			int created_count = 0;
			foreach (WorldAreaTable.WorldAreaData world_area_data in this.world_area_data_list_)
			{
				if (this.area_icons_.ContainsKey(world_area_data.WorldAreaId))
				{
					return;
				}
				// An area whose locator child is not found gets no icon.
				this.components_.locators.TryFind(string.Format(this.kLocatorNameFormat, world_area_data.Locator), delegate (Transform locator)
				{
					locator.gameObject.SetActive(true);
					QuestDimensionAreaIcon.Create(owner, locator.gameObject, world_area_data, delegate (QuestDimensionAreaIcon area_icon)
					{
						area_icon.SetUp(cleared_world_area_id_list.Contains(area_icon.WorldAreaData.WorldAreaId), newest_world_area_id_list.Contains(area_icon.WorldAreaData.WorldAreaId), selected_area_action);
						this.area_icons_.Add(area_icon.WorldAreaData.WorldAreaId, area_icon);
						if (++created_count == this.world_area_data_list_.Count)
						{
							complete_setup_action();
						}
					}, -1);
				});
			}
			// The ship is parented to the map itself, so it scrolls with the map and its positions
			// share the map's local space with the icon positions computed below.
			this.ship_icon_ = UnityEngine.Object.Instantiate<CpQuestShipItem>(UnityEngine.Resources.Load<CpQuestShipItem>(this.kShipIconPrefabPath));
			this.ship_icon_.GetComponent<RectTransform>().SetParent(base.transform, false);
		}

		public void MoveMap(int world_area_id)
		{
			QuestDimensionAreaIcon area_icon;
			if (!this.area_icons_.TryGetValue(world_area_id, out area_icon))
			{
				return;
			}
			// Converts the icon's world position into the map's local space and moves the map by
			// the negation. An icon at local (400, -120) puts the map at (-400, 120), bringing the
			// icon onto the parent's origin.
			Vector3 icon_position = base.transform.InverseTransformPoint(area_icon.transform.position);
			base.transform.localPosition = new Vector3(0f - icon_position.x, 0f - icon_position.y, 0f);
		}

		/// <summary>
		/// All icon buttons stay disabled during the trip and are re-enabled before
		/// move_complete_callback runs. An unknown id skips the tween but still re-enables them and
		/// calls back at once.
		/// </summary>
		public void MoveShip(int world_area_id, Action move_complete_callback)
		{
			foreach (KeyValuePair<int, QuestDimensionAreaIcon> area_icon in this.area_icons_)
			{
				area_icon.Value.SetEnableButton(false);
			}
			QuestDimensionAreaIcon destination_icon;
			if (this.area_icons_.TryGetValue(world_area_id, out destination_icon))
			{
				Vector3 icon_position = base.transform.InverseTransformPoint(destination_icon.transform.position);
				// Unlike the instant overload, the tween target is the icon position itself, with
				// no offset.
				this.ship_icon_.StartTween(new Vector2(icon_position.x, icon_position.y), delegate
				{
					foreach (KeyValuePair<int, QuestDimensionAreaIcon> area_icon in this.area_icons_)
					{
						area_icon.Value.SetEnableButton(true);
					}
					move_complete_callback();
				}, 1f);
			}
			else
			{
				foreach (KeyValuePair<int, QuestDimensionAreaIcon> area_icon in this.area_icons_)
				{
					area_icon.Value.SetEnableButton(true);
				}
				move_complete_callback();
			}
		}

		public void MoveShip(int world_area_id)
		{
			QuestDimensionAreaIcon area_icon;
			if (this.area_icons_.TryGetValue(world_area_id, out area_icon))
			{
				Vector3 icon_position = base.transform.InverseTransformPoint(area_icon.transform.position);
				// Places the ship at a fixed offset of 150 left and 200 below the icon, so an icon
				// at (400, -120) puts the ship at (250, -320). Unknown ids leave the ship where it
				// is.
				Vector2 p = new Vector2(icon_position.x - 150f, icon_position.y - 200f);
				this.ship_icon_.SetPosition(p);
			}
		}

		public void ReadyNewAreaAnimation(List<WorldAreaTable.WorldAreaData> new_open_world_area_list)
		{
			new_open_world_area_list.ForEach(delegate (WorldAreaTable.WorldAreaData world_area_data)
			{
				QuestDimensionAreaIcon area_icon;
				if (this.area_icons_.TryGetValue(world_area_data.WorldAreaId, out area_icon))
				{
					// Closed now so the icon can reappear with its opening animation later. Ids
					// without an icon are ignored.
					area_icon.Close();
					this.new_area_icon_list_.Add(area_icon);
				}
			});
		}

		public void StartNewAreaAnimation()
		{
			this.new_area_icon_list_.ForEach(delegate (QuestDimensionAreaIcon area_icon)
			{
				area_icon.Open();
				area_icon.StartNewAreaAnimation();
			});
			// Emptied so a second call does not replay the same icons.
			this.new_area_icon_list_.Clear();
		}

		private class Components : ITransformToClassBinder
		{
			public Transform locators;
		}
	}
}
