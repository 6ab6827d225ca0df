/*
 * Converts quest drop responses into the scene's drop item list. Regular drops and spawn rewards
 * are handled separately. Each accepted entry becomes a DropItemInfo holding count, category, ID,
 * element value and status info. Entries of the same item, category and element value are merged
 * by adding their counts. Spawn rewards also handle treasure entries and rewards held until a
 * later opening: these are given treasure-based old type and ID values, are never merged, and go
 * at the front of the list.
 */
using UnityEngine;
using System.Collections.Generic;
namespace SELLEVIK
{
	namespace Chopin 
	{
		public class CpFieldDropDataListConverter 
		{
			/// <summary>
			/// Appends regular drops to the caller's list. A null response or drop list adds
			/// nothing.
			/// </summary>
			public void AddDrop(QuestDropListResponse response, ref List<CpFieldSceneFsm.DropItemInfo> drop_reword)
			{
				var b_same = false;
				CpFieldSceneFsm.DropItemInfo new_info = null;
				if (response != null && response.dropList != null)
				{
					for (var i = 0; i < response.dropList.Count; i++)
					{
						b_same = false;
						// Entries of type 1 are skipped outright.
						if (response.dropList[i].type != 1)
						{
                            // Only these seven asset categories are converted. Any other category
                            // is ignored.
                            if(response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP || response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY ||
                                response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.MATERIA || response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE || response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE ||
                                response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.EVENT_RANKING_POINT )

                            {
                                new_info = new CpFieldSceneFsm.DropItemInfo ();
                                new_info.num_ = response.dropList [i].num;
                                new_info.is_new_ = response.dropList [i].equipment.is_new;
                                new_info.ItemType = response.dropList [i].acid;
                                new_info.ItemId = response.dropList [i].aid;
                                new_info.ItemTypeOld = response.dropList [i].acid;
                                new_info.ItemIdOld = response.dropList [i].aid;
                                // Every item starts with element value 1. Only equipment replaces
                                // it with its own value, so non-equipment entries always merge on
                                // the value 1.
                                new_info.el = 1;
                                // Equipment copies its full status from the response, while other
                                // categories get a status built from the asset ID and category.
                                if (response.dropList [i].acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP)
                                {
                                    new_info.el = response.dropList [i].equipment.el;
                                    new_info.EquipmentStatusInfo.ImportReflection (response.dropList [i].equipment);
                                } else
                                {
                                    ItemStatusInfo info = new ItemStatusInfo (response.dropList [i].aid, 0, (EnumDefine.ASSET_CATEGORY)response.dropList [i].acid);
                                    new_info.item_status_info_ = info;
                                }

                                // Example: materia with asset ID 10 dropped twice, with counts 2
                                // and 3, ends as one entry with count 5. The same equipment with
                                // element values 2 and 3 stays as two entries.
                                for (int j = 0; j < drop_reword.Count; j++)
                                {
                                    if (drop_reword[j].ItemId == new_info.ItemId && drop_reword[j].ItemType == new_info.ItemType && drop_reword[j].el == new_info.el)
                                    {	
                                        drop_reword[j].num_ += new_info.num_;
                                        b_same = true;	                                
                                        break;
                                    }
                                }
                                if (!b_same)
                                {
                                    // Unmatched drops are appended to the end, keeping response
                                    // order.
                                    drop_reword.Add(new_info);
                                }	    	
                            }
						}                   
					}
				}
			}

