/*
 * Shows a popup of toggle groups for automatic selection settings and converts between a
 * CpAutoSelectInfo and the toggle states. SetUp must run first: it sets each group's toggles from
 * the info's fields, and it wires the toggles and the OK and close buttons to this class's
 * handlers, which forward to the public events. GetOmakaseInfo reads the toggles that are on in
 * each group and builds a new CpAutoSelectInfo. Both methods rely on the same toggle naming: an
 * integer name in the rarity group, and in every other group the name "true" versus any other
 * name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELLEVIK
{
namespace Chopin
{
    public class CpOptionOmakasePopup : CpApplicationPopupUIBase 
    {
        /// <summary>
        /// Each setting has its own group. SetUp searches the group's child objects, including
        /// inactive ones, for CpOmakaseToggle components. GetOmakaseInfo instead asks the group for
        /// its active toggles. A toggle therefore has to sit under its group and also be registered
        /// with that group for a value to survive a SetUp followed by GetOmakaseInfo.
        /// </summary>
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup rarity_toggle_group_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup attr_toggle_group_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup skill_toggle_group_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup level_toggle_group_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup adamantite_toggle_group_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup avatar_toggle_group_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private ToggleGroup af_toggle_group_var = default;
        /// <summary>
        /// Both buttons get their click listeners from SetUp at runtime, so they do nothing before
        /// SetUp has been called.
        /// </summary>
        [Tooltip("TIPS_STRING")][SerializeField] private Button btn_ok_var = default;
        [Tooltip("TIPS_STRING")][SerializeField] private Button btn_close_var = default;

        /// <summary>
        /// Raised by the private button and toggle handlers, which check for null first, so having
        /// no subscriber is allowed.
        /// </summary>
        public event Action OnOkEvent = null;
        public event Action OnCloseEvent = null;
        public event Action ToggleTapEvent = null;

        /// <summary>
        /// おまかせ設定の情報から初期設定
        /// </summary>
        /// <param name="info"></param>
        public void SetUp(CpAutoSelectInfo info)
        {
            // The true argument includes inactive children. A toggle is turned on only when its
            // integer name equals info.max_rarity_ cast to int. For example, with a max rarity of
            // 3 and toggles named "1" to "4", only "3" ends up on. Convert.ToInt32 throws
            // FormatException on a non-numeric name, so every toggle in this group must be named
            // with a number.
            var t_rarity = rarity_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);
            foreach(var t in t_rarity)
            {
                // The handler is detached before isOn is written and reattached afterwards. Any
                // OnSelectEvent the toggle raises for this assignment therefore does not reach
                // onClickToggle, and calling SetUp again does not stack subscriptions.
                t.OnSelectEvent -= onClickToggle;
    
                    if ((int)info.max_rarity_ == System.Convert.ToInt32(t.name))
                    {
                        t.isOn = true;
                    }
                    else
                    {
                        t.isOn = false;
                    }
                    t.OnSelectEvent += onClickToggle;
                
               
                
            }

            // The six yes/no groups follow one pattern. The toggle named "true" copies the bool
            // field, and every other toggle gets the opposite value. So with is_same_attribute_
            // false, "true" goes off and a toggle with any other name, such as "false", goes on.
            var t_attr = attr_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);

            foreach (var t in t_attr)
            {
                t.OnSelectEvent -= onClickToggle;

                    if (info.is_same_attribute_)
                    {
                        if (t.name == "true")
                        {
                            t.isOn = true;
                        }
                        else
                        {
                            t.isOn = false;
                        }
                    }
                    else
                    {
                        if (t.name == "true")
                        {
                            t.isOn = false;
                        }
                        else
                        {
                            t.isOn = true;
                        }
                    }
                    t.OnSelectEvent += onClickToggle;
                

            }

            // Same pattern as the attribute group, driven by has_ability_.
            var t_skill = skill_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);
            foreach (var t in t_skill)
            {
                t.OnSelectEvent -= onClickToggle;

                    if (info.has_ability_)
                    {
                        if (t.name == "true")
                        {
                            t.isOn = true;
                        }
                        else
                        {
                            t.isOn = false;
                        }
                    }
                    else
                    {
                        if (t.name == "true")
                        {
                            t.isOn = false;
                        }
                        else
                        {
                            t.isOn = true;
                        }
                    }
                    t.OnSelectEvent += onClickToggle;
                

            }
            // Same pattern, driven by only_1_level_.
            var t_level = level_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);
            foreach (var t in t_level)
            {
                t.OnSelectEvent -= onClickToggle;

                    if (info.only_1_level_)
                    {
                        if (t.name == "true")
                        {
                            t.isOn = true;
                        }
                        else
                        {
                            t.isOn = false;
                        }
                    }
                    else
                    {
                        if (t.name == "true")
                        {
                            t.isOn = false;
                        }
                        else
                        {
                            t.isOn = true;
                        }
                    }
                    t.OnSelectEvent += onClickToggle;
                
            }
            // Same pattern, driven by only_adaman_.
            var t_adamantite = adamantite_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);
            foreach (var t in t_adamantite)
            {
                t.OnSelectEvent -= onClickToggle;

                    if (info.only_adaman_)
                    {
                        if (t.name == "true")
                        {
                            t.isOn = true;
                        }
                        else
                        {
                            t.isOn = false;
                        }
                    }
                    else
                    {

                        if (t.name == "true")
                        {
                            t.isOn = false;
                        }
                        else
                        {
                            t.isOn = true;
                        }
                    }
                    t.OnSelectEvent += onClickToggle;
                

            }
            // Same pattern, driven by has_avatar_.
            var t_avatar = avatar_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);
            foreach (var t in t_avatar)
            {
                t.OnSelectEvent -= onClickToggle;

                    if (info.has_avatar_)
                    {
                        if (t.name == "true")
                        {
                            t.isOn = true;
                        }
                        else
                        {
                            t.isOn = false;
                        }
                    }
                    else
                    {


                        if (t.name == "true")
                        {
                            t.isOn = false;
                        }
                        else
                        {
                            t.isOn = true;
                        }
                    }
                    t.OnSelectEvent += onClickToggle;
                

            }
            // Same pattern, driven by has_af_.
            var t_af = af_toggle_group_var.GetComponentsInChildren<CpOmakaseToggle>(true);
            foreach (var t in t_af)
            {
                t.OnSelectEvent -= onClickToggle;

                    if (info.has_af_)
                    {
                        if (t.name == "true")
                        {
                            t.isOn = true;
                        }
                        else
                        {
                            t.isOn = false;
                        }
                    }
                    else
                    {


                        if (t.name == "true")
                        {
                            t.isOn = false;
                        }
                        else
                        {
                            t.isOn = true;
                        }
                    }
                    t.OnSelectEvent += onClickToggle;
                



            }
            // RemoveAllListeners drops listeners added at runtime, so calling SetUp again leaves
            // one handler per button instead of adding another.
            btn_ok_var.onClick.RemoveAllListeners();
            btn_ok_var.onClick.AddListener(OnClickOkBtn);
            btn_close_var.onClick.RemoveAllListeners();
            btn_close_var.onClick.AddListener(OnClickCloseBtn);
        }

        /// <summary>
        /// Raises ToggleTapEvent only when the toggle passed in through OnSelectEvent is off at
        /// that moment. A toggle that is on produces no event, and nothing is raised while there is
        /// no subscriber.
        /// </summary>
        private void onClickToggle(CpOmakaseToggle t)
        {
            if (ToggleTapEvent != null)
            {
                if (!t.isOn)
                {
                    ToggleTapEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// Only forwards the click. The popup does not read its own settings here, so an OnOkEvent
        /// subscriber has to call GetOmakaseInfo to get them.
        /// </summary>
        private void OnClickOkBtn()
        {
            if (OnOkEvent != null) OnOkEvent();
        }

        /// <summary>
        /// Only forwards the click to OnCloseEvent, if anyone subscribes.
        /// </summary>
        private void OnClickCloseBtn()
        {
            if (OnCloseEvent != null) OnCloseEvent();
        }


        /// <summary>
        /// 現在のおまかせ設定情報をオブジェクトで返す
        /// </summary>
        /// <returns></returns>
        public CpAutoSelectInfo GetOmakaseInfo()
        {
            // Starts from a new CpAutoSelectInfo. A group with no toggle on leaves its field at
            // whatever value the CpAutoSelectInfo constructor sets.
            var t_info = new CpAutoSelectInfo();
            // ActiveToggles yields only toggles that are on. If more than one is on, the last one
            // enumerated wins, because each pass overwrites the field. A toggle named "4" gives
            // max_rarity_ = (RARITY)4, and a non-numeric name throws here just as in SetUp.
            foreach (var t in rarity_toggle_group_var.ActiveToggles())
            {
                t_info.max_rarity_ = (EnumDefine.RARITY)System.Convert.ToInt32(t.name);
            }
            // As in SetUp, only the name "true" means true, and any other name on an active toggle
            // writes false.
            foreach (var t in attr_toggle_group_var.ActiveToggles())
            {
                if (t.name == "true")
                {
                    t_info.is_same_attribute_ = true;
                }
                else
                {
                    t_info.is_same_attribute_ = false;
                }
            }
            foreach (var t in skill_toggle_group_var.ActiveToggles())
            {
                if (t.name == "true")
                {
                    t_info.has_ability_ = true;
                }
                else
                {
                    t_info.has_ability_ = false;
                }
            }
            foreach (var t in level_toggle_group_var.ActiveToggles())
            {
                if (t.name == "true")
                {
                    t_info.only_1_level_ = true;
                }
                else
                {
                    t_info.only_1_level_ = false;
                }
            }
            foreach (var t in adamantite_toggle_group_var.ActiveToggles())
            {
                if (t.name == "true")
                {
                    t_info.only_adaman_ = true;
                }
                else
                {
                    t_info.only_adaman_ = false;
                }
            }
            foreach (var t in avatar_toggle_group_var.ActiveToggles())
            {
                if (t.name == "true")
                {
                    t_info.has_avatar_ = true;
                }
                else
                {
                    t_info.has_avatar_ = false;
                }
            }
            foreach (var t in af_toggle_group_var.ActiveToggles())
            {
                if (t.name == "true")
                {
                    t_info.has_af_ = true;
                }
                else
                {
                    t_info.has_af_ = false;
                }
            }
            // Returns a fresh object each call, so changing it does not change the toggles.
            return t_info;
        }
    }
}
}
