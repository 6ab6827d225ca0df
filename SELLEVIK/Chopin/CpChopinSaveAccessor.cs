/*
 * Gives scripts access to the player's owned equipment. Id, level and exp lookups go through
 * GetEquipmentStatusInfo into the equipment container, and character weapon slots resolve the same
 * way. GetEquipmentUserEquipmentId finds a matching owned item. GetGameMain finds CpGameMain once
 * with FindObjectOfType and caches it in game_main_, while the search method reads
 * CpGameMain.GetInstance instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[CpLuaClass("ChopinSaveAccessor")]
	public class CpChopinSaveAccessor
	{
		private CpGameMain			game_main_;

		public CpChopinSaveAccessor()
		{

		}

		public int GetEquipmentIdFromIndex(ulong user_equipment_id)
		{
			return this.GetEquipmentStatusInfo(user_equipment_id).EquipmentId;
		}

		public int GetEquipmentLevelFromIndex(ulong user_equipment_id)
		{
			return this.GetEquipmentStatusInfo(user_equipment_id).Level.Value;
		}

		public int GetEquipmentExpFromIndex(ulong user_equipment_id)
		{
			return this.GetEquipmentStatusInfo(user_equipment_id).Exp.Value;
		}

		public ulong GetEquipmentUserEquipmentId(int equipment_id, bool is_ignore_favorite, CpLuaTable ignore_array)
		{
			List<ulong> equipment_ids = new List<ulong>();
			List<ulong> ignore_ids = new List<ulong>();
			if (ignore_array != null)
			{
				// 登録されている各装備IDをイテレートしながら、有効であれば削除を行う
				foreach(var element in ignore_array)
				{
					// ignore_array is a table of tables, and every inner value becomes a ulong id
					// to exclude; an element that is not a table leaves table null, so the inner
					// foreach throws.
					var table = element.Value as CpLuaTable;
					foreach(var ele in table)
					{
						ignore_ids.Add(Convert.ToUInt64(ele.Value));
					}
				}
			}

			int equip_num = CpGameMain.GetInstance().UserInfo.EquipmentContainer.List.Count;
			for (int i = 0;i < equip_num;i++)
			{
				CpEquipmentStatusInfo equip_status = CpGameMain.GetInstance().UserInfo.EquipmentContainer.List[i];

				// 装備不一致
				if (equipment_id != equip_status.EquipmentId)
				{
					continue;
				}

				// 装備がおキニなら除外
				if (is_ignore_favorite && equip_status.IsFavorite)
				{
					continue;
				}

				// Ignored ids are subtracted only after the scan, so the result is the earliest
				// surviving id in container order, or 0 when none survive.
				equipment_ids.Add(equip_status.UserEquipmentId);
			}

			// 入力チェック
			equipment_ids.RemoveAll( ignore_ids.Contains );

			// まっさきに見つけた装備を返す
			if (0 < equipment_ids.Count)
			{
				return equipment_ids[0];
			}
			else
			{
				return 0ul;
			}
		}
		
		/// <summary>
		/// character_index indexes CharacterList directly and must be in range; the slot's user
		/// equipment id is then resolved to an equipment id.
		/// </summary>
		public int GetMainWeaponIdFromIndex(int character_index)
		{
			CpGameMain game_main = this.GetGameMain();

			return this.GetEquipmentIdFromIndex(game_main.UserInfo.CharacterList[character_index].EquipmentInfo.MainWeaponId);
		}
		
		public int GetLooksMainWeaponIdFromIndex(int character_index)
		{
			CpGameMain game_main = this.GetGameMain();
			
			return this.GetEquipmentIdFromIndex(game_main.UserInfo.CharacterList[character_index].EquipmentLooksInfo.MainWeaponId);
		}

		public CpEquipmentStatusInfo GetEquipmentStatusInfo(ulong user_equipment_id)
		{
			return this.GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
		}

		public AbilityStatusTable.AbilityStatusData GetAbilityStatusByStatusId(int status_id,int asset_category)
		{
			return AbilityStatusTablePeer.GetAbilityStatusData(status_id,(EnumDefine.ASSET_CATEGORY)asset_category);
		}

		private CpGameMain GetGameMain()
		{
			if (game_main_ == null)
			{
				game_main_ = (CpGameMain)MonoBehaviour.FindObjectOfType(typeof(CpGameMain));
			}
			return game_main_;
		}
		
	}
}
