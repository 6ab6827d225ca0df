/*
 * A one-shot component that waits each frame until an equipment container is assigned. It then
 * repeatedly takes the first entry not marked as calculated and recalculates it, all inside one
 * profiler span. When no such entry remains, it destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpEquipmentStatusInfoCalculator : MonoBehaviour
	{
		private CpEquipmentContainer equipment_container_ = null;
		public CpEquipmentContainer EquipmentContainer
		{
			set
			{
				equipment_container_ = value;
			}
		}

		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine, so the wait yields at the end of each
		/// frame until EquipmentContainer is set.
		/// </summary>
		private IEnumerator Start()
		{
			while(equipment_container_ == null) {
				yield return new WaitForEndOfFrame();
			}
			CpProfiler.BeginProfile();
			{
				int calc_count = 0;
				// The loop stops only when no entry has IsCalculated false, so
				// RecalculateAllParameter has to leave each entry marked as calculated.
				while( true )
				{
					CpEquipmentStatusInfo esi = GetUncalcedEquipmentStatusInfo();
					if(esi == null)
					{
						break;
					}
					esi.RecalculateAllParameter();
					++(calc_count);
				}
			}
			CpProfiler.EndProfile();
			// Destroying the host object means each instance runs the calculation once.
			Destroy( gameObject );
		}

		/// <summary>
		/// Scans from index 0 on every call and returns the first entry with IsCalculated false, or
		/// null once all entries are calculated.
		/// </summary>
		private CpEquipmentStatusInfo GetUncalcedEquipmentStatusInfo()
        {
			int equip_count = equipment_container_.List.Count;
			for(int for_cnt = 0; for_cnt < equip_count; ++for_cnt) {
				if(equipment_container_.List[for_cnt].IsCalculated == false) {
					return equipment_container_.List[for_cnt];
				}
			}
			return null;
		}

		private int IndexOfEquipmentContainer(CpEquipmentStatusInfo esi)
        {
			return equipment_container_.List.IndexOf(esi);
		}
	}
}
