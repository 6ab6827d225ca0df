/*
 * Collects pairs of a display index and an equipment index as small records whose fields carry
 * CpSerializeField keys.
 */
using System.Collections.Generic;

using SELLEVIK.Chopin.Core ;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_CharacterAuxiliaryEquipment
	{
		protected class EquipmentInfo
		{
			[CpSerializeField(10, "ci")]	//表示インデックス
			public	int		container_id_ ;

			[CpSerializeField(20, "ei")]	//装備インデックス
			public	int		equipment_index_ ;

			public EquipmentInfo()
			{}

			public EquipmentInfo(int id, int index)
			{
				 container_id_ = id; equipment_index_ = index ;
			}
		}

		protected	List<EquipmentInfo> list_;
		
		private CpPostFormat_CharacterAuxiliaryEquipment()
		{}
		
		public CpPostFormat_CharacterAuxiliaryEquipment(int capacity)
		{
			list_ = new List<EquipmentInfo>(capacity) ;
		}
		
		public void SetEquipmentIndex(int id, int index)
		{
			EquipmentInfo info = new EquipmentInfo(id, index);
			// Entries are added in call order, and a repeated id is not checked, so the same id
			// can appear more than once.
			list_.Add(info);
		}
	}
}
