/*
 * A recycled scroll-list cell that shows one dungeon choice. Awake finds the cell's parts by child
 * object name, in the same way as the other select cells. Show writes the dungeon name and stamina
 * cost, and picks which icon is shown. Boss dungeons show the adv icon, and other dungeons show an
 * attribute icon chosen by element. Exactly one of the new and clear badges is shown, depending on
 * the cleared flag. SetOnClick and SetActiveButton use the Button on the cell root.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpQuestNetherBeastDungeonSelectCell : CpScrollRectRecycleCellBase 
	{
		public CpQuestNetherBeastInfo.CpQuestNbDungeonInfo info_;
		
		private Text dungeon_name_;
		private Image dungeon_attribute_icon_;
		private Image dungeon_adv_icon_;
		private Text stamina_consumption_;
		private GameObject new_badge_;
		private GameObject clear_badge_;
		
		private readonly string kAttributeSpriteNameFormat = "attribute{0}";

		/// <summary>
		/// Searches all descendants recursively. The badges are stored as GameObjects so that Show
		/// can turn them on and off.
		/// </summary>
		private void Traverse(Transform t)
		{
			foreach( Transform c in t )
			{
				switch(c.name)
				{
				case "dungeon_name":			dungeon_name_ = c.GetComponent<Text>();				break;
				case "dungeon_attribute_icon":	dungeon_attribute_icon_ = c.GetComponent<Image>();	break;
				case "dungeon_adv_icon":		dungeon_adv_icon_ = c.GetComponent<Image>();		break;
				case "stamina_consumption":		stamina_consumption_ = c.GetComponent<Text>();		break;
				case "badge_new":				new_badge_ = c.gameObject;							break;
				case "badge_clear":				clear_badge_ = c.gameObject;						break;
				}

				Traverse(c);
			}
		}

		void Awake()
		{
			// dungeon_name_ marks whether the lookup has already been done.
			if(dungeon_name_ == null)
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
			// A missing Button is added. Each call adds another listener, so repeated calls make
			// one click run the action several times.
			if(button == null) button = (Button)this.gameObject.AddComponent<Button>();
			if(button != null)
			{
				button.onClick.AddListener(()=>{
					action(this);
				});
			}
		}

		public void Show(CpQuestNetherBeastInfo.CpQuestNbDungeonInfo info, CpApplicationUIBase owner)
		{
			info_ = info;

			dungeon_name_.text = info_.DungeonData.WorldDungeonName;

			//エリアボスは特徴を表示
			if(info_.DungeonData.Type == (int)EnumDefine.WORLD_DUNGEON_TYPE.BOSS)
			{
				// In the boss branch no sprite is assigned, so the adv icon keeps the sprite it
				// already holds.
				dungeon_attribute_icon_.gameObject.SetActive(false);
				dungeon_adv_icon_.gameObject.SetActive(true);
			}
			else
			{
				dungeon_attribute_icon_.gameObject.SetActive(true);
				dungeon_adv_icon_.gameObject.SetActive(false);
				
				// The sprite name is built from the element value, so element 3 gives
				// "attribute3". That name is then looked up in the owner's sprite manager.
				string adv_sprite_name = string.Format(kAttributeSpriteNameFormat, info_.DungeonData.Element);
				dungeon_attribute_icon_.sprite = owner.GetSpriteManager().GetSprite(adv_sprite_name);
			}

			stamina_consumption_.text = info_.DungeonData.StaminaNumber.ToString();
			// The two badges always take opposite states from the cleared flag.
			new_badge_.SetActive(!info_.IsDungeonCleared);
			clear_badge_.SetActive(info_.IsDungeonCleared);
		}
	}
}
