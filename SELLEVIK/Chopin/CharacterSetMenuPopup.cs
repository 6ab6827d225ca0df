/*
 * Drives a menu popup of buttons, each of which can carry a lock overlay, a condition text and an
 * unlock animation. SetUp wires the close button to Close with the caller's callback. It wires
 * every listed button to store its id in SelectButtonIndex and then call the caller's select
 * handler, which reads that index to learn which button fired. The lock, condition and animation
 * methods turn an EQUIP_MENU or JOB_MENU value into a list index, so button_list_ must be ordered
 * to match those enums.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CharacterSetMenuPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// One serialized entry per menu button; id_ is what SelectButtonIndex receives on a tap,
        /// while the entry's position in button_list_ is what the enum-based methods use.
        /// </summary>
        [Serializable]
        public class ButtonData
        {
            public Button button_;
            public int id_;
            public Transform lock_loot_;
            public Text unlock_text_;
            public Animator lock_animator_;
            public Transform button_mask_;
        }
        /// <summary>
        /// Values double as button_list_ positions: EQUIP is 0, SUB_EQUIP 1, AVATAR 2, ABILITY 3;
        /// JOB_MENU uses 0 and 1 the same way.
        /// </summary>
        public enum EQUIP_MENU
        {
            EQUIP,
            SUB_EQUIP,
            AVATAR,
            ABILITY,
        }
        public enum JOB_MENU
        {
            MAIN_JOB,
            SUB_JOB
        }
        public enum LOCK_TYPE
        {
            LOCK,
            UNLOCK,
        }
        [SerializeField]
        Button button_;
        [SerializeField]
        List<ButtonData> button_list_ = new List<ButtonData>();
        public int SelectButtonIndex { get; set; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OpenAnimation(Action complete_open)
        {
            // Moving the popup to the end of its parent's children draws it above its siblings
            // before the open animation runs.
            gameObject.GetComponent<Transform>().SetAsLastSibling();
            base.OpenAnimation(complete_open);
        }

        public void SetUp(Action call_back, Action select_event)
        {
            // Clearing listeners first keeps a repeated SetUp from stacking several close handlers
            // on one button.
            button_.onClick.RemoveAllListeners();
            button_.onClick.AddListener(() =>
            {
                Close(call_back);
            });
            foreach (var button_data in button_list_)
            {
                var button = button_data.button_;
                AddButtonEvent(button, button_data.id_, select_event);
            }
        }

        public void SetCondition(EQUIP_MENU menu_type, string body)
        {
            button_list_[(int)menu_type].unlock_text_.text = body;
        }
        public void SetCondition(JOB_MENU menu_type, string body)
        {
            button_list_[(int)menu_type].unlock_text_.text = body;
        }
        public void ChangeLock(EQUIP_MENU menu_type, bool is_lock)
        {
            button_list_[(int)menu_type].lock_loot_.gameObject.SetActive(is_lock);
            button_list_[(int)menu_type].unlock_text_.gameObject.SetActive(is_lock);
        }
        public void ChangeLock(JOB_MENU menu_type, bool is_lock)
        {
            button_list_[(int)menu_type].lock_loot_.gameObject.SetActive(is_lock);
            // Unlike the equip overload, the job menu always hides the condition text, whatever
            // is_lock is.
            button_list_[(int)menu_type].unlock_text_.gameObject.SetActive(false);
        }

        public void StartUnlockAnimation(EQUIP_MENU menu_type)
        {
            // Plays the lock's "open" state and hides the mask and condition text at once, without
            // waiting for the animation to finish.
            button_list_[(int)menu_type].lock_animator_.Play("open");
            button_list_[(int)menu_type].button_mask_.gameObject.SetActive(false);
            button_list_[(int)menu_type].unlock_text_.gameObject.SetActive(false);
        }
        public void StartUnlockAnimation(JOB_MENU menu_type)
        {
            button_list_[(int)menu_type].lock_animator_.Play("open");
            button_list_[(int)menu_type].button_mask_.gameObject.SetActive(false);
            button_list_[(int)menu_type].unlock_text_.gameObject.SetActive(false);
        }

        private void AddButtonEvent(Button button, int id, Action select_event)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // The index is set before select_event runs so the handler sees the tapped
                // button's id.
                SelectButtonIndex = id;
                select_event();
            });
        }
    }
}