            /// <summary>
            /// Adds spawn rewards to the caller's list. Unlike AddDrop, new entries are inserted at
            /// the front, and treasure entries are included only when use_treasure is set.
            /// </summary>
            public void AddGimmickDrop(QuestDropListResponse response, ref List<CpFieldSceneFsm.DropItemInfo> drop_reword, bool use_treasure, CpPhotonServerRequest.CpQuestResultResponse result_response = null)
            {
                var b_same = false;
                bool b_omit = false;
                CpFieldSceneFsm.DropItemInfo new_info = null;


                if (response != null && response.spawnRewardList != null)
                {
                    for (var i = 0; i < response.spawnRewardList.Count; i++)
                    {
                        // With use_treasure set, non-treasure rewards that open at timing 2 are
                        // skipped. As a result, the omit path below only runs when use_treasure is
                        // false.
                        if (use_treasure && response.spawnRewardList[i].acid != (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF && response.spawnRewardList[i].open_timing == 2)
                        {   
                            continue;
                        }

                        b_same = false;
                        b_omit = false;
                        if (response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP || response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY ||
                            response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.MATERIA || response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE || response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE)
                        {
                            new_info = new CpFieldSceneFsm.DropItemInfo();

                            // Timing-2 rewards are flagged as omitted. Their old values show a
                            // treasure whose ID is rarity minus 1: for example, rarity 3 gives old
                            // ID 2.
                            if (response.spawnRewardList[i].open_timing == 2)
                            {
                                b_omit = true;
                                new_info.ItemTypeOld = (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF;
                                new_info.ItemIdOld = response.spawnRewardList[i].rarity - 1;
                            }
                            new_info.num_ = response.spawnRewardList[i].num;
                            new_info.is_new_ = response.spawnRewardList[i].equipment.is_new;
                            new_info.ItemType = response.spawnRewardList[i].acid;
                            new_info.ItemId = response.spawnRewardList[i].aid;
                            new_info.open_timing = response.spawnRewardList[i].open_timing;
                            new_info.rarity = response.spawnRewardList[i].rarity;
                            new_info.el = 1;
                            // Rewards that are not omitted keep their own category and ID as the
                            // old values, as in AddDrop.
                            if (!b_omit)
                            {
                                new_info.ItemTypeOld = response.spawnRewardList[i].acid;
                                new_info.ItemIdOld = response.spawnRewardList[i].aid;
                            }

                            if (response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.EQUIP)
                            {
                                new_info.el = response.spawnRewardList[i].equipment.el;
                                new_info.EquipmentStatusInfo.ImportReflection(response.spawnRewardList[i].equipment);
                            }
                            else
                            {
                                ItemStatusInfo info = new ItemStatusInfo(response.spawnRewardList[i].aid, 0, (EnumDefine.ASSET_CATEGORY)response.spawnRewardList[i].acid);
                                new_info.item_status_info_ = info;
                            }

                            // Omitted rewards skip merging, so each one is always inserted as its
                            // own entry.
                            if (!b_omit)
                            {
                                for (int k = 0; k < drop_reword.Count; k++)
                                {
                                    if (drop_reword[k].ItemId == new_info.ItemId && drop_reword[k].ItemType == new_info.ItemType && drop_reword[k].el == new_info.el)
                                    {	
                                        drop_reword[k].num_ += new_info.num_;
                                        b_same = true;
                                        break;
                                    }
                                }
                            }

                            if (!b_same)
                            {			                
                                // Inserting at index 0 reverses response order. Rewards A then B
                                // end up as B, A, ahead of anything already in the list.
                                drop_reword.Insert(0, new_info);
                            }
                        }
                        else if (response.spawnRewardList[i].acid == (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF && use_treasure)
                        {
                            // Treasure entries set only type, ID, timing and rarity. Count and
                            // element value stay at their defaults.
                            new_info = new CpFieldSceneFsm.DropItemInfo();
                            new_info.ItemType = response.spawnRewardList[i].acid;
                            new_info.ItemId = response.spawnRewardList[i].aid;
                            new_info.open_timing = response.spawnRewardList[i].open_timing;
                            new_info.rarity = response.spawnRewardList[i].rarity;

                            // Old values follow the same rule as omitted rewards: at timing 2 they
                            // show a treasure with ID rarity minus 1, and otherwise they repeat
                            // the entry's own category and ID.
                            if (response.spawnRewardList[i].open_timing == 2)
                            {
                                new_info.ItemTypeOld = (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF;
                                new_info.ItemIdOld = response.spawnRewardList[i].rarity - 1;   
                            }else{
                                new_info.ItemTypeOld = response.spawnRewardList[i].acid;
                                new_info.ItemIdOld = response.spawnRewardList[i].aid;   
                            }

                            // Treasures are never merged, so each one gets its own entry at the
                            // front.
                            drop_reword.Insert(0, new_info);
                        }
                    }
                }
            }
        }
    }
}
