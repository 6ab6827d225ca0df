/*
 * Copies a character's auxiliary equipment indices into a dictionary keyed by list position.
 */
using System.Collections.Generic;

using SELLEVIK.Chopin.Core ;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_AuxiliaryEquipment
	{
		private static readonly int kDefaultCapacity = 12 ;
		
		protected Dictionary<int, int> list_ ;
		
		private CpPostFormat_AuxiliaryEquipment()
		{
			list_ = new Dictionary<int, int>(kDefaultCapacity) ;
		}
		
		public CpPostFormat_AuxiliaryEquipment(int capacity)
		{
			list_ = new Dictionary<int, int>(capacity) ;
		}
		
		public CpPostFormat_AuxiliaryEquipment(CpEquipmentInfo equip_info)
		{
			list_ = new Dictionary<int, int>(kDefaultCapacity) ;
			List<int> aux_equip = equip_info.AuxiliaryEquipmentIndexList;
			for( int i = 0, n = aux_equip.Count ; i < n ; i++ )
			{
				// Keys are the positions 0 to n-1 and the values are the stored indices, so the
				// list [5, 9] becomes {0:5, 1:9}.
				list_.Add(i, aux_equip[i]);
			}
		}
	}
}
