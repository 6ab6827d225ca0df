/*
 * Debug panel that edits integer values by category and feeds them to
 * BattleCommandDebug.RunAbility. BattleUICommandDebug shows one menu root at a time and cycles
 * through them, and at Start it labels each value container with the category text of the same
 * index. The category's current Index picks which container AddValue changes, and UpdateAbility
 * reads ability id, level and slot from containers at the positions given by
 * EnumDefine.BATTLE_UI_COMMAND_DEBUG. BattleUICommandDebugCategory keeps a wrapping index over its
 * string list and mirrors the current entry into a Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using System.Diagnostics;

namespace SELLEVIK.Chopin
{
    internal class BattleUICommandDebug : CpBattleUIBase
    {
        /// <summary>
        /// Position in menu_root_list_ of the single visible menu root.
        /// </summary>
        int index_ = 0;
        [SerializeField]
        BattleUICommandDebugCategory category_ = null;
        [SerializeField]
        BattleCommandDebug debug_ = null;
        [SerializeField]
        List<GameObject> menu_root_list_ = new List<GameObject>();
        [SerializeField]
        List<GameObject> container_ = new List<GameObject>();

        /// <summary>
        /// Shape of a value holder: Add changes a stored integer and Get reads it back.
        /// </summary>
        public interface ICommandDebugValueContainer
        {
            void Add(int value);

            int Get();
        }

        public void Start()
        {
            // Every menu root is hidden first, then only the one at index_, 0 at start, is shown.
            foreach (var list in menu_root_list_)
            {
                list.SetActive(false);
            }

            if (menu_root_list_.Count > 0)
            {
                menu_root_list_[index_].SetActive(true);
            }

            BattleUICommandDebugValue valueui = null;
            for (int i = 0; i < container_.Count; ++i)
            {
                valueui = container_[i].GetComponent<BattleUICommandDebugValue>();

                if(valueui == null)
                {
                    continue;
                }

                // Container i gets category text i; containers past the end of the list get
                // string.Empty from GetText.
                valueui.SetBaseText(category_.GetText(i));
            }
        }

        /// <summary>
        /// Calls are compiled only when DEV_DEBUG is defined. index_ wraps to 0 after the last
        /// root, e.g. with 3 roots it goes 0, 1, 2, 0.
        /// </summary>
        [Conditional("DEV_DEBUG")]
        public void NextMenu()
        {
            menu_root_list_[index_].SetActive(false);
            index_ = (index_ + 1 >= menu_root_list_.Count) ? 0 : index_ + 1;
            menu_root_list_[index_].SetActive(true);
        }

        [Conditional("DEV_DEBUG")]
        public void AddValue(int value)
        {
            // The current category chooses the container; an index outside container_ or a
            // container without a value component is ignored.
            int index = category_.Index;
            BattleUICommandDebugValue debugvalue = null;
            if (container_.Count <= index || index < 0)
            {
                return;
            }

            debugvalue = container_[index].GetComponent<BattleUICommandDebugValue>();

            if (debugvalue == null)
            {
                return;
            }

            debugvalue.Add(value);
        }

        [Conditional("DEV_DEBUG")]
        public void UpdateAbility()
        {
            // Each enum value is cast to a container index, so the containers must be ordered to
            // match the enum.
            int ability = GetValue((int)EnumDefine.BATTLE_UI_COMMAND_DEBUG.ability_id);
            int level = GetValue((int)EnumDefine.BATTLE_UI_COMMAND_DEBUG.level);
            int idx = GetValue((int)EnumDefine.BATTLE_UI_COMMAND_DEBUG.slot_id);

            if(debug_ != null)
            {
                debug_.RunAbility(ability, level, idx);
            }
        }

        /// <summary>
        /// Returns 1 for an index outside container_ or a container without a value component, so a
        /// missing field makes RunAbility run with 1 as that id, level or slot.
        /// </summary>
        private int GetValue(int idx)
        {
            BattleUICommandDebugValue value = null;

            if(container_.Count <= idx || idx < 0)
            {
                return 1;
            }

            value = container_[idx].GetComponent<BattleUICommandDebugValue>();
            if(value == null)
            {
                return 1;
            }

            return value.Get();
        }
    }

    public class BattleUICommandDebugCategory : MonoBehaviour
    {
        [SerializeField]
        Text text_ = null;
        [SerializeField]
        List<string> category_list_ = new List<string>();
        int index_ = 0;

        public int Index
        {
            get
            {
                return index_;
            }
        }

        /// <summary>
        /// Steps forward and wraps to 0 past the end; with an empty list index_ goes 0 to 1 and
        /// back to 0.
        /// </summary>
        public void Next()
        {
            index_++;
            if (category_list_.Count <= index_)
            {
                index_ = 0;
            }

            UpdateText();
        }

        /// <summary>
        /// Steps back and wraps to the last entry; with an empty list this sets index_ to -1, which
        /// UpdateText and AddValue then skip, and the next Next brings it back to 0.
        /// </summary>
        public void Prev()
        {
            index_--;
            if (0 > index_)
            {
                index_ = category_list_.Count - 1;
            }

            UpdateText();
        }

        void UpdateText()
        {
            // Out-of-range indexes leave the Text unchanged.
            if(index_ < 0 || category_list_.Count <= index_)
            {
                return;
            }

            if(text_ == null)
            {
                return;
            }

            text_.text = category_list_[index_];
        }

        public string GetText(int i)
        {
            if (i < 0 || category_list_.Count <= i)
            {
                return string.Empty;
            }

            return category_list_[i];
        }
    }

    public class BattleUICommandDebugValueButton : MonoBehaviour
    {
        [SerializeField]
        int add_value_ = 0;
        public void PushButton()
        {
            BattleUICommandDebug ui = GameObject.FindObjectOfType<BattleUICommandDebug>();
            if(ui == null)
            {
                return;
            }
        }
    }
}
