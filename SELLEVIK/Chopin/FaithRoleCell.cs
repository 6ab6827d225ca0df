/*
 * A role entry that shows a role's name and description with a selection frame and reports button
 * clicks through OnFaithRoleCellClick, passing its own GameObject. Create builds one from a
 * Resources prefab, Setup fills it from role data or a role id, and Select toggles the frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class FaithRoleCell : MonoBehaviour
    {
        /// <summary>
        /// Resources path of the prefab that Create instantiates.
        /// </summary>
        static private string kPrefabPath = "UI/Faith/FaithRoleCell";

        class Components : ITransformToClassBinder 
        {
            public Text role_name;
            public Text role_detail;
            public Image frame;
            public Button button;
        }

        private Components componets_;
        private int role_id_;
        public Action<GameObject> OnFaithRoleCellClick;

        private void Awake()
        {
            componets_ = new Components();
            componets_.Bind(this.transform);

            componets_.button.onClick.RemoveAllListeners();
            componets_.button.onClick.AddListener(OnClick);
            // Clearing here makes a new cell start blank, with its frame hidden.
            Clear();
        }

        static public FaithRoleCell Create(GameObject parent, int sibling_index = -1)
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(kPrefabPath));
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent.
            obj.transform.SetParent(parent.transform, false);
            FaithRoleCell cell = obj.GetComponent<FaithRoleCell>();
            // Adds the component when the prefab lacks it, so a cell is returned either way.
            if (cell == null) cell = obj.AddComponent<FaithRoleCell>();

            // A negative index, the default, puts the cell last; otherwise the cell is placed at
            // that index among its siblings.
            if (sibling_index < 0)
            {
                cell.transform.SetAsLastSibling();
            }
            else
            {
                cell.transform.SetSiblingIndex(sibling_index);
            }

            return cell;
        }

        public void Setup(FaithRoleTable.FaithRoleData faith_role_data, bool is_enable_button = true)
        {
            // Clear also hides the frame, so a refilled cell starts deselected.
            Clear();
            role_id_ = faith_role_data.FaithRoleId;
            componets_.role_name.text = faith_role_data.Name;
            componets_.role_detail.text = faith_role_data.Description;
            // Disabling the Button component stops clicks while the cell stays visible.
            componets_.button.enabled = is_enable_button;
        }

        public void Setup(int role_id, bool is_enable_button = true)
        {
            // Looks the role up in the role table and fills the cell from that row.
            Setup(FaithRoleTablePeer.GetData(role_id), is_enable_button);
        }

        public void Select(bool select)
        {
            componets_.frame.gameObject.SetActive(select);
        }

        public int GetRoleId()
        {
            return role_id_;
        }

        private void OnClick()
        {
            if(OnFaithRoleCellClick != null)
            {
                OnFaithRoleCellClick(gameObject);
            }
        }

        private void Clear()
        {
            componets_.role_name.text = string.Empty;
            componets_.role_detail.text = string.Empty;
            componets_.frame.gameObject.SetActive(false);
        }
    }
}
