/*
 * Script lookups into static game tables: equipment rows by id, the install group (0 when no row
 * exists), abilities via an ability-status row, constants by key, and a bit test.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[CpLuaClass("ChopinTable")]
	public class CpChopinTable
	{
		public CpChopinTable()
		{
		}

		public EquipmentTable.EquipmentData GetEquipmentTableFromId(int equip_id)
		{
			return EquipmentTablePeer.GetByPk(equip_id);
		}

		public int GetEquipmentInstallGroup(int equip_id)
		{
			EquipmentTable.EquipmentData data = this.GetEquipmentTableFromId(equip_id);
			if (null == data)
			{
				return 0;
			}

			return data.EquipmentInstallGroup;
		}

		public AbilityTable.AbilityData GetAbilityByStatusId(int status_id,int asset_category)
		{
			AbilityStatusTable.AbilityStatusData ability_status_data = AbilityStatusTablePeer.GetAbilityStatusData(status_id,(EnumDefine.ASSET_CATEGORY)asset_category);
			// The ability is fetched with the status row's own AbilityId and AssetCategory, not
			// the asset_category argument.
			return AbilityTablePeer.GetAbilityData(ability_status_data.AbilityId,ability_status_data.AssetCategory);
		}

		public float GetConstantNumberTableFromId(int id)
		{
			return ConstantNumberTablePeer.GetValue((ConstantNumberTablePeer.KEY)id);
		}

		public bool CheckBitFlg(int bit ,int flag)
		{
			// True when the values share a set bit, e.g. 6 & 3 = 2 gives true.
			if((bit & flag) > 0)
			{
				return true;
			}

			return false;
		}
	}
}
