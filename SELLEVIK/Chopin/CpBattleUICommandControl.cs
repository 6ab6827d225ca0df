/*
 * Runs the battle command panel for one bound character, from showing its ability buttons to
 * reporting the chosen ability and target. Start finds the scene services, creates the command
 * window from the prefab picked by the scene's command UI type, and registers the state machine's
 * transitions. SetUp binds a character and builds its buttons, and OpenCheck moves the machine
 * from Idle to Select. Button events and target mouse-downs feed PushButton and SelectTarget,
 * which store picks in the tmp_ fields for the nested states to read. SendID then fills
 * ability_id_ and raises OnSelectdCallBack, and OnFinishAction, Reset, ForceClose or a sealing
 * status lead back to Close. Start must run before other calls, because the state machine and the
 * window are created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleUICommandControl : CpBattleUIBase, CpBattleButtonUI.IButtonUIEventListener
    {
        /// <summary>
        /// Sentinel for "no button held". selected_index_ starts at the same value, and GetIndex
        /// returns it for anything that is not an ability button.
        /// </summary>
        private static readonly int IGNORE_INDEX = -1;

        /// <summary>
        /// Indexed by the integer value of scene_fsm.GetCommandUIType(). A missing or null entry
        /// leaves command_component_ unset and skips the transition setup at the end of Start.
        /// </summary>
        [SerializeField]
        private List<GameObject> command_prefab_list_ = new List<GameObject>();

        /// <summary>
        /// Cloned when the window has no button at a slot. GenerateAbilityButtonArguments also
        /// returns null while this is unset, so no ability buttons are set up at all, even where
        /// the window already holds them.
        /// </summary>
        [SerializeField]
        private CpBattleAbilityButton button_prefab_ = null;

        /// <summary>
        /// Highlight marker. SetSelectUI moves it under a button's SelectedRoot, and ResetSelectUI
        /// parks it hidden under this transform.
        /// </summary>
        [SerializeField]
        private Transform selected_ui_ = null;

        /// <summary>
        /// Reset, SetUp, SetSelectUI, UpdateCommandBtn and the Select state call GetComponent on
        /// this directly, so they expect Start to have created it.
        /// </summary>
        private GameObject command_component_ = null;

        private CpBattleCharaAccessor target_character_ = null;

        /// <summary>
        /// Built first thing in Start, before any early return, so Update always has a machine. The
        /// transitions are only registered if Start reaches its end.
        /// </summary>
        private CpBattleUICommandControl.StateMachine state_machine_;

        /// <summary>
        /// Set by PushButton and read by the Select and UpdateSelect states to decide targeting,
        /// and by SelectedAbilityID when the result is sent.
        /// </summary>
        private AbilityTable.AbilityData tmp_ability_ = null;
        /// <summary>
        /// Written by SelectTarget from the target system's mouse-down. In the Target state, -1
        /// cancels back to Select and any other id becomes target_id_.
        /// </summary>
        private long tmp_select_charaid_ = -1;
        private int tmp_ability_index_ = -1;

        private CpBattleLuaTargetSystem target_system_;

        /// <summary>
        /// target_id_ and ability_id_ are the committed result. The Idle state's CHECK_OPEN handler
        /// resets both to -1. target_id_ then comes from the target system or tmp_select_charaid_,
        /// and ability_id_ is filled only in SendID.
        /// </summary>
        private long target_id_ = -1;
        private int ability_id_ = -1;

        /// <summary>
        /// Start sets these to 2 and 1. They are passed to the target system's SetTargetEnable to
        /// switch which party can be picked.
        /// </summary>
        private int enemy_party_id_ = -1;
        private int player_party_id_ = -1;

        /// <summary>
        /// Taken from the bound character's ability container in SetUp. Slot i of the window and
        /// enable_list_ corresponds to element i here.
        /// </summary>
        private CpBattleLuaAbilityContainer.BattleLuaAbility[] ability_list_ = null;
        /// <summary>
        /// Rebuilt in place on every UpdateCommandBtn call, one entry per ability in slot order.
        /// OnEnableListMaked listeners get this same list instance, which is cleared on the next
        /// refresh.
        /// </summary>
        private List<CpBattleCommandButtonEnable> enable_list_ = new List<CpBattleCommandButtonEnable>();

        private CpBattleLuaParamCalculator calculator_ = null;
        private CpBattleLuaAICalculator target_calculator_ = null;

        private CpBattleAudioContainer audio_container_ = null;

        /// <summary>
        /// Animator trigger names passed to ButtonAnime: Pressed on touch-down, and Normal on
        /// click, cancel and long tap.
        /// </summary>
        private string PRESSED_ANIM = "Pressed";
        private string NORMAL_ANIM = "Normal";

        /// <summary>
        /// NONE means manual input. Any other value makes do_skip_ true, which lets the Select
        /// state pick automatically.
        /// </summary>
        [SerializeField]
        private EnumDefine.AUTO_BATTLE_TYPE auto_type_ = EnumDefine.AUTO_BATTLE_TYPE.NONE;

        /// <summary>
        /// Index of the button currently held down, or IGNORE_INDEX. It is serialized so it can be
        /// watched in the inspector.
        /// </summary>
        [SerializeField]
        private int selected_index_ = -1;

        /// <summary>
        /// Recomputed from AutoType when CHECK_OPEN arrives in Idle. CheckAutoFlg can only turn it
        /// on, so switching auto on mid-turn takes effect while switching it off waits for the next
        /// open.
        /// </summary>
        private bool do_skip_ = false;

        /// <summary>
        /// Name of the current state, copied every frame in Update for inspector display only.
        /// </summary>
        [SerializeField]
        private string state_ = string.Empty;

        private CpBattleSystemMessage event_message_ = null;
        private CpBattleSceneFsm scene_fsm_ = null;

        private CpFooter footer_ = null;

        /// <summary>
        /// Arguments: the bound character, the chosen ability id, the target id, and the slot index
        /// of the pressed button.
        /// </summary>
        public event Action<CpBattleCharaAccessor, int, long, int> OnSelectdCallBack;

        public event Action<List<CpBattleCommandButtonEnable>> OnEnableListMaked;

        /// <summary>
        /// Set to the length of the ability list at the last SetUpAbilityButton call. It counts
        /// abilities whose button could not be built.
        /// </summary>
        private int slot_count_ = 0;

        public event Action OnCommandIdleFinish;

        public int SlotCount
        {
            get
            {
                return slot_count_;
            }
        }

        /// <summary>
        /// Builds one button per ability, reusing the window's existing button at slot i or cloning
        /// the prefab. It hooks the ability's use-count and TP change callbacks so later changes
        /// reach the window. A flick-sheet window is padded with dummy buttons, and then all
        /// buttons are added in list order.
        /// </summary>
        private void SetUpAbilityButton(CpBattleLuaAbilityContainer.BattleLuaAbility[] ability_list)
        {
            if (ability_list == null)
            {
                return;
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window == null)
            {
                return;
            }

            List<CpBattleAbilityButton> button_list = new List<CpBattleAbilityButton>();

            CpBattleAbilityButton.InitArgs args = null;

            // Recorded before the loop, so skipped abilities still count toward SlotCount.
            slot_count_ = ability_list.Length;
            for (int i = 0; i < ability_list.Length; i++)
            {
                args = GenerateAbilityButtonArguments(i, ability_list[i]);
                if (args == null)
                {
                    continue;
                }

                CpBattleAbilityButton new_button = window.GetButton(i);
                if (new_button == null) new_button = GenerateAbilityButton();

                if (new_button == null)
                {
                    continue;
                }

                // These hooks point back at SetUseCount and SetTp. RemoveAbilityCallBack clears
                // them again on Reset and OnDestroy.
                ability_list[i].SetUseCountChangedCallBack(SetUseCount);
                ability_list[i].SetUseTpChangedCallBack(SetTp);

                new_button.Init(args);
                button_list.Add(new_button);
            }

            // Only a window that is also a CpBattleUIFlickSheet gets padding and index-based
            // placement. Any other window receives plain AddButton calls.
            CpBattleUIFlickSheet flick = window as CpBattleUIFlickSheet;
            if (flick != null)
            {
                AddDummyButtonForTypeB(flick, button_list, ability_list.Length);
            }

            int sprite_index = 0;
            // sprite_index is incremented before SetIndexSprite, so list positions 0,1,2 get index
            // sprites 1,2,3. If ability 1 was skipped, ability 2's button sits at position 1 and
            // gets sprite 2, overriding the 3 that Init received.
            button_list.ForEach(b =>
            {
                if (flick != null)
                {
                    flick.AddButtonByIndex(sprite_index, b);
                }
                else
                {
                    window.AddButton(b);
                }
                sprite_index++;
                b.SetIndexSprite(GetIndexSprite(sprite_index));
            });

            window.ReSizeContent(110f);
        }

        /// <summary>
        /// Returns null for a negative index, a null ability or a missing button prefab, and the
        /// caller then skips that slot. The icon sprite is left at its default here, while
        /// UpdateAbilityData fills it.
        /// </summary>
        private CpBattleAbilityButton.InitArgs GenerateAbilityButtonArguments(int index, CpBattleLuaAbilityContainer.BattleLuaAbility ability)
        {
            if (index < 0)
            {
                return null;
            }
            if (ability == null)
            {
                return null;
            }

            if (button_prefab_ == null)
            {
                return null;
            }

            CpBattleAbilityButton.InitArgs args = new CpBattleAbilityButton.InitArgs()
            {
                ability_ = ability.GetData(),
                index_ = index,
                index_sprite_ = GetIndexSprite(index + 1),
                use_tp_ = ability.GetUseTp(),
                item_type_ = 16,
                item_id_ = ability.data_.AbilityId
            };

            return args;
        }

        /// <summary>
        /// Padding slot with an empty ability record, zero TP and item fields, and the same 1-based
        /// index sprite as a real slot.
        /// </summary>
        private CpBattleAbilityButton.InitArgs GenerateDummyAbilityButtonArguments(int index)
        {
            if (index < 0)
            {
                return null;
            }

            CpBattleAbilityButton.InitArgs args = new CpBattleAbilityButton.InitArgs()
            {
                ability_ = new AbilityTable.AbilityData(),
                index_ = index,
                icon_sprite_ = null,
                index_sprite_ = GetIndexSprite(index + 1),
                use_tp_ = 0,
                item_type_ = 0,
                item_id_ = 0
            };

            return args;
        }

        /// <summary>
        /// Registers this control as the button's listener, which is how OnPress, OnClick,
        /// OnLongTap and the other handlers receive events.
        /// </summary>
        private CpBattleAbilityButton GenerateAbilityButton()
        {
            CpBattleAbilityButton button = GameObject.Instantiate<CpBattleAbilityButton>(button_prefab_);
            if (button == null)
            {
                return null;
            }

            CpBattleButtonUI btn = button.GetComponent<CpBattleButtonUI>();
            if (btn != null)
            {
                btn.AddListener(this);
            }

            return button;
        }

        /// <summary>
        /// Unlike GenerateAbilityButton, the clone is not registered as a listener, so this control
        /// gets no press events from newly made dummy buttons.
        /// </summary>
        private CpBattleAbilityButton GenerateDummyAbilityButton()
        {
            CpBattleAbilityButton button = GameObject.Instantiate<CpBattleAbilityButton>(button_prefab_);
            if (button == null)
            {
                return null;
            }

            return button;
        }

        private Sprite GetAbilityIconSprite(AbilityTable.AbilityData data)
        {
            if (data == null)
            {
                return null;
            }

            if (Parent == null) return null;
            if (Parent.SpriteManager == null) return null;

            // Looks the icon up by the ability id and its asset category. Null is returned when
            // the parent or its sprite manager is absent.
            Sprite icon_sprite = Parent.SpriteManager.GetAbilityIconSprite(data.AbilityId, data.AssetCategory);
            return icon_sprite;
        }

        private Sprite GetIndexSprite(int index)
        {
            if (Parent == null) return null;
            if (Parent.SpriteManager == null) return null;

            Sprite index_sprite = Parent.SpriteManager.GetAbilityIndexIconSprite(index);
            return index_sprite;
        }

        /// <summary>
        /// Clears both change callbacks on every ability in the current list. It must run before
        /// ability_list_ is dropped, because it iterates that list.
        /// </summary>
        private void RemoveAbilityCallBack()
        {
            if (ability_list_ == null) {
                return;
            }

            for (int i = 0; i < ability_list_.Length; i++)
            {
                ability_list_[i].SetUseCountChangedCallBack(null);
                ability_list_[i].SetUseTpChangedCallBack(null);
            }
        }

        /// <summary>
        /// Pads the button count up to a multiple of the sheet's RegistButtonNum. For example, with
        /// 4 per sheet and 6 abilities, 6 % 4 = 2 and add_num = 2, giving 8 buttons. With 8 or 0
        /// abilities, add_num equals 4, so nothing is added.
        /// </summary>
        private void AddDummyButtonForTypeB(CpBattleUIFlickSheet window, List<CpBattleAbilityButton> button_list, int length)
        {
            int max_button = window.RegistButtonNum;
            // Uses the ability count, not button_list.Count, so abilities skipped above still
            // count toward the padding.
            int add_num = max_button - length % max_button;
            if (add_num == max_button)
            {
                return;
            }

            CpBattleAbilityButton button = null;
            CpBattleAbilityButton.InitArgs args = null;
            for (int i = 0; i < add_num; i++)
            {
                // Dummy slots continue numbering after the real abilities, so with 6 abilities the
                // padding uses indices 6 and 7.
                args = GenerateDummyAbilityButtonArguments(i + length);
                if (args == null)
                {
                    continue;
                }
                button = window.GetButton(i + length);
                if (button == null) button = GenerateDummyAbilityButton();

                if (button == null)
                {
                    continue;
                }
                button.Init(args);
                button_list.Add(button);
            }
        }

        /// <summary>
        /// 選んでいる奥義ID
        /// </summary>
        private int SelectedAbilityID
        {
            get
            {
                return (tmp_ability_ != null) ? tmp_ability_.AbilityId : -1;
            }
        }

        /// <summary>
        /// 自動バトルタイプ
        /// </summary>
        public EnumDefine.AUTO_BATTLE_TYPE AutoType
        {
            get
            {
                return auto_type_;
            }

            set
            {
                auto_type_ = value;
            }
        }

        /// <summary>
        /// コマンド入力結果を返します
        /// </summary>
        private void ExecSelectedCallBack()
        {
            if (OnSelectdCallBack != null)
            {
                OnSelectdCallBack(target_character_, ability_id_, target_id_, tmp_ability_index_);
            }
        }

        /// <summary>
        /// 操作中キャラを返す
        /// </summary>
        public CpBattleCharaAccessor GetCharacter()
        {
            return target_character_;
        }

        /// <summary>
        /// 攻撃対象のIDを返す
        /// </summary>
        public long GetTargetID()
        {
            return target_id_;
        }

        /// <summary>
        /// 奥義IDを返す
        /// </summary>
        public int GetAbilityID()
        {
            // Sends GET_ABID to the machine and returns ability_id_. That is -1 from CHECK_OPEN
            // until SendID runs, and keeps the last sent id afterwards.
            state_machine_.SendEvent((int)EVENT_CODE.GET_ABID);
            return ability_id_;
        }

        /// <summary>
        /// 選択可能な状態か
        /// </summary>
        public bool IsIdle()
        {
            // True only while the machine sits in Idle, waiting for OpenCheck.
            return state_machine_.CurrentState is CommandState_Idle;
        }

        /// <summary>
        /// Each lookup that fails returns early. That leaves the later fields unset, the window
        /// uncreated and no transitions registered, so the machine cannot move.
        /// </summary>
        void Start()
        {
            state_machine_ = new StateMachine(this);

            target_system_ = GameObject.FindObjectOfType<CpBattleLuaTargetSystem>();
            if (target_system_ == null)
            {
                return;
            }


            CpBattleSceneFsm scene_fsm = GameObject.FindObjectOfType<CpBattleSceneFsm>();
            if (scene_fsm == null)
            {
                return;
            }

            scene_fsm_ = scene_fsm;

            audio_container_ = scene_fsm.GetComponent<CpBattleAudioContainer>();
            if (audio_container_ == null)
            {
                return;
            }

            calculator_ = scene_fsm.Calculator;
            if (calculator_ == null)
            {
                return;
            }

            target_calculator_ = scene_fsm.AICalculator;
            if (target_calculator_ == null)
            {
                return;
            }

            CpBattleUIEventMessage ui_event_msg = GameObject.FindObjectOfType<CpBattleUIEventMessage>();

            // Target picks arrive through SelectTarget. OnDestroy removes this subscription.
            target_system_.OnMouceDown += SelectTarget;

            enemy_party_id_ = 2;
            player_party_id_ = 1;



            if (ui_event_msg != null)
            {
                event_message_ = ui_event_msg.BattleSystemMessage;
            }


            int type = (int)scene_fsm.GetCommandUIType();
            if (command_prefab_list_.Count <= type)
            {
                return;
            }

            if (command_prefab_list_[type] == null)
            {
                return;
            }

            command_component_ = GameObject.Instantiate<GameObject>(command_prefab_list_[type]);
            if (command_component_ != null)
            {
                // RectTransform.SetParent keeps the world position by default, so the prefab's
                // local position is saved here and restored after reparenting.
                Vector3 map_position = Vector3.zero;
                map_position = command_component_.transform.localPosition;

                RectTransform rect = command_component_.GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.SetParent(this.transform);
                    // siblingindex_ comes from the base class and sets where the window sits among
                    // this object's children.
                    rect.SetSiblingIndex(siblingindex_);
                }
                command_component_.name = command_prefab_list_[type].name;
                command_component_.transform.localScale = Vector3.one;
                command_component_.transform.localRotation = Quaternion.identity;
                command_component_.transform.localPosition = map_position;

                // With a sizeDelta.x of 0, the window's width equals the span between its
                // horizontal anchors inside the new parent.
                Vector2 work_vector = command_component_.GetComponent<RectTransform>().sizeDelta;
                work_vector.x = 0;
                command_component_.GetComponent<RectTransform>().sizeDelta = work_vector;
                ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
                if (window != null)
                {
                    // The window starts closed. SetUp opens it when a character is bound.
                    window.Close();
                }
            }

            // Close hands off to Idle at once. Idle goes to Select on CHECK_OPEN. Select goes to
            // Target or SendID after a press, or to WaitAction in all-ability auto mode. Target
            // can return to Select, commit to SendID, or handle a new press via UpdateSelect.
            // SendID goes to WaitAction, and WaitAction returns to Close on WAIT_FINISH.
            state_machine_.AddTransition<CommandState_Close, CommandState_Idle>((int)EVENT_CODE.NEXT_IDLE);
            state_machine_.AddTransition<CommandState_Idle, CommandState_Select>((int)EVENT_CODE.NEXT_SELECT);
            state_machine_.AddTransition<CommandState_Select, CommandState_SendID>((int)EVENT_CODE.NEXT_SENDID);
            state_machine_.AddTransition<CommandState_Select, CommandState_Target>((int)EVENT_CODE.NEXT_TARGET);
            state_machine_.AddTransition<CommandState_Select, CommandState_WaitAction>((int)EVENT_CODE.AUTO_MODE);
            state_machine_.AddTransition<CommandState_SendID, CommandState_WaitAction>((int)EVENT_CODE.NEXT_WAIT);
            state_machine_.AddTransition<CommandState_Target, CommandState_Select>((int)EVENT_CODE.NEXT_SELECT);
            state_machine_.AddTransition<CommandState_Target, CommandState_SendID>((int)EVENT_CODE.NEXT_SENDID);
            state_machine_.AddTransition<CommandState_Target, CommandState_UpdateSelect>((int)EVENT_CODE.PUSH_BUTTON);
            state_machine_.AddTransition<CommandState_UpdateSelect, CommandState_SendID>((int)EVENT_CODE.NEXT_SENDID);
            state_machine_.AddTransition<CommandState_UpdateSelect, CommandState_Target>((int)EVENT_CODE.NEXT_TARGET);
            state_machine_.AddTransition<CommandState_WaitAction, CommandState_Close>((int)EVENT_CODE.WAIT_FINISH);
            // NEXT_CLOSE is accepted from every state. Reset, ForceClose and sealing statuses use
            // it to abort input at any point.
            state_machine_.AddAnyTransition<CommandState_Close>((int)EVENT_CODE.NEXT_CLOSE);

            footer_ = FindObjectOfType<CpFooter>();
        }

        void OnDestroy()
        {
            // Clears the ability hooks so abilities that outlive this object do not call into it.
            RemoveAbilityCallBack();
            target_system_.OnMouceDown -= SelectTarget;
            audio_container_ = null;
        }

        void Update()
        {
            // Each frame runs the current state's Update. Most states refresh the button enable
            // states there.
            state_machine_.Update();

            state_ = state_machine_.CurrentState.ToString();
        }

        /// <summary>
        /// リセット処理です。
        /// </summary>
        public override void Reset()
        {
            state_machine_.SendEvent((int)EVENT_CODE.NEXT_CLOSE);

            if (target_character_ != null)
            {
                CpBattleCharaStatus status = target_character_.GetStatus();
                if (status != null)
                {
                    status.OnAddStatus -= AtAddStatus;
                }
            }

		    RemoveAbilityCallBack();
            target_character_ = null;
            ability_list_ = null;

            // Releases any held button, so the next OnPress is accepted.
            selected_index_ = -1;

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window != null)
            {
                window.Reset();
                window.Close();
            }

            ResetSelectUI();
        }

        /// <summary>
        /// Does nothing without a marker, a window, or a button at the given slot.
        /// </summary>
        public void SetSelectUI(int index)
        {
            if (selected_ui_ == null)
            {
                return;
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window == null)
            {
                return;
            }

            CpBattleAbilityButton button = window.GetButton(index);
            if (button == null)
            {
                return;
            }
            // After reparenting, the marker's local position and scale are reset so it sits
            // exactly at the button's SelectedRoot.
            selected_ui_.SetParent(button.SelectedRoot);
            selected_ui_.gameObject.SetActive(true);
            selected_ui_.localPosition = Vector3.zero;
            selected_ui_.localScale = Vector3.one;
        }

        public void ResetSelectUI()
        {
            if (selected_ui_ != null)
            {
                selected_ui_.SetParent(this.transform);
                selected_ui_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 行動が終わった際に呼び出される処理（ MainLoopから呼び出されます ）
        /// </summary>
        public void OnFinishAction(long id)
        {
            if (target_character_ == null)
            {
                return;
            }
            if (target_character_.GetID() != id)
            {
                return;
            }

            state_machine_.SendEvent((int)EVENT_CODE.WAIT_FINISH);

            ResetSelectUI();
        }

        /// <summary>
        /// キャラを設定します。
        /// </summary>
        public void SetUp(CpBattleCharaAccessor target)
        {
            if (target == null)
            {
                return;
            }

            target_character_ = target;

            CpBattleLuaAbilityContainer container = target_character_.GetAbilityContainer();
            ability_list_ = container.GetAbilityList();

            SetUpAbilityButton(ability_list_);

            CpBattleCharaStatus status = target_character_.GetStatus();
            status.OnAddStatus += AtAddStatus;

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window != null)
            {
                window.Open();
            }
        }

        /// <summary>
        /// 選択できるかチェック
        /// </summary>
        public bool OpenCheck(CpBattleCharaFrame check)
        {
            if (target_character_ == null)
            {
                return false;
            }
            if (check.GetID() != target_character_.GetID())
            {
                return false;
            }
            if (state_machine_.CurrentStateType != typeof(CommandState_Idle))
            {
                return false;
            }


            state_machine_.SendEvent((int)EVENT_CODE.CHECK_OPEN);

            return true;
        }

        /// <summary>
        /// ボタン押下による奥義選択の記録
        /// </summary>
        private bool PushButton(CpBattleAbilityButton.AbilityButtonData button)
        {
            if (button.ButtonMode != CpBattleUICommandControl.ButtonMode.Active)
            {
                return false;
            }

            if (!(state_machine_.CurrentState is CommandState_Select) && !(state_machine_.CurrentState is CommandState_Target))
            {
                return false;
            }

            AbilityTable.AbilityData ability = button.AbilityData;
            int index = button.Index;
            
            PlayOKSe();

            tmp_ability_index_ = index;
            tmp_ability_ = ability;

            state_machine_.SendEvent((int)EVENT_CODE.PUSH_BUTTON);

            return true;
        }

        /// <summary>
        /// audio_container_ is only checked for presence. The sound itself is played through the
        /// scene FSM.
        /// </summary>
        private void PlayOKSe()
        {
            if (audio_container_ == null)
            {
                return;
            }

            if (scene_fsm_ != null)
            {
                scene_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            }
        }

        /// <summary>
        /// ターゲット選択時
        /// </summary>
        /// <param name="character_id"></param>
        private void SelectTarget(long character_id)
        {
            tmp_select_charaid_ = character_id;
            state_machine_.SendEvent((int)EVENT_CODE.CHANGE_TARGET);
        }


        /// <summary>
        /// The enemy party is always enabled with true. Player targeting instead passes the flag
        /// from the calculator's CheckRemoveDead for the picked ability.
        /// </summary>
        private void SetTargetToEnemy()
        {
            target_system_.SetTargetEnable(enemy_party_id_, true);
        }


        private void SetTargetToPlayer(bool remove_dead)
        {
            target_system_.SetTargetEnable(player_party_id_, remove_dead);
        }

        public void CheckAutoFlg()
        {
            // Only ever turns skipping on. It lets an auto mode chosen mid-turn take over the
            // Select and Target states on their next Update.
            if ((do_skip_ == false) && (AutoType != EnumDefine.AUTO_BATTLE_TYPE.NONE))
            {
                do_skip_ = true;
            }
        }

        /// <summary>
        /// Forces the panel closed whenever the calculator reports that the added status id seals
        /// actions.
        /// </summary>
        public void AtAddStatus(int id, bool not_system)
        {
            bool b = calculator_.IsSealAction(id);
            if (b == true)
            {
                state_machine_.SendEvent((int)CpBattleUICommandControl.EVENT_CODE.NEXT_CLOSE);
            }
        }

        public void ForceClose()
        {
            state_machine_.SendEvent((int)CpBattleUICommandControl.EVENT_CODE.NEXT_CLOSE);
        }

        public void ChangeAutoBtn(EnumDefine.AUTO_BATTLE_TYPE auto_type)
        {
            AutoType = auto_type;
        }

        /// <summary>
        /// The index must lie within ability_list_. UpdateCommandBtn calls this for each slot in
        /// order.
        /// </summary>
        private CpBattleCommandButtonEnable CheckAbilityCategoryUseSingle(int index)
        {
            return calculator_.CheckAbilityCategoryUseSingle(target_character_, ability_list_[index]);
        }

        /// <summary>
        /// Counts only active buttons, though inactive ones are also collected. With buttons A
        /// (active), B (inactive) and C (active), an index of 1 skips B and sets C. Only that one
        /// button's cursor is changed.
        /// </summary>
        public void SetCommandCursorUI(int index, bool flg)
        {
            CpBattleAbilityButton[] ui_buttons = GetComponentsInChildren<CpBattleAbilityButton>(true);
            int index_count = index;
            for (int i = 0; i < ui_buttons.Length; i++)
            {
                if (ui_buttons[i].gameObject.activeSelf == false)
                {
                    continue;
                }
                if(index_count == 0)
                {
                    ui_buttons[i].CursorUIEnable(flg);
                }
                index_count--;
            }
        }

        /// <summary>
        /// Asks the calculator for each ability's enable state, tells listeners, and pushes each
        /// state to the window by slot. An empty ability list leaves enable_list_ empty and the
        /// window untouched.
        /// </summary>
        private void UpdateCommandBtn(bool atb_charge)
        {
            enable_list_.Clear();
            if (ability_list_ == null)
            {
                return;
            }

            for (int i = 0; i < ability_list_.Length; i++)
            {
                enable_list_.Add(CheckAbilityCategoryUseSingle(i));
            }

            // Listeners are called before the ATB override below is applied.
            if (OnEnableListMaked != null)
            {
                OnEnableListMaked(enable_list_);
            }

            // Any entry whose mode is Active or ATBCharge is shown as ATBCharge. Modes from NeedTp
            // onward keep their own value, so for example a sealed ability still shows as sealed.
            if (atb_charge)
            {
                for (int i = 0; i < ability_list_.Length; i++)
                {
                    if (enable_list_[i].ButtonMode <= ButtonMode.ATBCharge)
                    {
                        enable_list_[i].UpdateButtonMode(ButtonMode.ATBCharge);
                    }
                }
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window != null)
            {
                for (int i = 0; i < enable_list_.Count; i++)
                {
                    window.SetEnable(i, enable_list_[i]);
                }
            }
        }

        /// <summary>
        /// 消費TP更新処理
        /// </summary>
        public void SetTp(int abilityid, double tp)
        {
            // Registered as each ability's TP change callback in SetUpAbilityButton. The update is
            // keyed by ability id.
            if (command_component_ == null)
            {
                return;
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window != null)
            {
                window.SetTp(abilityid, tp);
            }
        }

        /// <summary>
        /// 使用回数更新処理
        /// </summary>
        public void SetUseCount(int index, int used, int max)
        {
            // Registered as each ability's use-count change callback. The window receives the slot
            // index with the used and maximum counts.
            if (command_component_ == null)
            {
                return;
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window != null)
            {
                window.SetUseCount(index, used, max);
            }
        }

        /// <summary>
        /// 奥義レベル更新処理
        /// </summary>
        public void SetLevel(int abilityid, int level)
        {
            if (command_component_ == null)
            {
                return;
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window != null)
            {
                window.SetLevel(abilityid, level);
            }
        }

        /// <summary>
        /// Raised each time the machine enters Select or UpdateSelect.
        /// </summary>
        public void CommandIdleFinish()
        {
            if (OnCommandIdleFinish != null)
            {
                OnCommandIdleFinish();
            }
        }

        public void ShowBattleSystemMessage(string text, float display_time_second)
        {
            if (event_message_ == null)
            {
                return;
            }

            event_message_.ShowMessage(text, display_time_second);
        }

        /// <summary>
        /// Records the pressed button's index only when no other button is held, so a second finger
        /// on another button is ignored.
        /// </summary>
        public void OnPress(CpBattleButtonUI button)
        {
            if (SetButtonIndex(button) == false)
            {
                return;
            }

            ButtonAnime(button, PRESSED_ANIM);
        }

        public void OnPressing(CpBattleButtonUI button)
        {

        }

        public void OnLongTap(CpBattleButtonUI button)
        {
            // Only the button that was pressed can complete a long tap. It then shows that
            // ability's detail with the button's level, without selecting it.
            if (ClearButtonIndex(button) == false)
            {
                return;
            }

            ButtonAnime(button, NORMAL_ANIM);

            if (button == null)
            {
                return;
            }
            CpBattleAbilityButton ability = button.GetComponent<CpBattleAbilityButton>();
            if (ability == null)
            {
                return;
            }

            CpBattleAbilityButton.AbilityButtonData data = ability.GetData();
            if (data == null)
            {
                return;
            }

            if (data.AbilityData == null)
            {
                return;
            }

            if (scene_fsm_ != null)
            {
                scene_fsm_.ShowAbilityDetailCall(data.AbilityData.AbilityId, data.Level);
            }
        }

        public void OnClick(CpBattleButtonUI button)
        {
            // A click also releases the held index, and then submits the button's data through
            // PushButton.
            if (ClearButtonIndex(button) == false)
            {
                return;
            }

            ButtonAnime(button, NORMAL_ANIM);

            if (button == null)
            {
                return;
            }
            CpBattleAbilityButton ability = button.GetComponent<CpBattleAbilityButton>();
            if (ability == null)
            {
                return;
            }

            CpBattleAbilityButton.AbilityButtonData data = ability.GetData();
            if (data == null)
            {
                return;
            }

            PushButton(data);
        }

        public void OnCancel(CpBattleButtonUI button)
        {
            // Releases the held index without selecting. OnUp routes here as well.
            if (ClearButtonIndex(button) == false)
            {
                return;
            }

            ButtonAnime(button, NORMAL_ANIM);
        }

        public void OnUp(CpBattleButtonUI button)
        {
            OnCancel(button);
        }

        /// <summary>
        /// Only Active buttons animate, so disabled or charging buttons do not visibly react to
        /// touches.
        /// </summary>
        private void ButtonAnime(CpBattleButtonUI button, string trigger)
        {
            if (button == null)
            {
                return;
            }
            CpBattleAbilityButton ability = button.GetComponent<CpBattleAbilityButton>();
            if (ability == null)
            {
                return;
            }
            if (ability.GetData().ButtonMode != ButtonMode.Active)
            {
                return;
            }
            Animator anim = button.GetComponent<Animator>();
            if (anim == null)
            {
                return;
            }

            anim.SetTrigger(trigger);
        }

        private int GetIndex(CpBattleButtonUI button)
        {
            if (button == null)
            {
                return IGNORE_INDEX;
            }
            CpBattleAbilityButton ability = button.GetComponent<CpBattleAbilityButton>();
            if(ability == null)
            {
                return IGNORE_INDEX;
            }
            if (ability.GetData() == null)
            {
                return IGNORE_INDEX;
            }

            return ability.GetData().Index;
        }

        /// <summary>
        /// Succeeds only when no index is held and the button carries ability data.
        /// </summary>
        private bool SetButtonIndex(CpBattleButtonUI ignore_button)
        {
            if(selected_index_ != IGNORE_INDEX)
            {
                return false;
            }

            int index = GetIndex(ignore_button);
            if (index == IGNORE_INDEX)
            {
                return false;
            }

            selected_index_ = index;
            return true;
        }

        /// <summary>
        /// Releases only when the event comes from the held button. A release from any other button
        /// returns false, and its handler stops.
        /// </summary>
        private bool ClearButtonIndex(CpBattleButtonUI select_button)
        {
            int index = GetIndex(select_button);
            if (index == IGNORE_INDEX)
            {
                return false;
            }

            if (selected_index_ != index)
            {
                return false;
            }

            selected_index_ = IGNORE_INDEX;
            return true;
        }

        /// <summary>
        /// Re-initializes the window's existing button at slot_index in place, with an icon sprite
        /// included. It creates no button and does not hook the ability's change callbacks, so the
        /// slot must already exist from SetUpAbilityButton.
        /// </summary>
        public void UpdateAbilityData(int slot_index, CpBattleLuaAbilityContainer.BattleLuaAbility ability)
        {
            if (command_component_ == null)
            {
                return;
            }

            ICpBattleUICommandWindow window = command_component_.GetComponent<ICpBattleUICommandWindow>();
            if (window == null)
            {
                return;
            }

            CpBattleAbilityButton new_button = window.GetButton(slot_index);

            CpBattleAbilityButton.InitArgs args = new CpBattleAbilityButton.InitArgs();
            args.ability_ = ability.GetData();
            args.index_ = slot_index;
            args.icon_sprite_ = GetAbilityIconSprite(ability.GetData());
            args.index_sprite_ = GetIndexSprite(slot_index + 1);
            args.use_tp_ = ability.GetUseTp();
            args.item_type_ = 16;
            args.item_id_ = ability.data_.AbilityId;

            new_button.Init(args);
        }

        /// <summary>
        /// Declaration order matters: UpdateCommandBtn treats everything up to ATBCharge as
        /// overridable by comparing values, so Active and ATBCharge must stay first.
        /// </summary>
        public enum ButtonMode
        {
            Active,
            ATBCharge,
            NeedTp,

            Tutorial,
            Seal,
            Used,

            Recasting
        }

        /// <summary>
        /// Binds the generic machine to this control, which the states reach through Owner.
        /// </summary>
        class StateMachine : CpStateMachine<CpBattleUICommandControl>
        {
            public StateMachine(CpBattleUICommandControl context)
                : base(context)
            {
            }
        }

        /// <summary>
        /// Cast to int for SendEvent. Each state's Event override matches these same values.
        /// </summary>
        private enum EVENT_CODE
        {
            NEXT_CLOSE = 0,
            NEXT_IDLE = 1,
            NEXT_SELECT = 2,
            NEXT_TARGET = 3,
            NEXT_SENDID = 4,
            NEXT_WAIT = 5,
            WAIT_FINISH = 6,
            CHECK_OPEN = 7,
            PUSH_BUTTON = 8,
            CHANGE_TARGET = 9,
            GET_ABID = 10,
            AUTO_MODE = 11,
        }

        private class CommandState_Close : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            /// <summary>
            /// Close passes straight through. It refreshes the buttons with the ATB override, then
            /// moves to Idle.
            /// </summary>
            public override void Enter()
            {
                Owner.UpdateCommandBtn(true);

                Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_IDLE);
            }
        }

        private class CommandState_Idle : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            /// <summary>
            /// CHECK_OPEN clears the previous result, decides auto skipping from AutoType,
            /// refreshes the buttons and moves to Select. Every other event is declined.
            /// </summary>
            public override bool Event(int event_id)
            {
                if (event_id == (int)EVENT_CODE.CHECK_OPEN)
                {
                    Owner.ability_id_ = -1;
                    Owner.target_id_ = -1;

                    Owner.do_skip_ = (Owner.AutoType != EnumDefine.AUTO_BATTLE_TYPE.NONE);
                    Owner.UpdateCommandBtn(true);
                    Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_SELECT);

                    return true;
                }
                return false;
            }

            public override void Update()
            {
                // While idle, every Active button is shown as ATB charging.
                Owner.UpdateCommandBtn(true);
            }
        }

        private class CommandState_Select : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            /// <summary>
            /// Set once a press or auto choice is taken, so later presses in this Select are
            /// ignored while the transition is pending. It is reset on each Enter.
            /// </summary>
            private bool lock_ = false;

            public override void Enter()
            {
                lock_ = false;
                Owner.SetTargetToEnemy();

                // Runs Update at once, so auto selection can fire in the same frame the state is
                // entered.
                Update();

                Owner.CommandIdleFinish();
            }

            public override void Update()
            {
                // The first refresh leaves Active buttons usable. The second reapplies the ATB
                // override only when AutoSelect acted this frame.
                Owner.UpdateCommandBtn(false);

                Owner.CheckAutoFlg();
                bool result = AutoSelect();
                Owner.UpdateCommandBtn(result);
            }

            public override bool Event(int event_id)
            {
                if (lock_)
                {
                    return false;
                }

                if (event_id == (int)EVENT_CODE.PUSH_BUTTON)
                {
                    lock_ = true;
                    AbilityTable.AbilityData ability = Owner.tmp_ability_;
                    // A player target is picked by hand only when the calculator says the ability
                    // targets any one character and picks from friends. Otherwise the target
                    // system's current selection is used.
                    bool need_select = Owner.calculator_.IsSelectTargetByAnyOne(ability) && Owner.calculator_.IsSelectTargetFromFriend(ability);
                    bool remove_dead = Owner.calculator_.CheckRemoveDead(ability);
                    if (need_select)
                    {
                        Owner.SetTargetToPlayer(remove_dead);
                        Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_TARGET);
                    }
                    else
                    {
                        Owner.target_id_ = Owner.target_system_.GetSelectID();

                        Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_SENDID);
                    }

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns true when an auto action was attempted. For COMMAND_FIGHT that holds even if
            /// PushButton declined button 0. COMMAND_ALL_ABILITY skips straight to WaitAction
            /// without picking an ability, so no selection callback is raised.
            /// </summary>
            private bool AutoSelect()
            {
                ICpBattleUICommandWindow window = Owner.command_component_.GetComponent<ICpBattleUICommandWindow>();
                if (window == null)
                {
                    return false;
                }

                if (Owner.do_skip_ == false)
                {
                    return false;
                }

                if (Owner.AutoType == EnumDefine.AUTO_BATTLE_TYPE.COMMAND_FIGHT)
                {
                    CpBattleAbilityButton button = window.GetButton(0);
                    if (button == null)
                    {
                        return false;
                    }
                    if (button.GetData() == null)
                    {
                        return false;
                    }

                    Owner.PushButton(button.GetData());

                    return true;
                }

                if (Owner.AutoType == EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY)
                {
                    lock_ = true;

                    Owner.state_machine_.SendEvent((int)EVENT_CODE.AUTO_MODE);

                    return true;
                }

                return false;
            }
        }

        private class CommandState_SendID : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            /// <summary>
            /// Runs once: it copies the picked ability id, refreshes, reports the result and moves
            /// to WaitAction.
            /// </summary>
            public override void Update()
            {
                Owner.ability_id_ = Owner.SelectedAbilityID;
                Owner.UpdateCommandBtn(true);

                Owner.ExecSelectedCallBack();

                Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_WAIT);
            }

            /// <summary>
            /// Restores enemy targeting after a player-targeted pick.
            /// </summary>
            public override void Exit()
            {
                Owner.SetTargetToEnemy();
            }
        }

        private class CommandState_Target : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            public override void Update()
            {
                // If auto mode turns on while a target is being chosen, control returns to Select
                // so AutoSelect can act.
                Owner.CheckAutoFlg();

                if (Owner.do_skip_ == true)
                {
                    Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_SELECT);
                }
            }

            public override bool Event(int event_id)
            {
                if (event_id == (int)EVENT_CODE.CHANGE_TARGET)
                {
                    if (Owner.tmp_select_charaid_ == -1)
                    {
                        Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_SELECT);
                    }
                    else
                    {
                        Owner.target_id_ = Owner.tmp_select_charaid_;
                        Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_SENDID);
                    }
                    return true;
                }
                // Restores enemy targeting before the close. It returns false, as for events this
                // state does not handle.
                if (event_id == (int)EVENT_CODE.NEXT_CLOSE)
                {
                    Owner.SetTargetToEnemy();
                    return false;
                }
                return false;
            }

            public override void Exit()
            {
            }
        }

        private class CommandState_UpdateSelect : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            /// <summary>
            /// Resets targeting to the enemy, clearing the player targeting set up for the earlier
            /// pick, and raises the idle-finish event again.
            /// </summary>
            public override void Enter()
            {
                Owner.SetTargetToEnemy();

                Owner.CommandIdleFinish();
            }

            public override void Update()
            {
                // Re-sends PUSH_BUTTON so the Event handler below re-evaluates targeting for the
                // newly stored tmp_ability_. Unlike Select, this state has no lock.
                Owner.state_machine_.SendEvent((int)EVENT_CODE.PUSH_BUTTON);
            }

            public override bool Event(int event_id)
            {
                if (event_id == (int)EVENT_CODE.PUSH_BUTTON)
                {
                    AbilityTable.AbilityData ability = Owner.tmp_ability_;
                    bool need_select = Owner.calculator_.IsSelectTargetByAnyOne(ability) && Owner.calculator_.IsSelectTargetFromFriend(ability);
                    bool remove_dead = Owner.calculator_.CheckRemoveDead(ability);

                    if (need_select)
                    {
                        Owner.SetTargetToPlayer(remove_dead);
                        Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_TARGET);
                    }
                    else
                    {
                        Owner.target_id_ = Owner.target_system_.GetSelectID();

                        Owner.state_machine_.SendEvent((int)EVENT_CODE.NEXT_SENDID);
                    }
                    return true;
                }
                return false;
            }
        }

        private class CommandState_WaitAction : CpStateMachine<CpBattleUICommandControl>.CpStateBase
        {
            public override void Enter()
            {
            }
            public override void Update()
            {
                // Keeps the buttons shown as ATB charging until OnFinishAction sends WAIT_FINISH.
                Owner.UpdateCommandBtn(true);
            }
        }

        //  外部向けスイッチ
        //  UI
        public interface ICpBattleUICommandWindow
        {
            //  登録
            void AddButton(CpBattleAbilityButton button);
            //  設定
            void SetEnable(int index, CpBattleCommandButtonEnable enable);
            /// <summary>
            /// SetTp is keyed by ability id, while SetUseCount and SetEnable take a slot index.
            /// </summary>
            void SetTp(int abilityid, double tp);
            void SetUseCount(int index, int used, int max);
            void SetLevel(int abilityid, int level);
            //  開閉
            void Open();
            void Close();
            //  リセット
            void Reset();

            void ReSizeContent(float single);

            /// <summary>
            /// Callers treat a null result as having no button at that slot.
            /// </summary>
            CpBattleAbilityButton GetButton(int index);

            int GetButtonMaxIndex();
        }
    }
}
