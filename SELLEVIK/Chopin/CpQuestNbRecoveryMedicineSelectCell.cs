/*
 * A recycled scroll-list cell that shows one recovery medicine item. Awake searches the cell's
 * child objects once, by object name, to find its text and image parts. Show then fills those
 * parts from the info it is given, and the thumbnail arrives later through the owner's sprite
 * loader. SetOnClick and SetActiveButton work on the Button on the cell's root object. Show
 * depends on the lookup in Awake having found every part.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpQuestNbRecoveryMedicineSelectCell : CpScrollRectRecycleCellBase 
	{
		public CpQuestRecoveryMedicineInfo info_;
		
		private Text item_name_;
		private Text item_recovery_point_;
		private Text item_discription_;
		private Image item_thumb_;
		private Text user_item_num_;

		private readonly string kRecoveryPointFormat = "回復量:{0}";

		/// <summary>
		/// Searches depth-first through all descendants, not just direct children. When several
		/// objects share one of these names, the last one visited is the one kept.
		/// </summary>
		private void Traverse(Transform t)
		{
			foreach( Transform c in t )
			{
				switch(c.name)
				{
				case "item_name":			item_name_ = c.GetComponent<Text>();				break;
				case "item_recovery_point":	item_recovery_point_ = c.GetComponent<Text>();		break;
				case "item_discription":	item_discription_ = c.GetComponent<Text>();			break;
				case "item_thumb":			item_thumb_ = c.GetComponent<Image>();				break;
				case "user_item_num":		user_item_num_ = c.GetComponent<Text>();			break;
				}

				Traverse(c);
			}
		}

		void Awake()
		{
			// item_name_ serves as the marker that the lookup has already been done.
			if(item_name_ == null)
			{
				Traverse(this.transform);
			}
		}

		public void SetActiveButton(bool is_active)
		{
			Button button = (Button)this.gameObject.GetComponent<Button>();
			if(button) button.enabled = is_active;
		}
		
		public void SetOnClick(Action<CpScrollRectRecycleCellBase> action)
		{
			Button button = (Button)this.gameObject.GetComponent<Button>();
			// Adds a Button when the cell has none. Each call registers one more listener, so
			// calling this twice makes one click run the action twice.
			if(button == null) button = (Button)this.gameObject.AddComponent<Button>();
			if(button != null)
			{
				button.onClick.AddListener(()=>{
					action(this);
				});
			}
		}

		public void Show(CpQuestRecoveryMedicineInfo info, CpApplicationUIBase owner)
		{
			info_ = info;

			item_name_.text = info_.RecoveryMedicineData.Name;
			// For example, a RecoveryNumber of 30 is shown as "回復量:30".
			item_recovery_point_.text = string.Format(kRecoveryPointFormat, info_.RecoveryMedicineData.RecoveryNumber);
			item_discription_.text = info_.RecoveryMedicineData.Description;
			// The sprite arrives through a callback, so the thumbnail may change after Show has
			// returned. An empty result leaves the current sprite in place.
			owner.LoadSprite(info_.RecoveryMedicineData.ThumbPath, (icon_sprite) => {
				if (0 < icon_sprite.Length)
				{
					item_thumb_.sprite = icon_sprite[0];
				}
			});
			user_item_num_.text = info.ItemStatusInfo.Count.ToString();
		}
	}
}
