/*
 * Shows one dungeon row, reporting clicks with its dungeon data. The row has a pickup enemy
 * thumbnail, a cleared or new marker, a list of entry conditions and a lock overlay. SetUp decides
 * the lock: any condition whose is_challenge equals 0 keeps the lock shown. When every condition
 * passes, the lock is shown only for dungeons marked for the unlock animation. UnlockCondition
 * later plays that animation once and clears the mark, so further calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class QuestDimensionDungeonCell : MonoBehaviour
	{
		private readonly Components components_ = new Components();

		private Button cell_button_ = null;

		private bool is_unlock_animation_dungeon_;

		public WorldDungeonTable.WorldDungeonData WorldDungeonData { get; private set; }

		private void Awake()
		{
			this.components_.Bind(base.transform);
			base.transform.TryGetComponent<Button>(delegate (Button button)
			{
				this.cell_button_ = button;
			});
		}

		public void SetUp(CpApplicationUIBase owner, WorldDungeonTable.WorldDungeonData world_dungeon_data, EnemyPickupData enemy_pickup_data, List<DungeonCondition> condition_data_list, bool is_cleared, bool is_unlock_animation_dungeon, Action<WorldDungeonTable.WorldDungeonData> on_selected_dungeon_callback)
		{
			this.WorldDungeonData = world_dungeon_data;
			this.is_unlock_animation_dungeon_ = is_unlock_animation_dungeon;
			// The thumbnail arrives asynchronously. It takes the first returned sprite, or null
			// when the array is empty.
			owner.LoadSprite(enemy_pickup_data.thumbnail_img_path, delegate (Sprite[] sprites)
			{
				this.components_.enemy_pickup_image.sprite = sprites.FirstOrDefault();
			});
			this.components_.new_icon.gameObject.SetActive(!is_cleared);
			this.components_.clear_icon.gameObject.SetActive(is_cleared);
			// With conditions, the text is a common heading followed by one bulleted line per
			// description. With none, the text object is hidden.
			if (0 < condition_data_list.Count)
			{
				this.components_.discription_text.gameObject.SetActive(true);
				System.Text.StringBuilder condition_string = new System.Text.StringBuilder();
				condition_string.Append(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23024));
				condition_data_list.ForEach(delegate (DungeonCondition data)
				{
					condition_string.AppendFormat("\n・{0}", data.description);
				});
				this.components_.discription_text.text = condition_string.ToString();
			}
			else
			{
				this.components_.discription_text.gameObject.SetActive(false);
			}
			// An empty condition list leaves can_enter true, so the lock then depends only on the
			// unlock-animation mark.
			bool can_enter = true;
			foreach (DungeonCondition condition_data in condition_data_list)
			{
				if (condition_data.is_challenge == 0)
				{
					can_enter = false;
					break;
				}
			}
			if (can_enter)
			{
				if (this.is_unlock_animation_dungeon_)
				{
					this.components_.lock_enter.gameObject.SetActive(true);
				}
				else
				{
					this.components_.lock_enter.gameObject.SetActive(false);
				}
			}
			else
			{
				this.components_.lock_enter.gameObject.SetActive(true);
			}
			// Cleared first so a reused cell fires the callback once per click.
			this.cell_button_.onClick.RemoveAllListeners();
			this.cell_button_.onClick.AddListener(delegate
			{
				on_selected_dungeon_callback(this.WorldDungeonData);
			});
		}

		/// <summary>
		/// Only acts on a cell marked for the unlock animation, and the flag is reset before the
		/// trigger so the animation plays at most once.
		/// </summary>
		public void UnlockCondition()
		{
			if (this.is_unlock_animation_dungeon_)
			{
				this.is_unlock_animation_dungeon_ = false;
				this.components_.lock_enter.SetTrigger("open");
			}
		}

		private class Components : ITransformToClassBinder
		{
			public Image enemy_pickup_image;

			public Text discription_text;

			public Animator lock_enter;

			public Transform new_icon;

			public Transform clear_icon;
		}
	}
}
