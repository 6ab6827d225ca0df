/*
 * Turns queued character descriptions into field models, one at a time, and attaches each finished
 * model under its target transform. Callers fill ModelBuildingInfoList and call Create.
 * SwitchCreateModel then reads the head entry and starts either CreateModel for players and NPCs
 * or CreateFaithModel for faith entries. Each of these requests a reload and dequeues the entry.
 * Results arrive through OnComplete_CharacterModelBuild or OnFaild_CharacterModelBuild.
 * load_counter_ counts requests still pending, and OnComplete fires once it falls to zero.
 * Finished builders are kept in builder_data_list_ so that DestroyBuilder and OnDestroy can tear
 * them down later.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// Passes itself as the listener to every RequestReload call, so build results for all
        /// queued entries return to this one component.
        /// </summary>
        public class CpFieldCharaModelCreater : MonoBehaviour, ICpCharacterModelBuilderListener
        {
            /// <summary>
            /// Backs both IsCreated and CreateEvent. Create resets it to false, and in this class
            /// only the CreateEvent setter sets it back to true.
            /// </summary>
            private bool is_created_ = false;
            /// <summary>
            /// True while a chain of creation coroutines is running. Create checks it so that a
            /// second chain is not started over the same queue, and the chain clears it when the
            /// queue empties.
            /// </summary>
            private bool is_exec_ = false;

            //!<起動時のみ使用
            protected CpGameMain main_fsm_ = null;

            public bool IsCreated
            {
                get
                {
                    return is_created_;
                }
            }

            /// <summary>
            /// Source of IDs for controllers that have none (ID below zero). Starting at 1, the
            /// first such controller gets 1 and the next gets 2.
            /// </summary>
            private long create_counter_ = 1;          

            /// <summary>
            /// Raised when load_counter_ reaches zero. On success it receives the last BuilderData;
            /// on failure it receives an empty one.
            /// </summary>
            public System.Action<BuilderData> OnComplete = null;
            [SerializeField]
            RuntimeAnimatorController animator_controller = null;
            /// <summary>
            /// Rises by one when each creation starts and falls by one on each success or failure
            /// callback. Example: with two queued entries it reaches 2, and only the second
            /// callback brings it to 0 and raises OnComplete.
            /// </summary>
            int load_counter_ = 0;

            /// <summary>
            /// Every successfully attached builder, kept so that its model can be destroyed later
            /// by transform or when this component is destroyed.
            /// </summary>
            private List<BuilderData> builder_data_list_ = new List<BuilderData>();
            public List<BuilderData> BuilderDataList
            {
                get { return builder_data_list_; }
            }

            /// <summary>
            /// Queue of pending creations, always processed from index 0. The creation coroutines
            /// remove an entry only after its request has been issued.
            /// </summary>
            List<CreateData> model_buileinginfo_list_ = new List<CreateData>(32);
            public List<CreateData> ModelBuildingInfoList { get { return model_buileinginfo_list_; } }

            public bool CreateEvent
            {
                get
                {
                    return is_created_;
                }
                set
                {
                    is_created_ = value;
                }
            }


            /// <summary>
            /// Looks up CpGameMain in the scene on first use and returns the cached reference after
            /// that.
            /// </summary>
            public CpGameMain MainFsm()
            {
                if (main_fsm_ == null)
                {
                    main_fsm_ = GameObject.FindObjectOfType<CpGameMain>();
                }
                return main_fsm_;
            }

            public RuntimeAnimatorController AnimatorController { set { animator_controller = value; } }

            /// <summary>
            /// Clears the pending-request count without touching the queue or any running
            /// coroutine.
            /// </summary>
            public void Reset()
            {
                load_counter_ = 0;
            }



            /// <summary>
            /// Destroys the model of each tracked builder before the list is dropped, so that built
            /// characters do not outlive this component.
            /// </summary>
            void OnDestroy()
            {
                foreach(BuilderData data in builder_data_list_)
                {
                    data.builder_.DestroyModel();
                }

                builder_data_list_.Clear();

            }
            /// <summary>
            /// ビルダー破棄
            /// </summary>
            public void DestroyBuilder(Transform _tr)
            {
                BuilderData reserve_delete = null;
                // Matches on the parent transform recorded at build time and destroys only the
                // first match.
                foreach (BuilderData data in builder_data_list_)
                {
                    if (_tr == data.transform_)
                    {
                        reserve_delete = data;
                        data.builder_.DestroyModel();
                        break;
                    }
                }


                // The entry is removed after the loop, because removing it from the list during
                // the foreach would invalidate the enumerator.
                if (reserve_delete != null)
                {
                    builder_data_list_.Remove(reserve_delete);
                }
            }

            /// <summary>
            /// Marks creation as not finished. It starts processing only when no chain is already
            /// running, so entries added during a run are picked up by that running chain.
            /// </summary>
            public void Create()
            {
                is_created_ = false;
                if (!is_exec_)
                {
                    StartCoroutine(SwitchCreateModel());
                }
            }

            System.Collections.IEnumerator SwitchCreateModel()
            {
                //20160908 vtable例外対策
                if (model_buileinginfo_list_.Count == 0)
                {
                    // On an empty queue, nothing is started and is_exec_ is left unchanged.
                    yield break;
                }
                // The head entry is only read here. The coroutine that is started removes it.
                CreateData data = model_buileinginfo_list_[0];

                if (!data.is_faith_)
                {
                    //プレイヤー、NPC生成
                    StartCoroutine(CreateModel());
                }
                else
                {
                    //ファース生成
                    StartCoroutine(CreateFaithModel());
                }

                yield break;
            }

            /// <summary>
            /// The end-of-frame waits spread builder creation, the reload request and dequeuing
            /// over separate frames, so that only one model starts per pass. The entry is removed
            /// only after its request has been made or its builder could not be created.
            /// </summary>
            System.Collections.IEnumerator CreateModel()
            {
                is_exec_ = true;
                // Counted before any failure path, so that DropHeadEntry's call to
                // OnFaild_CharacterModelBuild can balance it.
                load_counter_++;

                CpCharaSaveFormatForPhoton chara_info = null;

                CreateData create_data = model_buileinginfo_list_[0];

                // data_ is read as player or NPC save data. The entry's is_faith_ flag is what
                // routes it here.
                chara_info = create_data.GetCharaSaveFormatForPhoton();
                var tribe = TribeTableAccessor.GetTribeInfoAtTribeId(chara_info.AvatarInfo.Tribe);
                // The tribe's root bone and this component's animator controller are used, with a
                // fixed scale of 1.
                CpCharacterModelBuilder builder = CpCharacterModelFactory.CreateCharacterModelBuilder(
                    CpCharacterModelFactory.BuilderType.Field, chara_info.Name, tribe.root_bone_, this.animator_controller, 1f) as CpCharacterModelBuilder;

                // If builder creation fails, the entry is dropped and counted as failed, and the
                // queue moves on.
                if (builder == null)
                {
                    DropHeadEntry(create_data);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
                // Carries the name, builder, target transform and photon user ID through the
                // reload. The faith ID is 0 because this is not a faith entry.
                var user_data = new TempParam(chara_info.Name, builder, create_data.transform_, create_data.is_faith_, chara_info.UserId, 0);

                // Passes the TempParam as user data. The callback casts it back to recover the
                // target and IDs.
                builder.RequestReload(CpCharacterModelContainer.Instance.CreateModelBuildInfo(chara_info), user_data, this);
                builder.Visible = false;
                yield return new WaitForEndOfFrame();

                // Dequeued only after the request is made. The chain then continues with the next
                // head entry, or ends and clears is_exec_.
                model_buileinginfo_list_.Remove(create_data);
                if (model_buileinginfo_list_.Count > 0)
                {
                    StartCoroutine(SwitchCreateModel());
                }
                else
                {
                    is_exec_ = false;
                }
            }

            System.Collections.IEnumerator CreateFaithModel()
            {
                // Passed as the builder ID only to NewModelBuilder in the non-NPC branch.
                int id = 2;//予約ID       
                is_exec_ = true;
                load_counter_++;


                var create_data = model_buileinginfo_list_[0];


                var temp_faith_data = create_data.GetFaithData();
                // The faith model table row decides how this entry is built: either through a
                // character builder or directly from a prefab.
                var faith_model_data = FaithModelTablePeer.GetData(temp_faith_data.faith_data_.FaithModelId);

                //NPCモデルならビルダー作成
                if (faith_model_data.FaithModelType == 1)
                {
                    // Tribe data for the NPC-style model, taken from the model table rather than
                    // from the faith data.
                    var tribe = TribeTableAccessor.GetTribeInfoAtTribeId(faith_model_data.tribe_id_);

                    // A per-entry animator controller takes precedence over the component's own,
                    // and the table's scale rate is applied.
                    CpCharacterModelBuilder builder = CpCharacterModelFactory.CreateCharacterModelBuilder(
                        CpCharacterModelFactory.BuilderType.Field, temp_faith_data.faith_data_.Name, tribe.root_bone_, create_data.animator_controller_ != null ? create_data.animator_controller_ : this.animator_controller, faith_model_data.ScaleRate) as CpCharacterModelBuilder;
                    if (builder == null)
                    {
                        DropHeadEntry(create_data);
                        yield break;
                    }

                    yield return new WaitForEndOfFrame();

                    // User ID -1 marks a faith model. The user faith ID is carried so the callback
                    // can assign it to the controller.
                    var user_data = new TempParam(temp_faith_data.faith_data_.Name, builder, create_data.transform_, create_data.is_faith_, -1, temp_faith_data.user_faith_id_);
                    builder.RequestReload(CpCharacterModelContainer.Instance.CreateModelBuildInfo(temp_faith_data.faith_data_), user_data, this);
                    builder.Visible = false;
                }
                else
                {
                    //非NPCならビルド直接開始

                    CpModelBuildingInfomationPathDirect info = new CpModelBuildingInfomationPathDirect();
                    // Builds the model info straight from the table's asset bundle and prefab
                    // names, with no tribe or animator involved.
                    info.AssetBundlePath=faith_model_data.AssetBundleName;
                    info.PrefabName=faith_model_data.PrefabName;
                    info.Name=temp_faith_data.faith_data_.Name;
                    info.ScaleRate=faith_model_data.ScaleRate;
                    CpModelBuilder builder = CpCharacterModelContainer.Instance.NewModelBuilder(id, info, true, false);

                    if (builder == null)
                    {
                        DropHeadEntry(create_data);
                        yield break;
                    }

                    yield return new WaitForEndOfFrame();

                    var user_data = new TempParam(temp_faith_data.faith_data_.Name, builder, create_data.transform_, create_data.is_faith_, -1, temp_faith_data.user_faith_id_);
                    builder.RequestReload(CpCharacterModelContainer.Instance.CreateModelBuildInfo(temp_faith_data.faith_data_), user_data, this);
                    builder.Visible = false;
                }

                // Both branches meet here to dequeue the entry and continue or end the chain, in
                // the same way as CreateModel.
                yield return new WaitForEndOfFrame();

                model_buileinginfo_list_.Remove(create_data);
                if (model_buileinginfo_list_.Count > 0)
                {
                    StartCoroutine(SwitchCreateModel());
                }
                else
                {
                    is_exec_ = false;
                }
            }

            /// <summary>
            /// Handles a builder that could not be created. It dequeues the entry, continues or
            /// ends the chain, and reports a failure.
            /// </summary>
            private void DropHeadEntry(CreateData create_data)
            {
                model_buileinginfo_list_.Remove(create_data);
                if (model_buileinginfo_list_.Count > 0)
                {
                    StartCoroutine(SwitchCreateModel());
                }
                else
                {
                    is_exec_ = false;
                }
                // Decrements load_counter_ for the creation that was counted at its start, and
                // raises OnComplete if nothing else is pending.
                OnFaild_CharacterModelBuild(null);
            }

            /// <summary>
            /// Receives the finished build, attaches the model to its target and registers it in
            /// builder_data_list_. The pending count is decremented whether or not the builder was
            /// present.
            /// </summary>
            public void OnComplete_CharacterModelBuild(object user_data)
            {
                TempParam param = user_data as TempParam;
                BuilderData data = new BuilderData();

                CpModelBuilder builder = param.builder_;
                // If the builder is missing, nothing is attached and an empty BuilderData is sent
                // to OnComplete.
                if (builder != null)
                {
                    builder.Visible = true;
                    Transform parent = param.transform_;
                    long user_id = param.user_id_;
                    bool is_faith = param.is_faith_;

                    //ビルドが終息する前に削除を行った時用に迂回
                    if (parent == null)
                    {

                        // The target was destroyed during the build, so the model is discarded.
                        // Returning here means load_counter_ is decremented once, inside
                        // OnFaild_CharacterModelBuild.
                        builder.DestroyModel();
                        OnFaild_CharacterModelBuild(user_data);
                        return;
                    }

                    // A shadow on the target transform follows the new character, using shared
                    // calculation and a small vertical offset.
                    CpShadowObject set_shadow = parent.GetComponent<CpShadowObject>();
                    if (set_shadow != null)
                    {
                        set_shadow.SetCalcType = CpShadowObject.CalcType.Shared;
                        set_shadow.OffsetY = 0.03f;
                        set_shadow.SetShadow(builder.Character.transform, null);
                    }
                    // Controller and AI are taken from the target's parent. Faith models replace
                    // both with those on their own root object.
                    CpCharacterController controller = parent.parent.GetComponent<CpCharacterController>();

                    CpFieldAIBase ai = parent.parent.GetComponent<CpFieldAIBase>();

                    if (is_faith)
                    {
                        // Faith models are wrapped in an instance of the FieldCharaObject resource
                        // prefab, placed under the target, and its controller, AI and level-up
                        // components drive the model.
                        GameObject faith_root_object = GameObject.Instantiate(Resources.Load<GameObject>("FieldCharaObject"));

                        builder.Character.transform.SetParent(faith_root_object.transform);
                        faith_root_object.transform.SetParent(parent);

                        ai = faith_root_object.GetComponent<CpFieldAIBase>();
                        controller = faith_root_object.GetComponent<CpCharacterController>();

                        
                        controller.AI = ai;
                        controller.FieldLevelUp = faith_root_object.GetComponent<CpFieldLevelUp>();
                        controller.FieldLevelUp.Initialize(null);

                        // Removes the network and collider components from the wrapper instance.
                        GameObject.Destroy(faith_root_object.GetComponent<CpPhotonRPCs>());
                        GameObject.Destroy(faith_root_object.GetComponent<PhotonView>());
                        GameObject.Destroy(faith_root_object.GetComponent<CapsuleCollider>());
                        GameObject.Destroy(faith_root_object.GetComponent<BoxCollider>());

                        // Gives the faith controller fresh shared data with save data built only
                        // from the name, plus its child model and faith ID.
                        controller.SharedData = new CpCharacterController.ShareData();
                        controller.SharedData.save_data_photon_ = new CpCharaSaveFormatForPhoton(param.name_);
                        controller.Child = builder.Character.gameObject;
                        controller.FaithID = param.user_faith_id_;

                        var shsdow = faith_root_object.GetComponentInChildren<CpShadowObject>();
                        CpShadowAttachRoot attach_root = null;
                        attach_root = builder.Character.gameObject.GetComponent<CpShadowAttachRoot>();
                        // The wrapper's shadow uses max-radius sizing. It is anchored at the
                        // model's shadow attach root when the model has one, and at the model root
                        // otherwise.
                        if (shsdow != null)
                        {
                            shsdow.SetShadowType = CpShadowObject.ShadowType.MaxRadius;
                            shsdow.SetCalcType = CpShadowObject.CalcType.Shared;
                            shsdow.OffsetY = 0.03f;
                            if (attach_root != null)
                            {
                                shsdow.SetShadow(builder.Character.transform, attach_root.AttachRoot);
                            }
                            else
                            {
                                shsdow.SetShadow(builder.Character.transform, null);
                            }
                        }
                    }
                    else
                    {
                        // Players and NPCs are parented directly under the target, with no
                        // wrapper.
                        builder.Character.transform.SetParent(parent);
                    }

                    builder.Character.transform.position = Vector3.zero;
                    // The local position set last is the one that counts, placing the model at its
                    // parent's origin.
                    builder.Character.transform.localPosition = Vector3.zero;
                    // The model faces the same way as the target's parent object.
                    builder.Character.transform.forward = parent.parent.forward;

                    // Only controllers without an ID get one from create_counter_, so existing IDs
                    // are kept.
                    if (controller.ID < 0)
                    {
                        controller.ID = create_counter_++;
                    }
                    controller.IsFaith = is_faith;

                    if (ai != null)
                    {
                        ai.Animator = builder.Character.ActiveAnimator;
                    }

                    if (controller != null)
                    {
                        controller.Initialize();
                        controller.SetCreated(true);
                    }
                    // Faith models are recorded under their controller ID, and others under their
                    // photon user ID.
                    data.user_id_ = is_faith ? controller.ID : user_id;
                    data.builder_ = builder;
                    data.transform_ = parent;
                    builder_data_list_.Add(data);
                }

                // OnComplete fires when this callback is the one that empties the pending count.
                load_counter_--;
                if (load_counter_ <= 0)
                {
                    if (OnComplete != null)
                    {
                        OnComplete(data);
                    }
                }
            }

            /// <summary>
            /// Counts a failed or discarded build. OnComplete fires with an empty BuilderData only
            /// when the count lands exactly on zero.
            /// </summary>
            public void OnFaild_CharacterModelBuild(object user_data)
            {
                load_counter_--;
                if (load_counter_ == 0)
                {
                    if (OnComplete != null)
                    {
                        OnComplete(new BuilderData());
                    }
                }
            }

            /// <summary>
            /// One queued creation. is_faith_ selects which getter applies to data_, and transform_
            /// is where the model will be attached.
            /// </summary>
            public class CreateData
            {
                public bool is_faith_;
                public Transform transform_;

                /// <summary>
                /// プレイヤーとNPCの場合
                /// </summary>
                public object data_;

                public RuntimeAnimatorController animator_controller_ = null;

                /// <summary>
                /// Returns null when data_ holds faith data instead.
                /// </summary>
                public CpCharaSaveFormatForPhoton GetCharaSaveFormatForPhoton()
                {
                    return data_ as CpCharaSaveFormatForPhoton;
                }

                /// <summary>
                /// ファースの場合
                /// </summary>
                public CreateFaithData GetFaithData()
                {
                    // Returns null when data_ holds player or NPC save data instead.
                    return data_ as CreateFaithData;
                }
            }

            /// <summary>
            /// Pairs the user's faith ID with its table row, for faith entries in the queue.
            /// </summary>
            public class CreateFaithData
            {
                
                public ulong user_faith_id_ = 0;
                public FaithTable.FaithData faith_data_;

                public CreateFaithData(ulong user_faith_id, FaithTable.FaithData faith_data)
                {
                    user_faith_id_ = user_faith_id;
                    faith_data_ = faith_data;
                }
                
            }


            /// <summary>
            /// Context handed to RequestReload and returned in the build callback, so the callback
            /// knows where to attach the model and which IDs to use.
            /// </summary>
            class TempParam
            {
                public CpModelBuilder builder_;
                public string name_ = string.Empty;
                public Transform transform_;
                public long user_id_;
                public ulong user_faith_id_;
                public bool is_faith_;
                public TempParam(string name, CpModelBuilder builder, Transform parent, bool is_faith, long user_id,ulong user_faith_id)
                {
                    name_ = name;
                    builder_ = builder;
                    transform_ = parent;
                    is_faith_ = is_faith;
                    user_id_ = user_id;
                    user_faith_id_ = user_faith_id;   
                }
            }

            /// <summary>
            /// Record of an attached model. DestroyBuilder finds it by transform_, and user_id_
            /// holds either the photon user ID or the controller ID.
            /// </summary>
            public class BuilderData
            {
                public long user_id_;
                public Transform transform_;
                public CpModelBuilder builder_;
            }
        }
    }
}
