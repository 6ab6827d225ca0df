/*
 * Shows one faith set: its number, its name and three FaithSlot views. Setup fills each slot from
 * the set's entry with the matching SlotId and the FaithInfo found in faith_container, and passes
 * the slot, long-press and role callbacks through. The edit button forwards to the set-name
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    public class FaithSetCell : MonoBehaviour
    {
        class Components : ITransformToClassBinder
        {
            public FaithSlot faithslot_1;
            public FaithSlot faithslot_2;
            public FaithSlot faithslot_3;
            public Text faith_set_index;
            public Text faith_set_name;
            public Button btn_edit_set_name;
        }
        Components componets_;

        private FaithSetInfo faith_set_info_;
        /// <summary>
        /// Assigned in Setup even when the set is not drawn; OnClickEditSetName does nothing while
        /// it is null.
        /// </summary>
        private Action OnEditSetNameCallback;

        private void Awake()
        {
            componets_ = new Components();
            componets_.Bind(transform);
        }

        public void Setup(FaithSetInfo faith_set_info, FaithContainer faith_container, Action edit_set_name_callback, Action<int> click_slot_callback, Action<int> longtab_slot_callback, Action<int> click_role_callback)
        {
            faith_set_info_ = faith_set_info;
            OnEditSetNameCallback = edit_set_name_callback;

            // Slot views in order; view i shows the entry with SlotId i + 1, so slot ids run from
            // 1 to 3.
            FaithSlot[] faithslot_list = new FaithSlot[3] { componets_.faithslot_1, componets_.faithslot_2, componets_.faithslot_3 };

            // Only a valid, populated set is drawn; otherwise the texts, slots and edit button
            // keep what they showed before, though the set and the name callback are still
            // replaced.
            if (faith_set_info_.CharacterFaithInfoList != null && faith_set_info_.IsValid() && faith_set_info_.IsSetted())
            {
                componets_.faith_set_index.text = faith_set_info.SetNo.ToString();
                componets_.faith_set_name.text = faith_set_info.Name;

                componets_.btn_edit_set_name.onClick.RemoveAllListeners();
                componets_.btn_edit_set_name.onClick.AddListener(OnClickEditSetName);

                for (int i = 0; i < faithslot_list.Length; i++)
                {
                    // Find runs at once, so the captured loop variable still holds this
                    // iteration's value.
                    CharacterFaithInfo user_faith_info = faith_set_info_.CharacterFaithInfoList.Find(
                        delegate (CharacterFaithInfo info)
                        {
                            return info.SlotId == (i + 1);
                          }
                        );
                    // A slot the set has no entry for is shown empty, like an entry that holds no faith.
                    if (user_faith_info == null)
                        user_faith_info = new CharacterFaithInfo(i + 1, CharacterFaithInfo.kInitialUserFaithId, CharacterFaithInfo.kInitialRoleId);

                    FaithInfo faith_info = faith_container.GetFaith(user_faith_info.UserFaithId);

                    faithslot_list[i].Setup(user_faith_info, faith_info, click_slot_callback, longtab_slot_callback, click_role_callback);
                }
            }
        }

        void OnClickEditSetName()
        {
            if (OnEditSetNameCallback != null)
                OnEditSetNameCallback();
        }

    }
}
