/*
 * Walks an equipment list once through a default CpSortAndFilterInfo filter, across all instances,
 * spreading the walk over frames in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SELLEVIK;

namespace SELLEVIK.Chopin
{
    public class CpSortAndFilterInitializer : MonoBehaviour
    {

        private int yield_return_num = 10;

        /// <summary>
        /// Static, so the first Init on any instance blocks every later one.
        /// </summary>
        private static bool is_initialized = false;

        public static bool Initialized()
        {
            return is_initialized;
        }

        public void Init(List<CpEquipmentStatusInfo> list)
        {
            if (is_initialized)
            {
                return;
            }

            // Set before the coroutine starts, so a second Init in the same frame also returns
            // early.
            is_initialized = true;

            StartCoroutine(InitializeList(list));

        }

        /// <summary>
        /// The items are discarded; the loop only steps through the filtered sequence. It waits for
        /// end of frame after fetching the first item and after every tenth. For example, 25 items
        /// wait at counts 0, 10 and 20.
        /// </summary>
        public IEnumerator InitializeList(List<CpEquipmentStatusInfo> equipment_status_info_list)
        {
            CpSortAndFilterInfo sort = new CpSortAndFilterInfo();
            IEnumerable<CpEquipmentStatusInfo> filtered = sort.GetFilteredList(equipment_status_info_list, -1 , -1);

            IEnumerator<CpEquipmentStatusInfo> it = filtered.GetEnumerator();

            WaitForEndOfFrame wait_object = new WaitForEndOfFrame();

            int i = 0;
            while (it.MoveNext())
            {
                if(i++ % yield_return_num == 0)
                {
                    yield return wait_object;
                }
            }

            yield return null;
        }
    }

}
