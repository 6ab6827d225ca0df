/*
 * Fills a dungeon list entry from a world area record: the title is the area name, the icon sprite
 * is loaded from a path built from the record's prefab name, and a separate animator shows or
 * hides a new-quest effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	//----------------------------------
	//! @brief ダンジョンリストアイテム
	public class CpDungeonListItem : CpUIChangeSprite
	{
		[ SerializeField ] Unity5.CpDungeonSelectTableViewController TableView;
		[ SerializeField ] Text		qs3002_title_txt_var;
		[ SerializeField ] Image	qs3002_title_icon;
		[ SerializeField ] Animator	new_effect_ = null;

		public void
		SetUp(WorldAreaTable.WorldAreaData data)
		{
			qs3002_title_txt_var.text = data.AreaName;
			var prefabName = data.PrefabName;
			// For example, "maps/QuestLobyIcon.prefab" with WorldId 3 becomes
			// "maps/quest_map_lobby_3.png"; a name without that text passes through unchanged.
			var path		= prefabName.Replace("QuestLobyIcon.prefab", "quest_map_lobby_" + data.WorldId + ".png");
			SpriteLoadRequest(path, qs3002_title_icon.gameObject);
			
		}
		
		public void OpnenNewQuest()
		{
			new_effect_.gameObject.SetActive(true);
			new_effect_.SetTrigger("Open");
		}
		
		public void CloseNewQuest()
		{
			new_effect_.gameObject.SetActive(false);
		}
	}
}
