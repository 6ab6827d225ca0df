/*
 * Fills one recycled row of an exchange list from an EquipmentExchangeItem and wires up its tap
 * and long-tap input. Awake must run before SetOnLongTap, because it creates the long-tap handler
 * on the reward button that SetOnLongTap configures. Setup sets texts directly but sets each icon
 * only inside a LoadSprite callback, and each callback ignores a null or empty sprite array. The
 * material part is filled only when the item has at least one requirement, and then only from the
 * first one.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	public class SRareExchangeCell : CpScrollRectRecycleCellBase 
	{
		[SerializeField] private Button ret_list_cell_reward;
		[SerializeField] private Text ret_list_cell_reward_name_tx_var;
		[SerializeField] private Text ret_list_cell_content2_tx_var;
		[SerializeField] private Text ret_list_cell_reward_tx_var;
		[SerializeField] private Text ret_list_cell_limit_1_tx_var;
		[SerializeField] private Image ret_list_cell_reward_icon_var;
		[SerializeField] private Image ret_list_cell_reward_att_var;

		[SerializeField] private GameObject ret_list_cell_content1_ability_var;
		[SerializeField] private Image ret_list_cell_ability_01_icon_var;
		[SerializeField] private Text ret_list_cell_ability_01_tx_var;
		[SerializeField] private Image ret_list_cell_ability_02_icon_var;
		[SerializeField] private Text ret_list_cell_ability_02_tx_var;

		[SerializeField] private Image ret_list_cell_material;
		[SerializeField] private Text ret_list_cell_material_tx_var;
		
		private Action<CpScrollRectRecycleCellBase> on_click_;
		
		/// <summary>
		/// Added in Awake to the reward button's object, not to the cell itself, so long taps are
		/// detected only on that button.
		/// </summary>
		private CpApplicationUIBase.LongTapHandler logntap_handler_;

		/// <summary>
		/// Indexed directly by a requirement's rarity id, so the position of each path is its
		/// meaning. Keep the order and count in step with the ids the data uses.
		/// </summary>
		private readonly string[] rarity_icons = new string[]
								{
									"AssetBundleS://2016-ver150_equipmentlarge/Package/2016-ver150/Sprite/Thumbnail/EquipmentLarge/eq_thumb_rarity_job.png",
									"AssetBundleS://2016-ver150_equipmentlarge/Package/2016-ver150/Sprite/Thumbnail/EquipmentLarge/eq_thumb_rarity_avatar.png",
									"AssetBundleS://2016-ver150_equipmentlarge/Package/2016-ver150/Sprite/Thumbnail/EquipmentLarge/eq_thumb_rarity_c.png",
									"AssetBundleS://2016-ver150_equipmentlarge/Package/2016-ver150/Sprite/Thumbnail/EquipmentLarge/eq_thumb_rarity_b.png",
									"AssetBundleS://2016-ver150_equipmentlarge/Package/2016-ver150/Sprite/Thumbnail/EquipmentLarge/eq_thumb_rarity_a.png",
									"AssetBundleS://2016-ver150_equipmentlarge/Package/2016-ver150/Sprite/Thumbnail/EquipmentLarge/eq_thumb_rarity_s.png"
								};
		
		
		private void Awake()
		{
			// AddComponent runs once per cell instance. Reusing the cell through Setup does not
			// add further handlers.
			logntap_handler_ = ret_list_cell_reward.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
		}
		
		public void DisableLimit()
		{
			// Hides the parent of the limit text, so the text and everything under that parent
			// disappear together.
			ret_list_cell_limit_1_tx_var.transform.parent.gameObject.SetActive(false);
		}
		
		public void DisableButton()
		{
			// This targets the Button on the cell's own object, not ret_list_cell_reward. The
			// guard makes the call do nothing when no Button is present.
			Button btn = gameObject.GetComponent<Button>();
			if (btn)
			{
				btn.enabled = false;
			}
			
			// Transform.Find with a plain name searches only direct children. An "arrow" deeper in
			// the hierarchy is not found and stays visible.
			Transform arrow = transform.Find("arrow");
			if (arrow)
			{
				arrow.gameObject.SetActive(false);
			}
		}

		public void SetOnClick(Action<CpScrollRectRecycleCellBase> action)
		{
			Button btn = gameObject.GetComponent<Button>();
			if (btn != null)
			{
				// Removing earlier listeners first keeps a recycled cell from firing handlers from
				// its previous setups. If no Button exists, the action is silently dropped.
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() =>
				{
					action(this);
				});
			}
		}
		
		public void SetOnLongTap(Action<GameObject> action)
		{
			// Relies on Awake having already created logntap_handler_. The 0.5f and false values
			// are passed to SetUp unchanged.
			logntap_handler_.SetUp(action, 0.5f, false);
		}

		public void Setup(CpSceneBaseWithTitlePanelFsm scene, EquipmentExchangeItem item)
		{
			// The description object is hidden before its text is filled, so the description is
			// stored but not shown.
			ret_list_cell_content2_tx_var.gameObject.SetActive(false);
			
			CpEquipmentStatusInfo equipment_info = new CpEquipmentStatusInfo(item.equipment_id);
			ret_list_cell_reward_name_tx_var.text = equipment_info.EquipmentData.Name;
			ret_list_cell_content2_tx_var.text = equipment_info.EquipmentData.Description;
			ret_list_cell_reward_tx_var.text = item.stock_quantity.ToString();
			// The format shows the month, day and hour without leading zeros and the minutes with
			// two digits. For example, 9:05 is printed as "9:05" after the date.
			ret_list_cell_limit_1_tx_var.text = CpGlobalTime.convertJSTDateTimeFromUnixtimeStamp(item.replaceable_period).ToString("yyyy/M/d H:mm");
		
			scene.LoadSprite(equipment_info.ThumbnailPath, sprites =>
			{
				if(sprites == null || sprites.Length <= 0) return;
				ret_list_cell_reward_icon_var.overrideSprite = sprites[0];
			});
			
			// Builds the sprite name from the attribute's integer value. An attribute that casts
			// to 2 looks up "attribute2".
			ret_list_cell_reward_att_var.overrideSprite = scene.GetSpriteManager().GetSprite("attribute"+(int)equipment_info.Attribute);
			
			
			ret_list_cell_content1_ability_var.SetActive(true);
			// Name and ThumbPass are read with no null check. The accessor must therefore return
			// an ability for both status ids, or Setup stops with an exception before the material
			// part is reached.
			var ability1 = CpAbilityTableAccessor.GetAbilityInfoAtAbilityStatusId(item.ability_status_id1);
			ret_list_cell_ability_01_tx_var.text = ability1.Name;
			scene.LoadSprite(ability1.ThumbPass, sprites =>
			{
				if(sprites == null || sprites.Length <= 0) return;
				ret_list_cell_ability_01_icon_var.overrideSprite = sprites[0];
			});
		
			var ability2 = CpAbilityTableAccessor.GetAbilityInfoAtAbilityStatusId(item.ability_status_id2);
			ret_list_cell_ability_02_tx_var.text = ability2.Name;
			scene.LoadSprite(ability2.ThumbPass, sprites =>
			{
				if(sprites == null || sprites.Length <= 0) return;
				ret_list_cell_ability_02_icon_var.overrideSprite = sprites[0];
			});

			// With a null or empty requirement list, Setup returns here and leaves the material
			// text and icon untouched.
			if (item.require_list == null || item.require_list.Count <= 0) return;
			var require_data = item.require_list[0];
			ret_list_cell_material_tx_var.text = require_data.require_number.ToString();
			// require_equipment_rarity_id is used directly as an index and must be 0 to 5. A value
			// of 3 selects the fourth path, and any value outside that range throws
			// IndexOutOfRangeException before LoadSprite runs.
			scene.LoadSprite(rarity_icons[require_data.require_equipment_rarity_id], sprites =>
			{
				if(sprites == null || sprites.Length <= 0) return;
				ret_list_cell_material.overrideSprite = sprites[0];
			});
		
		}
	}
}
