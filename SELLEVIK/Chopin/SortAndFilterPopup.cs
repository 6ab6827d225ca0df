/*
 * Runs a sort-and-filter popup. Awake builds a toggle for each listed sort type, each job and each
 * faith type, and maps every prefab toggle to the enum value or id it stands for. Start subscribes
 * those toggles so that each change is written into the SortAndFilterInfo passed to Setup. The
 * handlers tie each filter group's "all" toggle to an empty filter set: ticking a specific toggle
 * clears "all", emptying the set turns "all" back on, and turning "all" on resets the set. Open
 * creates fresh OnExecute, OnCancel and OnSelectedCondition subjects and Close completes them, so
 * callers must subscribe after each Open. Setup then copies the info's sort and filters onto the
 * toggles and hides sections that are not enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin {

/// <summary>
/// The popup's state lives in two places, the toggles held by ui_ and the filter sets inside info_.
/// The Change and Reset methods keep the two in step in both directions: toggle events update
/// info_, and Reset methods turn toggles off.
/// </summary>
public class SortAndFilterPopup : CpApplicationPopupUIBase {
    /// <summary>
    /// Holds the bound scene references plus the lookup tables Awake builds from them. Every
    /// handler reads its toggle-to-value maps from here, so these tables must be complete before
    /// Start subscribes.
    /// </summary>
    private readonly UiComponents ui_ = new UiComponents();
    /// <summary>
    /// Sort types that get a generated toggle under ui_.sort, created in this order. Sort toggles
    /// that already exist in the two prefab groups are not listed here; Awake adds them from their
    /// names.
    /// </summary>
    private readonly List<SortAndFilterInfo.SORT_TYPE> sort_list_ = new List<SortAndFilterInfo.SORT_TYPE>() {
        SortAndFilterInfo.SORT_TYPE.GET_DATE,
        SortAndFilterInfo.SORT_TYPE.RECORD_DATE,
        SortAndFilterInfo.SORT_TYPE.RESET_DATE,
        SortAndFilterInfo.SORT_TYPE.EQUIPPED,
        SortAndFilterInfo.SORT_TYPE.LEVEL,
        SortAndFilterInfo.SORT_TYPE.RARITY,
        SortAndFilterInfo.SORT_TYPE.IL,
        SortAndFilterInfo.SORT_TYPE.DEADLINE,
        SortAndFilterInfo.SORT_TYPE.SETTED_FAITH,
        SortAndFilterInfo.SORT_TYPE.MAX_LEVEL,
    };
    /// <summary>
    /// Setup must assign this before any toggle event reaches a Change or Reset method, because all
    /// of those methods write into it.
    /// </summary>
    private SortAndFilterInfo info_;

    /// <summary>
    /// Emits the edited info when OK is clicked. A new subject replaces this one on each Open, so a
    /// subscription made before an Open does not receive later clicks.
    /// </summary>
    public Subject<SortAndFilterInfo> OnExecute { get; private set; }
    /// <summary>
    /// Emits a bare signal on Cancel. The popup itself does not roll back the changes already
    /// written into info_.
    /// </summary>
    public Subject<Unit> OnCancel { get; private set; }
    /// <summary>
    /// Emits a bare signal when any sort toggle, filter toggle, "all" toggle or the filter reset
    /// button is clicked. It carries no data, only the fact that the user touched a condition.
    /// </summary>
    public Subject<Unit> OnSelectedCondition { get; private set; }

    /// <summary>
    /// Builds every toggle and lookup table once. Start, which Unity runs after Awake, subscribes
    /// only to what exists here, so a toggle added after Awake gets no handler.
    /// </summary>
    void Awake()
    {
        // ui_ must be filled first, because every step below reads its fields.
        this.Bind(ui_, transform);

        // Creates one toggle per entry of sort_list_, sets it up with the ui_.sort ToggleGroup,
        // and records which sort type it selects.
        sort_list_.ForEach((SortAndFilterInfo.SORT_TYPE sort_type) => 
        {
            SortAndFilterSortToggle toggle = SortAndFilterSortToggle.Create(ui_.sort.gameObject);
            toggle.SetUp(sort_type, ui_.sort);
            ui_.sort_toggles.Add(toggle.ExtendToggle, sort_type);
        });

        // Prefab sort toggles take their sort type from the number after the last underscore in
        // their name. For example, a toggle named Sort_7 maps to SORT_TYPE value 7. They are also
        // kept in a list so that SetEnableSort can hide the whole group.
        ui_.equipment_status_sort.TryGetComponentsInChildren((ExtendToggle[] toggles) => 
        {
            foreach(ExtendToggle toggle in toggles)
            {
                ui_.sort_toggles.Add(toggle, (SortAndFilterInfo.SORT_TYPE)GetIdFromGameObjectName(toggle.name));
            }

            ui_.equipment_status_sort_toggles.AddRange(toggles);
        });

        // The element value sort group is handled the same way, with its own list for
        // SetEnableSort.
        ui_.equipment_element_value_sort.TryGetComponentsInChildren((ExtendToggle[] toggles) => 
        {
            foreach(ExtendToggle toggle in toggles)
            {
                ui_.sort_toggles.Add(toggle, (SortAndFilterInfo.SORT_TYPE)GetIdFromGameObjectName(toggle.name));
            }

            ui_.equipment_element_value_toggles.AddRange(toggles);
        });
        
        // Scrolling stays off until the completion callback in OpenAnimation turns it back on.
        ui_.scroll.enabled = false;

        // Maps each filter category to the section that SetEnableFilter shows or hides. A category
        // without an entry here is never shown or hidden by SetEnableFilter.
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.JOB, ui_.job_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_POSITION, ui_.equipment_position_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.EXCHANGEABLE, ui_.exchangeable_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.ELEMENT, ui_.element_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_TYPE, ui_.equipment_type_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.ABILITY_TYPE, ui_.ability_type_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.ABILITY_RANGE_TYPE, ui_.ability_range_type_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.ABILITY_COMMAND_ATTACK_ACTION_TYPE, ui_.ability_command_attack_action_type_filter);
        ui_.filter_container.Add(SortAndFilterInfo.FILTER_TYPE.FAITH_TYPE, ui_.faith_type_filter);

        // Creates one toggle per job, in the order GetSortedJobList returns them, each keyed to
        // its JobId. Those ids are the values that go into info_.JobFilters.
        JobTablePeer.GetSortedJobList().ToList().ForEach
        (
            (JobTable.JobData job_data) => 
            {
                SortAndFilterJobToggle toggle = SortAndFilterJobToggle.Create(this, ui_.job_toggle_box.gameObject);
                toggle.SetUp(job_data);
                ui_.job_toggles.Add(toggle.GetComponent<ExtendToggle>(), toggle.JobData.JobId);
            }
        );

        // Equipment position toggles are identified by reference, not by name. Each of toggle_1 to
        // toggle_6 stands for a group of positions, so a single click adds or removes several
        // filter values at once.
        ui_.equipment_position_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) => 
            {
                foreach(ExtendToggle toggle in toggles)
                {
                    // The "all" toggle is left out of the map, so the All checks in Start look
                    // only at the specific toggles.
                    if(toggle == ui_.equipment_position_toggle_all)
                    {
                        continue;
                    }
                    
                    // Any child toggle other than toggle_1 to toggle_6 gets an empty list. It
                    // stays in the map but changes no filter.
                    List<EnumDefine.EQUIPMENT_POS> equipment_position_list = new List<EnumDefine.EQUIPMENT_POS>();

                    // toggle_1 covers all five hand and weapon positions, so one tick filters on
                    // all five.
                    if(toggle == ui_.equipment_position_toggle_1)
                    {
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.ONE_HANDED_SWORD);
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.LEFT_HANDED_SWORD);
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.TWO_HANDED_SWORD);
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.TWO_HANDED);
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.DUAL_SWORD_FLOW);
                    }
                    else if(toggle == ui_.equipment_position_toggle_2)
                    {
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.HEAD);
                    }
                    else if(toggle == ui_.equipment_position_toggle_3)
                    {
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.BODY);
                    }
                    else if(toggle == ui_.equipment_position_toggle_4)
                    {
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.HAND);
                    }
                    else if(toggle == ui_.equipment_position_toggle_5)
                    {
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.LEG);
                    }
                    else if(toggle == ui_.equipment_position_toggle_6)
                    {
                        // toggle_6 is the other grouped entry and covers both GRIP and SHIELD.
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.GRIP);
                        equipment_position_list.Add(EnumDefine.EQUIPMENT_POS.SHIELD);
                    }

                    // Start iterates this same list object and Setup tests it with Any.
                    ui_.equipment_position_toggles.Add(toggle, equipment_position_list);
                }
            }
        );

        // The exchangeable, element, equipment type and ability type toggles take their value from
        // the number at the end of their name, in the same way as the prefab sort toggles.
        ui_.exchangeable_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) => 
            {
                foreach(ExtendToggle toggle in toggles)
                {
                    if(toggle == ui_.exchangeable_toggle_all)
                    {
                        continue;
                    }

                    ui_.exchangeable_toggles.Add(toggle, (SortAndFilterInfo.EXCHANGEABLE_FILTER)GetIdFromGameObjectName(toggle.name));
                }
            }
        );

        ui_.element_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) => 
            {
                foreach(ExtendToggle toggle in toggles)
                {
                    if(toggle == ui_.element_toggle_all)
                    {
                        continue;
                    }

                    // The cast to Element is not range-checked: whatever integer the name ends
                    // with becomes the key's value.
                    ui_.element_toggles.Add(toggle, (EnumDefine.Element)GetIdFromGameObjectName(toggle.name));
                }
            }
        );

        ui_.equipment_type_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) => 
            {
                foreach(ExtendToggle toggle in toggles)
                {
                    if(toggle == ui_.equipment_type_toggle_all)
                    {
                        continue;
                    }

                    ui_.equipment_type_toggles.Add(toggle, (EnumDefine.EQUIPMENT_TYPE)GetIdFromGameObjectName(toggle.name));
                }
            }
        );

        ui_.ability_type_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) => 
            {
                foreach(ExtendToggle toggle in toggles)
                {
                    if(toggle == ui_.ability_type_toggle_all)
                    {
                        continue;
                    }

                    ui_.ability_type_toggles.Add(toggle, (EnumDefine.ABILITY_TYPE)GetIdFromGameObjectName(toggle.name));
                }
            }
        );

        // Range toggles split the range types into two hand-picked groups: single-target types
        // under toggle_1 and multi-target types under toggle_2. Any other toggle maps to an empty
        // list.
        ui_.ability_range_type_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) => 
            {
                foreach(ExtendToggle toggle in toggles)
                {
                    if(toggle == ui_.ability_range_type_toggle_all)
                    {
                        continue;
                    }

                    List<EnumDefine.ABILITY_RANGE_TYPE> ability_range_type_list = new List<EnumDefine.ABILITY_RANGE_TYPE>();

                    if(toggle == ui_.ability_range_type_toggle_1)
                    {
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.ENEMY_SINGLE_FIXED);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.PLAYER_SINGLE_FIXED);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.SELF_SINGLE_FIXED);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.ENEMY_SINGLE_RANDOM);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.PLAYER_SINGLE_RANDOM_NOSELF);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.PLAYER_SINGLE_RANDOM);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.FIELD_SINGLE_RANDOM_NOSELF);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.FIELD_SINGLE_RANDOM);
                    }
                    else if(toggle == ui_.ability_range_type_toggle_2)
                    {
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.ENEMY_ALL_FIXED);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.PLAYER_ALL_FIXED);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.ENEMY_ALL_RANDOM);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.PLAYER_SOMEONE_RANDOM_NOSELF);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.PLAYER_SOMEONE_RANDOM);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.FIELD_SOMEONE_RANDOM_NOSELF);
                        ability_range_type_list.Add(EnumDefine.ABILITY_RANGE_TYPE.FIELD_SOMEONE_RANDOM);
                    }

                    ui_.ability_range_type_toggles.Add(toggle, ability_range_type_list);
                }
            }
        );

        // Each attack action toggle takes one type from its name, except toggle_5. toggle_5 starts
        // with an empty list and, after the loop, receives every type that no other toggle
        // claimed.
        ui_.ability_command_attack_action_type_filter.TryGetComponentsInChildren(
            (ExtendToggle[] toggles) =>
            {
                // This variable is reused: first for each toggle's new list, then as the out
                // target that fetches the list stored for toggle_5.
                List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE> ability_command_attack_action_type_list;
                List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE> allocated_enum_list = new List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>();

                foreach(ExtendToggle toggle in toggles)
                {
                    if(toggle == ui_.ability_command_attack_action_type_toggle_all)
                    {
                        continue;
                    }

                    ability_command_attack_action_type_list = new List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>();
                    
                    if(toggle != ui_.ability_command_attack_action_type_toggle_5)
                    {
                        EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE type = (EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE)GetIdFromGameObjectName(toggle.name);
                        ability_command_attack_action_type_list.Add(type);
                        // Records every type already given to a named toggle, so the fill step
                        // below can skip it.
                        allocated_enum_list.Add(type);
                    }
                    
                    ui_.ability_command_attack_action_type_toggles.Add(toggle, ability_command_attack_action_type_list);
                }
                
                // 5番目のトグルには他のトグルに割り当てられていないタイプをすべて割り当てる
                List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE> attack_action_type_list = EnumDefine.ConvertToEnumList<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>();

                // TryGetValue returns the very list stored for toggle_5, so adding to it fills
                // that map entry in place. If toggle_5 is not among the children, nothing is
                // added. Example: if the other toggles carry types 1, 2 and 3 and the enum list
                // holds 1 to 6, toggle_5 ends up with 4, 5 and 6.
                if(ui_.ability_command_attack_action_type_toggles.TryGetValue(ui_.ability_command_attack_action_type_toggle_5, out ability_command_attack_action_type_list))
                {
                    attack_action_type_list.ForEach((EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE type) =>
                    {
                        if(!allocated_enum_list.Contains(type))
                        {
                            ability_command_attack_action_type_list.Add(type);
                        }
                    });
                }
            }
        );

        // Creates one toggle per faith type row, keyed to its FaithTypeId, which is the value
        // stored in info_.FaithTypeFilters.
        FaithTypeTablePeer.GetTable().GetAllData.ForEach(
            (FaithTypeTable.FaithTypeData faith_type_data) => 
            {
                SortAndFilterFaithTypeToggle toggle = SortAndFilterFaithTypeToggle.Create(ui_.faith_type_toggle_box.gameObject);
                toggle.SetUp(faith_type_data);
                ui_.faith_type_toggles.Add(toggle.GetComponent<ExtendToggle>(), toggle.FaithTypeData.FaithTypeId);
            }
        );
    }

    /// <summary>
    /// Wires every toggle built in Awake. Value changes write into info_ through the Change and
    /// Reset methods, while click callbacks only raise OnSelectedCondition. The lambdas read the
    /// OnSelectedCondition property when they fire, so they reach whichever subject the latest Open
    /// created.
    /// </summary>
    void Start()
    {
        foreach(KeyValuePair<ExtendToggle, SortAndFilterInfo.SORT_TYPE> toggle_info in ui_.sort_toggles)
        {
            // Only the switch to on is acted on. When another sort is chosen, the toggle being
            // turned off therefore does not overwrite SortType.
            toggle_info.Key.OnValueChangedAsObservable().Where((bool state) => state).Subscribe((bool _) => ChangeSort(toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // "All" cannot stay off while every job toggle is off. In that case this handler turns it
        // back on, which re-enters the handler with state true and resets the job filter.
        ui_.job_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.job_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.job_toggle_all.isOn = true;
                }

                if(state)
                {
                    // Clears info_.JobFilters and turns off every job toggle. Each of those
                    // turn-offs runs ChangeJobIdFilter(false), which leaves "all" on because the
                    // set is already empty.
                    ResetJobIdFilter();
                }
            }
        );

        ui_.job_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, int> toggle_info in ui_.job_toggles)
        {
            // Both directions are handled: on adds the job id and turns "all" off; off removes the
            // id and may turn "all" back on.
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => ChangeJobIdFilter(state, toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // Applies the same "all" rules as the job group, here for equipment positions.
        ui_.equipment_position_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.equipment_position_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.equipment_position_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetEquipmentPositionFilter();
                }
            }
        );

        ui_.equipment_position_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, List<EnumDefine.EQUIPMENT_POS>> toggle_info in ui_.equipment_position_toggles)
        {
            // A grouped toggle applies its state to every position in its list. For toggle_1 that
            // is five Add or Remove calls, and "all" comes back on only after the last removal
            // empties the set.
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => 
                {
                    toggle_info.Value.ForEach((EnumDefine.EQUIPMENT_POS equipment_position) => ChangeEquipmentPositionFilter(state, equipment_position));
                }
            );

            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // The exchangeable group repeats the job group's pattern with its own map and its own
        // Change and Reset methods.
        ui_.exchangeable_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.exchangeable_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.exchangeable_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetExchangeableFilter();
                }
            }
        );

        ui_.exchangeable_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, SortAndFilterInfo.EXCHANGEABLE_FILTER> toggle_info in ui_.exchangeable_toggles)
        {
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => ChangeExchangeableFilter(state, toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // The element group follows the same "all" pattern: "all" is forced on when every element
        // toggle is off, and turning it on clears ElementFilters.
        ui_.element_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.element_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.element_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetElementFilter();
                }
            }
        );

        ui_.element_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, EnumDefine.Element> toggle_info in ui_.element_toggles)
        {
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => ChangeElementFilter(state, toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // The equipment type group follows the same "all" pattern, backed by EquipmentTypeFilters.
        ui_.equipment_type_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.equipment_type_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.equipment_type_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetEquipmentTypeFilter();
                }
            }
        );

        ui_.equipment_type_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );
        
        foreach(KeyValuePair<ExtendToggle, EnumDefine.EQUIPMENT_TYPE> toggle_info in ui_.equipment_type_toggles)
        {
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => ChangeEquipmentTypeFilter(state, toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }


        // The ability type group follows the same "all" pattern, backed by AbilityTypeFilters.
        ui_.ability_type_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.ability_type_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.ability_type_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetAbilityTypeFilter();
                }
            }
        );

        ui_.ability_type_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );
        
        foreach(KeyValuePair<ExtendToggle, EnumDefine.ABILITY_TYPE> toggle_info in ui_.ability_type_toggles)
        {
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => ChangeAbilityTypeFilter(state, toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // The range group follows the same "all" pattern. Its toggles carry lists, like the
        // position group.
        ui_.ability_range_type_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.ability_range_type_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.ability_range_type_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetAbilityRangeTypeFilter();
                }
            }
        );

        ui_.ability_range_type_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, List<EnumDefine.ABILITY_RANGE_TYPE>> toggle_info in ui_.ability_range_type_toggles)
        {
            // Each range toggle adds or removes every type in its group, so toggle_1 touches eight
            // range types per change.
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) =>
                {
                    toggle_info.Value.ForEach((EnumDefine.ABILITY_RANGE_TYPE ability_range_type) => ChangeAbilityRangeTypeFilter(state, ability_range_type));
                }
            );

            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // The attack action group follows the same "all" pattern. toggle_5 may carry many types,
        // because it holds every unclaimed one.
        ui_.ability_command_attack_action_type_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.ability_command_attack_action_type_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.ability_command_attack_action_type_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetAbilityCommandAttackActionTypeFilter();
                }
            }
        );

        ui_.ability_command_attack_action_type_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>> toggle_info in ui_.ability_command_attack_action_type_toggles)
        {
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) =>
                {
                    toggle_info.Value.ForEach((EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE ability_command_attack_action_type) => ChangeAbilityCommandAttackActionTypeFilter(state, ability_command_attack_action_type));
                }
            );

            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        ui_.faith_type_toggle_all.OnValueChangedAsObservable().Where((bool state) => state).Subscribe((bool _) => ResetFaithTypeFilter());

        // The faith type group follows the job group's pattern, backed by FaithTypeFilters.
        ui_.faith_type_toggle_all.OnValueChangedAsObservable().Subscribe(
            (bool state) => 
            {
                if(ui_.faith_type_toggles.Keys.All((ExtendToggle toggle) => !toggle.isOn))
                {
                    ui_.faith_type_toggle_all.isOn = true;
                }

                if(state)
                {
                    ResetFaithTypeFilter();
                }
            }
        );

        ui_.faith_type_toggle_all.SetClickCallback(
            (ExtendToggle _) =>
            {
                OnSelectedCondition.OnNext(Unit.Default);
            }
        );

        foreach(KeyValuePair<ExtendToggle, int> toggle_info in ui_.faith_type_toggles)
        {
            toggle_info.Key.OnValueChangedAsObservable().Subscribe((bool state) => ChangeFaithTypeFilter(state, toggle_info.Value));
            toggle_info.Key.SetClickCallback(
                (ExtendToggle _) =>
                {
                    OnSelectedCondition.OnNext(Unit.Default);
                }
            );
        }

        // Reset raises OnSelectedCondition and clears every filter group. OK emits info_, and
        // Cancel emits only a signal.
        ui_.filter_reset_button.OnClickAsObservable().Subscribe(OnClick_FilterReset);
        ui_.ok_button.OnClickAsObservable().Subscribe(OnClick_OkButton);
        ui_.cancel_button.OnClickAsObservable().Subscribe(OnClick_CancelButton);
    }

    /// <summary>
    /// base.Open runs only when the popup is not already open, but the three subjects are recreated
    /// on every call. AddTo ties each subject to this GameObject, so UniRx disposes it when the
    /// object is destroyed.
    /// </summary>
    public override void Open()
    {
        if(!IsOpened)
        {
            base.Open();
        }

        OnExecute = new Subject<SortAndFilterInfo>();
        OnExecute.AddTo(base.gameObject);
        OnCancel = new Subject<Unit>();
        OnCancel.AddTo(base.gameObject);
        OnSelectedCondition = new Subject<Unit>();
        OnSelectedCondition.AddTo(base.gameObject);
    }

    public override void OpenAnimation(Action callback)
    {
        // Scrolling is enabled only after the base animation finishes, and then the caller's
        // callback runs.
        base.OpenAnimation(() => 
        {
            ui_.scroll.enabled = true;
            callback.Invoke();
        });
    }

    /// <summary>
    /// Completing the subjects ends every subscription made since the last Open. The next Open
    /// creates new subjects.
    /// </summary>
    public override void Close()
    {
        base.Close();

        OnExecute.OnCompleted();
        OnCancel.OnCompleted();
        OnSelectedCondition.OnCompleted();
    }

    /// <summary>
    /// Points the popup at info and mirrors its contents onto the toggles. The enable lists default
    /// to null, which leaves the current visibility of the sort and filter sections unchanged.
    /// Because Start has subscribed the toggles, an isOn assignment here can run the same handlers
    /// a user change would, and those handlers write into info_.
    /// </summary>
    public void Setup(SortAndFilterInfo info, List<SortAndFilterInfo.SORT_TYPE> enable_sort_type_list = null, List<SortAndFilterInfo.FILTER_TYPE> enable_filter_category_list = null)
    {
        info_ = info;

        // ソート有効設定と現在のソート設定を反映する
        SetEnableSort(enable_sort_type_list);
        
        // Only the toggle whose type equals info_.SortType is switched on. No toggle is switched
        // off here, and if none matches, the toggles stay as they were.
        foreach(KeyValuePair<ExtendToggle, SortAndFilterInfo.SORT_TYPE> toggle_info in ui_.sort_toggles)
        {
            if(toggle_info.Value == info_.SortType)
            {
                toggle_info.Key.isOn = true;
            }
        }

        // フィルタ有効設定と現在のフィルタ設定を反映する
        SetEnableFilter(enable_filter_category_list);
        
        // 職業ID
        if(info_.JobFilters.Count <= 0)
        {
            // An empty set is shown as every job toggle off and "all" on.
            foreach(ExtendToggle toggle in ui_.job_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.job_toggle_all.isOn = true;
        }
        else
        {
            // With filters present, "all" is cleared first, then each job toggle is set from
            // whether its id is in the set.
            ui_.job_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, int> toggle_info in ui_.job_toggles)
            {
                toggle_info.Key.isOn = info_.JobFilters.Contains(toggle_info.Value);
            }
        }

        // 装備部位
        if(info_.EquipmentPositionFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.equipment_position_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.equipment_position_toggle_all.isOn = true;
        }
        else
        {
            ui_.equipment_position_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, List<EnumDefine.EQUIPMENT_POS>> toggle_info in ui_.equipment_position_toggles)
            {
                // A grouped toggle shows as on if any one of its positions is in the set. For
                // example, a set holding only HEAD turns toggle_2 on and leaves toggle_1 off.
                toggle_info.Key.isOn = toggle_info.Value.Any((EnumDefine.EQUIPMENT_POS equipment_position) => info_.EquipmentPositionFilters.Contains(equipment_position));
            }
        }

        // 交換許可
        if(info_.ExchangeableFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.exchangeable_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.exchangeable_toggle_all.isOn = true;
        }
        else
        {
            ui_.exchangeable_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, SortAndFilterInfo.EXCHANGEABLE_FILTER> toggle_info in ui_.exchangeable_toggles)
            {
                // Exchangeable, element, equipment type and ability type toggles each map to one
                // value, so a plain Contains decides their state.
                toggle_info.Key.isOn = info_.ExchangeableFilters.Contains(toggle_info.Value);
            }
        }

        // 属性
        if(info_.ElementFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.element_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.element_toggle_all.isOn = true;
        }
        else
        {
            ui_.element_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, EnumDefine.Element> toggle_info in ui_.element_toggles)
            {
                toggle_info.Key.isOn = info_.ElementFilters.Contains(toggle_info.Value);
            }
        }

        // 装備タイプ
        if(info_.EquipmentTypeFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.equipment_type_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.equipment_type_toggle_all.isOn = true;
        }
        else
        {
            ui_.equipment_type_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, EnumDefine.EQUIPMENT_TYPE> toggle_info in ui_.equipment_type_toggles)
            {
                toggle_info.Key.isOn = info_.EquipmentTypeFilters.Contains(toggle_info.Value);
            }
        }

        if(info_.AbilityTypeFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.ability_type_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.ability_type_toggle_all.isOn = true;
        }
        else
        {
            ui_.ability_type_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, EnumDefine.ABILITY_TYPE> toggle_info in ui_.ability_type_toggles)
            {
                toggle_info.Key.isOn = info_.AbilityTypeFilters.Contains(toggle_info.Value);
            }
        }

        // 能力効果範囲タイプ
        if(info_.AbilityRangeTypeFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.ability_range_type_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.ability_range_type_toggle_all.isOn = true;
        }
        else
        {
            ui_.ability_range_type_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, List<EnumDefine.ABILITY_RANGE_TYPE>> toggle_info in ui_.ability_range_type_toggles)
            {
                // Range toggles are shown as on when any type in their group is filtered, in the
                // same way as positions.
                toggle_info.Key.isOn = toggle_info.Value.Any((EnumDefine.ABILITY_RANGE_TYPE ability_range_type) => info_.AbilityRangeTypeFilters.Contains(ability_range_type));
            }
        }

        // 能力指令時行動タイプ
        if(info_.AbilityCommandAttackActionTypeFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.ability_command_attack_action_type_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.ability_command_attack_action_type_toggle_all.isOn = true;
        }
        else
        {
            ui_.ability_command_attack_action_type_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>> toggle_info in ui_.ability_command_attack_action_type_toggles)
            {
                // toggle_5 shows as on if any of its unclaimed types is in the set.
                toggle_info.Key.isOn = toggle_info.Value.Any((EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE ability_command_attack_action_type) => info_.AbilityCommandAttackActionTypeFilters.Contains(ability_command_attack_action_type));
            }
        }

        // 信心タイプ
        if(info_.FaithTypeFilters.Count <= 0)
        {
            foreach(ExtendToggle toggle in ui_.faith_type_toggles.Keys)
            {
                toggle.isOn = false;
            }

            ui_.faith_type_toggle_all.isOn = true;
        }
        else
        {
            ui_.faith_type_toggle_all.isOn = false;

            foreach(KeyValuePair<ExtendToggle, int> toggle_info in ui_.faith_type_toggles)
            {
                // Faith toggles are set from whether their FaithTypeId is in the set.
                toggle_info.Key.isOn = info_.FaithTypeFilters.Contains(toggle_info.Value);
            }
        }
    }

    /// <summary>
    /// A null or empty list leaves every sort toggle's visibility as it is, so this method cannot
    /// hide all sorts. Otherwise a sort toggle stays active only if its type is in the list.
    /// </summary>
    public void SetEnableSort(List<SortAndFilterInfo.SORT_TYPE> sort_type_list)
    {
        if(sort_type_list == null || sort_type_list.Count <= 0)
        {
            return;
        }

        // This loop covers both the generated toggles and the prefab group toggles, since all of
        // them are in sort_toggles.
        foreach(KeyValuePair<ExtendToggle, SortAndFilterInfo.SORT_TYPE> toggle_info in ui_.sort_toggles)
        {
            toggle_info.Key.gameObject.SetActive(sort_type_list.Contains(toggle_info.Value));
        }

        // A prefab sort group is hidden when none of its toggles remained active, so an empty
        // group header never shows. Each toggle's own active flag is checked, so a group hidden
        // earlier can be shown again.
        ui_.equipment_status_sort.gameObject.SetActive(ui_.equipment_status_sort_toggles.FindAll((ExtendToggle toggle) => toggle.enabled && toggle.gameObject.activeSelf).Count > 0);
        ui_.equipment_element_value_sort.gameObject.SetActive(ui_.equipment_element_value_toggles.FindAll((ExtendToggle toggle) => toggle.enabled && toggle.gameObject.activeSelf).Count > 0);
    }

    /// <summary>
    /// Wraps one sort type in a list, so that only that sort stays visible.
    /// </summary>
    public void SetEnableSort(SortAndFilterInfo.SORT_TYPE sort_type)
    {
        List<SortAndFilterInfo.SORT_TYPE> list = new List<SortAndFilterInfo.SORT_TYPE>();
        list.Add(sort_type);
        
        SetEnableSort(list);
    }

    /// <summary>
    /// Unlike SetEnableSort, an empty list hides every filter section, while null leaves all
    /// sections as they are. Otherwise a section is visible only if its category is listed.
    /// </summary>
    public void SetEnableFilter(List<SortAndFilterInfo.FILTER_TYPE> filter_category_list)
    {
        if(filter_category_list == null)
        {
            return;
        }

        if(filter_category_list.Count <= 0)
        {
            foreach(Transform filter in ui_.filter_container.Values)
            {
                filter.gameObject.SetActive(false);
            }

            return;
        }

        foreach(KeyValuePair<SortAndFilterInfo.FILTER_TYPE, Transform> filter_info in ui_.filter_container)
        {
            filter_info.Value.gameObject.SetActive(filter_category_list.Contains(filter_info.Key));
        }
    }

    /// <summary>
    /// Wraps one filter category in a list, so that only that section stays visible.
    /// </summary>
    public void SetEnableFilter(SortAndFilterInfo.FILTER_TYPE filter_category)
    {
        List<SortAndFilterInfo.FILTER_TYPE> list = new List<SortAndFilterInfo.FILTER_TYPE>();
        list.Add(filter_category);
        
        SetEnableFilter(list);
    }

    // ソートを変更する
    private void ChangeSort(SortAndFilterInfo.SORT_TYPE sort_type)
    {
        // Reached only when a sort toggle turns on, through the Where filter set up in Start.
        info_.SortType = sort_type;
    }

    // フィルタをリセットする
    private void ResetFilter()
    {
        // Clears every filter group in turn, and each Reset also turns that group's toggles off.
        // SortType is left unchanged.
        ResetJobIdFilter();

        // 装備部位
        ResetEquipmentPositionFilter();

        // 交換許可
        ResetExchangeableFilter();

        // 属性
        ResetElementFilter();

        // 装備タイプ
        ResetEquipmentTypeFilter();

        // 能力タイプ
        ResetAbilityTypeFilter();

        // 能力効果範囲タイプ
        ResetAbilityRangeTypeFilter();

        // 能力指令時行動タイプ
        ResetAbilityCommandAttackActionTypeFilter();

        // 信心タイプ
        ResetFaithTypeFilter();
    }

    // 職業ID
    private void ChangeJobIdFilter(bool state, int job_id)
    {
        // Turning a toggle on adds the id and switches "all" off.
        if(state)
        {
            info_.AddJobIdFilter(job_id);
            ui_.job_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveJobIdFilter(job_id);
            // |= can turn "all" on but never off. Example: with jobs 3 and 5 selected, unticking 5
            // leaves one filter and "all" unchanged; unticking 3 empties the set and turns "all"
            // on.
            ui_.job_toggle_all.isOn |= (info_.JobFilters.Count <= 0);
        }
    }

    private void ResetJobIdFilter()
    {
        // The set is cleared before the toggles are turned off, so each ChangeJobIdFilter(false)
        // they trigger finds the set already empty.
        info_.ResetJobIdFilter();

        foreach(ExtendToggle toggle in ui_.job_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    // 装備部位
    private void ChangeEquipmentPositionFilter(bool state, EnumDefine.EQUIPMENT_POS equipment_position)
    {
        // The position toggle handler calls this once per position, so grouped toggles add or
        // remove several values.
        if(state)
        {
            info_.AddEquipmentPositionFilter(equipment_position);
            ui_.equipment_position_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveEquipmentPositionFilter(equipment_position);
            // "All" comes on only when no position remains in the set, which for a grouped toggle
            // happens after its last position is removed.
            ui_.equipment_position_toggle_all.isOn |= (info_.EquipmentPositionFilters.Count <= 0);
        }
    }
    private void ResetEquipmentPositionFilter()
    {
        // The set is cleared first, so the toggle-off callbacks that follow see an empty set.
        info_.ResetEquipmentPositionFilter();

        foreach(ExtendToggle toggle in ui_.equipment_position_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    // 交換許可
    private void ChangeExchangeableFilter(bool state, SortAndFilterInfo.EXCHANGEABLE_FILTER exchangeable)
    {
        if(state)
        {
            info_.AddExchangeableFilter(exchangeable);
            ui_.exchangeable_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveExchangeableFilter(exchangeable);
            // "All" turns on only when the last exchangeable value is removed.
            ui_.exchangeable_toggle_all.isOn |= (info_.ExchangeableFilters.Count <= 0);
        }
    }
    private void ResetExchangeableFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetExchangeableFilter();

        foreach(ExtendToggle toggle in ui_.exchangeable_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    // 属性
    private void ChangeElementFilter(bool state, EnumDefine.Element element)
    {
        if(state)
        {
            info_.AddElementFilter(element);
            ui_.element_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveElementFilter(element);
            // "All" turns on only when the last element is removed.
            ui_.element_toggle_all.isOn |= (info_.ElementFilters.Count <= 0);
        }
    }

    private void ResetElementFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetElementFilter();

        foreach(ExtendToggle toggle in ui_.element_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    // 装備タイプ
    private void ChangeEquipmentTypeFilter(bool state, EnumDefine.EQUIPMENT_TYPE equipment_type)
    {
        if(state)
        {
            info_.AddEquipmentTypeFilter(equipment_type);
            ui_.equipment_type_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveEquipmentTypeFilter(equipment_type);
            // "All" turns on only when the last equipment type is removed.
            ui_.equipment_type_toggle_all.isOn |= (info_.EquipmentTypeFilters.Count <= 0);
        }
    }

    private void ResetEquipmentTypeFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetEquipmentTypeFilter();

        foreach(ExtendToggle toggle in ui_.equipment_type_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    // 能力タイプ
    private void ChangeAbilityTypeFilter(bool state, EnumDefine.ABILITY_TYPE ability_type)
    {
        if(state)
        {
            info_.AddAbilityTypeFilter(ability_type);
            ui_.ability_type_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveAbilityTypeFilter(ability_type);
            // "All" turns on only when the last ability type is removed.
            ui_.ability_type_toggle_all.isOn |= (info_.AbilityTypeFilters.Count <= 0);
        }
    }

    private void ResetAbilityTypeFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetAbilityTypeFilter();

        foreach(ExtendToggle toggle in ui_.ability_type_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    // 能力効果範囲タイプ
    private void ChangeAbilityRangeTypeFilter(bool state, EnumDefine.ABILITY_RANGE_TYPE ability_range_type)
    {
        if(state)
        {
            // Called once per range type in the toggle's group.
            info_.AddAbilityRangeTypeFilter(ability_range_type);
            ui_.ability_range_type_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveAbilityRangeTypeFilter(ability_range_type);
            // "All" turns on only when no range type remains in the set.
            ui_.ability_range_type_toggle_all.isOn |= (info_.AbilityRangeTypeFilters.Count <= 0);
        }
    }

    private void ResetAbilityRangeTypeFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetAbilityRangeTypeFilter();

        foreach(ExtendToggle toggle in ui_.ability_range_type_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }
    
    // 能力指令時行動タイプ
    private void ChangeAbilityCommandAttackActionTypeFilter(bool state, EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE ability_command_attack_action_type)
    {
        if(state)
        {
            // For toggle_5, this runs once for each unclaimed type.
            info_.AddAbilityCommandAttackActionTypeFilter(ability_command_attack_action_type);
            ui_.ability_command_attack_action_type_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveAbilityCommandAttackActionTypeFilter(ability_command_attack_action_type);
            // "All" turns on only when no attack action type remains in the set.
            ui_.ability_command_attack_action_type_toggle_all.isOn |= (info_.AbilityCommandAttackActionTypeFilters.Count <= 0);
        }
    }

    private void ResetAbilityCommandAttackActionTypeFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetAbilityCommandAttackActionTypeFilter();

        foreach(ExtendToggle toggle in ui_.ability_command_attack_action_type_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }
    
    // 信心タイプ
    private void ChangeFaithTypeFilter(bool state, int faith_type_id)
    {
        if(state)
        {
            info_.AddFaithTypeFilter(faith_type_id);
            ui_.faith_type_toggle_all.isOn = false;
        }
        else
        {
            info_.RemoveFaithTypeFilter(faith_type_id);
            // "All" turns on only when the last faith type id is removed.
            ui_.faith_type_toggle_all.isOn |= (info_.FaithTypeFilters.Count <= 0);
        }
    }

    private void ResetFaithTypeFilter()
    {
        // Clears the set first, then turns the toggles off.
        info_.ResetFaithTypeFilter();

        foreach(ExtendToggle toggle in ui_.faith_type_toggles.Keys)
        {
            toggle.isOn = false;
        }
    }

    private void OnClick_FilterReset(Unit unit)
    {
        // OnSelectedCondition is raised before the filters are cleared.
        OnSelectedCondition.OnNext(Unit.Default);
        ResetFilter();
    }

    private void OnClick_OkButton(Unit unit)
    {
        // Emits the info_ object that Setup received, including every change made since then.
        OnExecute.OnNext(info_);
    }

    private void OnClick_CancelButton(Unit unit)
    {
        // No sort or filter change is undone here.
        OnCancel.OnNext(Unit.Default);
    }

    /// <summary>
    /// Returns the integer after the last underscore of a name, so Filter_Element_4 gives 4 and a
    /// name without an underscore is parsed whole. A null or empty name gives 0. A trailing part
    /// that is not a number, including an empty part after a final underscore, makes
    /// Convert.ToInt32 throw FormatException, which stops the rest of Awake.
    /// </summary>
    private int GetIdFromGameObjectName(string gameobject_name)
    {
        if(string.IsNullOrEmpty(gameobject_name))
        {
            return 0;
        }

        string[] temp = gameobject_name.Split('_');
        int id = Convert.ToInt32(temp[temp.Length - 1]);
        return id;
    }

    /// <summary>
    /// Holds scene references filled by Bind in Awake, plus NonSerialized maps that are built at
    /// runtime and used by the handlers.
    /// </summary>
    [Serializable]
    private class UiComponents : ITransformToClassBinder
    {
        /// <summary>
        /// The ToggleGroup that the generated sort toggles are created under and set up with.
        /// </summary>
        public ToggleGroup sort;
        public Transform equipment_status_sort;
        public Transform equipment_element_value_sort;
        public ScrollRect scroll;

        public Transform job_filter;
        public ExtendToggle job_toggle_all;
        public Transform job_toggle_box;

        public Transform equipment_position_filter;
        public ExtendToggle equipment_position_toggle_all;
        public ExtendToggle equipment_position_toggle_1;
        public ExtendToggle equipment_position_toggle_2;
        public ExtendToggle equipment_position_toggle_3;
        public ExtendToggle equipment_position_toggle_4;
        public ExtendToggle equipment_position_toggle_5;
        public ExtendToggle equipment_position_toggle_6;

        public Transform exchangeable_filter;
        public ExtendToggle exchangeable_toggle_all;

        public Transform element_filter;
        public ExtendToggle element_toggle_all;

        public Transform equipment_type_filter;
        public ExtendToggle equipment_type_toggle_all;

        public Transform ability_type_filter;
        public ExtendToggle ability_type_toggle_all;

        public Transform ability_range_type_filter;
        public ExtendToggle ability_range_type_toggle_all;
        public ExtendToggle ability_range_type_toggle_1;
        public ExtendToggle ability_range_type_toggle_2;

        public Transform ability_command_attack_action_type_filter;
        public ExtendToggle ability_command_attack_action_type_toggle_all;
        public ExtendToggle ability_command_attack_action_type_toggle_5;

        public Transform faith_type_filter;
        public ExtendToggle faith_type_toggle_all;
        public Transform faith_type_toggle_box;

        public Button filter_reset_button;
        public Button ok_button;
        public Button cancel_button;

        /// <summary>
        /// Prefab sort toggles of each group. They are used only to decide whether the group's
        /// container stays visible.
        /// </summary>
        [NonSerialized]
        public List<ExtendToggle> equipment_status_sort_toggles = new List<ExtendToggle>();
        [NonSerialized]
        public List<ExtendToggle> equipment_element_value_toggles = new List<ExtendToggle>();
        /// <summary>
        /// Every sort toggle, generated or prefab, mapped to the sort type it selects.
        /// </summary>
        [NonSerialized]
        public Dictionary<ExtendToggle, SortAndFilterInfo.SORT_TYPE> sort_toggles = new Dictionary<ExtendToggle, SortAndFilterInfo.SORT_TYPE>();
        /// <summary>
        /// Filter category mapped to its section, used by SetEnableFilter.
        /// </summary>
        [NonSerialized]
        public Dictionary<SortAndFilterInfo.FILTER_TYPE, Transform> filter_container = new Dictionary<SortAndFilterInfo.FILTER_TYPE, Transform>();

        /// <summary>
        /// Generated job toggles mapped to their JobId.
        /// </summary>
        [NonSerialized]
        public Dictionary<ExtendToggle, int> job_toggles = new Dictionary<ExtendToggle, int>();

        /// <summary>
        /// Position toggles mapped to their position groups. Entries are never empty for toggle_1
        /// to toggle_6.
        /// </summary>
        [NonSerialized]
        public Dictionary<ExtendToggle, List<EnumDefine.EQUIPMENT_POS>> equipment_position_toggles = new Dictionary<ExtendToggle, List<EnumDefine.EQUIPMENT_POS>>();

        [NonSerialized]
        public Dictionary<ExtendToggle, SortAndFilterInfo.EXCHANGEABLE_FILTER> exchangeable_toggles = new Dictionary<ExtendToggle, SortAndFilterInfo.EXCHANGEABLE_FILTER>();
        [NonSerialized]
        public Dictionary<ExtendToggle, EnumDefine.Element> element_toggles = new Dictionary<ExtendToggle, EnumDefine.Element>();
        [NonSerialized]
        public Dictionary<ExtendToggle, EnumDefine.EQUIPMENT_TYPE> equipment_type_toggles = new Dictionary<ExtendToggle, EnumDefine.EQUIPMENT_TYPE>();
        [NonSerialized]
        public Dictionary<ExtendToggle, EnumDefine.ABILITY_TYPE> ability_type_toggles = new Dictionary<ExtendToggle, EnumDefine.ABILITY_TYPE>();
        /// <summary>
        /// Range toggles mapped to their range type groups.
        /// </summary>
        [NonSerialized]
        public Dictionary<ExtendToggle, List<EnumDefine.ABILITY_RANGE_TYPE>> ability_range_type_toggles = new Dictionary<ExtendToggle, List<EnumDefine.ABILITY_RANGE_TYPE>>();
        /// <summary>
        /// Attack action toggles mapped to their types. The entry for toggle_5 holds every type
        /// that no other toggle claimed.
        /// </summary>
        [NonSerialized]
        public Dictionary<ExtendToggle, List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>> ability_command_attack_action_type_toggles = new Dictionary<ExtendToggle, List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>>();
        /// <summary>
        /// Generated faith toggles mapped to their FaithTypeId.
        /// </summary>
        [NonSerialized]
        public Dictionary<ExtendToggle, int> faith_type_toggles = new Dictionary<ExtendToggle, int>();
    }
}

}
