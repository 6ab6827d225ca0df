/*
 * Pins a name plate over a character in the 3D field by projecting a target point through the main
 * camera into the parent canvas rect on every LateUpdate. The plate is set up through SetId plus
 * SetUp, or one SetUp overload, and then gets its final target when a model-created callback
 * fires. InfoType chooses which background and job-icon layout is shown. Party and guild state
 * comes from SetGroupInfo and is stored in fields. ChangeGuildIcon later pushes that stored state
 * into the registered guild icon Animators, so SetGroupInfo should run before it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK
{
    namespace Chopin
    {
        public class CpFieldCharaInfoItem : ICpUIBase, ICpSpriteManagerListener
        {
            /// <summary>
            /// Holds references that Bind fills from this object's transform hierarchy in Awake;
            /// every member is unset until then.
            /// </summary>
            public class Component : ITransformToClassBinder
            {
                public Transform content;

                public Text name_text;

                public Transform qfci_bg1;

                public Transform qfci_bg2;

                public Transform qfci_bg3_faith;

                public Transform jobicon_root;
                public Image job_icon;
                public Transform auto_run_label;
                public Transform raid_boss_gage_locator;
                public Transform party;
                public Transform guild;
                /// <summary>
                /// Parent that SetParentGuildLocator attaches each guild icon to.
                /// </summary>
                public Transform icon_guild_locator; // 逆引き用のロケータ;
                public Text text_guild;
            }

            public enum InfoType
            {
                Player,
                Enemy,
                Faith,
            }

            // ワールド座標だとcanvasにまで行かないので計算してやる必要がある
            [SerializeField]float position_margin_y = 0f;
            /// <summary>
            /// Enemy-mode icon lists are read in parallel by the same member index, so each index
            /// SetJobicon receives must be valid in all four lists.
            /// </summary>
            [SerializeField] List<Image> jobicon_list_;
            [SerializeField] List<Image> guild_icon_list_;
            [SerializeField] List<Image> party_icon_list_;
            [SerializeField] List<Image> guild_bg_icon_list_;

            /// <summary>
            /// Main camera used for the world-to-screen projection; LateUpdate skips all work while
            /// this or target_obj_ is null.
            /// </summary>
            private Camera camera_3d_;
            private GameObject target_obj_;
            private Vector3 screen_pos;
            private RectTransform parent_transform_;
            /// <summary>
            /// Model root; when set, LateUpdate takes x and z from it and only y from target_obj_.
            /// </summary>
            private Transform root_;
            /// <summary>
            /// When set, LateUpdate uses its Child's active state to show or hide the content.
            /// </summary>
            private CpCharacterController controller_;
            Component component_ = new Component();
            /// <summary>
            /// -1 is the unassigned value, both initially and after Reset.
            /// </summary>
            long id_ = -1;
            /// <summary>
            /// Read by OnModelCreated to decide whether the plate becomes visible; cleared when the
            /// callback receives a null controller.
            /// </summary>
            bool is_active_ = true;
            private CpUICamera ui_camera_;
            /// <summary>
            /// Kept so ChangeEnable can restore the right backgrounds and SetJobicon can pick its
            /// branch.
            /// </summary>
            InfoType info_type_;
            // 逆引き用の（現段階では使用する状態にない）アニメーション設定
            Dictionary<int, Animator> guild_icon_animation_ = new Dictionary<int, Animator>();
            /// <summary>
            /// Pushed as the "Rank" Animator parameter; overwritten by SetGroupInfo.
            /// </summary>
            int guild_rank_ = 1;    // これは逆引きのためで直指定にしているが、出来ればランク情報から引っ張らせたいところ
            int guild_ranking_;
            public RectTransform ParentRectTransform
            {
                set { parent_transform_ = value; }
            }

            /// <summary>
            /// IDを返す
            /// </summary>
            public long ID
            {
                get { return id_; }
                set { id_ = value; }
            }

            public bool IsActive
            {
                set { is_active_ = value; }
            }


            /// <summary>
            /// Bind must run first because every later access goes through component_; party and
            /// guild icons, and the whole plate, start hidden until setup.
            /// </summary>
            void Awake()
            {
                ((ITransformToClassBinder)component_).Bind(transform);
                component_.party.gameObject.SetActive(false);
                component_.guild.gameObject.SetActive(false);

                this.gameObject.SetActive(false);

            }

            void LateUpdate()
            {
                // Both references come from setup, so nothing moves until SetId or SetUp has run
                // and a target exists.
                if (camera_3d_ != null && target_obj_ != null)
                {
                    Vector3 v3_pos = new Vector3();

                    if (root_ != null)
                    {
                        // Anchors horizontally on the model root but keeps the target's height, so
                        // the plate stays centred on the body at head level.
                        v3_pos = root_.position;
                        v3_pos.y = target_obj_.transform.position.y;
                    }
                    else
                    {
                        v3_pos = target_obj_.transform.position;
                    }
                    // Screen pixels are converted into the parent rect's local space through the
                    // UI camera; e.g. a local point of (120, -40) with position_margin_y 30 places
                    // the plate at (120, -10).
                    Vector2 v2_temp = RectTransformUtility.WorldToScreenPoint(camera_3d_, v3_pos);

                    Vector2 v2_wale_point = Vector2.zero;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(parent_transform_, v2_temp, ui_camera_.UICamera, out v2_wale_point);

                    screen_pos = v2_wale_point;

                    screen_pos.y += position_margin_y;

                    transform.localPosition = screen_pos;

                    if (controller_ != null)
                        ChangeEnable(controller_.Child.activeSelf);
                }
            }

            /// <summary>
            /// Prepares the plate for reuse: marks it active, looks up the UI camera and takes the
            /// main camera, but sets no target.
            /// </summary>
            public void SetId(long id)
            {
                is_active_ = true;
                ui_camera_ = FindObjectOfType<CpUICamera>();
                id_ = id;
                camera_3d_ = Camera.main;
            }


            /// <summary>
            /// Keeps the previous target when character_go is null. It needs a parent with a
            /// RectTransform, and it leaves both cameras to SetId.
            /// </summary>
            public void SetUp(string character_name, GameObject character_go, InfoType info_type = InfoType.Player)
            {
                component_.name_text.text = character_name;
                if (character_go != null)
                {
                    target_obj_ = character_go;
                }

                parent_transform_ = transform.parent.GetComponent<RectTransform>();
                info_type_ = info_type;
                ChangeNameWindow(info_type);
            }

            /// <summary>
            /// Parks the plate off screen at y 1000, hides it and returns the id to the unassigned
            /// -1.
            /// </summary>
            public void Reset()
            {
                transform.position = new Vector3(0, 1000, 0);
                gameObject.SetActive(false);
                ID = -1;
                return;
            }

            public void HideJobicons()
            {
                if (component_.job_icon != null)
                {
                    component_.job_icon.gameObject.SetActive(false);
                }

                for (int i = 0; i < jobicon_list_.Count; i++)
                {
                    if(jobicon_list_[i] != null)
                    {
                        jobicon_list_[i].gameObject.SetActive(false);
                    }
                }
            }

            public void SetActiveContent(bool flg)
            {
                component_.content.gameObject.SetActive(flg);
            }

            public void HideContent()
            {
                component_.content.gameObject.SetActive(false);
            }

            public void SetParentBossGage(Transform item)
            {
                // Attaches the gauge at the locator's origin with unit scale, so its own prior
                // offset and scale are discarded.
                item.SetParent(component_.raid_boss_gage_locator);
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;

            }

            /// <summary>
            /// ギルド逆引きアイコンのペアレントの設定
            /// </summary>
            /// <param name="item"></param>
            public void SetParentGuildLocator(Transform item, int idx)
            {
                // item must carry an Animator, since Rebind is called on it directly.
                item.SetParent(component_.icon_guild_locator);
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
                Animator anim = item.GetComponent<Animator>();

                anim.Rebind();

                // The first Animator registered for an index is kept; later registrations with the
                // same index are ignored.
                if (!guild_icon_animation_.ContainsKey(idx))
                {
                    guild_icon_animation_.Add(idx, anim);
                }

            }


            //アイコンの設定
            public void SetJobicon(int index , Sprite image, bool same_party = false, bool same_guild = false ,bool beginner = false)
            {
                // Player and Faith share one job icon and ignore index and the flags. Enemy writes
                // into the indexed slot and shows party and guild markers from the flags.
                switch(info_type_)
                {
                    case InfoType.Player:
                    case InfoType.Faith:
                        component_.job_icon.sprite = image;
                        component_.job_icon.gameObject.SetActive(true);
                        break;
                    case InfoType.Enemy:
                        // A null job icon slot skips the party and guild markers for that index
                        // too.
                        if(jobicon_list_[index] != null)
                        {
                            jobicon_list_[index].sprite = image;
                            jobicon_list_[index].gameObject.SetActive(true);
                            party_icon_list_[index].gameObject.SetActive(same_party);


                            // Beginners show the background guild marker instead of the guild
                            // icon; e.g. beginner true with same_guild true turns guild_icon_list_
                            // off and guild_bg_icon_list_ on.
                            if(beginner)
                            {
                                guild_icon_list_[index].gameObject.SetActive(false);
                                guild_bg_icon_list_[index].gameObject.SetActive(same_guild);
                            }
                            else
                            {
                                guild_icon_list_[index].gameObject.SetActive(same_guild);
                                guild_bg_icon_list_[index].gameObject.SetActive(false);
                            }
                           
                        }
                        break;
                }
            }

            public void SetAutoMode(bool show)
            {
                component_.auto_run_label.gameObject.SetActive(show);
            }

            public void SetGroupInfo(CpCharaSaveFormatForPhoton save, int user_group_id)
            {
                // A negative group id never shows the party icon, even when user_group_id is also
                // negative, e.g. -1 and -1 still hides it.
                component_.party.gameObject.SetActive((save.Party.user_group_id >= 0) && (save.Party.user_group_id == user_group_id));


                if (save.Guild.user_group_id >= 0)
                    component_.guild.gameObject.SetActive(true);
                else
                    component_.guild.gameObject.SetActive(false);


                component_.text_guild.text = save.Guild.name;

                // Only stored here; the values reach an Animator when ChangeGuildIcon runs.
                guild_rank_ = save.Guild.rank;
                guild_ranking_ = save.Guild.ranking;
            }

            /// <summary>
            /// Must be started as a coroutine; the icon switch happens at the end of the current
            /// frame, not immediately.
            /// </summary>
            public IEnumerator DelayEnter(int idx)
            {
                yield return new WaitForEndOfFrame();
                ChangeGuildIcon(idx);
            }

            public void ChangeGuildIcon(int idx)
            {
                // Nothing is written when idx was never registered or the guild root is hidden.
                Animator anim = EnableGuildIcon(idx);
                if(anim != null && component_.guild.gameObject.activeSelf)
                {
                    anim.SetInteger("Rank", guild_rank_);
                    anim.SetInteger("Ranking", guild_ranking_);
                }
            }

            /// <summary>
            /// Applies the stored rank to whichever registered icon is currently active; if several
            /// are active, the last one enumerated wins.
            /// </summary>
            public void ChangeGuildIcon()
            {
                Animator anim = null;

                foreach(Animator animator in guild_icon_animation_.Values)
                {
                    if(animator == null)
                    {
                        continue;
                    }

                    if(animator.gameObject.activeSelf)
                    {
                        anim = animator;
                    }
                }

                if (anim != null && component_.guild.gameObject.activeSelf)
                {
                    anim.SetInteger("Rank", guild_rank_);
                    anim.SetInteger("Ranking", guild_ranking_);
                }
            }


            /// <summary>
            /// Shows only the icon registered under idx and hides every other non-null one. It
            /// returns that icon's Animator, or null when idx is absent or its entry is null.
            /// </summary>
            private Animator EnableGuildIcon(int idx)
            {
                bool is_enabled = false;
                Animator enabled_animator = null;

                foreach(int guild_idx in guild_icon_animation_.Keys)
                {
                    is_enabled = false;
                    if(idx == guild_idx)
                    {
                        is_enabled = true;

                    }

                    if(guild_icon_animation_[guild_idx] == null)
                    {
                        continue;
                    }

                    guild_icon_animation_[guild_idx].gameObject.SetActive(is_enabled);
                    if (is_enabled)
                    {
                        enabled_animator = guild_icon_animation_[guild_idx];
                    }

                }

                return enabled_animator;

            }

            /// <summary>
            /// 名前、キャラのセット
            /// </summary>
            public void SetUp(string character_name, GameObject character_go , int id, InfoType info_type)
            {
                // Full setup in one call, unlike SetId plus the other SetUp overload.
                ui_camera_ = FindObjectOfType<CpUICamera>();

                component_.name_text.text = character_name;
                target_obj_ = character_go;
                camera_3d_ = Camera.main;
                id_ = id;

                info_type_ = info_type;

                parent_transform_ = transform.parent.GetComponent<RectTransform>();

                ChangeNameWindow(info_type_);
            }

            public void SetModelCreatedCallBack( CpCharacterController cont )
            {
                // OnModelCreated unsubscribes itself, so each subscription fires at most once.
                cont.OnCreated += OnModelCreated;
            }

            public void OnModelCreated(CpCharacterController cont)
            {
                if(cont != null)
                {
                    controller_  = cont;
                    root_ = cont.transform;

                    // Target search order is the "Hair_M" bone, then "UILocator", then the
                    // controller object itself.
                    Transform head = cont.transform.FindTransform("Hair_M");
                    if(head != null)
                    {
                        target_obj_ = head.gameObject;
                    }
                    else
                    {
                        Transform ui_locator = cont.transform.FindTransform("UILocator");
                        if(ui_locator != null)
                        {
                            target_obj_ = ui_locator.gameObject;
                        }
                    }

                    if(target_obj_ == null)
                        target_obj_ = cont.gameObject;

                    cont.OnCreated -= OnModelCreated;
                    // Positions the plate immediately so it does not appear at its old spot for
                    // one frame before the first LateUpdate.
                    LateUpdate();
                }
                else
                {
                    // A null controller leaves the plate hidden by the SetActive below.
                    is_active_ = false;
                }
                this.gameObject.SetActive(is_active_);


            }

            private void ChangeNameWindow(InfoType type)
            {
                switch (type)
                {
                    // Player and Faith also force the job icon on, while Enemy leaves it as it
                    // was, because enemies use the indexed icon list.
                    case InfoType.Player:
                        component_.qfci_bg1.gameObject.SetActive(true);
                        component_.qfci_bg2.gameObject.SetActive(false);
                        component_.qfci_bg3_faith.gameObject.SetActive(false);
                        component_.job_icon.gameObject.SetActive(true);
                        break;
                    case InfoType.Enemy:
                        component_.qfci_bg1.gameObject.SetActive(false);
                        component_.qfci_bg2.gameObject.SetActive(true);
                        component_.qfci_bg3_faith.gameObject.SetActive(false);
                        break;

                    case InfoType.Faith:
                        component_.qfci_bg1.gameObject.SetActive(false);
                        component_.qfci_bg2.gameObject.SetActive(false);
                        component_.qfci_bg3_faith.gameObject.SetActive(true);
                        component_.job_icon.gameObject.SetActive(true);
                        break;
                }
            }

            /// <summary>
            /// フィールドに表示されているかどうか(移動できるかどうかで判定)
            /// </summary>
            /// <param name="flg"></param>
            private void ChangeEnable(bool flg)
            {
                // Returning early when nothing changed keeps the per-frame LateUpdate call from
                // toggling objects every frame.
                if (component_.content.gameObject.activeSelf == flg)
                {
                    return;
                }

                //値が変わった際にセットし直してあげる
                component_.content.gameObject.SetActive(flg);
                if (flg)
                {
                    // Showing again reapplies the full layout for the stored type, since hiding
                    // turned off its backgrounds and job icon.
                    ChangeNameWindow(info_type_);
                }
                else
                {
                    component_.qfci_bg1.gameObject.SetActive(false);
                    component_.qfci_bg2.gameObject.SetActive(false);
                    component_.job_icon.gameObject.SetActive(false);
                }
            }

            #region ICpSpriteManagerListener

            public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
            {
            }

            public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
            {
                // user_data must be a boxed int member index, and sprite_list must hold at least
                // one sprite; only the first is used.
                int member_idx = (int)user_data;
                Sprite sprite = sprite_list[0];

                // Passing false for all flags hides the party and guild markers for that slot in
                // Enemy mode.
                SetJobicon(member_idx, sprite, false, false, false);

            }

            #endregion

            #region NewFiledCamera
            /// <summary>
            /// クエストの時との分岐用
            /// </summary>
            public void OnModelCreated(Transform target)
            {
                // Field-camera variant: unlike the controller overload, it sets no controller_, so
                // LateUpdate only toggles content if a controller was set earlier. It shows the
                // plate according to is_active_.
                ui_camera_ = FindObjectOfType<CpUICamera>();

                root_ = target;
				target_obj_ = target.gameObject;
				camera_3d_ = Camera.main;

                LateUpdate();
                this.gameObject.SetActive(is_active_);
            }


            #endregion
        }
    }
}
