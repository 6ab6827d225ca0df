/*
 * Runs the home screen as a state machine. Initialize builds the player model, header, footer and
 * home UI and loads sounds and motions. A chain of states linked by Finished events then fetches
 * special effects, happy power data, the interrupted quest check, room assets, banners, home info,
 * the purchase balloon and the ability popup, opens the view, shows login bonus, sub-tutorial and
 * notice popups, and settles in Main. In Main, home UI buttons push overlay scenes or leave home
 * with a fade, and footer buttons start other scenes; most overlays return through GetHomeInfo,
 * which replays the chain from there to Main so badges, balloons and popups refresh. States share
 * data through public properties on the owner, chiefly HomeInfo, the selected banner and
 * information fields, and NowChangeScene, which stops a second transition from starting while one
 * is under way, and users who have not finished the tutorial take shortcut edges into tutorial
 * states that hand control to CompleteTutorialCallback.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ホーム
    /// </summary>
    public class CpHomeSceneFsm : CpSceneBaseWith3DModel
    {
        /// <summary>
        /// チュートリアルの種類
        /// </summary>
        public enum CpTutorialType
        {
            /// <summary>
            /// Initialize reads this value only while the tutorial is unfinished. GetHappyPowerData
            /// diverts PassHome to TutorialPassHome, and ViewOpen maps FirstVisit, SecondVisit and
            /// ThirdVisit to their matching tutorial events; other values take the normal chain.
            /// </summary>
            None,
            FirstVisit, // 初回
            SecondVisit, // クエスト後の初回
            ThirdVisit, // ロストブリッジクリア後の初回
            PassHome, // ホームを通過
        }

        /// <summary>
        /// 強制的に開く画面の種類
        /// </summary>
        public enum FOCE_OPEN_TYPE
        {
            /// <summary>
            /// Screen to open as soon as Main is entered. Only RAID_LIST has an effect, and Main
            /// acts on it by sending the Raid event.
            /// </summary>
            INVALID = 0,
            RAID_LIST = 1,
        }

        /// <summary>
        /// PlayerPrefs key for the last reward exchange access, stored as a DateTime tick count in
        /// string form. When the key is absent, the Unix epoch ticks are used as the default, so
        /// the exchange then counts as updated.
        /// </summary>
        public const string kRewardExchangeAccessTimeKey = "RewardExchangeAccessTimeKey";
        /// <summary>
        /// PlayerPrefs int flag. GetHomeInfo sets it to 1 when the server reports a new popup
        /// category, and CheckNoticePopup sets it back to 0 before opening the notice popup.
        /// Because it is persisted, a pending popup survives leaving the scene or closing the app.
        /// </summary>
        public const string kNoticePopupKey = "NoticePopupKey";
        /// <summary>
        /// Game event flag name. ViewOpen sets it on the first home visit after the tutorial is
        /// finished, and that visit is the only one that passes the quest hand flag to the home UI.
        /// </summary>
        public const string kTutorialEndHomeEventFlagKey = "tutorial_end_home";

        /// <summary>
        /// Camera that renders the room and the character. GetModelCamera returns it for the 3D and
        /// glow camera setup, and ViewOpen activates it and hands it to the home UI.
        /// </summary>
        [SerializeField]
        private Camera camera_3d;
        /// <summary>
        /// Prefab cloned in Initialize.Setup. The clone is kept in HomeUI and added to the scene
        /// canvas.
        /// </summary>
        [SerializeField]
        private CpHome home_ui_base_;
        /// <summary>
        /// Live home UI instance, null until Initialize.Setup has run. Every later state and button
        /// handler reads it without a null check, so they depend on Initialize having finished
        /// first.
        /// </summary>
        public CpHome HomeUI { get; set; }
        /// <summary>
        /// Prefab for the information list, cloned by ViewInfo on its first entry and reused on
        /// later entries.
        /// </summary>
        [SerializeField]
        private CpInformationListPopup info_list_ui_base_; // お知らせ一覧
        public CpInformationListPopup InformationListUI { get; set; }
        /// <summary>
        /// Prefab for the enemy pickup detail view, cloned by DescentDetail the first time it is
        /// needed and kept on the scene afterwards.
        /// </summary>
        [SerializeField]
        private CpDescentDetail descent_detail_base_; // 迷宮探索開催中検索結果
        public CpDescentDetail DescentDetailUI { get; set; }
        /// <summary>
        /// Parent transform for the room models that LoadHomeAsset instantiates. Their positions
        /// and rotations are local to this locator.
        /// </summary>
        [SerializeField]
        private GameObject room_asset_locator_;

        /// <summary>
        /// Room objects created by LoadHomeAsset.CompleteLoading, in the order their loads
        /// succeeded.
        /// </summary>
        public List<GameObject> RoomAssets { get; set; }
        /// <summary>
        /// Prefab whose CpAnimatorControllerList component supplies the runtime animator controller
        /// for the player's avatar in InitializeBuilder.
        /// </summary>
        [SerializeField]
        private GameObject animator_controller_list_prefab_;

        /// <summary>
        /// Set in Initialize from the start parameter when it is a SceneParameter, or to a fresh
        /// default otherwise, so Main can read FoceOpenType without a null check.
        /// </summary>
        public SceneParameter SceneParam{ get; set; }
        /// <summary>
        /// Last successful home info response. A failed refresh keeps the old value once one
        /// exists. CheckNoticePopup, OpenNoticePopup, BeginnerMission, LoginBonus and Raid read it
        /// directly.
        /// </summary>
        public HomeInfoResponse HomeInfo { get; set; }
        /// <summary>
        /// Created around the character in InitializeBuilder. StartQuestScene plays it when leaving
        /// for the quest scene and skips it while it is null.
        /// </summary>
        private CpHomeTweenController home_tween_controller_;
        /// <summary>
        /// Set only from the tutorial start parameters; otherwise it keeps its default.
        /// </summary>
        public CpTutorialType TutorialType { get; set; }
        /// <summary>
        /// Comes from the tutorial start parameters. The tutorial states and StartQuestScene invoke
        /// it during the tutorial in place of starting a scene themselves.
        /// </summary>
        public System.Action CompleteTutorialCallback { get; set; }
        public GetHappyPowerDataResponse HappyPowerData { get; set; }
        /// <summary>
        /// Filled together with PurchaseDetails by GetPurchaseBalloonData when a balloon offer
        /// exists, and handed to the crystal purchase scene by Bargain. A later refresh that finds
        /// no offer leaves both lists as they were.
        /// </summary>
        public List<PurchaseData> PurchaseDatas { get; set; }
        public List<PurchaseDetailData> PurchaseDetails { get; set; }

        /// <summary>
        /// Banner last tapped for an information or enemy pickup action. DescentDetailInit sends
        /// its ActionId as the request target, and DescentDetail shows its open and close times as
        /// the event period.
        /// </summary>
        public BannerTable.BannerData SelectedBannerInfo { get; set; }
        /// <summary>
        /// Built by DescentDetailInit from the first pickup entry in the response and shown by
        /// DescentDetail.
        /// </summary>
        public EnemyPickupTable.EnemyPickupData SelectedEnemyPickupData { get; set; }
        /// <summary>
        /// Replaced by a new list on each successful DescentDetailInit, holding one entry per
        /// reward in the response.
        /// </summary>
        public List<EnemyPickupRewardInfo> EnemyPickupRewards { get; set; }
        /// <summary>
        /// One reward row for the pickup detail view. DescentDetailInit fills asset id, category
        /// and count from the response.
        /// </summary>
        public class EnemyPickupRewardInfo
        {
            public int asset_category_id;
            public long num;
            public int asset_id;
            public EnumDefine.Element element;
        }

        /// <summary>
        /// モデル作成クラス
        /// </summary>
        public CpCharacterModelBuilder CharacterModelBuilder { get; private set; }

        /// <summary>
        /// 選択中のお知らせID
        /// </summary>
        public int SelectedInformationId { get; set; }
        /// <summary>
        /// 選択中のお知らせ＝GM情報フラグ
        /// </summary>
        public int InfoGmFlg { get; set; }
        /// <summary>
        /// お知らせ詳細画面がここから遷移されたもなのかフラグ
        /// </summary>
        public bool IsInfoDetailFromInfoList { get; set; }

        /// <summary>
        /// 告知画面を確認したかフラグ
        /// </summary>
        public bool IsCheckedNoticePopup { get; set; }
        /// <summary>
        /// 別シーン遷移中フラグ
        /// </summary>
        public bool NowChangeScene { get; set; }
        /// <summary>
        /// Parameter for a scene started from a banner. ChangeSceneByBanner creates it only when
        /// the banner's first scene parameter is non-empty, and otherwise passes null.
        /// </summary>
        public class NextSceneParam
        {
            public string param1 = string.Empty;
        }
        /// <summary>
        /// Static, so the value outlives this scene instance. CheckQuestBreak pushes the
        /// interrupted-quest check only while it is false and sets it to true at once, so later
        /// home entries in the same process skip the check.
        /// </summary>
        public static bool CheckedBreakQuest = false;

        /// <summary>
        /// Start parameter another scene can pass to home to ask for a screen to open on arrival. A
        /// new instance starts at INVALID.
        /// </summary>
        public class SceneParameter
        {
            public SceneParameter()
            {
                FoceOpenType = FOCE_OPEN_TYPE.INVALID;
            }

            public FOCE_OPEN_TYPE FoceOpenType { get; set; }
        }

        //--------------------------------- Unity Event ---------------------------------//
        protected override void Start()
        {
            // タッチの多重をキャンセル 
            Input.multiTouchEnabled = false;

            base.Start();
        }

        /// <summary>
        /// Builds the transition table. Every state leaves by sending an event, and the Finished
        /// edges form the first-visit chain drawn above, with side events branching off it.
        /// Entering GetHomeInfo from an overlay replays every step from GetHomeInfo to Main, so the
        /// purchase balloon, ability popup, view opening, login bonus, sub-tutorial and notice
        /// checks all run again on each return.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            //--------初回起動--------//
            //Initialize
            //   ⇓
            //GetSpecialEffects
            //   ⇓
            //GetHappyPowerData
            //   ⇓
            //CheckQuestBreak
            //   ⇓
            //LoadHomeAsset
            //   ⇓
            //GetBannerMaster
            //   ⇓
            //GetHomeInfo
            //   ⇓
            //GetPurchaseBalloonData
            //   ⇓
            //CheckAbilityGet
            //   ⇓
            //ViewOpen
            //   ⇓
            //LoginBonus
            //   ⇓
            //CheckSubTutorial
            //   ⇓
            //CheckNoticePopup
            //   ⇓
            //Main


            this.AddTransition<Initialize, GetSpecialEffects>((int)StateEvent.Finished);
            this.AddTransition<GetSpecialEffects, GetHappyPowerData>((int)StateEvent.Finished);
            this.AddTransition<GetHappyPowerData, CheckQuestBreak>((int)StateEvent.Finished);
            // CheckQuestBreak sends Finished only when the check scene says the player may
            // continue at home; in any other case the chain does not move on from there.
            this.AddTransition<CheckQuestBreak, LoadHomeAsset>((int)StateEvent.Finished);
            // During the tutorial, LoadHomeAsset sends ViewOpen in place of Finished, which skips
            // the banner, home info, purchase balloon and ability steps.
            this.AddTransition<LoadHomeAsset, GetBannerMaster>((int)StateEvent.Finished);
            this.AddTransition<GetBannerMaster, GetHomeInfo>((int)StateEvent.Finished);
            this.AddTransition<GetHomeInfo, GetPurchaseBalloonData>((int)StateEvent.Finished);
            this.AddTransition<GetPurchaseBalloonData, CheckAbilityGet>((int)StateEvent.Finished);
            this.AddTransition<CheckAbilityGet, ViewOpen>((int)StateEvent.Finished);
            this.AddTransition<ViewOpen, LoginBonus>((int)StateEvent.Finished);
            this.AddTransition<LoginBonus, CheckSubTutorial>((int)StateEvent.Finished);
            this.AddTransition<CheckSubTutorial, CheckNoticePopup>((int)StateEvent.Finished);
            // CheckNoticePopup sends one event per entry. Finished and NoticePopup end in Main.
            // MogMission and BeginnerMission return through GetHomeInfo and reach CheckNoticePopup
            // again, which then finishes at once because IsCheckedNoticePopup is already set.
            this.AddTransition<CheckNoticePopup, Main>((int)StateEvent.Finished);

            // Entered with the string parameter "MissionClear" when a newly cleared mission is
            // detected, so the mission scene opens in clear mode.
            this.AddTransition<CheckNoticePopup, MogMission>((int)StateEvent.MogMission);
            this.AddTransition<CheckNoticePopup, OpenNoticePopup>((int)StateEvent.NoticePopup);
            this.AddTransition<CheckNoticePopup, BeginnerMission>((int)StateEvent.BeginnerMission);
            // The join guide leads straight into the guild, and the guild returns to Main.
            this.AddTransition<CheckNoticePopup, JoinedBeginnerGuild>((int)StateEvent.JoinedBeginnerGuild);
            this.AddTransition<OpenNoticePopup, Main>((int)StateEvent.Finished);

            //------------------//
            //------遷移系-----//
            // お知らせ一覧
            this.AddTransition<Main, ViewInfo>((int)StateEvent.ViewInfo);
            // お知らせ詳細
            this.AddTransition<Main, ViewInfoDetail>((int)StateEvent.ViewInfoDetail);
            // 迷宮探索開催検索結果
            this.AddTransition<Main, DescentDetailInit>((int)StateEvent.DescentDetail);
            // モグリミッション
            this.AddTransition<Main, MogMission>((int)StateEvent.MogMission);
            // コンテンツファインダー
            this.AddTransition<Main, ContentFinder>((int)StateEvent.ContentFinder);
            // プレゼントボックス
            this.AddTransition<Main, PresentBox>((int)StateEvent.PresentBox);
            // ギルド
            this.AddTransition<Main, HomeGuild>((int)StateEvent.Guild);
            // バザー
            this.AddTransition<Main, Bargain>((int)StateEvent.Bargain);
            // レイド
            this.AddTransition<Main, Raid>((int)StateEvent.Raid);
            // 遷移前画面に戻る
            this.AddTransition<Main, GetHomeInfo>((int)StateEvent.GetHomeInfo);


            //−−−−−−−−−−−−−−−−−−−−−−−−−−−−

            // お知らせ集合へ
            this.AddTransition<ViewInfo, GetHomeInfo>((int)StateEvent.Finished);
            // ViewInfo and ViewInfoDetail pass control back and forth while a detail was opened
            // from the list. Leaving either one with Finished refreshes home info, which also
            // updates the unread count.
            this.AddTransition<ViewInfo, ViewInfoDetail>((int)StateEvent.ViewInfoDetail);

            // お知らせ詳細へ
            this.AddTransition<ViewInfoDetail, GetHomeInfo>((int)StateEvent.Finished);
            this.AddTransition<ViewInfoDetail, ViewInfo>((int)StateEvent.ViewInfo);

            // ユニオンへ
            this.AddTransition<JoinedBeginnerGuild, HomeGuild>((int)StateEvent.Guild);

            //プレゼントボックスからHomeへ
            this.AddTransition<PresentBox, GetHomeInfo>((int)StateEvent.Finished);
            // モグリミッションから
            this.AddTransition<MogMission, GetHomeInfo>((int)StateEvent.Finished);
            // ビギナーミッションから
            this.AddTransition<BeginnerMission, GetHomeInfo>((int)StateEvent.Finished);
            // コンテンツファインダーから
            this.AddTransition<ContentFinder, Main>((int)StateEvent.Finished);

            //迷宮探索開催詳細から
            this.AddTransition<DescentDetailInit, DescentDetail>((int)StateEvent.Finished);
            // Back is sent when the pickup request fails or returns no entry, so no detail view
            // opens.
            this.AddTransition<DescentDetailInit, Main>((int)StateEvent.Back);
            // Closing the pickup detail returns to Main without refreshing home info.
            this.AddTransition<DescentDetail, Main>((int)StateEvent.Finished);

            //ギルドから
            this.AddTransition<HomeGuild, Main>((int)StateEvent.Finished);

            // バザーから
            this.AddTransition<Bargain, GetHomeInfo>((int)StateEvent.Finished);

            // レイドから
            this.AddTransition<Raid, GetHomeInfo>((int)StateEvent.Finished);

            // ホーム画面通過
            this.AddTransition<GetHappyPowerData, TutorialPassHome>((int)StateEvent.TutorialPassHome);

            //初回起動終了
            this.AddTransition<LoadHomeAsset, ViewOpen>((int)StateEvent.ViewOpen);
            // Each tutorial state ends by handing control to CompleteTutorialCallback, directly or
            // through StartQuestScene, so none of them has an outgoing edge.
            this.AddTransition<ViewOpen, TutorialFirst>((int)StateEvent.TutorialFirst);
            this.AddTransition<ViewOpen, TutorialSecond>((int)StateEvent.TutorialSecond);
            this.AddTransition<ViewOpen, TutorialThird>((int)StateEvent.TutorialThird);

            //-------------------------------------------------//

            //終了
            if (GetGameMain().UserInfo.IsFinishedTutorial)
            {
                // Added only when the tutorial is finished at the time the table is built, so the
                // back-key quit dialog exists only for those users.
                this.AddTransition<Main, Quit>((int)StateEvent.Quit);
                this.AddTransition<Quit, Main>((int)StateEvent.Finished);
            }

            //-------------------------------------------------//
            //どの状態からでも遷移できる
            // シーン破棄
            this.AddAnyTransition<SceneDestroy>((int)CpSceneBaseFsm.StateEvent.Destroy);

            //開始状態の設定
            this.SetStartState<Initialize>();
        }

        /// <summary>
        /// After the base teardown, the player model is reset to unit scale, hidden and detached
        /// from the scene, and its idle motion is removed. This runs only when both the builder and
        /// its character exist.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // キャラクターをアイドルモーション削除して待機所に移動
            if (CharacterModelBuilder != null && CharacterModelBuilder.Character != null)
            {
                var ct = CharacterModelBuilder.Character.gameObject.GetComponent<Transform>();
                if (ct != null)
                {
                    ct.localScale = Vector3.one;
                    ct.gameObject.SetActive(false);
                    // Unparenting with worldPositionStays false keeps the model out of the scene
                    // hierarchy that is being destroyed.
                    ct.SetParent(null, false);

                    DettachIdleMotion();
                }
            }
        }

        //--------------------------------- User Event ---------------------------------//
        /// <summary>
        /// クエストを開く
        /// </summary>
        public void OnClickQuest()
        {
            // Passes the invalid sentinel ids, which StartQuestScene treats as opening the quest
            // scene with no target.
            StartQuestScene(CpQuestSceneFsm.CpQuestStartParameter.kInvalidToWorldId, CpQuestSceneFsm.CpQuestStartParameter.kInvalidToWorldAreaId, CpQuestSceneFsm.CpQuestStartParameter.kInvalidToWorldDungeonId);
        }

        /// <summary>
        /// If the held equipment count has reached MaxEquipmentCount, it only plays a sound and
        /// opens the overflow popup. Otherwise it destroys any GameObjectCacher, plays the quest
        /// button animation, tween and sound, and disables input. After one second it fades out and
        /// tears the scene down, then calls CompleteTutorialCallback during the tutorial, starts
        /// Quest with no target when the world or area id is at or below its sentinel, or starts
        /// Quest with a CpQuestStartParameter. A valid world id with an area id equal to its
        /// sentinel still starts with no target, because either id alone triggers that branch.
        /// </summary>
        public void StartQuestScene(int world_id, int world_area_id, int world_dungeon_id)
        {
            // 確保可能容量オーバー
            if (GetGameMain().UserInfo.MaxEquipmentCount <= GetGameMain().UserInfo.EquipmentContainer.EquipmentCount)
            {
				PlaySE(CpSoundEnum.kOkSoundId);
				OpenEuipmentPossessionOverPopup();
                return;
            }

            // 指定とか関係なく装備情報は保存しているので
            if (GameObjectCacher.InstanceCreated())
            {
                Destroy(GameObjectCacher.GetInstance().gameObject);
            }

            // Clearing the back-key callback keeps ApplicationQuit from sending Quit during the
            // transition.
            SetOnPressBackKeyCallback(null);

            HomeUI.PlayQuestButtonAnimation();
            if (home_tween_controller_ != null)
            {
                home_tween_controller_.Play();
            }
            // Input stays disabled through the one-second animation and the fade, and is enabled
            // again only inside the fade-out callback.
            EventSystem.enabled = false;
            PlaySE(CpSoundEnum.kHomeQuestSoundId);
            // Set before the wait, so the footer handlers, banner taps and ApplicationQuit ignore
            // input for the whole transition.
            NowChangeScene = true;
            Wait(1.0f, () =>
            {
                FadeOut(() =>
                {
                    EventSystem.enabled = true;
                    OnChangeScened();
                    ReleaseCanvas();
                    GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                    if (!GetGameMain().UserInfo.IsFinishedTutorial)
                    {
                        // During the tutorial, control passes to the tutorial callback. No scene
                        // is started here and NowChangeScene is left true.
                        CompleteTutorialCallback();
                        return;
                    }
                    // Either id at or below its sentinel selects the plain start. The dungeon id
                    // is not checked, so it is passed through as given.
                    if (world_id <= CpQuestSceneFsm.CpQuestStartParameter.kInvalidToWorldId ||
                        world_area_id <= CpQuestSceneFsm.CpQuestStartParameter.kInvalidToWorldAreaId)
                    {
                        NowChangeScene = false;
                        StartScene("Quest");
                        return;
                    }

                    var next_state_info = new CpQuestSceneFsm.CpQuestStartParameter
                    {
                        ToWorldId = world_id,
                        ToWorldAreaId = world_area_id,
                        ToWorldDungeonId = world_dungeon_id
                    };

                    NowChangeScene = false;
                    StartScene("Quest", next_state_info);
                });
            });
        }

        /// <summary>
        /// 最終Rewardページ遷移時刻をロード
        /// </summary>
        /// <returns>最終遷移時刻(Ticks)</returns>
        private long LoadLatestRewardExchangeAccessTime()
        {
            // Parses the stored tick string. With no stored value, the epoch tick count is parsed
            // instead. long.Parse throws if the stored string is not a number.
            return long.Parse(PlayerPrefs.GetString(kRewardExchangeAccessTimeKey, CpGlobalTime.kUnixEpoch.Ticks.ToString()));
        }

        /// <summary>
        /// 交換所は更新されたか
        /// </summary>
        private bool IsUpdatedRewardExchange()
        {
            // Compares whole elapsed days, not calendar dates. A last access 23 hours ago gives
            // Days 0 and returns false, while 25 hours ago gives Days 1 and returns true. With no
            // stored time, the epoch is used, so the result is true.
            var latest_access_datetime = new DateTime(LoadLatestRewardExchangeAccessTime());
            var now_datetime = GetNowGameDateTime();

            // 日付変更線を跨いでいる
            if ((now_datetime - latest_access_datetime).Days <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes and flushes at once, so the flag is on disk before the notice popup opens.
        /// </summary>
        private void SaveNoticePopupFlag(int open_notice_flg)
        {
            PlayerPrefs.SetInt(kNoticePopupKey, open_notice_flg);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns 0 when the key has never been saved, which means no popup is pending.
        /// </summary>
        private int LoadNoticePopupFlag()
        {
            return PlayerPrefs.GetInt(kNoticePopupKey, 0);
        }

        /// <summary>
        /// Pushes the equipment possession-over scene on top of home. Each path that refuses a
        /// transition because the equipment cap is reached calls this.
        /// </summary>
        private void OpenEuipmentPossessionOverPopup(System.Action closedEquipmentAlert = null)
        {
            var param = new CpEquipmentPossessionOverScene.CpSceneStartParameter();
            param.CompleteCallback = closedEquipmentAlert;
            PushScene("EquipmentPossessionOver");
        }

        /// <summary>
        /// Back-key handler registered by Main. It does nothing during a scene change. Otherwise it
        /// clears itself and sends Quit, and Quit.Enter then installs its own cancel handler.
        /// </summary>
        void ApplicationQuit()
        {
            if (NowChangeScene == false)
            {
                SetOnPressBackKeyCallback(null);
                SendEvent((int)StateEvent.Quit);
            }
        }

        //--------------------------------- Header Contents ---------------------------------//
        #region ヘッダー関係

        /// <summary>
        /// ホームボタン
        /// </summary>
        public void OnClickHome()
        {
            // The footer handlers share one pattern. They return when the target scene is already
            // on top of the stack or a change is running. Otherwise they play the OK sound, set
            // NowChangeScene, and after the fade tear down through OnChangeScened, clear the flag
            // and start the named scene.
            if (Facilitator.StackTopSceneName == "CpHomeSceneFsm")
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }
			PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;

            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                NowChangeScene = false;
                StartScene("Home");
            });
        }

        /// <summary>
        /// 武器屋
        /// </summary>
        public void OnClickBlacksmith()
        {
            if (Facilitator.StackTopSceneName == "CpBlacksmithMenuSceneFsm")
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }
			PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;

            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                NowChangeScene = false;
                StartScene("BlacksmithMenu");
            });
        }

        /// <summary>
        /// キャラメイク
        /// </summary>
        public void OnClickCharaMake()
        {
            if (Facilitator.StackTopSceneName == "CpCharacterSetSceneFsm")
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }
			PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;

            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                NowChangeScene = false;
                StartScene("CharacterSet");
            });
        }

        /// <summary>
        /// ガチャ
        /// </summary>
        public void OnClickGacha()
        {
            // Either the normal or the ability gacha scene counts as already open.
            if (Facilitator.StackTopSceneName == "CpGachaSceneFsm" ||
                Facilitator.StackTopSceneName == "CpAbilityGachaSceneFsm")
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }
			PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;
            
            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                NowChangeScene = false;
                StartScene("Gacha");
            });
        }

        /// <summary>
        /// 困ったときには
        /// </summary>
        public void OnClickHelp()
        {
            // Returns only when the other scene is on its top menu. From any sub-menu it restarts
            // that scene with the menu index reset.
            if (Facilitator.StackTopSceneName == "CpOtherSceneFsm" &&
                CpOtherSceneFsm.Currentindex == (int)CpOtherSceneFsm.MenusIndex.Top)
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }
			PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;
            
            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                // Reset before StartScene, so the other scene opens on its top menu.
                CpOtherSceneFsm.Currentindex = (int)CpOtherSceneFsm.MenusIndex.Top;
                NowChangeScene = false;
                StartScene("Other");
            });
        }

        /// <summary>
        /// 売買
        /// </summary>
        public void OnClickShop()
        {
            if (Facilitator.StackTopSceneName == "CpShopSceneFsm")
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }

			PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;

            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                NowChangeScene = false;
                StartScene("Shop");
            });
        }

        /// <summary>
        /// 信仰イベント
        /// </summary>
        private void OnClick_FaithEvent()
        {
            // Wired by Main to the home UI's faith button. It follows the footer handler pattern
            // up to the fade, then starts the faith scene.
            if (Facilitator.StackTopSceneName == "FaithSceneFsm")
            {
                return;
            }
            if (NowChangeScene)
            {
                return;
            }
            
			PlaySE(CpSoundEnum.kOkSoundId);

            FadeOut(() =>
            {
                OnChangeScened();
                ReleaseCanvas();
                NowChangeScene = false;
                StartScene("Faith");
            });
        }

        /// <summary>
        /// クリスタルを購入する
        /// </summary>
        public void OnClick_JemPurchase()
        {
            // The crystal purchase scene is pushed over home, not started, so its
            // InitializedCallback clears NowChangeScene. Until that callback runs, other guarded
            // taps are ignored.
            if (NowChangeScene)
            {
                return;
            }

            PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;

            var param = new CpCrystalBuySceneFsm.SceneParam();
            param.InitializedCallback = () =>
            {
                NowChangeScene = false;
            };
            PushScene("CrystalBuy", param);
        }

        /// <summary>
        /// 幸運ポイントを確認する
        /// </summary>
        public void OnClick_HappyPower()
        {
            // Works like the crystal purchase handler. The guard stays set until the happy power
            // scene reports it has initialized.
            if (NowChangeScene)
            {
                return;
            }

            PlaySE(CpSoundEnum.kOkSoundId);
            NowChangeScene = true;

            var param = new CpHappyPowerScene.CpSceneStartParameter();
            param.InitializedCallback = () =>
            {
                NowChangeScene = false;
            };
            PushScene("HappyPower", param);
        }
#endregion //--------------------------------- Header Contents ---------------------------------//

#region フッター関係

        /// <summary>
        /// メニューを変更した
        /// </summary>
        public void OnChangeMenu()
        {
            PlaySE(CpSoundEnum.kOkSoundId);
        }

        /// <summary>
        /// Teardown run before leaving home and by SceneDestroy. It closes the happy power view,
        /// resets the header, destroys any blacksmith effect, hides and unparents every model in
        /// the shared container, removes this scene's builder from the container and destroys its
        /// model, then releases the canvas.
        /// </summary>
        public void OnChangeScened()
        {
            CpHappyPowerScene.CloseScene();

            var header = GetHeader();
            header.SetHeaderType(CpHeader.HeaderType.Normal);

            // 武器強化のエフェクトを非表示にする
            if (GetGameMain().BlacksmithEffectModel != null)
            {
                Destroy(GetGameMain().BlacksmithEffectModel.gameObject);
                GetGameMain().BlacksmithEffectModel = null;
            }

            // キャラクター非表示
            CpCharacterModelContainer container = CpCharacterModelContainer.Instance;
            // Every builder in the shared container, not only this scene's, is moved to the origin
            // at unit scale and hidden.
            List<CpModelBuilder> list = container.ListContainer;

            foreach (CpModelBuilder builder in list)
            {
                builder.Character.transform.parent = null;
                builder.Character.transform.localPosition = Vector3.zero;
                builder.Character.transform.localRotation = Quaternion.Euler(Vector3.zero);
                builder.Character.transform.localScale = Vector3.one;
                builder.Character.gameObject.SetActive(false);
            }

            // This scene's builder is taken out of the shared container before its model is
            // destroyed, so the container no longer lists it afterwards.
            CpCharacterModelContainer.Instance.ListContainer.Remove(CharacterModelBuilder);
            CharacterModelBuilder.DestroyModel();

            ReleaseCanvas();
        }
#endregion //--------------------------------- Footer Contents ---------------------------------//

        private void SetActiveCharaModel(bool flg)
        {
            CharacterModelBuilder.Character.gameObject.SetActive(flg);
        }

        //--------------------------------- Super Override ---------------------------------//
#region Superクラスオーバーライド
        /// <summary>
        /// 3Dモデルを描画するカメラを返すのでオーバーライドして設定すること
        /// </summary>
        /// <returns>3Dモデルを描画するカメラ</returns>
        public override Camera GetModelCamera() { return camera_3d; }
#endregion

        /// <summary>
        /// The character goes to the player glow layer. The RoomAssetLocator object is looked up
        /// for both the enemy and the background layers, and a missing path passes null. This reads
        /// CharacterModelBuilder, so it only works after Initialize; ViewOpen calls it.
        /// </summary>
        protected override void SetupGlowScene()
        {
            var need_hi_spec = false;
            var add_blur = false;
            var is_battle = true;
            ApplySceneGlowSettings(CpPostGlow.SceneType.Home);

            var room_root = transform.Find("3DObject/RoomAssetLocator");
            var attach_target_root = transform.Find("3DObject/RoomAssetLocator");
            var player = CharacterModelBuilder.Character.gameObject;
            var room_model = (room_root != null) ? room_root.gameObject : null;
            var attach_targets = (attach_target_root != null) ? attach_target_root.gameObject : null;

            ReloadGlowModels(player, need_hi_spec, add_blur, PostGlow.ModelType.Player);
            ReloadGlowModels(room_model, need_hi_spec, add_blur, PostGlow.ModelType.Enemy);
            ReloadGlowModels(attach_targets,need_hi_spec,add_blur,PostGlow.ModelType.Background);

            ShowGlowModels(is_battle, PostGlow.ModelType.Player, PostGlow.ModelType.Enemy, PostGlow.ModelType.Background);
        }

        /// <summary>
        /// ビルダーのセットアップ
        /// </summary>
        private void InitializeBuilder()
        {
            // モデル生成情報を生成する
            CpModelBuildingInfomation avatar_info = CpCharacterModelContainer.Instance.CreateModelBuildInfo(GetGameMain().UserInfo.CurrentCharacter);
            // コントローラ取得
            CpAnimatorControllerList controller_list = animator_controller_list_prefab_.GetComponent<CpAnimatorControllerList>();

            // ビルダー作成
            CpModelBuilder builder = CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Home, string.Concat("HOME_", GetGameMain().UserInfo.UserName),
                                                                                         TribeTableAccessor.GetTribeInfoAtTribeId(avatar_info.AvatarInfo.Tribe).root_bone_, CpCharacterModelContainer.Instance.ListContainer.Count,
                                                                                          controller_list.GetRuntimeAnimatorController(avatar_info.AvatarInfo));

            // ビルダーをコンテナに登録
            CpCharacterModelContainer.Instance.ListContainer.Add(builder);

            // リクエスト投げる
            builder.RequestReload(avatar_info, null, null);

            // キャラクター用ビルダーを作成
            CharacterModelBuilder = builder as CpCharacterModelBuilder;


            // ホーム用のトゥイーン制御
            home_tween_controller_ = new CpHomeTweenController(CharacterModelBuilder.Character);
        }

//--------------------------------- Scene State ---------------------------------//
        /// <summary>
        /// 状態遷移時、イベント通知で使用するイベント一覧
        /// </summary>
        enum StateEvent
        {
            //--------共通--------//
            Finished = 0,           // 処理が終わった
            /// <summary>
            /// Sent by LoadHomeAsset during the tutorial to jump straight to showing the view.
            /// </summary>
            ViewOpen,               // 画面を表示する
            /// <summary>
            /// Sent by CheckNoticePopup when the persisted notice flag is 1.
            /// </summary>
            NoticePopup,            // お知らせポップアップを開く
            /// <summary>
            /// Sent only by DescentDetailInit, when the pickup request fails or returns no entry.
            /// </summary>
            Back,                   // 戻る

            //--------遷移系--------//
            ViewInfo,               // お知らせ一覧
            ViewInfoDetail,         // お知らせ詳細
            DescentDetail,          // 迷宮探索開催中検索結果
            PresentBox,             // プレゼントボックス
            MogMission,             // モグリミッション
            ContentFinder,          // コンテンツファインダ
            Guild,                  // ギルド
            Bargain,                // バザー
            Raid,                   // レイド
            /// <summary>
            /// Sent by Main when the bazaar balloon closes, so home info is fetched again.
            /// </summary>
            GetHomeInfo,            // ホームの情報を取り直す
            BeginnerMission,        // ビギナーミッション
            JoinedBeginnerGuild,    // ビギナーユニオン

            //--------チュートリアル系--------//
            TutorialPassHome,               // ホームを通過
            TutorialFirst,                  // 初回
            TutorialSecond,                 // クエスト後の初回
            TutorialThird,                  // ロストブリッジクリア後の初回

            // 終了
            Error,                  // エラー
            /// <summary>
            /// Sent by ApplicationQuit from the back key. It has an edge only once the tutorial is
            /// finished.
            /// </summary>
            Quit,                   // 終了
        }

        /// <summary>
        /// Initialize
        ///   ・データ初期化
        /// </summary>
        protected class Initialize : StateBase
        {
            CpHomeSceneFsm scene_;
            CpGameMain game_main_;
            CpUserInfo user_info_;

            /// <summary>
            /// Caches the owner references, configures the shared request loader, reads the
            /// tutorial parameters and SceneParam, then schedules Setup after one second. The
            /// loading overlay is hidden here, before Setup runs.
            /// </summary>
            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;
                game_main_ = scene_.GetGameMain();
                user_info_ = game_main_.UserInfo;

                // Cleared on each entry, so the guarded handlers are not blocked by a stale value.
                scene_.NowChangeScene = false;

                // 表示カメラの切り替え
                scene_.SetUICameraProjection(CAMERA_PROJECTION.ORTHOGRAPHIC);

                // リクエスト用のWWWの設定を変更する 
                CpWWWLoader loader = game_main_.GetComponent<CpWWWLoader>();
                // The timeout comes from a constant table entry, and zero or negative falls back
                // to 30 seconds. The retry count is taken from another entry and truncated to int,
                // with no fallback.
                var time_out_seconds = ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.SYSTEM_126);
                loader.TimeOutSeconds = time_out_seconds <= 0 ? 30.0f : time_out_seconds;
                loader.RetryCountMax = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.SYSTEM_127);

                //--------------------------------- チュートリアルパラメータ ---------------------------------//
                // 未チュートリアルならチュートリアル情報を設定する
                if (user_info_.IsFinishedTutorial == false)
                {
                    // Tutorial starters pass a Dictionary keyed by
                    // CpHomeTutorialStartParameter.ParamType. Any other parameter gives an empty
                    // dictionary, which leaves TutorialType and the callback unset. The casts
                    // throw if a value has the wrong type.
                    var param = Owner.StartParameter as Dictionary<int, object> ?? new Dictionary<int, object>();

                    object value = null;
                    if (param.TryGetValue((int)CpHomeTutorialStartParameter.ParamType.TutorialType, out value))
                    {
                        scene_.TutorialType = (CpTutorialType)value;
                    }
                    if (param.TryGetValue((int)CpHomeTutorialStartParameter.ParamType.CompleteTutorialCallback, out value))
                    {
                        scene_.CompleteTutorialCallback = (System.Action)value;
                    }
                }
                //--------------------------------- チュートリアルパラメータ ---------------------------------//
                scene_.SceneParam = Owner.StartParameter as SceneParameter ?? new SceneParameter();

                // キャラクターのフォトンフラグのリセット
                CpCharacterModelContainer.Instance.ResetPhotonFlag();

                // 初回は読み込みがダブルで起きているので待機
                scene_.Wait(1.0f, Setup);
                
                scene_.GetCommonLoading().Hide();
            }

            /// <summary>
            /// セットアップ
            /// </summary>
            private void Setup()
            {
                // ビルダーの初期化
                scene_.InitializeBuilder();
                // The model stays hidden until DelaySetup has applied its motions and placed it.
                scene_.CharacterModelBuilder.Character.gameObject.SetActive(false);

                // メインカメラの取得
                Camera main_camera = Camera.main;

                // UIカメラのセットアップ
                scene_.SetupUICamera(ref main_camera);
                // Server time decides which strengthening campaigns are active.
                var current_time = scene_.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime;

                // ヘッダ
                var header = scene_.GetHeader();
                // Header, footer and home UI buttons start disabled. Main enables all three, and
                // TutorialPassHome enables the footer only.
                header.SetAllBtnEnable(false);
                header.SetJemBtnCallback(scene_.OnClick_JemPurchase);
                header.SetHappyPowerBtnCallback(scene_.OnClick_HappyPower);

                // フッター
                var footer = scene_.GetFooter();
                footer.SetUp(CpFooter.FOOTER_TYPE.MENU, game_main_.LocalData.BattleAutoMode);
                footer.AllButtonEnable = false;
                footer.AttachToScene(scene_);
                footer.SetMenuClickHome(scene_.OnClickHome);
                footer.SetMenuClickBlacksmith(scene_.OnClickBlacksmith);
                footer.SetMenuClickChar(scene_.OnClickCharaMake);
                footer.SetMenuClickGacha(scene_.OnClickGacha);
                footer.SetMenuClickOther(scene_.OnClickHelp);
                footer.SetChangeMenu(scene_.OnChangeMenu);

                // HomeUI exists from here on, so every state after Initialize can use it.
                CpHome instance = Instantiate<CpHome>(scene_.home_ui_base_);
                scene_.HomeUI = instance;
                scene_.Canvas.AddUI(scene_.HomeUI.gameObject);

                scene_.HomeUI.SetAllBtnEnable(false);

                // The campaign label is shown when any of the three strengthening event types is
                // active at server time. The checks stop at the first match, and the label is off
                // when none match.
                if (FusionEventTablePeer.GetByEventType(EnumDefine.FUSION_EVENT_TYPE.STRENGTHENING_SUCCESS_UP, current_time).Count > 0)
                {
                    scene_.GetFooter().EnableStrengtheningCampaign(true);
                }
                else if(FusionEventTablePeer.GetByEventType(EnumDefine.FUSION_EVENT_TYPE.STRENGTHENING_SKILL_LEVEL_UP, current_time).Count > 0)
                {
                    scene_.GetFooter().EnableStrengtheningCampaign(true);
                }
                else if (FusionEventTablePeer.GetByEventType(EnumDefine.FUSION_EVENT_TYPE.STRENGTHENING_GIL, current_time).Count > 0)
                {
                    scene_.GetFooter().EnableStrengtheningCampaign(true);
                }
                else
                {
                    scene_.GetFooter().EnableStrengtheningCampaign(false);
                }

                // サウンド読み込み
                Queue<string> paths = new Queue<string>();
                // Home BGM plus the quest, mission clear and stamp sounds are queued. Setup
                // continues in OnCompleteLoadAudio once the audio has loaded.
                paths.Enqueue(scene_.GetGameMain().MasterData.GetBgmUriPath(CpSoundEnum.kHomeBgmId));
                paths.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kHomeQuestSoundId));
                paths.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kHomeMissionClearSoundId));
                paths.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kSePushStamp));
                paths.Enqueue(scene_.GetGameMain().MasterData.GetSeUriPath(CpSoundEnum.kSeCompStamp));
                scene_.LoadAudio(paths, OnCompleteLoadAudio);

                // カメラの取得
                Camera _camera = scene_.GetModelCamera();
                // カメラの割当
                scene_.Setup3DCamera(ref _camera);
                scene_.SetupGlowCamera(_camera);
            }

            /// <summary>
            /// Motion loading needs per-frame waits, so it runs as a coroutine on the scene.
            /// </summary>
            private void OnCompleteLoadAudio()
            {
                scene_.StartCoroutineCall(DelaySetup());
            }
            /// <summary>
            /// Loads the motion set for the main weapon's equipment id and polls each frame until
            /// it is loaded. It applies the motion and, one frame later, sets up the idle motion.
            /// For finished-tutorial users it restarts chat, then places and shows the model and
            /// sends Finished. That Finished event is the only way out of Initialize.
            /// </summary>
            private IEnumerator DelaySetup()
            {
                CpGameMain game_main = scene_.GetGameMain();

                // メインウェポンのモーション情報を読み込む
                ulong weapon_user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.MainWeaponId;

                if (0 <= weapon_user_equipment_id)
                {
                    CpEquipmentStatusInfo weapon_info = game_main.UserInfo.EquipmentContainer.GetEquipment(weapon_user_equipment_id);
                    scene_.LoadCharacterMotion(weapon_info.EquipmentId);
                }
                else
                {
                    scene_.LoadCharacterMotion(-1);
                }

                // Polls once per frame with no timeout, so the chain waits here until the motion
                // reports it is loaded.
                while (!scene_.IsFinishedLoadMotion())
                {
                    yield return new WaitForEndOfFrame();
                }


                CpCharacterModelBuilder builder = scene_.CharacterModelBuilder;

                // 読み込んだモーションを反映
                scene_.UpdateCharacterMotion(builder);

                yield return new WaitForEndOfFrame();

                // プレイヤーモーションの上書きを通知する
                scene_.SetupIdleMotion(builder);

                //　チャットセットアップ
                if (game_main.UserInfo.IsFinishedTutorial)
                {
                    // Chat is restarted and started only for users who have finished the tutorial,
                    // so tutorial users have no chat in the footer.
                    ReboootChatSystem();

                    scene_.GetFooter().StartChat(game_main.UserInfo.UserId, game_main);
                    scene_.GetFooter().EnableChatInput();
                    scene_.GetFooter().SetEmotionButtonState(false);

                }

                var model = scene_.CharacterModelBuilder.Character;
                // Parented to the place marker before it is activated, so it first appears at its
                // home position.
                AttachCharaModel(model);
                model.gameObject.SetActive(true);

                // セットアップ終了
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// Parents the character to the scene's 3DObject/CharaPosition/PlaceData marker with
            /// zero local offset and rotation, attaches a shadow through the marker's
            /// CpShadowObject, and zeroes the marker's local position. If the path or component is
            /// missing, the calls on the null result throw.
            /// </summary>
            private void AttachCharaModel(CpCharacter character)
            {
                var place_data = scene_.transform.Find("3DObject/CharaPosition/PlaceData").gameObject;
                character.transform.parent = place_data.transform;
                character.transform.localPosition = new Vector3(0f, 0f, 0f);
                character.transform.localRotation = Quaternion.Euler(Vector3.zero);

                place_data.GetComponent<CpShadowObject>().SetShadow(character.transform);

                place_data.transform.localPosition = Vector3.zero;
            }

            // チャットシステムをあらためて
            private void ReboootChatSystem()
            {
                // Only the first CpChatArea found in the loaded scenes is handled, and with none
                // found nothing happens. Its client state machine is rebooted only if it is
                // stopped, and the area is told whether that reboot happened.
                var chat_area = FindObjectOfType<CpChatArea>();
                if (chat_area != null)
                {
                    var init_fsm = false;
                    if(chat_area.ChatClientFsm != null)
                    {
                        if(chat_area.ChatClientFsm.IsStoped())
                        {
                            chat_area.ChatClientFsm.RebootSystem();
                            init_fsm = true;
                        }
                    }
                    chat_area.RebootSystem(init_fsm);
                }
            }
        }

        /// <summary>
        /// GetHomeInfo
        ///   ・ホーム情報の取得
        /// </summary>
        protected class GetHomeInfo : StateBase
        {
            /// <summary>
            /// Cap for badge counts: a value above 99 shows as 99, so 150 unread notices show 99.
            /// </summary>
            readonly int kBadgeMaxCount = 99;

            /// <summary>
            /// Shows the communicating overlay and sends a home info request with no fields set.
            /// The response handler decides whether to retry or move on.
            /// </summary>
            public override void Enter()
            {
                CpHomeSceneFsm scene_ = (CpHomeSceneFsm)Owner;

                // メッセージ
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // レスポンスパース
                GenericClient<HomeInfoRequest, HomeInfoResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    OnHomeInfoResponse, true);
            }

            private void OnHomeInfoResponse(HomeInfoResponse home_info_response)
            {
                CpHomeSceneFsm scene_ = (CpHomeSceneFsm)Owner;
                scene_.GetCommonLoading().Hide();
                // On failure with no earlier HomeInfo, a popup offers the request again. Otherwise
                // the present and info badges are set to 0, HomeInfo keeps its previous value, and
                // the chain still moves on with Finished.
                if (home_info_response.result != (int)PacketStatus.OK)
                {
                    if (scene_.HomeInfo == null)
                    {
                        // Retrying calls Enter again, which shows the overlay and resends the
                        // request. The chain waits until a first response succeeds.
                        scene_.ShowCommonPopS1Btn(home_info_response.detail, () => { Enter(); }, "ＯＫ");
                        return;
                    }
                    scene_.HomeUI.SetPresentNum(0);
                    scene_.HomeUI.SetInfoNum(0);
                }
                else
                {
                    // Only a successful response replaces HomeInfo and refreshes the UI counts and
                    // labels.
                    scene_.HomeInfo = home_info_response;
                    scene_.HomeUI.SetHomeInfo(scene_.HomeInfo);
                    scene_.HomeUI.SetPresentNum((scene_.HomeInfo.presentNumber > kBadgeMaxCount) ? kBadgeMaxCount : scene_.HomeInfo.presentNumber);
                    scene_.HomeUI.SetInfoNum((scene_.HomeInfo.notYetReadNumber > kBadgeMaxCount) ? kBadgeMaxCount : scene_.HomeInfo.notYetReadNumber);
                    scene_.HomeUI.SetMissionNum((scene_.HomeInfo.missionRewardNumber > kBadgeMaxCount) ? kBadgeMaxCount : scene_.HomeInfo.missionRewardNumber);

                    // Only a positive category raises the persisted flag. It is never cleared
                    // here, so a pending popup stays pending when a later response reports zero.
                    if (scene_.HomeInfo.new_popup_category_id > 0)
                    {
                        scene_.SaveNoticePopupFlag(1);
                    }

                    // The new label takes priority over the free label, so at most one of the two
                    // gacha labels is shown.
                    if (scene_.HomeInfo.newGachaFlg == 1)
                    {
                        scene_.GetFooter().EnableGachaNewLabel(true);
                        scene_.GetFooter().EnableGachaFreeLabel(false);
                    }
                    else if (scene_.HomeInfo.canFreeGachaFlg == 1)
                    {
                        scene_.GetFooter().EnableGachaNewLabel(false);
                        scene_.GetFooter().EnableGachaFreeLabel(true);
                    }
                    else
                    {
                        scene_.GetFooter().EnableGachaNewLabel(false);
                        scene_.GetFooter().EnableGachaFreeLabel(false);
                    }

                    //--------------------------------- フレンド・フォロー・フォロワー ---------------------------------//
                    // フレンド申請が１件以上ある
                    var is_badge_friend = (home_info_response.followBadgeInfo.friend > 0);
                    // BadgeInfo is a class-level dictionary on the other scene, so these values
                    // stay until the next successful response. Checking ContainsKey before Add
                    // keeps the first write from throwing on an existing key.
                    if (CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Friend))
                    {
                        CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Friend] = is_badge_friend;
                    }
                    else
                    {
                        CpOtherSceneFsm.BadgeInfo.Add(CpOtherSceneFsm.Badge.Friend, is_badge_friend);
                    }

                    // フォローしている人に未読の浮遊塔がある
                    var is_badge_follow = (home_info_response.followBadgeInfo.follow > 0);
                    if (CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Follow))
                    {
                        CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Follow] = is_badge_follow;
                    }
                    else
                    {
                        CpOtherSceneFsm.BadgeInfo.Add(CpOtherSceneFsm.Badge.Follow, is_badge_follow);
                    }
                    // 未読のフォロワーから浮遊塔が届いている
                    var is_badge_follower = (home_info_response.followBadgeInfo.follower > 0);
                    if (CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Follower))
                    {
                        CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Follower] = is_badge_follower;
                    }
                    else
                    {
                        CpOtherSceneFsm.BadgeInfo.Add(CpOtherSceneFsm.Badge.Follower, is_badge_follower);
                    }

                    // The footer's other-menu badge is on if any of the friend, follow or follower
                    // badges is on.
                    scene_.GetFooter().EnableEtcBadge(is_badge_friend || is_badge_follow || is_badge_follower);

                    //--------------------------------- ギルドバッジ反映 ---------------------------------//
                    scene_.HomeUI.SetGuildBadge(scene_.HomeInfo.guild_badge > 0 || scene_.HomeInfo.beginner_badge > 0);
                }

                // Reached on success and on a failure that has earlier data, so a failed refresh
                // does not stop the chain once HomeInfo exists.
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// GetBannerMaster
        ///   ・バナーマスタの取得
        /// </summary>
        protected class GetBannerMaster : StateBase
        {
            CpHomeSceneFsm scene_;
            public override void Enter()
            {
                scene_ = Owner as CpHomeSceneFsm;
                RequestGetMaster();
            }

            /// <summary>
            /// Called again from the error popup's OK button. The chain waits here until the
            /// request succeeds.
            /// </summary>
            private void RequestGetMaster()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GetBannerDataRequest, GetBannerDataResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    OnResponse_GetBannerData,
                    true);
            }

            private void OnResponse_GetBannerData(GetBannerDataResponse response)
            {
                scene_.GetCommonLoading().Hide();
                if (response.result != (int)PacketStatus.OK)
                {
                    scene_.ShowCommonPopS1Btn(response.detail, RequestGetMaster, "ＯＫ");
                    return;
                }

                // Replaces the banner table in the shared master data. This state runs only in the
                // startup chain, not on returns through GetHomeInfo.
                MasterDataPeer.GetMasterData().BannerTable = new BannerTable(response.bannerList);

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// GetHappyPowerData
        ///   ・幸運レートマスタの取得とヘッダーの設定
        /// </summary>
        protected class GetHappyPowerData : StateBase
        {
            CpHomeSceneFsm scene_;
            public override void Enter()
            {
                scene_ = Owner as CpHomeSceneFsm;
                RequestHappyPowerData();
            }

            private void RequestHappyPowerData()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                GenericClient<GetHappyPowerDataRequest, GetHappyPowerDataResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    OnResponse_HappyPowerData,
                    true);
            }

            private void OnResponse_HappyPowerData(GetHappyPowerDataResponse response)
            {
                scene_.GetCommonLoading().Hide();
                // A null response is treated as a network error and a non-OK result shows the
                // server's message. Both retry from the popup's OK button.
                if (response == null)
                {
                    scene_.ShowCommonPopS1Btn(scene_.GetNetworkErrMsg(),
                                              () => { RequestHappyPowerData(); }, "ＯＫ");
                    return;
                }

                if (response.result != (int)PacketStatus.OK)
                {
                    scene_.ShowCommonPopS1Btn(response.detail, () => { RequestHappyPowerData(); }, "ＯＫ");
                    return;
                }

                // The header is set up in home mode with the happy power period before the
                // tutorial branch, so TutorialPassHome opens a header that is already prepared.
                scene_.GetHeader().SetUp(scene_.GetGameMain().UserInfo,
                                         CpHeader.HeaderType.Home,
                                         new HappyPowerInfo(response.startDateTime,
                                                            response.endDateTime,
                                                            response.canInvocationDateTime));

                // Only an unfinished tutorial with PassHome takes this shortcut. It skips the
                // quest check, the room loading and every later step.
                if (scene_.GetGameMain().UserInfo.IsFinishedTutorial == false &&
                    scene_.TutorialType == CpHomeSceneFsm.CpTutorialType.PassHome)
                {
                    Fsm.SendEvent((int)StateEvent.TutorialPassHome);
                    return;
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// Main
        ///   ・処理の終了
        /// </summary>
        protected class Main : StateBase, ICpChatEmotionListener
        {
            CpHomeSceneFsm scene_;
            CpGameMain game_main_;

            /// <summary>
            /// Enables the header, footer and home UI buttons and subscribes the handlers. Exit
            /// removes the same set, so subscriptions do not pile up over repeated visits to Main.
            /// </summary>
            public override void Enter()
            {
                scene_ = Owner as CpHomeSceneFsm;
                game_main_ = scene_.GetGameMain();

                var header = scene_.GetHeader();
                header.SetAllBtnEnable(true);

                var footer = scene_.GetFooter();
                footer.AllButtonEnable = true;

                var ui = scene_.HomeUI;
                ui.SetAllBtnEnable(true);

                // ボタンイベント登録
                ui.OnClickQuest += scene_.OnClickQuest;
                ui.OnClickInfo += this.OnClickInfo;
                ui.OnClickMail += this.OnClickMail;
                ui.OnClickBanner += this.OnClickBanner;
                ui.OnClickShop += scene_.OnClickShop;
                ui.OnClickMoguri += this.OnClickMoguri;
                ui.OnClickRewardExchange += this.OnClick_RewardExchangeEvent;
                ui.OnClickContentFinder += this.OnClickContentFinder;

                ui.OnClickFaith += scene_.OnClick_FaithEvent;
                ui.OnClickBargain += OnClickBargain;

                // Raid is set by assignment, not +=, so it replaces any earlier handler. Exit
                // swaps in a dummy instead of unsubscribing.
                ui.OnClickRaid = OnClick_Raid;
                // Closing the bazaar balloon sends GetHomeInfo, so Main is left and home info is
                // fetched again.
                ui.GetShopBargainBalloon.OnCloseEvent = this.ReconectBargainData;

                // 開放されているか判定してボタンの有効・無効を変える                
                if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.GUILD))
                {
                    // The guild handler is attached only when the guild function is unlocked;
                    // otherwise the button is shown inactive. Exit removes it either way, which is
                    // harmless when it was never added.
                    ui.OnClickGuild += OnClickGuild;
                    ui.SetGuildButtonActivity(true);
                }
                else
                {
                    ui.SetGuildButtonActivity(false);
                }

                // Main listens for chat messages only while it is active, and Exit removes the
                // listener.
                scene_.GetFooter().AddChatEmotionListener(this);

                // In Main the back key leads to the quit dialog. Sub-states replace or clear this
                // callback while they are active.
                scene_.SetOnPressBackKeyCallback(scene_.ApplicationQuit);

                // Handled once per parameter: after acting, the type is set back to INVALID, so a
                // later return to Main does not open the raid list again.
                if(scene_.SceneParam.FoceOpenType != FOCE_OPEN_TYPE.INVALID)
                {
                    if(scene_.SceneParam.FoceOpenType == FOCE_OPEN_TYPE.RAID_LIST)
                    {
                        // This sends Raid from inside Enter, so Main is left straight after it has
                        // been set up.
                        OnClick_Raid();
                    }
                    scene_.SceneParam.FoceOpenType = FOCE_OPEN_TYPE.INVALID;
                }
            }

            /// <summary>
            /// Runs on every transition out of Main, including into overlays, so button handlers
            /// are detached while a sub-state is active. The buttons themselves are left enabled.
            /// </summary>
            public override void Exit()
            {
                var ui = scene_.HomeUI;
                ui.OnClickQuest -= scene_.OnClickQuest;
                ui.OnClickInfo -= this.OnClickInfo;
                ui.OnClickMail -= this.OnClickMail;
                ui.OnClickBanner -= this.OnClickBanner;
                ui.OnClickShop -= scene_.OnClickShop;
                ui.OnClickMoguri -= this.OnClickMoguri;
                ui.OnClickRewardExchange -= this.OnClick_RewardExchangeEvent;
                ui.OnClickContentFinder -= this.OnClickContentFinder;

                ui.OnClickFaith -= scene_.OnClick_FaithEvent;
                ui.OnClickGuild -= OnClickGuild;
                ui.OnClickBargain -= OnClickBargain;
                ui.OnClickRaid = CpChopinGameUtility.DummyFunction;

                if (scene_.GetFooter() != null)
                {
                    scene_.GetFooter().RemoveChatEmotionListener(this);
                }
            }

            /// <summary>
            /// チャットメッセージ受信
            /// </summary>
            public void OnReceiveMessage(int room_type, long user_id, string message)
            {
                // Outside party rooms, a message whose sender is the player triggers the model's
                // Talk animation. Messages from other users change nothing.
                if (room_type != (int)CpChatRoomType.PARTY)
                {
                    if (user_id == scene_.GetGameMain().UserInfo.UserId)
                    {
                        scene_.CharacterModelBuilder.Character.ActiveAnimator.SetTrigger("Talk");
                    }
                }
            }

            public void OnReceiveEmotion(long user_id, int emotion_id)
            {
            }

            /// <summary>
            /// バザーの吹き出しが閉じたのでホーム情報を取り直す
            /// </summary>
            private void ReconectBargainData()
            {
                this.Fsm.SendEvent((int)StateEvent.GetHomeInfo);
            }
#region ボタンイベント

            /// <summary>
            /// インフォメーションの一覧
            /// </summary>
            void OnClickInfo()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                this.Fsm.SendEvent((int)StateEvent.ViewInfo);
            }

            /// <summary>
            /// プレゼントボックス
            /// </summary>
            void OnClickMail()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                this.Fsm.SendEvent((int)StateEvent.PresentBox);
            }

            /// <summary>
            /// モグリミッション
            /// </summary>
            void OnClickMoguri()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                this.Fsm.SendEvent((int)StateEvent.MogMission);
            }

            /// <summary>
            /// コンテンツファインダー
            /// </summary>
            void OnClickContentFinder()
            {
                // Overflow here is decided by the user info's CheckEquipmentOverflow with the
                // current count. When it reports overflow, only the popup opens and the state
                // stays in Main.
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                //確保装備画面遷移時、確保可能装備容量オーバーの場合警告ポップアップのみを表示
                if ((scene_.GetGameMain().UserInfo.CheckEquipmentOverflow(scene_.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount)))
                {
                    scene_.OpenEuipmentPossessionOverPopup();
                    return;
                }

                this.Fsm.SendEvent((int)StateEvent.ContentFinder);
            }

            /// <summary>
            /// ギルド
            /// </summary>
            void OnClickGuild()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                this.Fsm.SendEvent((int)StateEvent.Guild);
            }

            /// <summary>
            /// Fades out, releases the canvas and starts the reward exchange scene. It neither
            /// calls OnChangeScened nor checks or sets NowChangeScene.
            /// </summary>
            void OnClick_RewardExchangeEvent()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.FadeOut(() =>
                {
                    scene_.ReleaseCanvas();
                    scene_.StartScene("RewardExchange");
                });
            }

            /// <summary>
            /// バナークリック
            /// アクション種別ごとに遷移・お知らせ詳細・迷宮探索詳細・Webビュー・URLを開く
            /// </summary>
            void OnClickBanner(BannerTable.BannerData bnr_info)
            {
                // Ignored during a scene change. START_SCENE leaves home through
                // ChangeSceneByBanner. INFORMATION_DETAIL pushes the detail scene with the
                // banner's ActionId as information id. ENEMY_PICKUP fetches pickup data for that
                // id. WEB_VIEW and OPEN_URL use SceneName as the address. Any other type only
                // plays the sound.
                if (scene_.NowChangeScene)
                {
                    return;
                }

                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                switch (bnr_info.ActionType)
                {
                    // 遷移
                    case EnumDefine.BANNER_ACTION_TYPE.START_SCENE:
                        ChangeSceneByBanner(bnr_info);
                        break;
                    // お知らせ
                    case EnumDefine.BANNER_ACTION_TYPE.INFORMATION_DETAIL:
                        scene_.SelectedInformationId = bnr_info.ActionId;
                        scene_.SelectedBannerInfo = bnr_info;
                        // False makes the detail finish to GetHomeInfo instead of returning to the
                        // list.
                        scene_.IsInfoDetailFromInfoList = false;
                        // Set before pushing. The detail scene's InitializedCallback clears it, so
                        // banner taps are ignored until the detail has opened.
                        scene_.NowChangeScene = true;
                        this.Fsm.SendEvent((int)StateEvent.ViewInfoDetail);
                        break;
                    // 迷宮探索開催中検索
                    case EnumDefine.BANNER_ACTION_TYPE.ENEMY_PICKUP:
                        scene_.SelectedInformationId = bnr_info.ActionId;
                        scene_.SelectedBannerInfo = bnr_info;
                        scene_.IsInfoDetailFromInfoList = false;
                        this.Fsm.SendEvent((int)StateEvent.DescentDetail);
                        break;
                    // ビューで開く
                    case EnumDefine.BANNER_ACTION_TYPE.WEB_VIEW:
                        scene_.OpenWebView(bnr_info.SceneName);
                        break;

                    // URLで開く
                    case EnumDefine.BANNER_ACTION_TYPE.OPEN_URL:
                        Application.OpenURL(bnr_info.SceneName);
                        break;
                }
            }

            /// <summary>
            /// バナーに設定されているシーン状態に遷移する
            /// </summary>
            /// <param name="bnr_info"></param>
            void ChangeSceneByBanner(BannerTable.BannerData bnr_info)
            {
                // A Quest target gets the same equipment-cap check and cache cleanup as
                // StartQuestScene, but no tween, sound or tutorial handling. Other scene names go
                // straight to the fade and StartScene.
                if (bnr_info.SceneName == "Quest")
                {
                    //確保可能装備容量オーバー
                    if ((game_main_.UserInfo.MaxEquipmentCount <= game_main_.UserInfo.EquipmentContainer.EquipmentCount))
                    {
                        scene_.OpenEuipmentPossessionOverPopup();
                        return;
                    }

                    // 指定とか関係なく装備情報は保存しているので
                    if (GameObjectCacher.InstanceCreated())
                    {
                        Destroy(GameObjectCacher.GetInstance().gameObject);
                    }
                }

                NextSceneParam scene_param = null;
                if (!string.IsNullOrEmpty(bnr_info.SceneParam1))
                {
                    scene_param = new NextSceneParam();
                    scene_param.param1 = bnr_info.SceneParam1;
                }

                scene_.NowChangeScene = true;

                scene_.FadeOut(() =>
                {
                    scene_.ReleaseCanvas();
                    scene_.NowChangeScene = false;
                    scene_.StartScene(bnr_info.SceneName, scene_param);
                });
            }

            /// <summary>
            /// バザーのクリックイベント
            /// </summary>
            public void OnClickBargain()
            {
                // Returns when the shop is on top of the stack or a change is running. No sound is
                // played here, unlike the other Main buttons.
                if (scene_.Facilitator.StackTopSceneName == "CpShopSceneFsm")
                {
                    return;
                }
                if (scene_.NowChangeScene)
                {
                    return;
                }
                this.Fsm.SendEvent((int)StateEvent.Bargain);

            }

            void OnClick_Raid()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                this.Fsm.SendEvent((int)StateEvent.Raid);
            }

#endregion
        }

        /// <summary>
        /// ViewInfo
        ///   ・お知らせ情報
        /// </summary>
        protected class ViewInfo : StateBase
        {
            CpHomeSceneFsm scene_;
            /// <summary>
            /// Kept on the state instance between entries. True means the list has been fetched, so
            /// coming back from a read detail skips the request. It is set back to false on close,
            /// on a failed request, and when an unread item is opened, which forces a fetch on the
            /// next entry.
            /// </summary>
            bool inited_ = false;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;
                // 初回のみ作る
                if (inited_ == false)
                {
                    inited_ = true;

                    // 一覧UIを生成
                    if (scene_.InformationListUI == null)
                    {
                        // Created once and kept on the scene. It starts closed and opens after the
                        // list arrives.
                        scene_.InformationListUI = Instantiate(scene_.info_list_ui_base_);
                        scene_.AddForeGroundCanvas(scene_.InformationListUI);
                        scene_.InformationListUI.Closed();
                    }

                    // メッセージ
                    scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                    GenericClient<InfoListRequest, InfoListResponse>.DoRequest(
                        (request) =>
                        {
                        },
                        OnCompleteInfoList, true);
                }

                // 戻るボタンで閉じる
                scene_.SetOnPressBackKeyCallback(OnClickClose);
            }

            /// <summary>
            /// お知らせ情報取得request完了
            /// </summary>
            /// <param name="res">インフォメーション情報</param>
            void OnCompleteInfoList(InfoListResponse res)
            {
                scene_.GetCommonLoading().Hide();
                List<InformationData> list = new List<InformationData>();
                // A null response is the failure case. The popup's OK then closes the list if it
                // is open, or resets and finishes, which refreshes home info.
                if (res != null)
                {
                    // リスト作成
                    for (int i = 0, max = res.informationList.Count; i < max; i++)
                    {
                        InformationData data = new InformationData();
                        data.InformationId = res.informationList[i].information_id;
                        data.Title = res.informationList[i].title;
                        data.CategoryTitle = res.informationList[i].category_title;
                        data.SortWeight = res.informationList[i].sort_weight;
                        data.SpriteName = res.informationList[i].sprite_name;
                        data.OpenDateTime = res.informationList[i].open_date_time;
                        data.CloseDateTime = res.informationList[i].close_date_time;
                        data.CategoryTitleColor = res.informationList[i].category_title_color;
                        data.AlreadyRead = res.informationList[i].already_read;
                        data.GmFlg = res.informationList[i].gm_flag;
                        // Unread GM notices get weight 9999999 before sorting, which replaces the
                        // server weight. Once read, they keep the server value.
                        if (data.GmFlg == 1 && data.AlreadyRead == 0)
                        {
                            data.SortWeight = 9999999;
                        }
                        list.Add(data);
                    }

                    // 適正ソート
                    list.Sort(InformationData.CompareByWeight);

                    // 作成したリストを一覧ウィンドウに適用
                    scene_.InformationListUI.SetUp(list.ToArray(), OnClickDetail, OnClickClose);
                    // ひらく
                    scene_.Wait(0.0f, () =>
                    {
                        // Deferred by a zero-second wait. Open is skipped when the list is already
                        // open, as when it is fetched again after a detail.
                        if (scene_.InformationListUI.IsOpened == false)
                        {
                            scene_.InformationListUI.Open();
                        }
                    });
                }
                else
                {
                    scene_.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, () =>
                    {
                        if (scene_.InformationListUI.IsOpened)
                        {
                            OnClickClose();
                            return;
                        }
                        inited_ = false;
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }, "ＯＫ");
                }
            }

            /// <summary>
            /// 詳細クリック
            /// </summary>
            /// <param name="target_data"></param>
            void OnClickDetail(InformationData target_data)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                // Opening an unread item clears inited_, so the list is fetched again on return
                // and shows that item as read.
                if (target_data.AlreadyRead == 0)
                {
                    inited_ = false;
                }
                scene_.SelectedInformationId = target_data.InformationId;
                scene_.InfoGmFlg = target_data.GmFlg;
                scene_.IsInfoDetailFromInfoList = true;
                this.Fsm.SendEvent((int)StateEvent.ViewInfoDetail);
            }

            /// <summary>
            /// 閉じるクリック
            /// </summary>
            void OnClickClose()
            {
                // お知らせリストが閉じた状態の場合
                if (scene_.InformationListUI.IsOpened == false)
                {
                    // Ignores close while the list is not open, for example a back-key press
                    // before the response has arrived.
                    return;
                }

                // 初期化
                inited_ = false;
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.InformationListUI.Close();
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// 終了
            /// </summary>
            public override void Exit()
            {
                //戻るボタンの押下を可能に戻す
                scene_.SetOnPressBackKeyCallback(null);
            }
        }

        /// <summary>
        /// ViewInfoDetail
        ///   ・お知らせ詳細View
        /// </summary>
        protected class ViewInfoDetail : StateBase
        {
            CpHomeSceneFsm scene_;
            /// <summary>
            /// Pushes the detail scene for the selected information id and GM flag. Its callbacks
            /// clear the change guard and choose where to return.
            /// </summary>
            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;
                // パラメータを作成
                var param = new CpInformationDetailScene.CpSceneStartParameter();
                param.SelectedInformationId = scene_.SelectedInformationId;
                param.InfoGmFlg = scene_.InfoGmFlg;
                param.InitializedCallback = () =>
                {
                    // Clears the guard that a banner tap set, once the detail scene has
                    // initialized.
                    scene_.NowChangeScene = false;
                };
                param.CompleteCallback = OnComplete_Detail;
                scene_.PushScene("InformationDetail", param);
            }

            /// <summary>
            /// Returns to the list when the detail was opened from it. Otherwise it finishes, which
            /// leads to GetHomeInfo.
            /// </summary>
            void OnComplete_Detail()
            {
                if (scene_.IsInfoDetailFromInfoList)
                {
                    Fsm.SendEvent((int)StateEvent.ViewInfo);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }

        /// <summary>
        /// ViewOpen
        ///   ・表示する
        /// </summary>
        protected class ViewOpen : StateBase
        {
            CpHomeSceneFsm scene_;

            /// <summary>
            /// True only on the first home visit after the tutorial is finished. It is passed to
            /// the home UI setup as the quest hand flag.
            /// </summary>
            bool is_active_quest_hand_ = false;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                is_active_quest_hand_ = !CpGameEventFlagAccessor.GetFlag(kTutorialEndHomeEventFlagKey) && (scene_.GetGameMain().UserInfo.IsFinishedTutorial);
                if (is_active_quest_hand_)
                {
                    // The flag is set locally before the save. The view opens whatever the save
                    // result is, so a failed save does not block the screen.
                    scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                    CpGameEventFlagAccessor.SetFlag(kTutorialEndHomeEventFlagKey, true);
                    scene_.RequestEventFlgSave((is_success, result_message) =>
                                               {
                                                   scene_.GetCommonLoading().Hide();
                                                   DoViewOpen();
                                               });
                }
                else
                {
                    DoViewOpen();
                }
            }

            /// <summary>
            /// Sets up the UI, BGM, camera, header, footer and glow, then fades in. Tutorial users
            /// get the plain header, no reward badge and the tutorial event for their visit type.
            /// Other users get the reward exchange badge when the notice function is active and the
            /// last access was at least a day ago, then Finished.
            /// </summary>
            void DoViewOpen()
            {
                scene_.HomeUI.SetUp(scene_.camera_3d, is_active_quest_hand_);

                scene_.ChangeBGM(CpSoundEnum.kHomeBgmId);

                scene_.camera_3d.gameObject.SetActive(true);
                scene_.GetHeader().Open();
                scene_.GetFooter().Open();
                scene_.HomeUI.Open();
                scene_.SetupGlowScene();

                scene_.FadeIn(null);
                if (scene_.GetGameMain().UserInfo.IsFinishedTutorial == false)
                {
                    scene_.GetHeader().SetHeaderType(CpHeader.HeaderType.Normal);
                    scene_.HomeUI.SetRewardExchangeBadge(false);

                    if (scene_.TutorialType == CpTutorialType.FirstVisit) // 初回
                    {
                        Fsm.SendEvent((int)StateEvent.TutorialFirst);
                        return;
                    }
                    else if (scene_.TutorialType == CpTutorialType.SecondVisit)// クエスト後の初回
                    {
                        Fsm.SendEvent((int)StateEvent.TutorialSecond);
                        return;
                    }
                    else if (scene_.TutorialType == CpTutorialType.ThirdVisit)// ロストブリッジクリア後の初回
                    {
                        Fsm.SendEvent((int)StateEvent.TutorialThird);
                        return;
                    }
                }
                else
                {
                    if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.ITEM_EXCHANGE_NOTICE))
                    {
                        scene_.HomeUI.SetRewardExchangeBadge(scene_.IsUpdatedRewardExchange());
                    }
                    else
                    {
                        scene_.HomeUI.SetRewardExchangeBadge(false);
                    }
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }

        /// <summary>
        /// MogMission
        ///   ・モグリミッション
        /// </summary>
        protected class MogMission : StateBase
        {
            public override void Enter()
            {
                var scene = (CpHomeSceneFsm)Owner;

                var param = new CpMissionMoguriSceneFsm.MissionMoguriSceneParam();
                param.Callback = OnCloseMissionScene;
                // A string transition parameter marks an entry for a cleared mission.
                // CheckNoticePopup sends "MissionClear", while Main's button sends no parameter,
                // so clear is false from there.
                param.clear = (scene.state_machine_.TransitionParameter as string) != null;
                scene.PushScene("MissionMoguri", param);
            }

            void OnCloseMissionScene()
            {
                // 終了
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// OpenNoticePopup
        ///   ・告知のポップアップ
        /// </summary>
        protected class OpenNoticePopup : StateBase
        {
            public override void Enter()
            {
                CpHomeSceneFsm fsm = (CpHomeSceneFsm)Owner;

                CpNoticePopupScene.CpSceneStartParameter param = new CpNoticePopupScene.CpSceneStartParameter();
                // Uses the category from the last successful home info. The completion type is
                // ignored, and the state finishes to Main.
                param.CategoryId = fsm.HomeInfo.new_popup_category_id;
                param.CompleteCallback = OnComplete;
                fsm.PushScene("NoticePopup", param);
            }

            private void OnComplete(CpNoticePopupScene.COMPLETE_TYPE complete_type)
            {
                // 終了
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// PresentBox
        ///   ・プレゼントボックス
        /// </summary>
        protected class PresentBox : StateBase
        {
            public override void Enter()
            {
                CpHomeSceneFsm fsm = (CpHomeSceneFsm)Owner;

                // ビューが破棄されたら戻る
                fsm.EventSystem.enabled = false;
                // Input is disabled until the pushed scene reports it has initialized, so home
                // cannot be tapped while it loads. Completion finishes to GetHomeInfo and
                // refreshes the present count.
                fsm.PushScene("PresentBox",
                              new PresentBoxScene.SceneStartParameter
                              {
                                  InitializedCallback = () =>
                                  {
                                      fsm.EventSystem.enabled = true;
                                  },
                                  CompleteCallback = () =>
                                  {
                                      Fsm.SendEvent((int)StateEvent.Finished);
                                  }
                              });
            }
        }

        /// <summary>
        /// ContentFinder
        ///   ・コンテンツファインダー
        /// </summary>
        protected class ContentFinder : StateBase
        {
            CpHomeSceneFsm scene;

            public override void Enter()
            {
                scene = (CpHomeSceneFsm)Owner;

                // Param作成
                ContentFinderSceneFsm.ContentFinderSceneParam param = new ContentFinderSceneFsm.ContentFinderSceneParam();
                param.NextState = ContentFinderSceneFsm.NEXT_STATE.Default; // 戻りは標準
                param.Callback = OnClose;
                scene.PushScene("ContentFinder", param);
            }

            /// <summary>
            /// The return code and finder id are ignored. Closing goes back to Main without a home
            /// info refresh.
            /// </summary>
            private void OnClose(int code, int finder_id)
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        /// <summary>
        /// Tutorial
        ///   ・チュートリアル：初回訪問
        /// </summary>
        protected class TutorialFirst : StateBase
        {
            private CpHomeSceneFsm fsm_;
            private CpGameMain game_main_;

            public override void Enter()
            {
                fsm_ = (CpHomeSceneFsm)Owner;
                game_main_ = fsm_.GetGameMain();

                // Pushes the tutorial mask scene with fixed arguments and
                // OnClick_TutorialMaskButton as its tap handler.
                fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(100, true, OnClick_TutorialMaskButton));
            }

            private void OnClick_TutorialMaskButton()
            {
                // The mask's callback is removed before anything else. The mask is popped only if
                // it is still the top scene.
                var comp = FindObjectOfType<CpTutorialMaskFsm>();
                comp.RemoveCallback();

                // Only the first visit reports tutorial progress before handing control back.
                fsm_.TutorialProgressFsm.Request(TutorialProgress.Home);
                if (game_main_.TopScene is CpTutorialMaskFsm)
                {
                    fsm_.PopScene();
                }

                fsm_.FadeOut(() =>
                {
                    // Invoked after the fade-out, leaving the next step to the tutorial callback.
                    fsm_.CompleteTutorialCallback();
                });
            }
        }

        /// <summary>
        /// Tutorial
        ///   ・チュートリアル：クエスト終了後の初ログイン
        /// </summary>
        protected class TutorialSecond : StateBase
        {
            private CpHomeSceneFsm fsm_;
            private CpGameMain game_main_;
            public override void Enter()
            {
                fsm_ = (CpHomeSceneFsm)Owner;
                game_main_ = fsm_.GetGameMain();

                fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(101, true, OnClick_TutorialMaskButton));
            }

            private void OnClick_TutorialMaskButton()
            {
                var comp = FindObjectOfType<CpTutorialMaskFsm>();
                comp.RemoveCallback();

                if (game_main_.TopScene is CpTutorialMaskFsm)
                {
                    fsm_.PopScene();
                }

                // Goes through OnClickQuest. Because the tutorial is unfinished, StartQuestScene
                // calls CompleteTutorialCallback after its animation and fade, unless the
                // equipment cap stops it first.
                fsm_.OnClickQuest();
            }
        }

        /// <summary>
        /// Tutorial
        ///   ・チュートリアル: ロストブリッジクリア後の初回
        /// </summary>
        protected class TutorialThird : StateBase
        {
            private CpHomeSceneFsm fsm_;
            private CpGameMain game_main_;
            public override void Enter()
            {
                fsm_ = (CpHomeSceneFsm)Owner;
                game_main_ = fsm_.GetGameMain();

                fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(130, true, OnClick_TutorialMaskButton));
            }

            private void OnClick_TutorialMaskButton()
            {
                var comp = FindObjectOfType<CpTutorialMaskFsm>();
                comp.RemoveCallback();

                if (game_main_.TopScene is CpTutorialMaskFsm)
                {
                    fsm_.PopScene();
                }

                // Same hand-off as the first visit, but without reporting tutorial progress.
                fsm_.FadeOut(() =>
                {
                    fsm_.CompleteTutorialCallback();
                });
            }
        }

        /// <summary>
        /// TutorialPassHome
        ///   ・チュートリアル：ホームを通過
        /// </summary>
        protected class TutorialPassHome : StateBase
        {
            public override void Enter()
            {
                var scene = Owner as CpHomeSceneFsm;

                // Opens the header and footer and enables the footer buttons without opening the
                // home view, then hands control straight to the tutorial callback. The home UI
                // buttons stay disabled.
                scene.GetFooter().Open();
                scene.GetFooter().AllButtonEnable = true;
                scene.GetHeader().Open();
                scene.CompleteTutorialCallback();
            }
        }


        /// <summary>
        /// Quit
        ///   ・終了
        /// </summary>
        protected class Quit : StateBase
        {
            CpHomeSceneFsm scene_;
            /// <summary>
            /// Created on the first entry and reused, so repeated quit requests share one dialog.
            /// </summary>
            CpCommonPopS2Btn pop_;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;
                if (pop_ == null)
                {
                    pop_ = scene_.GetNewCommonPopS2Btn("アプリ終了", "ゲームを終了しますか？", "はい", "いいえ");
                }

                // 更新処理が走らないようにしておく
                scene_.GetFooter().AllButtonEnable = false;

                if (scene_.NowChangeScene == false)
                {
                    // Handlers are attached on each entry and removed by both click handlers and
                    // by Exit, so they do not stack.
                    pop_.OnClickOkEvent += OnClickOk;
                    pop_.OnClickCancelEvent += OnClickCancel;

                    //戻るボタンの押下、Cancelと同じ
                    scene_.SetOnPressBackKeyCallback(OnClickCancel);

                    pop_.Open();
                }
            }

            public override void Exit()
            {
                if (pop_ != null)
                {
                    pop_.OnClickOkEvent -= OnClickOk;
                    pop_.OnClickCancelEvent -= OnClickCancel;
                }

                //戻るボタンの押下を可能に戻す
                scene_.SetOnPressBackKeyCallback(null);
                scene_.ReleaseGlowCamera();
            }

            /// <summary>
            /// Removes the back key and both handlers before closing, so a second tap cannot fire,
            /// then quits the application after the fade.
            /// </summary>
            void OnClickOk()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                // 押下不可にする
                scene_.SetOnPressBackKeyCallback(null);

                pop_.OnClickOkEvent -= OnClickOk;
                pop_.OnClickCancelEvent -= OnClickCancel;
                pop_.Close();

                scene_.FadeOut(() =>
                {
                    Application.Quit();
                });
            }

            /// <summary>
            /// Footer buttons are enabled again and Finished is sent only in the close callback, so
            /// Main is re-entered after the dialog has closed.
            /// </summary>
            void OnClickCancel()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                // 押下不可にする
                scene_.SetOnPressBackKeyCallback(null);

                pop_.OnClickOkEvent -= OnClickOk;
                pop_.OnClickCancelEvent -= OnClickCancel;

                pop_.Close(() =>
                {
                    scene_.GetFooter().AllButtonEnable = true;
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }

        /// <summary>
        /// SceneDestroy
        ///   ・シーン終了
        /// </summary>
        protected class SceneDestroy : StateBase
        {
            /// <summary>
            /// Reachable from any state through the Destroy event. Enables the header and footer
            /// buttons again, tears down the models through OnChangeScened and releases the glow
            /// camera.
            /// </summary>
            public override void Enter()
            {
                CpHomeSceneFsm fsm = (CpHomeSceneFsm)Owner;

                fsm.GetHeader().SetAllBtnEnable(true);
                fsm.GetFooter().AllButtonEnable = true;
                fsm.OnChangeScened();
                fsm.ReleaseGlowCamera();
            }
        }

        protected class CheckSubTutorial : StateBase
        {
            CpHomeSceneFsm scene_;
            /// <summary>
            /// The event flag and the tutorial popup use the same key string.
            /// </summary>
            readonly string kEventFlagSearchKey = "EXISTING_USER_HOME";
            readonly string kPopupSearchKey = "EXISTING_USER_HOME";

            /// <summary>
            /// Finishes at once if the flag is already set. Otherwise it sets the flag, saves it to
            /// the server with retry, and shows the popup only to existing users before finishing;
            /// other users finish straight away.
            /// </summary>
            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                if (CpGameEventFlagAccessor.GetFlag(kEventFlagSearchKey))
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                CpGameEventFlagAccessor.SetFlag(kEventFlagSearchKey, true);

                // 管理画面からのサブチュートリアルに対応する
                SaveEventFlg(() =>
                {
                    if (scene_.GetGameMain().UserInfo.IsExistingUsers)
                    {
                        scene_.ShowTutorialPopup(kPopupSearchKey, () =>
                        {
                            Fsm.SendEvent((int)StateEvent.Finished);
                        });
                    }
                    else
                    {
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                });
            }

            /// <summary>
            /// 既読　のサーバー送信
            /// </summary>
            public void SaveEventFlg(Action complete_callback)
            {
                // On failure, the popup's OK calls SaveEventFlg again with the same completion, so
                // the callback runs once, after the first successful save.
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // eventフラグ更新　※成功しなかったら再送する
                scene_.RequestEventFlgSave((result, result_message) =>
                                           {
                                               scene_.GetCommonLoading().Hide();

                                               if (result)
                                               {
                                                   complete_callback();
                                               }
                                               else
                                               {
                                                   // サーバー送信失敗メッセージウィンドウ
                                                   scene_.ShowCommonPopS1Btn(result_message, () =>
                                                                             {
                                                                                 SaveEventFlg(() =>
                                                                                 {
                                                                                     complete_callback();
                                                                                 });
                                                                             }, "ＯＫ");
                                               }
                                           });
            }
        }

        protected class CheckNoticePopup : StateBase
        {
            CpHomeSceneFsm scene_;

            /// <summary>
            /// 最新のミッションを保存するキー
            /// </summary>
            const string AchievementKey = "ovJzcQsa";

            /// <summary>
            /// 最新の達成ミッションID
            /// </summary>
            int new_achievement_;

            /// <summary>
            /// The checks run once per scene instance, and later passes finish straight to Main.
            /// The order of priority is the beginner union join guide, the beginner guild popup
            /// text, a newly cleared mission, then a pending notice popup, and at most one of them
            /// is started per entry.
            /// </summary>
            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                if (scene_.IsCheckedNoticePopup == true)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }
                scene_.IsCheckedNoticePopup = true;

                // The join guide is shown when the join flag is set and the shown flag is not.
                // JoinedBeginnerGuild later sets the shown flag.
                if (CpGameEventFlagAccessor.GetFlag("BEGINNER_UNION_JOIN") &&
                    !CpGameEventFlagAccessor.GetFlag("BEGINNER_UNION_JOIN_SHOWED"))
                {
                    Fsm.SendEvent((int)StateEvent.JoinedBeginnerGuild);
                    return;
                }
                if (!string.IsNullOrEmpty(scene_.HomeInfo.beginner_guild_popup))
                {
                    Fsm.SendEvent((int)StateEvent.BeginnerMission);
                    return;
                }

                // ミッションクリア確認
                new_achievement_ = scene_.HomeInfo.lastClearedMissionId;

                // 最後の報告番号が0ならスキップ
                if (new_achievement_ != 0)
                {
                    // A stored id that differs from the server's last cleared id counts as a new
                    // clear. For example, stored 12 and server 15 opens the mission scene in clear
                    // mode and stores 15, so the popup does not come back. A server id of 0 skips
                    // this check.
                    int latest = LoadLatestAchievement();

                    // 不一致 ＝ ミッションをクリアした
                    if (latest != new_achievement_)
                    {
                        // ポップアップを処理中にホーム画面に戻る可能性を考慮してここでローカルセーブしてしまう
                        Fsm.SendEvent((int)StateEvent.MogMission, "MissionClear");

                        SaveLatestAchievement(new_achievement_);

                        return;
                    }
                }

                // 告知ポップアップ表示処理が走っていたら
                if (scene_.LoadNoticePopupFlag() == 1)
                {
                    // Cleared before the event is sent, so the popup is triggered once even if the
                    // app stops while it is open.
                    scene_.SaveNoticePopupFlag(0);
                    Fsm.SendEvent((int)StateEvent.NoticePopup);
                    return;
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// PlayerPrefsに保存された最新のミッションIDを読み込む
            /// </summary>
            /// <returns>最新の達成ミッションID</returns>
            public int LoadLatestAchievement()
            {
                int latest = PlayerPrefs.GetInt(AchievementKey, 0);
                return latest;
            }

            /// <summary>
            /// PlayerPrefsに最新のミッションIDを保存する
            /// </summary>
            /// <param name="n">最新の達成ミッションID</param>
            public void SaveLatestAchievement(int n)
            {
                PlayerPrefs.SetInt(AchievementKey, n);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// CheckQuestBreak
        ///   ・中断クエスト中か確認
        /// </summary>
        protected class CheckQuestBreak : StateBase
        {
            CpHomeSceneFsm scene_;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                if (CheckedBreakQuest == false)
                {
                    CheckedBreakQuest = true;

                    CpQuestBreakCheckScene.CpSceneParameter param = new CpQuestBreakCheckScene.CpSceneParameter();
                    param.CompleteCallback = OnCompleteCheckBreakQuest;
                    scene_.PushScene("QuestBreakCheck", param);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }

            /// <summary>
            /// 中断クエストチェック処理終了
            /// </summary>
            /// <param name="next_home">次のシーンへ</param>
            private void OnCompleteCheckBreakQuest(bool next_home)
            {
                // Only true moves the chain on. On false, this state sends nothing.
                if (next_home)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }
            }
        }

        /// <summary>
        /// 迷宮探索開催詳細(探索詳細取得まで)
        /// </summary>
        protected class DescentDetailInit : StateBase
        {
            CpHomeSceneFsm scene_;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // 探索リストを取得する
                GenericClient<GetEnemyPickupDataRequest, GetEnemyPickupDataResponse>.DoRequest(
                    (request) =>
                    {
                        // Asks for pickup data by the banner's ActionId, so SelectedBannerInfo
                        // must be set before this state is entered.
                        request.argType = (int)EnumDefine.BANNER_ENEMY_PIKKUP.ENEMY_PIKKUP_ID;
                        request.targetId = scene_.SelectedBannerInfo.ActionId;
                    },
                    OnCompleteRequest, true);
            }

            void OnCompleteRequest(GetEnemyPickupDataResponse response)
            {
                scene_.GetCommonLoading().Hide();
                if (response == null || response.result != (int)PacketStatus.OK)
                {
                    Fsm.SendEvent((int)StateEvent.Back);
                    return;
                }

                // Only the first pickup entry is used, and an empty list goes Back to Main.
                var info_data = response.enemyPickupList.FirstOrDefault();
                if (info_data == null)
                {
                    Fsm.SendEvent((int)StateEvent.Back);
                    return;
                }
                var pickup_data = new EnemyPickupTable.EnemyPickupData();
                pickup_data.enemy_pickup_id_ = info_data.enemy_pickup_id;
                pickup_data.world_dungeon_id_ = info_data.world_dungeon_id;
                pickup_data.title_ = info_data.title;
                pickup_data.quest_title_ = info_data.quest_title;
                pickup_data.description_ = info_data.description;
                pickup_data.enemy_character_id_ = info_data.enemy_character_id;
                pickup_data.display_type_ = info_data.display_type;
                pickup_data.pickup_enemy_model_pos_x_ = info_data.pickup_enemy_model_pos_x;
                pickup_data.pickup_enemy_model_pos_y_ = info_data.pickup_enemy_model_pos_y;
                pickup_data.pickup_enemy_model_pos_z_ = info_data.pickup_enemy_model_pos_z;
                pickup_data.pickup_enemy_model_scale_ = info_data.pickup_enemy_model_scale;
                pickup_data.pickup_enemy_model_rotate_x_ = info_data.pickup_enemy_model_rotate_x;
                pickup_data.pickup_enemy_model_rotate_y_ = info_data.pickup_enemy_model_rotate_y;
                pickup_data.pickup_enemy_model_rotate_z_ = info_data.pickup_enemy_model_rotate_z;
                pickup_data.thumbnail_img_path_ = info_data.thumbnail_img_path;
                pickup_data.reward_img_path_ = info_data.reward_img_path;
                pickup_data.reward_img_description_ = info_data.reward_img_description;

                scene_.SelectedEnemyPickupData = pickup_data;
                // A new list replaces the previous one, so rewards from an earlier banner never
                // mix in.
                scene_.EnemyPickupRewards = new List<EnemyPickupRewardInfo>();                
                for (int i = 0; i < info_data.reward_list.Count; i++)
                {
                    var reward = new EnemyPickupRewardInfo();
                    reward.asset_id = info_data.reward_list[i].aid;
                    reward.asset_category_id = info_data.reward_list[i].acid;
                    reward.num = info_data.reward_list[i].num;
                    scene_.EnemyPickupRewards.Add(reward);
                }
                Fsm.SendEvent((int)StateEvent.Finished);

            }
        }
    
        /// <summary>
        /// 迷宮探索開催中詳細
        /// </summary>
        protected class DescentDetail : StateBase
        {
            CpHomeSceneFsm scene_;

            EnemyPickupTable.EnemyPickupData info_data_;

            /// <summary>
            /// Filled by FindDungeonId. Any of the three left null makes OnClickQuest use 0 for
            /// that id.
            /// </summary>
            WorldTable.WorldData world_data_;
            WorldAreaTable.WorldAreaData area_data_;
            WorldDungeonTable.WorldDungeonData dungeon_data_;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                if (scene_.DescentDetailUI == null)
                {
                    scene_.DescentDetailUI = Instantiate(scene_.descent_detail_base_);
                    scene_.DescentDetailUI.gameObject.SetActive(false);
                }

                scene_.AddForeGroundCanvas(scene_.DescentDetailUI);

                info_data_ = scene_.SelectedEnemyPickupData;
                long start_time = 0;
                long end_time = 0;

                // The period shown comes from the banner's open and close times, not from the
                // pickup data.
                start_time = scene_.SelectedBannerInfo.OpenDateTime;
                end_time = scene_.SelectedBannerInfo.CloseDateTime;

                var world_dungeon_id = info_data_.WorldDungeonId;
                // The lookup result only decides whether the quest button is shown.
                var is_valid = scene_.GetMasterData().FindDungeonId(world_dungeon_id, true, out world_data_, out area_data_, out dungeon_data_);
                scene_.DescentDetailUI.SetUp(info_data_, scene_.EnemyPickupRewards, start_time, end_time);

                // Removing each handler before adding it keeps one subscription per handler across
                // repeated entries to the reused view.
                scene_.DescentDetailUI.OnClickCloseEvent -= OnClickCloseDetail;
                scene_.DescentDetailUI.OnClickCloseEvent += OnClickCloseDetail;
                scene_.DescentDetailUI.OnClickQuestEvent -= OnClickQuest;
                scene_.DescentDetailUI.OnClickQuestEvent += OnClickQuest;
                scene_.DescentDetailUI.OnItemLongTapEvent -= OnItemLongTapEvent;
                scene_.DescentDetailUI.OnItemLongTapEvent += OnItemLongTapEvent;

                //エリアデータが見つからないときはクエストボタンを出さない
                scene_.DescentDetailUI.EnableQuestBtn(is_valid);

                //戻るボタンの押下、戻るボタンと同じ
                scene_.SetOnPressBackKeyCallback(OnClickCloseDetail);

                // Opened one update later through a zero-second wait, after the setup above.
                scene_.Wait(0f, () =>
                {
                    scene_.DescentDetailUI.Open();
                });
            }

            public override void Exit()
            {
                //戻るボタンの押下を可能に戻す
                scene_.SetOnPressBackKeyCallback(null);
                if (scene_.DescentDetailUI != null)
                {
                    scene_.DescentDetailUI.OnClickCloseEvent -= OnClickCloseDetail;
                    scene_.DescentDetailUI.OnClickQuestEvent -= OnClickQuest;
                    scene_.DescentDetailUI.OnItemLongTapEvent -= OnItemLongTapEvent;
                }
            }

            /// <summary>
            /// 閉じるボタン押下
            /// </summary>
            void OnClickCloseDetail()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.DescentDetailUI.Close();
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// Clears the back key first. On equipment overflow only the popup opens and the detail
            /// stays visible. Otherwise it closes the view and starts the quest for the found
            /// world, area and dungeon; a missing record gives 0, which StartQuestScene handles as
            /// no target if 0 is at or below its sentinel.
            /// </summary>
            void OnClickQuest()
            {
                scene_.SetOnPressBackKeyCallback(null);
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                //確保装備画面遷移時、確保可能装備容量オーバーの場合警告ポップアップのみを表示
                if ((scene_.GetGameMain().UserInfo.MaxEquipmentCount <= scene_.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount))
                {
                    scene_.OpenEuipmentPossessionOverPopup();
                    return;
                }

                scene_.DescentDetailUI.Close();
                
                int world_id = 0;
                int world_area_id = 0;
                int world_dungeon_id = 0;


                if (world_data_ != null)
                {
                    world_id = world_data_.WorldId;
                }
                if (area_data_ != null)
                {
                    world_area_id = area_data_.WorldAreaId;
                }
                if (dungeon_data_ != null)
                {
                    world_dungeon_id = dungeon_data_.WorldDungeonId;
                }

                scene_.StartQuestScene(world_id, world_area_id, world_dungeon_id);
            }

            /// <summary>
            /// 素材ロングタップイベント
            /// </summary>
            private void OnItemLongTapEvent(CpDescentDetail.AssetDataObj asset_object)
            {
                // 装備詳細表示中の場合は装備詳細は表示しない
                if (CpMyEquipmentSceneFsm.Opened)
                {
                    return;
                }

                // Equipment opens an equipment detail built with RecalculateLvMaxParameter. Every
                // other category opens a material detail with the asset count.
                if(asset_object.AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT)
                {
                    var info = new CpEquipmentStatusInfo(asset_object.AssetId, asset_object.Element).RecalculateLvMaxParameter();
                    scene_.ShowEquipmentDetail(info, () => { });
                }
                else
                {
                    var info = new ItemStatusInfo(asset_object.AssetId, asset_object.AssetCount, (EnumDefine.ASSET_CATEGORY)asset_object.AssetCategoryId);
                    scene_.ShowMaterialDetail(info, () => { });
                }
            }
        }
        
        /// <summary>
        /// Bargain（バザー）
        ///   ・バザー画面に遷移
        /// </summary>
        protected class Bargain : StateBase
        {
            /// <summary>
            /// 状態開始時
            /// </summary>
            public override void Enter()
            {
                var scene = Owner as CpHomeSceneFsm;

                // Reuses the crystal purchase scene in direct mode with the offer lists saved by
                // GetPurchaseBalloonData. Completion finishes to GetHomeInfo.
                var param = new CpCrystalBuySceneFsm.SceneParam();
                param.CompleteCallback = () =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                };
                param.ExecuteType = CpCrystalBuySceneFsm.SceneParam.EXECUTE_TYPE.DIRECT;
                param.PurchaseDatas = scene.PurchaseDatas;
                param.PurchaseDetails = scene.PurchaseDetails;
                scene.PushScene("CrystalBuy", param);
            }
        }

        /// <summary>
        /// BeginnerMission（ビギナーミッション）
        ///   ・ビギナークリアポップ
        /// </summary>
        protected class BeginnerMission : StateBase
        {
            /// <summary>
            /// 状態開始時
            /// </summary>
            public override void Enter()
            {
                var scene = Owner as CpHomeSceneFsm;
                scene.ShowCommonPopS1Btn(scene.HomeInfo.beginner_guild_popup, () =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                }, "ＯＫ");
                // Cleared on the held HomeInfo right after the popup is requested. The next
                // successful GetHomeInfo replaces HomeInfo entirely.
                scene.HomeInfo.beginner_guild_popup = string.Empty;
            }
        }

        /// <summary>
        /// CheckAbilityGet
        ///   ・アビリティ習得ポップアップの確認
        /// </summary>
        protected class CheckAbilityGet : StateBase
        {
            public override void Enter()
            {
                CpHomeSceneFsm scene = (CpHomeSceneFsm)Owner;

                // ビューが破棄されたら戻る
                scene.EventSystem.enabled = false;

                var param = new AbilityGetScene.SceneStartParameter();
                
                param.InitializedCallback = () =>
                {
                    scene.EventSystem.enabled = true;
                };

                param.CompleteCallback = () =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                };

                // Pushed on every pass through the chain. Input stays off until the pushed scene
                // has initialized, and completion moves on to ViewOpen.
                scene.PushScene("AbilityGet", param);
            }
        }

        /// <summary>
        /// JoinedBeginnerGuild
        ///   ・ビギナーユニオン加入ガイドポップアップを表示
        /// </summary>
        protected class JoinedBeginnerGuild : StateBase
        {
            public override void Enter()
            {
                var scene = Owner as CpHomeSceneFsm;

                // Shows the join guide tutorial popup, and closing it runs UpdateEventFlg.
                scene.ShowTutorialPopup("BEGINNER_UNION_JOIN", UpdateEventFlg, false, "ユニオンへ");
            }

            /// <summary>
            /// 閲覧した情報を送信して更新する
            /// </summary>
            private void UpdateEventFlg()
            {
                var scene = Owner as CpHomeSceneFsm;

                CpGameEventFlagAccessor.SetFlag("BEGINNER_UNION_JOIN_SHOWED", true); // 表示したフラグ
                // ギルド・ミッション解説を表示する
                CpGameEventFlagAccessor.SetFlag("BEGINNER_UNION_DESCRIPTION", true);

                // Moves to the guild whatever the save result is.
                scene.RequestEventFlgSave((flg, msg) =>
                {
                    // ギルドへ遷移
                    Fsm.SendEvent((int)StateEvent.Guild);
                });
            }
        }

        /// <summary>
        /// HomeGuild
        ///   ・ギルド
        /// </summary>
        protected class HomeGuild : StateBase
        {
            CpHomeSceneFsm scene_;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;

                var header = scene_.GetHeader();
                // Header and footer buttons are enabled while the guild scene is on top of home.
                header.SetAllBtnEnable(true);

                var footer = scene_.GetFooter();
                footer.AllButtonEnable = true;

                GuildScene.SceneStartParameter scene_param = new GuildScene.SceneStartParameter();
                scene_param.close_callback = this.OnGuildMainClose;
                scene_.PushScene("Guild", scene_param);
            }

            void OnGuildMainClose()
            {
                ReqeustGuildInfo();
            }

            /// <summary>
            /// After the guild closes, this refreshes the player's guild info. A beginner guild
            /// takes precedence and stores the invalid group id with authority 0. A normal guild
            /// copies its own fields, and no guild clears the info. A non-OK result changes nothing
            /// but still finishes to Main.
            /// </summary>
            void ReqeustGuildInfo()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<GroupInfoRequest, GroupInfoResponse>.DoRequest(
                    (request) =>
                    {
                    }
                    , (GroupInfoResponse response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        if (response.result == (int)PacketStatus.OK)
                        {
                            if (response.beginner_list.Count > 0)
                            {
                                scene_.GetGameMain().UserInfo.Guild.name = response.beginner_list[0].name;
                                scene_.GetGameMain().UserInfo.Guild.user_group_id = CpDefine.INVALID_USER_GROUP;
                                scene_.GetGameMain().UserInfo.Guild.authority_level = 0;
                                scene_.GetGameMain().UserInfo.Guild.rank = response.beginner_list[0].rank;
                            }
                            else if (response.guild_list.Count > 0)
                            {
                                scene_.GetGameMain().UserInfo.Guild.name = response.guild_list[0].name;
                                scene_.GetGameMain().UserInfo.Guild.user_group_id = response.guild_list[0].user_group_id;
                                scene_.GetGameMain().UserInfo.Guild.authority_level = response.guild_list[0].authority_level;
                                scene_.GetGameMain().UserInfo.Guild.rank = response.guild_list[0].rank;
                                scene_.GetGameMain().UserInfo.Guild.ranking = response.guild_list[0].ranking;
                            }
                            else
                            {
                                scene_.GetGameMain().UserInfo.ClearGuildInfo();
                            }
                            //この後ホーム情報の再リクエスト行かないのでこさえておく
                            scene_.HomeUI.SetGuildBadge(response.guild_badge > 0 || response.beginner_badge > 0);
                        }
                        scene_.SendEvent((int)StateEvent.Finished, null);
                    }, true);
            }
        }

        /// <summary>
        /// 特殊効果情報の取得
        /// </summary>
        protected class GetSpecialEffects : StateBase
        {
            public override void Enter()
            {
                var client = new CpEquipmentDetailClient();
                // The response is not inspected, so Finished is sent whatever the outcome.
                client.DoRequestSpecialEffects(response =>
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }

        /// <summary>
        /// Raid（レイド）
        ///   ・レイドシーンに遷移
        /// </summary>
        protected class Raid : StateBase
        {
            /// <summary>
            /// 状態開始時
            /// </summary>
            public override void Enter()
            {
                var fsm = Owner as CpHomeSceneFsm;
                // Input is turned off through the scene renderer's event system until the raid
                // list has initialized.
                fsm.GetSceneRenderer().EventSystem.enabled = false;

                var param = new RaidListScene.SceneParameter();
                // RaidId comes from the last successful home info.
                param.RaidId = fsm.HomeInfo.raidId;
                param.InitializedCallback = () =>
                {
                    fsm.GetSceneRenderer().EventSystem.enabled = true;
                };
                param.CompleteCallback = () =>
                {
                    // Homeに帰ってくるので再度HomeInfoを取得
                    Fsm.SendEvent((int)StateEvent.Finished);
                };
                fsm.PushScene("RaidList", param);
            }
        }

        protected class GetPurchaseBalloonData : StateBase
        {
            public override void Enter()
            {
                var scene = Owner as CpHomeSceneFsm;

                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                var shop_data = new PurchaseBalloonClient();
                shop_data.DoRequest((response) =>
                {
                    scene.GetCommonLoading().Hide();
                    // A non-zero result, missing balloon data, or a purchase id of 0 or below
                    // hides the balloon and finishes. The purchase lists from an earlier response
                    // are kept.
                    if (response.result != 0 ||
                        response.purchaseBalloonData == null ||
                        response.purchaseBalloonData.purchase_id <= 0) // 0だと商品ないかも
                    {
                        // 商品データがない場合の処理
                        scene.HomeUI.SetShopBargainBalloon(string.Empty, 0, false);
                        Fsm.SendEvent((int)StateEvent.Finished);
                        return;
                    }

                    var purchases = new List<PurchaseData>();
                    var purchase_details = new List<PurchaseDetailData>();
                    // Convert fills the two lists passed by ref, which are then stored on the
                    // scene for Bargain.
                    shop_data.Convert(response, ref purchases, ref purchase_details);
                    scene.PurchaseDatas = purchases;
                    scene.PurchaseDetails = purchase_details;

                    scene.HomeUI.SetShopBargainBalloon(response.purchaseBalloonData.balloon_text, response.purchaseBalloonData.close_date_time, true);
                    scene.HomeUI.OpenShopBargainBalloon();
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }

        /// <summary>
        /// LoadHomeAsset
        ///   ・ホームの部屋アセットを読み込む
        /// </summary>
        protected class LoadHomeAsset : StateBase, ICpResourceEventListener
        {
            CpHomeSceneFsm scene_;
            /// <summary>
            /// Paths still to load, consumed one at a time.
            /// </summary>
            Queue<LoadInfo> loading_paths_;
            /// <summary>
            /// Infos whose load succeeded, each with its asset set, in completion order.
            /// </summary>
            List<LoadInfo> loaded_object_;

            public override void Enter()
            {
                scene_ = (CpHomeSceneFsm)Owner;
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

                var time_updater = scene_.GetGameMain().GetComponent<CpServerTimeUpdater>();
                var paths = new Queue<LoadInfo>();
                // The default room is a home asset record whose key comes from the constant table.
                // It is used during the tutorial and when no period record is active at server
                // time.
                var default_asset = HomeAssetTablePeer.GetByPk((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.HOME_121));

                if (!scene_.GetGameMain().UserInfo.IsFinishedTutorial)
                {
                    // チュートリアル中は標準の部屋
                    paths.Enqueue(new LoadInfo(default_asset.AssetPath, new Vector3(default_asset.PosX, default_asset.PosY, default_asset.PosZ), new Vector3(0f, default_asset.RotY, 0f)));
                }
                else
                {
                    // 期間中の部屋アセット
                    List<HomeAssetTable.HomeAssetData> records = HomeAssetTablePeer.GetRecords(time_updater.ServerTime);
                    foreach (var record in records)
                    {
                        paths.Enqueue(new LoadInfo(record.AssetPath, new Vector3(record.PosX, record.PosY, record.PosZ), new Vector3(0f, record.RotY, 0f)));
                    }

                    // 何もなければ標準の部屋
                    if (paths.Count <= 0)
                    {
                        paths.Enqueue(new LoadInfo(default_asset.AssetPath, new Vector3(default_asset.PosX, default_asset.PosY, default_asset.PosZ), new Vector3(0f, default_asset.RotY, 0f)));
                    }
                }

                Load(paths);
            }

            /// <summary>
            /// Resets the results for this entry and starts the sequential load.
            /// </summary>
            private void Load(Queue<LoadInfo> paths)
            {
                loaded_object_ = new List<LoadInfo>();
                loading_paths_ = paths;
                ExecLoading();
            }

            /// <summary>
            /// Loads are chained: each success or failure callback calls this again, so assets load
            /// one after another. An empty queue ends the chain in CompleteLoading.
            /// </summary>
            private void ExecLoading()
            {
                if (loading_paths_.Count <= 0)
                {
                    CompleteLoading();
                    return;
                }

                var info = loading_paths_.Dequeue();
                // The LoadInfo travels as user data and comes back in the load callback.
                scene_.GetResourceManager().LoadAsync<UnityEngine.Object>(info.path, info, this);
            }

            /// <summary>
            /// Instantiates each loaded asset under the locator with its local position and Y
            /// rotation and reattaches shaders; failed loads leave no object. Tutorial users then
            /// go to ViewOpen, skipping the network steps.
            /// </summary>
            private void CompleteLoading()
            {
                var room_assets = new List<GameObject>();
                foreach (var info in loaded_object_)
                {
                    var obj = Instantiate<GameObject>(info.asset as GameObject);
                    obj.transform.SetParent(scene_.room_asset_locator_.transform, false);
                    obj.transform.localPosition = info.pos;
                    obj.transform.localRotation = Quaternion.Euler(info.rotate);
                    CpChopinGameUtility.ReAttachShaderForRendererAll(obj, false);
                    room_assets.Add(obj);
                }
                scene_.RoomAssets = room_assets;

                scene_.GetCommonLoading().Hide();

                if (!scene_.GetGameMain().UserInfo.IsFinishedTutorial)
                {
                    Fsm.SendEvent((int)StateEvent.ViewOpen);
                    return;
                }

                Fsm.SendEvent((int)StateEvent.Finished);
            }

            public void OnResourceLoadSuccess(object resource, object user_data)
            {
                (user_data as LoadInfo).asset = resource as UnityEngine.Object;
                loaded_object_.Add(user_data as LoadInfo);
                ExecLoading();
            }

            /// <summary>
            /// A failed asset is skipped. The default room is queued only when no period record
            /// exists, so if every period asset fails, no room object is created.
            /// </summary>
            public void OnResourceLoadFailed(string uri, object user_data)
            {
                ExecLoading();
            }

            /// <summary>
            /// Path, local position and Euler rotation of one room asset, plus the loaded asset
            /// once it arrives.
            /// </summary>
            public class LoadInfo
            {
                public string path;
                public string name;
                public UnityEngine.Object asset;
                public Vector3 pos;
                public Vector3 rotate;

                public LoadInfo(string _path)
                {
                    path = _path;
                    pos = Vector3.zero;
                    rotate = Vector3.zero;
                }

                public LoadInfo(string _path, Vector3 _pos)
                {
                    path = _path;
                    pos = _pos;
                    rotate = Vector3.zero;
                }

                public LoadInfo(string _path, Vector3 _pos, Vector3 _rotate)
                {
                    path = _path;
                    pos = _pos;
                    rotate = _rotate;
                }
            }
        }

        /// <summary>
        /// LoginBonus
        ///   ・ログインボーナスポップアップ
        /// </summary>
        protected class LoginBonus : StateBase
        {
            /// <summary>
            /// Coroutine that runs the popup, kept so Exit can stop it.
            /// </summary>
            IEnumerator coro_;
            /// <summary>
            /// Animator of the popup instance; Exit destroys its object.
            /// </summary>
            Animator popup_;

            public override void Enter()
            {
                var scene = Owner as CpHomeSceneFsm;

                // A flag of 0 means there is nothing to accept, so the request is skipped.
                if (scene.HomeInfo.loginBonusAcceptFlag == 0)
                {
                    Fsm.SendEvent((int)StateEvent.Finished);
                    return;
                }

                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<LoginBonusPopupRequest, LoginBonusPopupResponse>.DoRequest(
                    (request) =>
                    {
                    },
                    (LoginBonusPopupResponse response) =>
                    {
                        scene.GetCommonLoading().Hide();
                        // A failed result or an empty list finishes without showing the popup.
                        if (response.result != (int)PacketStatus.OK)
                        {
                            Fsm.SendEvent((int)StateEvent.Finished);
                        }
                        else if (response.loginBonusList == null || response.loginBonusList.Count <= 0)
                        {
                            Fsm.SendEvent((int)StateEvent.Finished);
                        }
                        else
                        {
                            coro_ = LBUpdate(response.loginBonusList);
                            scene.StartCoroutine(coro_);
                        }
                    }, true);
            }

            /// <summary>
            /// Stops the coroutine and destroys the popup on any exit from this state, then unloads
            /// unused resources.
            /// </summary>
            public override void Exit()
            {
                var scene = Owner as CpHomeSceneFsm;
                if (coro_ != null)
                {
                    scene.StopCoroutine(coro_);
                }
                coro_ = null;

                if (popup_ != null)
                {
                    DestroyObject(popup_.gameObject);
                }
                popup_ = null;

                Resources.UnloadUnusedAssets();
            }

            /// <summary>
            /// Shows one page per login bonus entry in a single popup. Each page fills the texts,
            /// image, pickup cell or stamp row, plays the open animation, scrolls to the current
            /// stamp, plays a completion effect when the last stamp is reached, and waits for a
            /// background tap. After the last entry it plays close and sends Finished.
            /// </summary>
            private IEnumerator LBUpdate(List<LBLElement> lbl)
            {
                var scene = Owner as CpHomeSceneFsm;

                popup_ = Instantiate<GameObject>(Resources.Load<GameObject>("UI/LoginBonus/LoginBonusCampaignPop")).GetComponent<Animator>();
                var cell_prefab_ = Resources.Load<GameObject>("UI/LoginBonus/LoginBonusCell");
                // The animator is paused until the first page's content is filled in.
                popup_.speed = 0f;
                scene.AddForeGroundCanvas(popup_.gameObject);
                popup_.transform.SetSiblingIndex(3);

                // コンプリート演出
                Animator complete_animator_ = null;
                UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/ibp_complete/mog_fw", (Transform t) =>
                {
                    UnityExtensionMethod.TryGetComponent<Animator>(t, (Animator c) =>
                    {
                        complete_animator_ = c;
                    });
                });
                // The completion effect stays hidden until a stamp card is completed.
                complete_animator_.gameObject.SetActive(false);

                // 背景クリック
                bool detail_clicked_ = false;
                // Set by the background button and reset just before each wait, so a tap made
                // during the animations does not count.
                bool bg_clicked_ = false;
                UnityExtensionMethod.TryFind(popup_.transform, "lbp_bg", (Transform t) =>
                {
                    UnityExtensionMethod.TryGetComponent<Button>(t, (Button c) =>
                    {
                        // Existing listeners are removed, so only this handler reacts to the
                        // background.
                        c.onClick.RemoveAllListeners();
                        c.onClick.AddListener(() =>
                        {
                            if (!detail_clicked_)
                            {
                                bg_clicked_ = true;
                            }
                        });
                    });
                });

                foreach (var e in lbl)
                {
                    complete_animator_.gameObject.SetActive(false);

                    // 注意書き
                    UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/lbp_sc/lbp_tx_caution_var", (Transform t) =>
                    {
                        UnityExtensionMethod.TryGetComponent<Text>(t, (Text c) =>
                        {
                            c.text = e.note;
                        });
                    });

                    // キャンペーン画像
                    UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/lbp_title_1/campaign/campaign_img", (Transform t) =>
                    {
                        // Hidden unless the entry has a thumbnail path. The sprite is set when the
                        // load returns at least one sprite.
                        t.gameObject.SetActive(false);
                        UnityExtensionMethod.TryGetComponent<Image>(t, (Image c) =>
                        {
                            if (!string.IsNullOrEmpty(e.thumbnail_path))
                            {
                                t.gameObject.SetActive(true);
                                scene.LoadSprite(e.thumbnail_path, (Sprite[] sps) =>
                                {
                                    if (sps != null && sps.Length > 0)
                                    {
                                        c.sprite = sps[0];
                                    }
                                });
                            }
                        });
                    });

                    // タイトル
                    UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/lbp_title_1/lbp_title_sub1_sk/lbp_title_sub1_tx_var", (Transform t) =>
                    {
                        UnityExtensionMethod.TryGetComponent<Text>(t, (Text c) =>
                        {
                            c.text = e.title;
                        });
                    });

                    // ピックアップ
                    UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/lbp_pickup_1", (Transform pickup_1) =>
                    {
                        // An entry with a pickup shows one cell for it. Without one, the pickup
                        // block is hidden.
                        if (e.pickup == null)
                        {
                            pickup_1.gameObject.SetActive(false);
                            return;
                        }

                        pickup_1.gameObject.SetActive(true);
                        UnityExtensionMethod.TryFind(pickup_1, "txbg/lbp_pickup_tx_2_var", (Transform t) =>
                        {
                            UnityExtensionMethod.TryGetComponent<Text>(t, (Text c) =>
                            {
                                c.text = e.pickup.description;
                            });
                        });
                        UnityExtensionMethod.TryFind(pickup_1, "txbg_2/lbp_pickup_tx_3_var", (Transform t) =>
                        {
                            UnityExtensionMethod.TryGetComponent<Text>(t, (Text c) =>
                            {
                                c.text = e.pickup.description;
                            });
                        });
                        UnityExtensionMethod.TryFind(pickup_1, "LoginBonusCell_locator", (Transform t) =>
                        {
                            // Children are removed from last to first so the indexes stay valid
                            // while each one is unparented.
                            for (int i = t.childCount - 1; i >= 0; i--)
                            {
                                var child = t.GetChild(i).GetComponent<RectTransform>();
                                child.SetParent(null, false);
                                DestroyObject(child.gameObject);
                            }

                            var cell = Instantiate<GameObject>(cell_prefab_);
                            cell.transform.SetParent(t, false);
                            UnityExtensionMethod.TryGetComponent<LoginBonusCell>(cell, (LoginBonusCell c) =>
                            {
                                CreateProperty(e.pickup.acid, e.pickup.aid, e.pickup.num, (EnumDefine.Element)e.pickup.equipment.el);
                                c.SetTitle(string.Empty);
                                c.SetQuantity(e.pickup.num);
                                if (!string.IsNullOrEmpty(e.pickup.thumbnail_path))
                                {
                                    c.SetSprite(e.pickup.acid, e.pickup.thumbnail_path);
                                }
                                else
                                {
                                    c.SetSprite(e.pickup.acid, e.pickup.aid);
                                }
                            });
                        });
                    });

                    // スタンプ
                    RectTransform current_stamp = null;
                    // The open1 trigger is used for entries without stamps, and open2 for stamp
                    // cards, whose cells are rebuilt below.
                    if (e.stampList == null)
                    {
                        popup_.SetTrigger("open1");
                    }
                    else
                    {
                        popup_.SetTrigger("open2");
                        UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/lbp_sc/lbp_scrollview/lbp_cell", (Transform t) =>
                        {
                            for (int i = t.childCount - 1; i >= 0; i--)
                            {
                                var child = t.GetChild(i).GetComponent<RectTransform>();
                                child.SetParent(null, false);
                                DestroyObject(child.gameObject);
                            }

                            // past starts true and turns false at the first stamp with conditions
                            // 1. Stamps before it are marked past, and that stamp and later ones
                            // are not. For example, conditions 0,0,1,0 give past
                            // true,true,false,false.
                            bool past = true;
                            foreach (var stamp in e.stampList)
                            {
                                var go = Instantiate<GameObject>(cell_prefab_);
                                go.transform.SetParent(t, false);
                                UnityExtensionMethod.TryGetComponent<LoginBonusCell>(go, (LoginBonusCell c) =>
                                {
                                    CreateProperty(stamp.acid, stamp.aid, stamp.num, (EnumDefine.Element)stamp.equipment.el);
                                    if (stamp.conditions == 1)
                                    {
                                        past = false;
                                        UnityExtensionMethod.TryGetComponent<RectTransform>(go, (RectTransform rect) =>
                                        {
                                            // The last stamp with conditions 1 becomes the scroll
                                            // target.
                                            current_stamp = rect;
                                        });
                                    }
                                    if (!string.IsNullOrEmpty(stamp.thumbnail_path))
                                    {
                                        c.SetSprite(stamp.acid, stamp.thumbnail_path);
                                    }
                                    else
                                    {
                                        c.SetSprite(stamp.acid, stamp.aid);
                                    }
                                    c.SetTitle(stamp.title);
                                    c.SetQuantity(stamp.num);
                                    c.SetCondition(stamp.conditions, past);
                                });
                            }
                        });
                    }

                    scene.PlaySE(CpSoundEnum.kSePushStamp);
                    // Resumes the animator and waits each frame until it sets its end parameter,
                    // which is then cleared for the next page.
                    popup_.speed = 1f;
                    while (!popup_.GetBool("end"))
                    {
                        yield return null;
                    }
                    popup_.SetBool("end", false);

                    // 現在のスタンプ位置までスクロール
                    UnityExtensionMethod.TryFind(popup_.transform, "lbp_contents/lbp_sc/lbp_scrollview", (Transform t) =>
                    {
                        UnityExtensionMethod.TryGetComponent<ScrollRect>(t, (ScrollRect c) =>
                        {
                            float position = 0f;
                            if (current_stamp != null)
                            {
                                // The scroll range is the content height minus one cell height,
                                // and dividing the cell's offsetMax.y by it and adding 1 gives the
                                // normalized position. With content 1000, cell 100 and offsetMax.y
                                // -450, the result is 1 - 450/900 = 0.5. Without a current stamp
                                // the position is 0, the bottom.
                                float scroll_height = current_stamp.parent.GetComponent<RectTransform>().rect.height - current_stamp.rect.height;
                                float offset = current_stamp.offsetMax.y;
                                position = 1f + offset / scroll_height;
                            }
                            c.verticalNormalizedPosition = position;
                            c.StopMovement();
                        });
                    });

                    // スタンプコンプリート
                    if (e.pickup == null && e.stampList != null && e.stampList[e.stampList.Count - 1].conditions == 1)
                    {
                        // Runs only for stamp cards without a pickup whose last stamp has
                        // conditions 1. It waits for the effect's end flag and then two more
                        // seconds.
                        scene.PlaySE(CpSoundEnum.kHomeMissionClearSoundId);
                        complete_animator_.gameObject.SetActive(true);
                        complete_animator_.SetBool("end", false);
                        complete_animator_.SetTrigger("open");
                        while (!complete_animator_.GetBool("end"))
                        {
                            yield return null;
                        }
                        yield return new WaitForSeconds(2f);
                    }

                    // 背景クリック待ち
                    bg_clicked_ = false;
                    while (!bg_clicked_)
                    {
                        yield return null;
                    }
                    scene.PlaySE(CpSoundEnum.kOkSoundId);
                }

                // Finished is sent right after the close animation starts, and Exit then destroys
                // the popup object.
                popup_.Play("close");
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// Maps an asset category to a typed property that takes its name and thumbnail from
            /// the category's master table. An unknown category gives a DummyProperty with an empty
            /// name and the gil thumbnail.
            /// </summary>
            private PropertyBase CreateProperty(int category, int asset, long quantity, EnumDefine.Element element)
            {
                switch (category)
                {
                    case (int)EnumDefine.ASSET_CATEGORY.GIL:
                        return new Gil(category, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.CRYSTAL:
                        return new Crystal(category, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.EQUIPMENT:
                        return new Equipment(0, category, asset, element);
                    case (int)EnumDefine.ASSET_CATEGORY.MATERIA:
                        return new Materia(category, asset, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.USER_EXP:
                        return new UserExp(category, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.JOB_EXP:
                        return new JobExp(category, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.EXCHANGE_MATERIAL:
                        return new Exchange(category, asset, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.GACHA_TICKET:
                        return new GachaTicket(category, asset, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
                        return new Potion(category, asset, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.MERIT_POINT:
                        return new MeritPoint(category, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
                        return new CommandAbility(category, asset, quantity);
                    case (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
                        return new PassiveAbility(category, asset, quantity);
                    default:
                        return new DummyProperty(0, 0);
                }
            }

            /// <summary>
            /// Sets the name and thumbnail from CpItemIcon with asset id 0. Subclasses overwrite
            /// both when their master record is found.
            /// </summary>
            private abstract class PropertyBase
            {
                public PropertyBase(int category)
                {
                    Category = category;
                    Name = CpItemIcon.GetItemName((EnumDefine.ASSET_CATEGORY)category, 0);
                    Thumbnail = CpItemIcon.GetItemImagePath((EnumDefine.ASSET_CATEGORY)category, 0);
                }

                public int Category { get; private set; }
                public string Name { get; protected set; }
                public string Thumbnail { get; protected set; }
            }

            /// <summary>
            /// Base for properties counted by quantity.
            /// </summary>
            private abstract class FormBase : PropertyBase
            {
                public FormBase(int category, long quantity) : base(category)
                {
                    Quantity = quantity;
                }

                public long Quantity { get; private set; }
            }

            /// <summary>
            /// Base for properties identified by an instance id instead of a quantity.
            /// CreateProperty passes 0 for equipment.
            /// </summary>
            private abstract class EntityBase : PropertyBase
            {
                public EntityBase(int category, long instance) : base(category)
                {
                    Instance = instance;
                }

                public long Instance { get; private set; }
            }

            private class DummyProperty : FormBase
            {
                public DummyProperty(int category, long quantity) : base(category, quantity)
                {
                    Name = string.Empty;
                    Thumbnail = "thumb_gil";
                }
            }

            private class Gil : FormBase
            {
                public Gil(int category, long quantity) : base(category, quantity)
                {
                }
            }

            private class Crystal : FormBase
            {
                public Crystal(int category, long quantity) : base(category, quantity)
                {
                }
            }

            private class UserExp : FormBase
            {
                public UserExp(int category, long quantity) : base(category, quantity)
                {
                }
            }

            private class JobExp : FormBase
            {
                public JobExp(int category, long quantity) : base(category, quantity)
                {
                }
            }

            private class MeritPoint : FormBase
            {
                public MeritPoint(int category, long quantity) : base(category, quantity)
                {
                }
            }

            /// <summary>
            /// Looks up the material by asset id. On a miss, the CpItemIcon defaults from the base
            /// stay in place; the other table-backed types follow the same rule.
            /// </summary>
            private class Materia : FormBase
            {
                public Materia(int category, int asset, long quantity) : base(category, quantity)
                {
                    Data = MaterialTablePeer.GetByPk(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                    }
                }

                public MaterialTable.MaterialData Data { get; private set; }
            }

            private class Exchange : FormBase
            {
                public Exchange(int category, int asset, long quantity) : base(category, quantity)
                {
                    Data = ItemExchangeMaterialTablePeer.GetByPk(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                    }
                }

                public ItemExchangeMaterialTable.ItemExchangeMaterialData Data { get; private set; }
            }

            private class GachaTicket : FormBase
            {
                public GachaTicket(int category, int asset, long quantity) : base(category, quantity)
                {
                    Data = GachaTicketTablePeer.GetByPk(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                    }
                }

                public GachaTicketTable.GachaTicketData Data { get; private set; }
            }

            private class Potion : FormBase
            {
                public Potion(int category, int asset, long quantity) : base(category, quantity)
                {
                    // Recovery medicine is looked up through its table's primary-key accessor.
                    Data = RecoveryMedicineTablePeer.GetDataByPrimarykey(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                    }
                }

                public RecoveryMedicineTable.RecoveryMedicineData Data { get; private set; }
            }

            /// <summary>
            /// Element is set only when the equipment record is found; otherwise it keeps its
            /// default.
            /// </summary>
            private class Equipment : EntityBase
            {
                public Equipment(long instance, int category, int asset, EnumDefine.Element element) : base(category, instance)
                {
                    Data = EquipmentTablePeer.GetByPk(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                        Element = element;
                    }
                }

                public EquipmentTable.EquipmentData Data { get; private set; }
                public EnumDefine.Element Element { get; private set; }
            }

            private class CommandAbility : FormBase
            {
                public CommandAbility(int category, int asset, long quantity) : base(category, quantity)
                {
                    Data = AbilityTablePeer.GetCommandData(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                    }
                }

                public AbilityCommandTable.AbilityCommandData Data { get; private set; }
            }

            private class PassiveAbility : FormBase
            {
                public PassiveAbility(int category, int asset, long quantity) : base(category, quantity)
                {
                    Data = AbilityTablePeer.GetPassiveData(asset);
                    if (Data != null)
                    {
                        Name = Data.Name;
                        Thumbnail = Data.ThumbPath;
                    }
                }

                public AbilityPassiveTable.AbilityPassiveData Data { get; private set; }
            }
        }
    }
}
