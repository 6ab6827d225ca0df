/*
 * Draws targeting cursors for battle. A state machine with Idle, Enemy and Player states decides
 * what is shown: the Enemy state puts one cursor in world space at the selected character's
 * collider, and the Player state puts screen-space markers above each character in the enable
 * list. The target system's events set the current party, enable list and selected ID, and the
 * states react to these in their Update. Cursor objects are instantiated in Start from
 * resource_data_, tagged with their entry's position in that list, and shown or hidden by that
 * tag. Update and Reset use the state machine that Start builds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleUITargetingContainer : CpBattleUIBase
    {
        private CpBattleUITargetingContainer.StateMachine state_machine_ = null;
        [SerializeField]
        private List<ResourceData> resource_data_ = null;
        [SerializeField]
        private List<CpBattleLuaTargetSystem.TargetData> enable_list_ = null;
        /// <summary>
        /// Pooled cursor objects; index_ is the resource_data_ position they came from, 0 used by
        /// the Enemy state and 1 by the Player state.
        /// </summary>
        List<UIData> ui_list_ = new List<UIData>();
        /// <summary>
        /// -1 means no party; the Idle state leaves once OnChangeEnable sets a real value.
        /// </summary>
        int current_party_ = -1;
        /// <summary>
        /// -1 means nothing selected; OnMouceDown ignores negative IDs.
        /// </summary>
        long select_id_ = -1;

        private CpBattleLuaTargetSystem target_system_ = null;
        private CpBattleLuaPartyContainer party_container_ = null;
        /// <summary>
        /// Raised when a different ID is selected; the Enemy state repositions its cursor and
        /// clears it.
        /// </summary>
        private bool do_anime_ = false;
        private CpUICamera ui_camera_ = null;
        private RectTransform rect_trans_ = null;

        private class StateMachine : CpStateMachine<CpBattleUITargetingContainer>
        {
            public StateMachine(CpBattleUITargetingContainer parent) : base(parent)
            {
            }
        }

        [System.Serializable]
        private class ResourceData
        {
            /// <summary>
            /// prefab_ is instantiated num_ times in Start.
            /// </summary>
            public GameObject prefab_ = null;
            public int num_ = 0;
        }

        private class UIData {
            public GameObject ui_ = null;
            public int index_ = -1;
        }

        /// <summary>
        /// TrasitionMax equals IDLE, so Player's Event() queues only CHANGED, and lets NEXT and
        /// IDLE go to the transition table.
        /// </summary>
        private enum StateEvent : int
        {
            NEXT = 1,
            IDLE = 2,
            TrasitionMax = 2,
            /// <summary>
            /// CHANGED has no transition; only the Player state's queue acts on it.
            /// </summary>
            CHANGED = 3,
        }

        void Start()
        {
            foreach (var ui in resource_data_)
            {
                for (int i = 0; i < ui.num_; ++i)
                {
                    GameObject ui_object = Instantiate(ui.prefab_);
                    UIData data = new UIData();
                    // The tag is the entry's position in resource_data_, which CloseUI and
                    // GetIndexUI filter by.
                    data.index_ = resource_data_.IndexOf(ui);
                    data.ui_ = ui_object;
                    RectTransform rtrans = ui_object.GetComponent<RectTransform>();
                    Transform trans = ui_object.GetComponent<Transform>();
                    // Objects with a RectTransform are parented and ordered by siblingindex_;
                    // others are only parented.
                    if (rtrans != null)
                    {
                        rtrans.SetParent(this.transform);
                        rtrans.SetSiblingIndex(siblingindex_); 
                    }
                    else if (trans != null)
                    {
                        trans.parent = this.transform;
                    }
                    // Parenting can alter localScale, so the prefab's scale is put back and
                    // rotation reset.
                    ui_object.transform.localScale = ui.prefab_.transform.localScale;
                    ui_object.transform.localRotation = Quaternion.identity;
                    ui_list_.Add(data);
                }
            }

            state_machine_ = new StateMachine(this);

            // From Idle only NEXT leads to Enemy; Enemy and Player switch to each other on NEXT,
            // and both go to Idle on IDLE.
            state_machine_.AddTransition<CpTargetCursorStateIdle, CpTargetCursorStateEnemy>((int)StateEvent.NEXT);
            state_machine_.AddTransition<CpTargetCursorStatePlayer, CpTargetCursorStateEnemy>((int)StateEvent.NEXT);
            state_machine_.AddTransition<CpTargetCursorStatePlayer, CpTargetCursorStateIdle>((int)StateEvent.IDLE);

            state_machine_.AddTransition<CpTargetCursorStateEnemy, CpTargetCursorStatePlayer>((int)StateEvent.NEXT);
            state_machine_.AddTransition<CpTargetCursorStateEnemy, CpTargetCursorStateIdle>((int)StateEvent.IDLE);

            target_system_ = FindObjectOfType<CpBattleLuaTargetSystem>();

            // Without a target system no events arrive and party_container_ stays null.
            if(target_system_ == null)
            {
                return;
            }

            target_system_.OnMouceDown += OnMouceDown;
            // Target changes are handled like clicks and move the selection.
            target_system_.OnChangeTarget += OnMouceDown;
            target_system_.OnChangeEnable += OnChangeEnable;

            party_container_ = FindObjectOfType<CpBattleLuaPartyContainer>();
        }

        /// <summary>
        /// Unhooks the handlers added in Start and destroys every pooled cursor.
        /// </summary>
        void OnDestroy()
        {
            if(target_system_ != null)
            {
                target_system_.OnChangeEnable -= OnChangeEnable;
                target_system_.OnMouceDown -= OnMouceDown;
                target_system_.OnChangeTarget -= OnMouceDown;
                target_system_ = null;
            }

            for(int i = 0; i < ui_list_.Count; ++i)
            {
                Destroy(ui_list_[i].ui_);
            }
            ui_list_.Clear();
        }

        void Update()
        {
            state_machine_.Update();
        }

        void CloseUI(int index)
        {
            // Only hides; the objects stay pooled.
            var list = ui_list_.FindAll(x => x.index_ == index);
            foreach(var ui in list)
            {
                ui.ui_.SetActive(false);
            }
        }

        List<UIData> GetIndexUI(int index)
        {
            return ui_list_.FindAll(x => x.index_ == index);
        }

        /// <summary>
        /// Stores the party and a fresh enable list; CHANGED reaches the Player state's queue,
        /// while the Idle and Enemy states notice the new party in Update.
        /// </summary>
        void OnChangeEnable(int partyid)
        {
            current_party_ = partyid;
            enable_list_ = target_system_.GetEnableList();
            state_machine_.SendEvent((int)StateEvent.CHANGED);
        }

        void OnMouceDown(long selectid)
        {
            if(selectid < 0)
            {
                return;
            }

            // do_anime_ is raised only when the ID differs from the last one and stays raised
            // until the Enemy state clears it, e.g. selecting 5 and then 5 again animates once.
            if (!do_anime_)
            {
                do_anime_ = (select_id_ == selectid) ? false : true;
            }
            select_id_ = selectid;
        }

        public override void Reset()
        {
            // Returns to Idle from the Enemy or Player state; Idle has no IDLE transition.
            state_machine_.SendEvent((int)StateEvent.IDLE);
        }

        /// <summary>
        /// Converts a world point into a local point in this object's RectTransform via the battle
        /// camera and then the UI camera; gives zero when the battle camera is null.
        /// </summary>
        private Vector3 UpdateUIPosition(Vector3 world_pos)
        {
            if (ui_camera_ == null)
            {
                ui_camera_ = FindObjectOfType<CpUICamera>();
            }

            if (rect_trans_ == null)
            {
                rect_trans_ = this.gameObject.GetComponent<RectTransform>();
            }
            Camera camera = Parent.BattleCamera.GetCamera();

            Vector3 ret = Vector3.zero;
            if (camera != null)
            {
                Vector2 wtsp = RectTransformUtility.WorldToScreenPoint(camera, world_pos);
                Vector2 loca_pos = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_trans_, wtsp, ui_camera_.UICamera, out loca_pos);
                ret = loca_pos;
            }

            return ret;
        }

        /// <summary>
        /// Enemy state: one world-space cursor that follows the selected ID while this state is
        /// active.
        /// </summary>
        public class CpTargetCursorStateEnemy : CpStateMachine<CpBattleUITargetingContainer>.CpStateBase
        {
            int party_id_ = -1;
            int ui_index_ = 0;
            GameObject ui_object_ = null;
            Vector3 scale_ = Vector3.zero;
            List<CpBattleLuaTargetSystem.TargetData> enable_list_ = null;
            Animator animator_ = null;

            public override void Enter()
            {
                // Takes the first pooled object tagged 0 as its cursor and keeps its scale so Exit
                // and SetPosition can restore it.
                List<UIData> ui_list = this.Owner.GetIndexUI(ui_index_);
                party_id_ = Owner.current_party_;
                if (ui_list.Count > 0)
                {
                    ui_object_ = ui_list[0].ui_;
                }

                if (ui_object_ != null)
                {
                    Animator[] animators = ui_object_.GetComponentsInChildren<Animator>(true);
                    if (animators != null && animators.Length > 0)
                    {
                        animator_ = animators[0];
                    }
                    scale_ = ui_object_.transform.localScale;
                }
                SetPosition(Owner.select_id_);
            }

            public override void Update()
            {
                // A party change sends NEXT, which moves to the Player state.
                if(party_id_ != Owner.current_party_)
                {
                    Owner.state_machine_.SendEvent((int)StateEvent.NEXT);
                }

                if(Owner.do_anime_)
                {
                    SetPosition(Owner.select_id_);
                }
            }

            public override void Exit()
            {
                // Re-parents the cursor that SetPosition detached, restores its scale, sets every
                // descendant's local scale to one, then hides all cursors tagged 0.
                ui_object_.transform.parent = Owner.transform;
                ui_object_.transform.localScale = scale_;
                RecursiveScaleSet(ui_object_.transform, Vector3.one);
                this.Owner.CloseUI(ui_index_);
                enable_list_ = null;
                ui_object_ = null;
                animator_ = null;
                party_id_ = -1;

                base.Exit();
            }

            /// <summary>
            /// Looks the selection up in the owner's enable list; an ID not in it hides the cursor.
            /// do_anime_ is cleared only when the cursor is shown, so after a hide Update tries
            /// again every frame.
            /// </summary>
            void SetPosition(long selectid)
            {
                enable_list_ = Owner.enable_list_;
                var enable = enable_list_.Find(x => x.chara_id_ == selectid);

                if (ui_object_ == null)
                {
                    return;
                }

                if (enable == null)
                {
                    ui_object_.SetActive(false);
                    return;
                }

                // Detaching from this UI lets the cursor sit in world space on the target.
                ui_object_.transform.parent = null;
                ui_object_.transform.rotation = Quaternion.identity;

                ui_object_.SetActive(true);
                Vector3 position = enable.collider_.transform.position;
                // The cursor is placed 0.1 above the collider's position, e.g. a collider at y 1.5
                // gives y 1.6.
                position.y = 0.1f + enable.collider_.transform.position.y;
                ui_object_.transform.position = position;
                ui_object_.transform.rotation = enable.collider_.transform.rotation;
                ui_object_.transform.localScale = scale_;

                if (animator_ != null)
                {
                    // The start animation replays from time 0 on every reposition.
                    animator_.Play("CircleCursor_01_Start", 0, 0);
                }
                Owner.do_anime_ = false;
            }

            /// <summary>
            /// Applies the scale to every descendant, depth first.
            /// </summary>
            void RecursiveScaleSet(Transform parent, Vector3 scale)
            {
                Transform child = null;

                for(int i = 0; i < parent.childCount; ++i)
                {
                    child = parent.GetChild(i);
                    child.localScale = scale;
                    RecursiveScaleSet(child, scale);
                }
            }
        }

        public class CpTargetCursorStateIdle : CpStateMachine<CpBattleUITargetingContainer>.CpStateBase
        {
            /// <summary>
            /// Clears the owner's party, list and selection and hides both cursor groups, so
            /// leftover state is gone before the next OnChangeEnable.
            /// </summary>
            public override void Enter()
            {
                Owner.enable_list_ = null;
                Owner.current_party_ = -1;
                Owner.select_id_ = -1;
                Owner.CloseUI(0);
                Owner.CloseUI(1);
            }

            public override void Update()
            {
                // Leaves for the Enemy state as soon as OnChangeEnable sets a party.
                if(Owner.current_party_ != -1)
                {
                    Owner.state_machine_.SendEvent((int)StateEvent.NEXT);
                }
            }

            public override void Exit()
            {
                base.Exit();
            }
        }

        /// <summary>
        /// Player state: screen-space markers over each character in the enable list.
        /// </summary>
        class CpTargetCursorStatePlayer : CpStateMachine<CpBattleUITargetingContainer>.CpStateBase
        {
            int party_id_ = -1;
            int ui_index_ = 1;
            Queue<int> event_quque_ = new Queue<int>();

            public override void Enter()
            {
                party_id_ = Owner.current_party_;
                event_quque_.Clear();
                // A CHANGED is queued on entry so the markers are laid out on the first Update.
                event_quque_.Enqueue((int)StateEvent.CHANGED);
            }

            public override void Update()
            {
                // A party change sends NEXT back to the Enemy state before any queued event runs.
                if (party_id_ != Owner.current_party_)
                {
                    Owner.state_machine_.SendEvent((int)StateEvent.NEXT);
                    return;
                }

                int state = 0;
                while (event_quque_.Count > 0)
                {
                    state = event_quque_.Dequeue();
                    if (state == (int)StateEvent.CHANGED)
                    {
                        // All markers are hidden, then one is placed for each enable-list entry,
                        // up to the pooled count; e.g. 4 entries and 3 markers show 3.
                        this.Owner.CloseUI(ui_index_);
                        var ui_list = Owner.GetIndexUI(ui_index_);
                        List<CpBattleLuaTargetSystem.TargetData> enable_list_ = Owner.enable_list_;
                        party_id_ = Owner.current_party_;

                        for (int idx = 0; idx < enable_list_.Count; ++idx)
                        {
                            if(ui_list.Count <= idx)
                            {
                                break;
                            }

                            SetupPlayerCurosr(enable_list_[idx].chara_id_, ui_list[idx].ui_);
                        }
                    }
                }
            }

            public override void Exit()
            {
                this.Owner.CloseUI(ui_index_);
            }

            public override bool Event(int event_id)
            {
                if(event_id > (int)StateEvent.TrasitionMax)
                {
                    event_quque_.Enqueue(event_id);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Skips a character with no accessor, model control or model. The marker goes at the
            /// model's position raised by the control's Height, converted into this UI, and then
            /// every Animation under it plays.
            /// </summary>
            private void SetupPlayerCurosr(long charaid, GameObject ui)
            {
                CpBattleCharaAccessor accessor = Owner.party_container_.GetCharacterByID(charaid);
                if(accessor == null)
                {
                    return;
                }

                CpBattleCharaModelControl control = accessor.GetModelControl();
                if(control == null)
                {
                    return;
                }

                if(control.GetModel() == null)
                {
                    return;
                }

                Vector3 position = (control.GetModel().transform.position);
                position.y += control.Height;
                Vector3 uipos = Owner.UpdateUIPosition(position);
                ui.transform.localPosition = uipos;
                ui.SetActive(true);
                Animation[] anims = ui.GetComponentsInChildren<Animation>(true);

                foreach(var anim in anims)
                {
                    anim.Play();
                }
            }
        }
    }
}
