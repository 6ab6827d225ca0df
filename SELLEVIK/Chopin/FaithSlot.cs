/*
 * One slot of a faith set, showing a faith cell, the faith's name and a role cell. Clicks and long
 * presses on the faith cell, and clicks on the role cell, are turned into the callbacks from
 * Setup. Each callback is called with this slot's SlotId rather than with the GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class FaithSlot : MonoBehaviour
    {
        class Components : ITransformToClassBinder
        {
            public FaithCell faith_cell;
            public FaithRoleCell faith_role;
            public Text tx_name;
        }
        Components componets_;

        private FaithInfo faith_info_;
        private CharacterFaithInfo user_faith_info_;

        /// <summary>
        /// Supplied by Setup; until then they are null, so the handlers below do nothing and
        /// user_faith_info_ is not read.
        /// </summary>
        private Action<int> OnClickSlotCallback;
        private Action<int> OnLongTabSlotCallback;
        private Action<int> OnClickRoleCallback;

        private void Awake()
        {
            componets_ = new Components();
            componets_.Bind(transform);

            componets_.tx_name.text = string.Empty;

            // Clearing before adding leaves exactly one handler on each cell.
            componets_.faith_cell.OnFaithCellClick = null;
            componets_.faith_cell.OnFaithCellClick += OnFaithCellClick;

            componets_.faith_role.OnFaithRoleCellClick = null;
            componets_.faith_role.OnFaithRoleCellClick += OnFaithRoleClick;
        }

        public void Setup(CharacterFaithInfo user_faith_info, FaithInfo faith_info, Action<int> click_slot_callback, Action<int> longtab_slot_callback, Action<int> click_role_callback)
        {
            faith_info_ = faith_info;
            user_faith_info_ = user_faith_info;
            OnClickSlotCallback = click_slot_callback;
            OnClickRoleCallback = click_role_callback;
            OnLongTabSlotCallback = longtab_slot_callback;

            // faith_info must carry FaithData, since its name is read directly.
            componets_.tx_name.text = faith_info_.FaithData.Name;
            componets_.faith_cell.Setup(faith_info_);
            // The long-press handler is reset here, so repeated Setup calls keep a single one.
            componets_.faith_cell.OnFaithCellLongPress = null;
            componets_.faith_cell.OnFaithCellLongPress += OnFaithCellLongTab;
            // The role cell shows the role for this entry's RoleId, looked up in the role table.
            componets_.faith_role.Setup(user_faith_info.RoleId);
        }

        private void OnFaithCellClick(GameObject ob)
        {
            if (OnClickSlotCallback != null)
            {
                OnClickSlotCallback(user_faith_info_.SlotId);
            }
        }

        private void OnFaithCellLongTab(GameObject ob)
        {
            if (OnLongTabSlotCallback != null)
            {
                OnLongTabSlotCallback(user_faith_info_.SlotId);
            }
        }

        private void OnFaithRoleClick(GameObject ob)
        {
            if (OnClickRoleCallback != null)
            {
                OnClickRoleCallback(user_faith_info_.SlotId);
            }
        }
    }
}
