/*
 * Drives the home screen's UI: SetUp wires each button to a public event, count setters show or
 * hide badges, and dragging the background scroll area rotates the parent of the 3D camera. Awake
 * must run before SetUp and SetHomeInfo, because it binds the raid button and badge into ui_ and
 * hides every badge. SetUp can be called repeatedly: each listener is cleared before it is
 * re-added, the raid subscription is replaced, and the banner strip is filled only the first time.
 * OnDrag reads the camera parent and rest rotation that SetUp stores, and OnDestroy unhooks
 * listeners and nulls most references, after which the null-checked setters do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class CpHome : CpApplicationUIBase
	{
        /// <summary>
        /// The info button gets its listener in SetUp; its badge object and count text are driven
        /// by SetInfoNum.
        /// </summary>
        [Tooltip("お知らせボタン")][SerializeField] private Button btn_info_var = null;
        [Tooltip("お知らせ用バッチ")][SerializeField] private GameObject inf_badge_var = null;
        [Tooltip("お知らせ用未読件数")][SerializeField] private Text inf_txt_var = null;

        [Tooltip("プレゼントボタン")][SerializeField] private Button btn_present_var = null;
        [Tooltip("プレゼント用バッチ")][SerializeField] private GameObject present_badge_var = null;
        [Tooltip("プレゼント件数")][SerializeField] private Text present_badge_txt_var = null;

        [Tooltip("クエストボタン")][SerializeField] private Button btn_quest_var = null;
        /// <summary>
        /// Shown or hidden only by the is_active_quest_hand argument to SetUp.
        /// </summary>
        [Tooltip("クエストボタン訴求ハンド")][SerializeField] private GameObject quest_hand_ = null;

        [Tooltip("ショップボタン")][SerializeField] private Button btn_shop_var = null;

        [Tooltip("モーグリミッションボタン")][SerializeField] private Button btn_moguri_var = null;
        [Tooltip("モーグリミッション用バッチ")][SerializeField] private GameObject mission_badge_var = null;
        [Tooltip("モーグリミッション用未読件数")][SerializeField] private Text mission_badge_txt_var = null;

        [Tooltip("交換所ボタン")][SerializeField] private Button reward_exchange_button = null;
        [Tooltip("交換所用バッチ")][SerializeField] private GameObject reward_exchange_badge = null;

        [Tooltip("バナーチェンジャ")] [SerializeField] private CpHomeBannerChanger bnr_changer_ = null;
		/// <summary>
		/// OnDrag reads this scroll area's content anchoredPosition as the drag offset for both the
		/// camera angle and OnDragBg.
		/// </summary>
		[Tooltip("背景タップエリア")][SerializeField] private ScrollRect tap_area = null;
		
		[Tooltip("コンテンツファインダー")][SerializeField] private Button btn_content_finder_var = null;
		
        [Tooltip("フェイス")] [SerializeField] private Button btn_faith = null;
		
        [Tooltip("ギルド")][SerializeField] private Button btn_guild_var = null;
        [Tooltip("ギルド通知")][SerializeField] private GameObject badge_guild_var = null;

        [Tooltip("バーゲン（ショップ訴求）")][SerializeField] private Button btn_bargain_var = null;
        [SerializeField] private ShopBargainBalloon shop_bargain_balloon_ = null;

        /// <summary>
        /// Filled in Awake by UnityExtensionMethod.Bind against this transform. Both fields are
        /// dereferenced without null checks in Awake, SetUp and SetHomeInfo, so binding must find
        /// them.
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public UnityEngine.UI.Button btn_raid = null;
            public Transform btn_raid_badge = null;
        }
        private readonly Components ui_ = new Components();

        /// <summary>
        /// Each event is raised only from its private button handler, after a null check, so a
        /// click with no subscriber does nothing.
        /// </summary>
        public event Action OnClickQuest;
		public event Action OnClickMail;	// プレゼントメニュー
		public event Action OnClickInfo;	// お知らせメニュー
		public event Action OnClickShop;
        public event Action OnClickMoguri;
        public event Action OnClickRewardExchange;
		public event Action OnClickContentFinder;
        public event Action OnClickFaith;
        public event Action OnClickGuild;
        public event Action OnClickBargain;
        /// <summary>
        /// Relayed from bnr_changer_ through OnClickBnr with the clicked banner's data.
        /// </summary>
        public event Action<BannerTable.BannerData> OnClickBanner;
        /// <summary>
        /// A plain field, not an event, with a no-op default so the subscription can always invoke
        /// it.
        /// </summary>
        public Action OnClickRaid = CpChopinGameUtility.DummyFunction;

        /// <summary>
        /// Raised on every OnDrag call, even before SetUp has stored a camera.
        /// </summary>
        public event Action<Vector2> OnDragBg;
        /// <summary>
        /// Changes visibility only; the click listener added in SetUp stays attached.
        /// </summary>
        public void SetGuildButtonActivity(bool b)
        {
            btn_guild_var.gameObject.SetActive(b);
        }
        void Awake()
        {
            // Binding fills ui_ from child transforms; btn_raid and btn_raid_badge are used right
            // after and in SetUp, so this must run first.
            UnityExtensionMethod.Bind(ui_, this.transform);

            // 起動時は非表示
            inf_badge_var.SetActive(false);
			present_badge_var.SetActive(false);
            mission_badge_var.SetActive (false);

            reward_exchange_badge.SetActive(false);

            // ギルド通知
            badge_guild_var.SetActive(false);

            ui_.btn_raid_badge.gameObject.SetActive(false);
        }
        /// <summary>
        /// Holds the current raid click subscription so that the next SetUp can dispose it before
        /// subscribing again.
        /// </summary>
        IDisposable disposable_OnClickRaid_ = null;

        /// <summary>
        /// Parent of the 3D camera. It is null until SetUp and set back to null in OnDestroy, and
        /// OnDrag skips the rotation while it is null.
        /// </summary>
        UnityEngine.GameObject camera_3d_ = null;
        Vector3 default_camera_local_rotate;
		/// <summary>
		/// camera_3d must have a parent transform, or the read below throws. Each listener is
		/// removed before it is added, so calling this again never doubles a click.
		/// </summary>
		public void SetUp(Camera camera_3d, bool is_active_quest_hand)
		{
            if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.HOME_BANNER))
            {
                // The banner strip is filled only once per instance; later SetUp calls keep the
                // first records even if the table changes.
                if (!banner_setupped)
                {
                    var banners = BannerTablePeer.GetRecords();
                    bnr_changer_.SetUp(banners);
                    // Removing before adding keeps a single handler however many times this block
                    // runs.
                    bnr_changer_.OnClickBannerEvent -= OnClickBnr;
                    bnr_changer_.OnClickBannerEvent += OnClickBnr;
                    // With no records the strip stays hidden rather than showing an empty area.
                    bnr_changer_.gameObject.SetActive(banners.Count > 0);
                    banner_setupped = true;
                }
            }
            else
            {
                bnr_changer_.gameObject.SetActive(false);
            }



			// The drag rotates the camera's parent, not the camera, and the rest pose is captured
			// here; calling SetUp while the camera is turned makes that turned pose the new rest.
			camera_3d_ = camera_3d.transform.parent.gameObject;
			default_camera_local_rotate = camera_3d_.transform.localRotation.eulerAngles;

			// クエスト
            btn_quest_var.onClick.RemoveAllListeners();
            btn_quest_var.onClick.AddListener(OnClickQuestBtn);

			// プレゼント
			btn_present_var.onClick.RemoveAllListeners ();
			btn_present_var.onClick.AddListener (OnClickMailBtn);

			// お知らせ
			btn_info_var.onClick.RemoveAllListeners ();
			btn_info_var.onClick.AddListener (OnClickInfoBtn);

            btn_shop_var.onClick.RemoveAllListeners();
            btn_shop_var.onClick.AddListener(OnClickShopBtn);

            reward_exchange_button.onClick.RemoveAllListeners();
            reward_exchange_button.onClick.AddListener(OnClick_RewardExchangeBtn);

            btn_moguri_var.onClick.RemoveAllListeners();
            btn_moguri_var.onClick.AddListener(OnClickMoguriBtn);

			// コンテンツファインダー
			if(RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.MEMBER_RECRUIT))
			{
				btn_content_finder_var.gameObject.SetActive(true);
				btn_content_finder_var.onClick.RemoveAllListeners();
				btn_content_finder_var.onClick.AddListener(OnClickContentFinderBtn);
			}
			else
			{
				btn_content_finder_var.gameObject.SetActive(false);
			}

            btn_faith.onClick.RemoveAllListeners();
            btn_faith.onClick.AddListener(OnClick_FaithBtn);

            btn_guild_var.onClick.RemoveAllListeners();
            btn_guild_var.onClick.AddListener(OnClickGuildBtn);

            btn_bargain_var.onClick.RemoveAllListeners();
            btn_bargain_var.onClick.AddListener(OnClickBargainBtn);

            // Drops the previous raid subscription so repeated SetUp calls fire OnClickRaid once
            // per click.
            if (disposable_OnClickRaid_ != null) disposable_OnClickRaid_.Dispose();
            disposable_OnClickRaid_ = ui_.btn_raid.OnClickAsObservable().Subscribe(_ => OnClickRaid());

            quest_hand_.SetActive(is_active_quest_hand);
		}

        /// <summary>
        /// home_info must not be null. Each call overwrites the badge state, so a later response
        /// with raidId 0 hides it again.
        /// </summary>
        public void SetHomeInfo(HomeInfoResponse home_info)
        {
            // A raidId of zero means no raid, so the badge is hidden.
            ui_.btn_raid_badge.gameObject.SetActive(home_info.raidId != 0);
        }

		/// <summary>
		/// Called with 3, this sets the text to "3" and shows the badge; a later call with 0 hides
		/// the badge but keeps "3" in the text.
		/// </summary>
		public void SetPresentNum(int count)
		{
			// Zero or negative counts hide the badge and leave the old number in the text.
			if (count < 1)
			{
				// The null checks let this run after OnDestroy has nulled the fields, in which
				// case it does nothing.
				if (present_badge_var != null)
				{
					present_badge_var.SetActive (false);
				}
			}
			else
			{
				if (present_badge_txt_var != null)
				{
					present_badge_txt_var.text = count.ToString();
				}

				if (present_badge_var != null)
				{
					present_badge_var.SetActive (true);
				}
			}
		}

        /// <summary>
        /// Follows the same rules as SetPresentNum, for the info badge and its text.
        /// </summary>
        public void SetInfoNum(int count)
        {
            if ( count < 1 )
            {
                if ( inf_badge_var != null )
                {
                    inf_badge_var.SetActive( false );
                }
            }
            else
            {
                if ( inf_txt_var != null )
                {
                    inf_txt_var.text = count.ToString();
                }

                if ( inf_badge_var != null )
                {
                    inf_badge_var.SetActive( true );
                }
            }
        }

		/// <summary>
		/// Follows the same rules as SetPresentNum, for the mission badge and its text.
		/// </summary>
		public void SetMissionNum(int count)
		{
			if (count < 1)
			{
				if (mission_badge_var != null)
				{
					mission_badge_var.SetActive (false);
				}
			}
			else
			{
				if (mission_badge_txt_var != null)
				{
					mission_badge_txt_var.text = count.ToString();
				}

				if (mission_badge_var != null)
				{
					mission_badge_var.SetActive (true);
				}
			}
		}

        /// <summary>
        /// Unlike the count setters this has no null check, so the badge reference must be
        /// assigned.
        /// </summary>
        public void SetRewardExchangeBadge(bool is_active)
        {
            reward_exchange_badge.SetActive(is_active);
        }

        /// <summary>
        /// Affects every Button under this object, including ones not held in fields, such as the
        /// raid button found by binding.
        /// </summary>
        public void SetAllBtnEnable(bool is_enable)
        {
            // Includes inactive children, so buttons hidden now are also switched and stay so when
            // shown later.
            var buttons = this.transform.GetComponentsInChildren<Button>(true);
            foreach (var item in buttons)
            {
                // Only the component is disabled; button objects stay visible and keep their
                // listeners.
                item.enabled = is_enable;
            }
        }

        public void SetGuildBadge(bool is_active)
        {
            badge_guild_var.SetActive(is_active);
        }

        /// <summary>
        /// Only changes state: the quest button's component is enabled, but the button is made
        /// non-clickable.
        /// </summary>
        public void PlayQuestButtonAnimation ()
        {
            if (!this.btn_quest_var.enabled)
            {
                // Re-enables the quest button even after SetAllBtnEnable(false), but leaves it
                // non-clickable.
                this.btn_quest_var.enabled = true;
            }

            // Nothing in this class sets interactable back to true, so the quest button stays
            // unclickable until other code restores it.
            this.btn_quest_var.interactable = false;
        }

        /// <summary>
        /// The bargain button's visibility follows flg on every call, while the balloon is
        /// refreshed with the title and time limit either way.
        /// </summary>
        public void SetShopBargainBalloon(string title, long time_limit, bool flg)
        {
            this.btn_bargain_var.gameObject.SetActive(flg);
            // The balloon always receives true here; flg only controls whether the bargain button
            // is shown.
            this.shop_bargain_balloon_.SetupParamater(title, time_limit, true);
        }

        /// <summary>
        /// Passes the call through to the balloon; SetShopBargainBalloon is the place where its
        /// title and limit are set.
        /// </summary>
        public void OpenShopBargainBalloon()
        {
            this.shop_bargain_balloon_.OpenShopBargainBalloon();
        }

        public void CloseShopBargainBalloon()
        {
            this.shop_bargain_balloon_.CloseShopBargainBalloon();
        }

        /// <summary>
        /// Gives direct access to the balloon, so callers can work with it without going through
        /// this class.
        /// </summary>
        public ShopBargainBalloon GetShopBargainBalloon
        {
            get { return this.shop_bargain_balloon_; }
        }

        /// <summary>
        /// Set once the banner strip has been filled and never reset, so one instance loads banner
        /// records at most once.
        /// </summary>
        bool banner_setupped = false;

        /// <summary>
        /// Adds no handling of its own: it forwards the data from the banner changer to
        /// OnClickBanner subscribers when any exist.
        /// </summary>
        void OnClickBnr(BannerTable.BannerData bnr_info)
        {
            if (OnClickBanner != null)
            {
                OnClickBanner(bnr_info);
            }
        }
        public void OnDrag()
        {
            // Example: an offset of (250, -50) adds 10 degrees to the yaw (y) and subtracts 2
            // degrees from the pitch (x) of the rest pose stored by SetUp.
            if (camera_3d_ != null)
            {
                var camRo = default_camera_local_rotate;
                // Content offset divided by 25 gives degrees: dragging 250 units right adds 10
                // degrees of yaw, and vertical offset feeds pitch the same way.
                camRo.y += tap_area.content.anchoredPosition.x / 25f;
                camRo.x += tap_area.content.anchoredPosition.y / 25f;

                // Rotation is always rest pose plus current offset, so nothing accumulates between
                // drags.
                camera_3d_.transform.localRotation = Quaternion.Euler(camRo);
            }

            // Handlers get the raw content offset, not the angle.
            if (OnDragBg != null)
            {
                OnDragBg(tap_area.content.anchoredPosition);
            }

        }

		/// <summary>
		/// Serves as the info button's listener from SetUp; the handlers below follow the same
		/// null-checked pattern, one per event.
		/// </summary>
		void OnClickInfoBtn()
		{
			if (OnClickInfo != null)
                        {
				OnClickInfo ();
                        }
																	}
		void OnClickMailBtn()
		{
			if (OnClickMail != null)
                        {
				OnClickMail ();
                    }
                }
		void OnClickQuestBtn()
		{
			if (OnClickQuest != null)
                            {
				OnClickQuest ();
                            }
                    }
		void OnClickShopBtn()
		{
			if (OnClickShop != null)
                    {
				OnClickShop ();
                    }
                }

        /// <summary>
        /// Listener of the moguri button, attached in SetUp.
        /// </summary>
        void OnClickMoguriBtn()
        {
            if (OnClickMoguri != null)
            {
                OnClickMoguri();
            }
        }

        /// <summary>
        /// Listener of the reward exchange button, attached in SetUp.
        /// </summary>
        void OnClick_RewardExchangeBtn()
        {
            if (OnClickRewardExchange != null)
            {
                OnClickRewardExchange();
            }
        }

		/// <summary>
		/// Attached only when the member recruit function is active.
		/// </summary>
		void OnClickContentFinderBtn()
		{
			if(OnClickContentFinder != null)
			{
				OnClickContentFinder();
			}
		}

        void OnClick_FaithBtn()
        {
            if (OnClickFaith != null)
                {
                OnClickFaith();
                }
            }

        void OnClickGuildBtn()
        {
            if (OnClickGuild != null)
            {
                OnClickGuild();
            }
        }

        void OnClickBargainBtn()
        {
            if (OnClickBargain != null)
            {
                OnClickBargain();
            }
        }

        /// <summary>
        /// The base class's OnDestroy runs first, and then this class's own references are
        /// released.
        /// </summary>
        protected override void OnDestroy()
        {
            // Listeners are cleared and references dropped so nothing set up here is invoked after
            // destroy.
            base.OnDestroy();

            // Detaches the banner handler that SetUp attached, so the changer no longer holds this
            // object through its event.
            if (bnr_changer_ != null)
            {
                bnr_changer_.OnClickBannerEvent -= OnClickBnr;
            }

            if (btn_info_var != null)
            {
                btn_info_var.onClick.RemoveAllListeners();
            }
            // Once this is null, a later SetUp call would throw on this button, so SetUp is meant
            // to run only before destroy.
            btn_info_var = null;

            if (btn_present_var != null)
            {
                btn_present_var.onClick.RemoveAllListeners();
            }
            btn_present_var = null;

            if (btn_quest_var != null)
            {
                btn_quest_var.onClick.RemoveAllListeners();
            }
            btn_quest_var = null;

            if (btn_shop_var != null)
            {
                btn_shop_var.onClick.RemoveAllListeners();
            }
            btn_shop_var = null;

            if (btn_moguri_var != null)
            {
                btn_moguri_var.onClick.RemoveAllListeners();
            }
            btn_moguri_var = null;

            // With these nulled, SetPresentNum, SetInfoNum and SetMissionNum return without doing
            // anything, because of their null checks.
            bnr_changer_ = null;
            tap_area = null;
            present_badge_var = null;
            present_badge_txt_var = null;
            inf_badge_var = null;
            inf_txt_var = null;

            mission_badge_var = null;
            mission_badge_txt_var = null;

            if (reward_exchange_button != null)
            {
                reward_exchange_button.onClick.RemoveAllListeners();
            }
            reward_exchange_button = null;

			if(btn_content_finder_var != null)
			{
				btn_content_finder_var.onClick.RemoveAllListeners();
			}
			btn_content_finder_var = null;

            if (btn_guild_var != null)
            {
                btn_guild_var.onClick.RemoveAllListeners();
            }
            btn_guild_var = null;

            if (btn_bargain_var != null)
            {
                btn_bargain_var.onClick.RemoveAllListeners();
            }
            btn_bargain_var = null;

            // Once this is null, any later OnDrag only raises OnDragBg; tap_area is nulled as
            // well, so that read would throw.
            camera_3d_ = null;
		}
	}
}
