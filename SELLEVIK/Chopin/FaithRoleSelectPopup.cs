/*
 * Popup for choosing one of a faith's roles. Setup shows the faith's name and icon and clones
 * role_cell_base_ until cell_list has a child per role. It then shows one FaithRoleCell per
 * nonzero role, with now_role_id pre-selected. OnClickRole moves the selection frame, confirm
 * sends the selected role id, and help and close only forward to their public callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    public class FaithRoleSelectPopup : CpApplicationPopupUIBase
    {
        private class Components : ITransformToClassBinder
        {
            public Transform cell_list;
            public Text faith_name;
            public Image icon_image;
            public Button btn_close;
            public Button btn_help;
            public Button btn_confirm;
        }

        Components componets_;

        [SerializeField]
        private GameObject role_cell_base_;

        /// <summary>
        /// The cell whose frame is shown, or null; confirm does nothing while it is null.
        /// </summary>
        FaithRoleCell selected_role_cell;

        public Action<int> OnClickConfirmCallback;
        public Action OnClickHelpCallback;
        public Action OnClickCloseCallback;

        public void Awake()
        {
            componets_ = new Components();
            componets_.Bind(transform);
        }

        public void Setup(FaithInfo faith_info, int now_role_id)
        {
            selected_role_cell = null;
            componets_.faith_name.text = faith_info.FaithData.Name;
            LoadSprite(faith_info.FaithData.SmallThumbPath, (sps) =>
            {
                // The icon keeps its previous sprite when no sprite comes back.
                if (sps != null && sps.Length > 0)
                {
                    componets_.icon_image.sprite = sps[0];
                }
            });

            // Cells are added, not removed: with 3 roles and 1 existing child, 2 are cloned; with
            // fewer roles than children the count is negative and none are added.
            int add_count = faith_info.RoleList.Count - componets_.cell_list.childCount;
            for (int i = 0; i < add_count; i++)
            {
                GameObject obj = GameObject.Instantiate(role_cell_base_);
                // SetParent keeps the world position here, so scale and local position are reset
                // right after it.
                obj.transform.SetParent(componets_.cell_list);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
            }

            // Every child is hidden first, so cells left over from a longer role list stay hidden.
            for (int i = 0; i < componets_.cell_list.childCount; i++)
            {
                componets_.cell_list.GetChild(i).gameObject.SetActive(false);
            }

            for (int i = 0; i < faith_info.RoleList.Count; i++)
            {
                // Child i pairs with RoleList[i]; a role id of 0 is skipped and its cell stays
                // hidden. Example: roles [5, 0, 7] show children 0 and 2.
                if (faith_info.RoleList[i].FaithRoleId == 0)
                    continue;

                GameObject obj = componets_.cell_list.GetChild(i).gameObject;
                FaithRoleCell cell = obj.GetComponent<FaithRoleCell>();
                // Setup clears each cell's frame, so a frame from an earlier Setup does not linger
                // on a shown cell.
                cell.Setup(faith_info.RoleList[i]);
                cell.OnFaithRoleCellClick = null;
                cell.OnFaithRoleCellClick += OnClickRole;

                // If now_role_id matches no role, nothing is pre-selected and confirm does nothing
                // until a role is clicked.
                if (faith_info.RoleList[i].FaithRoleId == now_role_id)
                {
                    selected_role_cell = cell;
                    selected_role_cell.Select(true);
                }

                obj.SetActive(true);
            }

            // Listeners are replaced so that repeated Setup calls add each handler once.
            componets_.btn_confirm.onClick.RemoveAllListeners();
            componets_.btn_confirm.onClick.AddListener(OnClickConfirm);

            componets_.btn_close.onClick.RemoveAllListeners();
            componets_.btn_close.onClick.AddListener(OnClickClose);

            componets_.btn_help.onClick.RemoveAllListeners();
            componets_.btn_help.onClick.AddListener(OnClickHelp);
        }

        /// <summary>
        /// Clicking the selected cell again changes nothing, so a selection cannot be cleared by
        /// clicking.
        /// </summary>
        private void OnClickRole(GameObject ob)
        {
            if(selected_role_cell == null || selected_role_cell.gameObject != ob)
            {
                if (selected_role_cell != null)
                    selected_role_cell.Select(false);
                selected_role_cell = ob.GetComponent<FaithRoleCell>();
                selected_role_cell.Select(true);
            }
        }

        private void OnClickConfirm()
        {
            if(OnClickConfirmCallback != null && selected_role_cell != null)
            {
                OnClickConfirmCallback(selected_role_cell.GetRoleId());
            }
        }

        private void OnClickClose()
        {
            if(OnClickCloseCallback != null)
            {
                OnClickCloseCallback();
            }
        }

        private void OnClickHelp()
        {
            if(OnClickHelpCallback != null)
            {
                OnClickHelpCallback();
            }
        }
    }
}
