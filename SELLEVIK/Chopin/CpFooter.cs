/*
 * Drives a footer that slides between a strip of scene menu buttons and a chat panel, and passes
 * chat actions between UI buttons, the chat area component and the chat client state machine.
 * ChangeType picks start and target y positions for both containers, then either snaps them at
 * once through CompleteTween or plays a 0-to-1 tween. OnTweenUpdate interpolates the positions
 * each step, and OnTweenComplete snaps them and clears the busy flag. Start runs SetUp, which
 * switches to MENU with no animation. StartChat stores game_main_, which the master-data lookups
 * here read, and connects the client, whose room list arrives in OnReceiveRoomList. Chat changes
 * come back through the ICpChatClientFsmListener callbacks, which forward rooms and user info to
 * the chat area.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

using UnityEngine;
using UnityEngine.Serialization;
using UniRx;

using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;
using MiniJSON;

namespace SELLEVIK.Chopin
{
    public class CpFooter : ICpUIBase, ICpGalsalorTweenListener, ICpChatClientFsmListener
    {
        /// <summary>
        /// CHAT and FIELD both show the chat container. FIELD also swaps the type-change button for
        /// the auto buttons. MENU shows the menu container.
        /// </summary>
        public enum FOOTER_TYPE { CHAT, MENU, FIELD }

        /// <summary>
        /// Set only by ChangeAutoButton; clicking the auto button does not change it by itself.
        /// </summary>
        public EnumDefine.QUEST_AUTO_MODE AutoBattleType { get; private set; }

        [SerializeField]
        private UnityEngine.UI.Button auto_btn_;
        [SerializeField]
        private UnityEngine.UI.Button auto_setting_btn_;
        [SerializeField]
        private UnityEngine.UI.Image auto_btn_on_;
        [SerializeField]
        private UnityEngine.UI.Image auto_btn_off_;
        [SerializeField]
        private UnityEngine.UI.Image auto_btn_frame_;

        [Tooltip("タイプチェンジボタン")]
        [SerializeField]
        private UnityEngine.UI.Button type_change_btn_var;
        [Tooltip("タイプチェンジボタン(チャット)")]
        [SerializeField]
        private UnityEngine.UI.Image type_change_img_chat_var;
        [Tooltip("タイプチェンジボタン（メニュー）")]
        [SerializeField]
        private UnityEngine.UI.Image type_change_img_menu_var;
        [Tooltip("チャットエリアコンテナ")]
        [SerializeField]
        private RectTransform chat_area_container;
        [Tooltip("メニューエリアコンテナ")]
        [SerializeField]
        private RectTransform menu_area_container;
        [Tooltip("チャットエリア調節アイコン")]
        [SerializeField]
        private CpChatAreaArrow chat_area_arrow;

        /// <summary>
        /// False from Awake and after Close, true after Open.
        /// </summary>
        public bool IsOpend { get; private set; }
        /// <summary>
        /// Receives true when the auto button is clicked and false when the auto setting button is
        /// clicked. It also receives true at the end of every SetUp.
        /// </summary>
        public System.Action<bool> AutoBtnChangeEvent;

        /// <summary>
        /// Open and Close scale these to one or zero instead of deactivating them, so their objects
        /// and components stay active while hidden.
        /// </summary>
        [SerializeField]
        private List<RectTransform> child_list_;

        // 案1 メニュー非表示/表示時のpositionYリスト
        private float begin_chat_y, begin_menu_y;
        /// <summary>
        /// Target y positions for the current switch. The tween interpolates from
        /// begin_chat_y/begin_menu_y toward these, and CompleteTween writes them exactly at the
        /// end.
        /// </summary>
        private float chat_y, menu_y;
        /// <summary>
        /// Y offset of whichever container is hidden. The shown container goes to active_y instead.
        /// </summary>
        private float inactive_y = -150f;
        [Header("■■■■■■■■■■■■■ 各シーンへのボタン ■■■■■■■■■■■■■")]
        [Tooltip("メニュー(Home)")]
        [SerializeField]
        private UnityEngine.UI.Button menu_btn_home_var;
        [Tooltip("メニュー(鍛冶)")]
        [SerializeField]
        private UnityEngine.UI.Button menu_btn_blacksmith_var;
        [Tooltip("メニュー(鍛冶)キャンペーンラベル")]
        [SerializeField]
        private UnityEngine.UI.Image menu_btn_blacksmith_campaign_label_;
        [Tooltip("メニュー(キャラ)")]
        [SerializeField]
        private UnityEngine.UI.Button menu_btn_char_var;
        [Tooltip("メニュー(ガチャ)")]
        [SerializeField]
        private UnityEngine.UI.Button menu_btn_gacha_var;
        [Tooltip("メニュー(その他)")]
        [SerializeField]
        private UnityEngine.UI.Button menu_btn_other_var;
        /// <summary>
        /// Created once by SetUp, with this object as its listener, and reused for every animated
        /// switch.
        /// </summary>
        private CpGalsalorTween tween_;

        /// <summary>
        /// Not assigned anywhere in this class, so the shown container's y is the field's default
        /// of 0. For example, switching to CHAT moves the chat area from -150 to 0.
        /// </summary>
        private float active_y;

        /// <summary>
        /// Starts at the enum default CHAT. Because of this, the first SetUp with MENU sees a real
        /// change and positions both containers.
        /// </summary>
        private FOOTER_TYPE current_footer_type;
        /// <summary>
        /// True from the start of ChangeType until CompleteTween. While it is set, ChangeType
        /// ignores new requests and OnClickChangeType skips on_change_menu_event_.
        /// </summary>
        private bool now_animation_;

        [Tooltip("メニュー(ガチャ)Newラベル")]
        [SerializeField]
        private GameObject menu_btn_gacha_new_label_;
        [Tooltip("メニュー(ガチャ)無料ラベル")]
        [SerializeField]
        private GameObject menu_btn_gacha_free_label_;

        [Tooltip("メニュー(その他)バッジ")]
        [SerializeField]
        private GameObject menu_btn_etc_badge_;

        public FOOTER_TYPE CurrentFooterType { get { return current_footer_type; } }
        /// <summary>
        /// Holds at most one callback, set by SetChangeMenu. A later call replaces the earlier one,
        /// and null turns it off.
        /// </summary>
        private System.Action on_change_menu_event_;

        /// <summary>
        /// Stays null until StartChat. The party tutorial and the standard-comment lookup read it.
        /// </summary>
        private CpGameMain game_main_;
        private CpSceneBaseWithTitlePanelFsm attached_scene_;

        [SerializeField]
        protected CpChatClientFsm chatclient_fsm_;
        [SerializeField]
        private CpChatArea chat_area_script_;

        [SerializeField]
        private RectTransform battle_ui_anchor_;

        private TouchScreenKeyboard keyboard_;
        public string Remark {  get { return remark_; } }
        /// <summary>
        /// Holds the latest keyboard text while InputWaitRoutine runs, and is cleared when the
        /// routine ends or the keyboard is closed.
        /// </summary>
        private string remark_ = string.Empty;

        /// <summary>
        /// Zero means "not loaded yet". GetLineFeedCount fills it lazily, and StartChat resets it
        /// so the value is read again from new master data.
        /// </summary>
        private int linefeed_count_ = 0;
        /// <summary>
        /// Position in the constant-number table's data list where the line-feed count is read.
        /// </summary>
        private static readonly int kLineFeedReferenceIndex = 8;
        /// <summary>
        /// Position in the same table where the emotion wait time is read. StartChat checks that
        /// this position exists before reading it.
        /// </summary>
        private static readonly int kEmotionWaitTimeIndex = 11;
        /// <summary>
        /// Game event flag that records whether the party tutorial scene was already shown.
        /// </summary>
        private static readonly string kVisitedPartyEventFlagSearchKey = "TUTORIAL_PARTY";

        /// <summary>
        /// 文字数上限
        /// </summary>
        public static readonly int kLimitRemarkLnegth = 50;

        private static readonly string str_channel_name_global_ = "ワールド";
        private static readonly string str_channel_name_area_ = "エリア";
        private static readonly string str_channel_name_direct_ = "ダイレクト";
        private static readonly string str_channel_name_group_ = "グループ";

        public string StrChannelNameGlobal {  get { return str_channel_name_global_; } }
        public string StrChannelNameArea { get { return str_channel_name_area_; } }
        public string StrChannelNameDirect { get { return str_channel_name_direct_; } }
        public string StrChannelNameGroup { get { return str_channel_name_group_; } }

        #region UnityMessageMethod
        void Awake()
        {
            IsOpend = false;
            // バッジ非表示
            menu_btn_etc_badge_.SetActive(false);

            // UniRx subscriptions. AddTo disposes them when this GameObject is destroyed, which is
            // why OnDestroy does not remove listeners from the auto buttons.
            auto_btn_.onClick.AsObservable().Subscribe(is_on => SendCallback(true)).AddTo(this.gameObject);
            auto_setting_btn_.onClick.AsObservable().Subscribe(is_on => SendCallback(false)).AddTo(this.gameObject);
        }

        void Start()
        {
            // SetUp runs before the chat client is looked up. The chat client state machine is
            // needed only later, by StartChat and the button handlers.
            SetUp();
            GetChatClientFsm();
        }

        void Update()
        {
            // Runs every frame to advance the chat area's remark counter and its emotion cooldown.
            Update_Chat();
        }

        void OnDestroy()
        {
            // Only listeners added through code are removed. The auto buttons are handled by their
            // UniRx subscriptions instead.
            menu_btn_home_var.onClick.RemoveAllListeners();
            menu_btn_blacksmith_var.onClick.RemoveAllListeners();
            menu_btn_char_var.onClick.RemoveAllListeners();
            menu_btn_gacha_var.onClick.RemoveAllListeners();
            menu_btn_other_var.onClick.RemoveAllListeners();
            type_change_btn_var.onClick.RemoveAllListeners();
        }
        #endregion

        #region Public

        public void SetUp(FOOTER_TYPE footer_type, EnumDefine.AUTO_BATTLE_TYPE auto_battle_type)
        {
            // Clears the busy flag first. Otherwise an interrupted tween would leave it set and
            // block the ChangeType call below.
            now_animation_ = false;

            // Remove before add, so calling SetUp again does not register OnClickChangeType twice.
            type_change_btn_var.onClick.RemoveAllListeners();
            type_change_btn_var.onClick.AddListener(OnClickChangeType);

            if (tween_ == null)
            {
                // The tween component is added to this GameObject only on the first call. Later
                // calls reuse it.
                tween_ = this.gameObject.AddComponent<SELLEVIK.Chopin.Core.CpGalsalorTween>();
                tween_.Listener = this;
            }

            // These two images are never shown. They only supply the sprites that CompleteTween
            // copies onto the type-change button.
            type_change_img_chat_var.gameObject.SetActive(false);
            type_change_img_menu_var.gameObject.SetActive(false);

            // Tween無しで即座に切り替え
            ChangeType(footer_type, 0f);

            SendCallback(true);
        }

        /// <summary>
        /// Also run from Start, so the footer always begins in MENU.
        /// </summary>
        public void SetUp()
        {
            SetUp(FOOTER_TYPE.MENU, EnumDefine.AUTO_BATTLE_TYPE.NONE);
        }

        public void EnableStrengtheningCampaign(bool is_enable)
        {
            menu_btn_blacksmith_campaign_label_.gameObject.SetActive(is_enable);
        }

        public void EnableGachaNewLabel(bool is_enable)
        {
            menu_btn_gacha_new_label_.gameObject.SetActive(is_enable);
        }

        public void EnableGachaFreeLabel(bool is_enable)
        {
            menu_btn_gacha_free_label_.gameObject.SetActive(is_enable);
        }

        public void EnableEtcBadge(bool is_enable)
        {
            menu_btn_etc_badge_.gameObject.SetActive(is_enable);
        }

        public bool AllButtonEnable
        {
            set
            {
                // The true argument includes inactive children. The setter toggles each Button
                // component's enabled flag, not interactable, so it does not conflict with the
                // interactable values set by SetTutorialMode.
                var buttons = transform.GetComponentsInChildren<UnityEngine.UI.Button>(true);
                foreach (var button in buttons)
                {
                    button.enabled = value;
                }
            }
        }

        /// <summary>The five menu buttons (home, blacksmith, character, gacha, other) only.</summary>
        public bool MenuBtnEnable
        {
            set
            {
                foreach (var button in new[] { menu_btn_home_var, menu_btn_blacksmith_var, menu_btn_char_var, menu_btn_gacha_var, menu_btn_other_var })
                {
                    button.enabled = value;
                }
            }
        }

        #region 表示フッター関連
        // フッター画像ボタンが押された
        private void OnClickChangeType()
        {
            // Toggles between CHAT and MENU. From FIELD the next type is CHAT.
            FOOTER_TYPE next_type = current_footer_type == FOOTER_TYPE.CHAT ? FOOTER_TYPE.MENU : FOOTER_TYPE.CHAT;
            // The notification fires before the switch and only when no animation is running. The
            // callback returns nothing, so it cannot stop the switch.
            if (on_change_menu_event_ != null && current_footer_type != next_type && !now_animation_)
            {
                on_change_menu_event_();
            }

            ChangeType(next_type);
        }

        public void ChangeType(FOOTER_TYPE next_type, float change_sec = 0.25f)
        {
            // フッターのタイプが同じならなにもしない
            if (current_footer_type == next_type || now_animation_)
            {
                return;
            }
            // Set before anything else, so calls that arrive during the tween are ignored until
            // CompleteTween clears it.
            now_animation_ = true;

            current_footer_type = next_type;

            // フッターの表示/非表示に必要な位置調整は以下部分の処理
            // チャット/メニューそれぞれの最終positionYを変数に格納していく
            chat_y = 0f;
            menu_y = 0f;
            if (next_type == FOOTER_TYPE.CHAT || next_type == FOOTER_TYPE.FIELD)
            {
                chat_y = active_y;
                menu_y = inactive_y;

                // The start positions are chosen from the target type and not read from the
                // containers. The tween always starts from the fully opposite layout.
                begin_chat_y = inactive_y;
                begin_menu_y = active_y;

                // The chat area arrow is told to pop here and to push in the MENU branch below,
                // matching which container becomes visible.
                chat_area_arrow.PopChatArea();
            }
            else
            {
                chat_y = inactive_y;
                menu_y = active_y;

                begin_chat_y = active_y;
                begin_menu_y = inactive_y;

                chat_area_arrow.PushChatArea();
            }

            if (next_type == FOOTER_TYPE.FIELD)
            {
                // FIELDの場合のみオート関連のボタンを表示する
                // チャットは操作できないためtypeのボタンを非表示にする
                type_change_btn_var.gameObject.SetActive(false);
                auto_btn_.gameObject.SetActive(true);
                auto_setting_btn_.gameObject.SetActive(true);
            }
            else
            {
                type_change_btn_var.gameObject.SetActive(true);
                auto_btn_.gameObject.SetActive(false);
                auto_setting_btn_.gameObject.SetActive(false);
            }

            // A zero or negative duration snaps at once. SetUp relies on this to position the
            // containers with no animation.
            if (change_sec <= 0)
            {
                CompleteTween();
            }
            else
            {
                // The tween runs a plain value from 0 to 1. OnTweenUpdate reads that value as the
                // interpolation rate for both containers.
                CpGalsalorTweenValueTo tw = new CpGalsalorTweenValueTo() { From = 0, To = 1 };
                tween_.Tween = tw;
                tween_.DurationTime = change_sec;
                tween_.Ease = new CpEaseCubicOut();
                tween_.Play();
            }
        }

        private void CompleteTween()
        {
            // Writes the final y values exactly, so the end positions do not depend on the last
            // eased tween step.
            Vector2 target_pos = chat_area_container.anchoredPosition;
            target_pos.y = chat_y;
            chat_area_container.anchoredPosition = target_pos;

            target_pos = menu_area_container.anchoredPosition;
            target_pos.y = menu_y;
            menu_area_container.anchoredPosition = target_pos;

            // The button shows the type it will switch to. In CHAT it shows the menu sprite; in
            // MENU or FIELD it shows the chat sprite.
            type_change_btn_var.image.sprite =
                current_footer_type == FOOTER_TYPE.CHAT ?
                type_change_img_menu_var.sprite : type_change_img_chat_var.sprite;

            now_animation_ = false;

            // Only the visible container receives raycasts. The menu gets them in MENU, and the
            // chat gets them in both CHAT and FIELD.
            bool is_menu_raycast = false;
            bool is_chat_raycast = false;
            if (current_footer_type == FOOTER_TYPE.MENU)
            {
                is_menu_raycast = true;
                is_chat_raycast = false;
            }
            else{
                is_menu_raycast = false;
                is_chat_raycast = true;
            }


            // GetComponentsInChildren with true also reaches inactive descendants, so controllers
            // that become active later are already set correctly.
            UIRaycastContoller[] urc_list = menu_area_container.gameObject.GetComponentsInChildren<UIRaycastContoller>(true);
            foreach (UIRaycastContoller urc in urc_list)
            {
                urc.SetRaycaster(is_menu_raycast);
            }
            UIRaycastContoller[] urc_list2 = chat_area_container.gameObject.transform.GetComponentsInChildren<UIRaycastContoller>(true);
            foreach (UIRaycastContoller urc in urc_list2)
            {
                urc.SetRaycaster(is_chat_raycast);
            }
        }
            #endregion Footer

        #region Tween

        public void OnTweenComplete(CpGalsalorTween context)
        {
            CompleteTween();
        }

        public void OnTweenPause(CpGalsalorTween context)
        {

        }

        public void OnTweenStart(CpGalsalorTween context)
        {
        }

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            // Reads the rate from the tween object rather than the value parameter. This works
            // because ChangeType always assigns a CpGalsalorTweenValueTo before Play.
            float rate = (context.Tween as CpGalsalorTweenValueTo).Value;

            // 表示位置・大きさを徐々に変えていく
            float tmp = begin_chat_y + (chat_y - begin_chat_y) * rate;
            Vector2 target_pos = chat_area_container.anchoredPosition;
            target_pos.y = tmp;
            chat_area_container.anchoredPosition = target_pos;

            tmp = begin_menu_y + (menu_y - begin_menu_y) * rate;
            target_pos = menu_area_container.anchoredPosition;
            target_pos.y = tmp;
            menu_area_container.anchoredPosition = target_pos;
        }
#endregion Tween

        #region ボタン
        /// <summary>
        /// フッターのホームボタンが押された
        /// </summary>
        /// <param name="callback"></param>
        public void SetMenuClickHome(System.Action callback)
        {
            // Removing all listeners first means each SetMenuClick* method keeps only the latest
            // callback for its button.
            menu_btn_home_var.onClick.RemoveAllListeners();
            menu_btn_home_var.onClick.AddListener(() => {
                callback();
                });
        }

        /// <summary>
        /// フッターの鍛冶ボタンが押された
        /// </summary>
        /// <param name="callback"></param>
        public void SetMenuClickBlacksmith(System.Action callback)
        {
            menu_btn_blacksmith_var.onClick.RemoveAllListeners();
            menu_btn_blacksmith_var.onClick.AddListener(() => {
                callback();
            });
        }

        /// <summary>
        /// フッターのキャラボタンが押された
        /// </summary>
        /// <param name="callback"></param>
        public void SetMenuClickChar(System.Action callback)
        {
            menu_btn_char_var.onClick.RemoveAllListeners();
            menu_btn_char_var.onClick.AddListener(() => {
                callback();
            });
        }

        public void AddMenuClickChar(UnityEngine.Events.UnityAction e)
        {
            // Adds a listener next to the one from SetMenuClickChar. A later SetMenuClickChar call
            // removes it too.
            menu_btn_char_var.onClick.AddListener(e);
        }

        public void RemoveMenuClickChar(UnityEngine.Events.UnityAction e)
        {
            // Removal needs the same delegate instance that was passed to AddMenuClickChar.
            menu_btn_char_var.onClick.RemoveListener(e);
        }

        /// <summary>
        /// フッターのガチャボタンが押された
        /// </summary>
        /// <param name="callback"></param>
        public void SetMenuClickGacha(System.Action callback)
        {
            menu_btn_gacha_var.onClick.RemoveAllListeners();
            menu_btn_gacha_var.onClick.AddListener(() => {
                callback();
            });
        }

        /// <summary>
        /// フッターのフトモモボタンが押された
        /// </summary>
        /// <param name="callback"></param>
        public void SetMenuClickOther(System.Action callback)
        {
            menu_btn_other_var.onClick.RemoveAllListeners();
            menu_btn_other_var.onClick.AddListener(() => {
                callback();
            });
        }

        /// <summary>
        /// 画面遷移をして良いか確認する
        /// </summary>
        /// <param name="callback"></param>
        public void SetChangeMenu(System.Action callback)
        {
            on_change_menu_event_ = callback;
        }

        /// <summary>
        /// Raises AutoBtnChangeEvent only when a handler is set. With none, the call does nothing.
        /// </summary>
        public void SendCallback(bool change_auto_mode)
        {
            if (AutoBtnChangeEvent != null)
            {
                AutoBtnChangeEvent(change_auto_mode);
            }
        }
        #endregion ボタン
        public override void Open()
        {
            IsOpend = true;
            // Scaling the children back to one makes the footer visible again without reactivating
            // any objects.
            for(int i = 0; i < child_list_.Count; i++)
            {
                child_list_[i].localScale = Vector3.one;
            }
            // チャットメニューを残して表示させない
            ChangeType(current_footer_type);
        }

        public override void Close()
        {
            IsOpend = false;
            for (int i = 0; i < child_list_.Count; i++)
            {
                child_list_[i].localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// 「use」がTrueのときオート、Falseのときマニュアル表示に切り替え
        /// </summary>
        /// <param name="use"></param>
        public void ChangeAutoButton(bool use)
        {
            // Only swaps the on/off images and records the mode. It does not raise
            // AutoBtnChangeEvent.
            if (use)
            {
                auto_btn_on_.gameObject.SetActive(true);
                auto_btn_off_.gameObject.SetActive(false);
                AutoBattleType = EnumDefine.QUEST_AUTO_MODE.USE_AUTO;
            }
            else
            {
                auto_btn_on_.gameObject.SetActive(false);
                auto_btn_off_.gameObject.SetActive(true);
                AutoBattleType = EnumDefine.QUEST_AUTO_MODE.NOT_USE;
            }
        }

        /// <summary>
        /// オートボタンに枠を追加する
        /// </summary>
        /// <param name="use"></param>
        public void ChangeAutoButtonFrame(bool use)
        {
            auto_btn_frame_.gameObject.SetActive(use);
        }

        /// <summary>
        /// スタートとは別にAttachし、イベント購読に必要な情報を保持させる
        /// </summary>
        public CpSceneBaseWithTitlePanelFsm Attached_scene { get { return attached_scene_; } }
        /// <summary>
        /// Uses the serialized chatclient_fsm_ directly, not GetChatClientFsm, so it relies on that
        /// field already being assigned.
        /// </summary>
        public void AttachToScene(CpSceneBaseWithTitlePanelFsm scene)
        {
            attached_scene_ = scene;
            chatclient_fsm_.AddListener(this);
        }

        public void StartChat(long user_id, CpGameMain game_main)
        {
            // game_main_ is stored first because the master-data reads below and later lookups
            // depend on it.
            game_main_ = game_main;
            linefeed_count_ = 0;
            // The user-info service is found by scene search and shared by both the chat area and
            // the chat client, so both resolve user details from the same object.
            var service_fsm = GameObject.FindObjectOfType<CpSimpleUserInfoLiteFsm>();

            // シーン情報
            chat_area_script_.UserId = user_id;
            chat_area_script_.MasterData = game_main_.MasterData;
            chat_area_script_.PlaySeDelegater = this.GetChatClientFsm().PlaySE;
            chat_area_script_.ChatClientFsm = GetChatClientFsm();
            chat_area_script_.SimpleUserInfoLiteFsm = service_fsm;
            GetChatClientFsm().SimpleUserInfoLiteFsm = service_fsm;
            GetChatClientFsm().AddListener(this);

            // サーバ接続開始
            GetChatClientFsm().StartClient(OnReceiveRoomList);

            chat_area_script_.AttachEmotionCheckFunction();
            if (null != chat_area_script_.ActiveChatController) {
                chat_area_script_.ActiveChatController.UserId = user_id;
            }

            // テンプレダイアログ起動
            chat_area_script_.StartTemplateDialogFsm();
            chat_area_script_.StartEmotion();
            if (chatclient_fsm_.GetActiveRoom() == null)
            {
            }

            // The master value overrides the chat area's wait time only when that table entry
            // exists and is greater than zero. Otherwise the chat area keeps its own value.
            if (kEmotionWaitTimeIndex < game_main_.MasterData.ConstantNumberTable.GetAllData.Count)
            {
                ConstantNumberTable.ConstantNumberData t = game_main_.MasterData.ConstantNumberTable.GetAllData[kEmotionWaitTimeIndex];
                if (0f < t.Value)
                {
                    chat_area_script_.EmotionWaitTime = t.Value;
                }
            }

            GetChatClientFsm().LoadDirectChatRecievedTime();
        }

        public void SetEmotionButtonState(bool state)
        {
            chat_area_script_.SetEmotionButtonState(state);
        }

        /// <summary>
        /// Both null checks return quietly, so callers can pass a transform even when no battle
        /// anchor is set.
        /// </summary>
        public void AttachBattleUICommand(RectTransform trans)
        {
            if (null == trans)
            {
                return;
            }

            if (null == battle_ui_anchor_)
            {
                return;
            }

            // worldPositionStays false keeps the transform's local layout, so it is placed
            // relative to the anchor.
            trans.SetParent(battle_ui_anchor_, false);
        }
        public void AddChatEmotionListener(ICpChatEmotionListener listener)
        {
            chat_area_script_.AddListener(listener);
        }
        public void RemoveChatEmotionListener(ICpChatEmotionListener listener)
        {
            chat_area_script_.RemoveListener(listener);
        }
        public void RemoveChatEmotionListenerAll()
        {
            chat_area_script_.RemoveListenerAll();
        }

        public void RegisterTelepoCheckFunction(Func<bool> callback)
        {
            if (null != chat_area_script_) {
                // Combined with +=, so several checks can be registered. Removing one needs the
                // same delegate instance.
                chat_area_script_.AbleTelepoJudgeFunction += callback;
            }
        }
        public void RemoveTelepoCheckFunction(Func<bool> callback)
        {
            if (null != chat_area_script_) {
                chat_area_script_.AbleTelepoJudgeFunction -= callback;
            }
        }

        public void SetTutorialMode(bool state)
        {
            chat_area_script_.SetTutorialMode(state);

            // オートボタン
            auto_btn_.interactable = !state;

            // オート設定
            auto_setting_btn_.interactable = !state;

            // チャンネル選択
            foreach (CpChatRoom.Type channel in Enum.GetValues(typeof(CpChatRoom.Type)))
            {
                UnityEngine.UI.Button channel_button = chat_area_script_.Category.GetButton(channel);
                if (null != channel_button)
                {
                    channel_button.interactable = !state;
                    if (!state)
                    {
                        Animator anim = channel_button.GetComponent<Animator>();
                        // Leaving the tutorial turns the button's Animator back on. This assumes
                        // each channel button has an Animator component.
                        if (!anim.enabled)
                        {
                            anim.enabled = true;
                        }
                    }
                    else
                    {
                        // Entering the tutorial stops the Animator and shows the child named
                        // btn_ov_black over the button.
                        channel_button.GetComponent<Animator>().enabled = false;
                        channel_button.transform.Find("btn_ov_black").gameObject.SetActive(true);
                    }
                }
            }
        }

        public void EnableChatInput()
        {
            chat_area_script_.SetChatInputState(true);
        }

        public void DisableChatInput()
        {
            chat_area_script_.SetChatInputState(false);
        }
        //------------------------------------------------------------------
        // 定型文ダイアログからの連続クールダウン
        //------------------------------------------------------------------
        public void StartEmotionCountDown()
        {
            chat_area_script_.StartEmotionCountDown();
        }

        public void CancelChatAreaDragging()
        {
            chat_area_script_.CancelDragging();
        }

        public void ClearChatArea(CpChatRoom.Type type)
        {
            chat_area_script_.Clear(type);
        }

        public void OnClick_Remark()
        {
            // Only one keyboard can be open at a time. keyboard_ stays set until InputWaitRoutine
            // finishes.
            if (null == keyboard_)
            {
                bool visible = false;
                bool is_multi_line = CpChatArea.kIsEnableMultiLineInput;
                bool characterLimitIsSharedSeparately = false;
                bool alert = false;

                // 入力用キーボードを開く
                keyboard_ = TouchScreenKeyboard.Open(string.Empty,
                    TouchScreenKeyboardType.Default,
                    visible,
                    is_multi_line,
                    characterLimitIsSharedSeparately,
                    alert);

                StartCoroutine(InputWaitRoutine());
            }
        }

        /// <summary>
        /// Polls the keyboard once per frame. "done" is checked before visibility, so a submitted
        /// message is sent instead of being treated as a cancel.
        /// </summary>
        private IEnumerator InputWaitRoutine()
        {
            while (true)
            {
                // 送信
                if (keyboard_.done)
                {
                    break;
                }

                // 閉じる
                if (!TouchScreenKeyboard.visible)
                {
                    // When the keyboard is dismissed without submitting, the text is dropped and
                    // nothing is sent.
                    remark_ = string.Empty;
                    break;
                }

                yield return new WaitForEndOfFrame();

                // 途中経過保存
                remark_ = keyboard_.text;
            }

            // Empty text is not sent, for example when the keyboard was submitted with nothing
            // typed.
            if (!string.IsNullOrEmpty(remark_))
            {
                RemarkToChatRoom(remark_);
            }

            remark_ = string.Empty;
            // Clearing the reference lets OnClick_Remark open a new keyboard.
            keyboard_ = null;
        }

        protected void RemarkToChatRoom(string message)
        {
            chat_area_script_.SendMessageAtFsm(message);
        }

        /// <summary>
        /// Loads the value once and caches it. A stored master value of 0 leaves the cache at 0, so
        /// the table is read again on each call.
        /// </summary>
        private int GetLineFeedCount()
        {
            if (linefeed_count_ == 0)
            {
                if (null != game_main_)
                {
                    ConstantNumberTable.ConstantNumberData t = game_main_.MasterData.ConstantNumberTable.GetAllData[kLineFeedReferenceIndex];
                    linefeed_count_ = Convert.ToInt32(t.Value);
                }
                else
                {
                    // Used when StartChat has not run yet. This value is not cached in game_main_,
                    // only in linefeed_count_.
                    linefeed_count_ = 10;
                }
            }

            return linefeed_count_;
        }

        public void OnClick_Channel()
        {
            chatclient_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        }

        public void OnClick_ChangeClose()
        {
            chatclient_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
        }

        public void OnClick_Template()
        {
            chatclient_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            chat_area_script_.ShowTemplateDialog();
        }

        public void OnClick_Emotion()
        {
            chatclient_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            chat_area_script_.ShowEmotionDialog();
        }

        /// <summary>
        /// Shared path for every channel switch. The room becomes active in the client first, then
        /// the view, button marks, sound, latest remark and badges are updated, in that order.
        /// </summary>
        private void ChangeChatCategory(CpChatRoom.Type type, bool is_play_se, string room_id = null)
        {
            CpChatRoom room = chatclient_fsm_.GetRoom(type);
            // A missing room is created only when a room id is given. Otherwise a null room is
            // passed to ChangeActiveRoom.
            if (room == null && room_id != null)
            {
                room = chatclient_fsm_.AddManagedRoom(room_id, 4);
            }
            chatclient_fsm_.ChangeActiveRoom(room);
            chat_area_script_.ChangeActiveChatView(CpChatArea.GetRemarkTarget(type), type);

            chat_area_script_.ApplyChatView(true);
            ChatButtonOnMark(type);

            if (is_play_se)
            {
                chatclient_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            }

            ApplyLatestRemark();
            chat_area_script_.UpdateBadgeCount();
        }
        /// <summary>
        /// No-argument version for UI buttons, which plays the OK sound. The Request* methods
        /// switch without sound.
        /// </summary>
        public void OnClick_ChangeGlobal()
        {
            OnClick_ChangeGlobal(true);
        }

        protected void OnClick_ChangeGlobal(bool is_play_se)
        {
            ChangeChatCategory(CpChatRoom.Type.Global, is_play_se, null);
        }

        public void RequestChangeGlobalChat()
        {
            OnClick_ChangeGlobal(false);
        }

        public void RequestChangeAreaChat(string room_id = null)
        {
            OnClick_ChangeArea(false, room_id);
        }

        public void RequestChangeDirectChat(long user_id)
        {
            // The target user and name are set before switching, so the direct view opens on that
            // user. Unlike the other Request* methods, this path plays the sound.
            chat_area_script_.TargetUserId = user_id;
            chat_area_script_.ChangeTargetUserName();
            OnClick_ChangeDirect();
        }

        public void UpdateChatAreaButton()
        {
            bool has_area_room = false;
            bool has_guild_room = false;
            bool has_direct_room = false;

            // Scans all known rooms once, noting which special channel types have at least one
            // room.
            foreach(var pair in GetChatClientFsm().DictRoom)
            {
                if (pair.Value.IsArea)
                {
                    has_area_room = true;
                }
                if (pair.Value.IsGuild)
                {
                    has_guild_room = true;
                }
                if (pair.Value.IsDirect)
                {
                    has_direct_room = true;
                }
            }

            // レストリクションテーブル制限
            if(!RestrictionTablePeer.IsActive("GUILD"))
            {
                chat_area_script_.Category.SetButtonActivate(CpChatRoom.Type.Guild, false);
            }
            else
            {
                chat_area_script_.Category.SetButtonInteractibale(CpChatRoom.Type.Guild, has_guild_room);

                // If the visible channel has no room left, the view falls back to Global without
                // sound. Only one type can be active, so at most one of these fallbacks runs per
                // call.
                if (has_guild_room == false && chat_area_script_.ActiveRoomType == CpChatRoom.Type.Guild)
                {
                    RequestChangeGlobalChat();
                }
            }

            chat_area_script_.Category.SetButtonInteractibale(CpChatRoom.Type.Area, has_area_room);

            if (has_area_room == false && chat_area_script_.ActiveRoomType == CpChatRoom.Type.Area)
            {
                RequestChangeGlobalChat();
            }

            // Party stays selectable even when no party room exists.
            chat_area_script_.Category.SetButtonInteractibale(CpChatRoom.Type.Party, true); // パーティボタン

            chat_area_script_.Category.SetButtonInteractibale(CpChatRoom.Type.Direct, has_direct_room);

            if (has_direct_room == false && chat_area_script_.ActiveRoomType == CpChatRoom.Type.Direct)
            {
                RequestChangeGlobalChat();
            }
        }

        public void OnClick_ChangeArea()
        {
            OnClick_ChangeArea(true);
        }
        protected void OnClick_ChangeArea(bool is_play_se, string room_id = null)
        {
            ChangeChatCategory(CpChatRoom.Type.Area, is_play_se, room_id);
        }

        public void OnClick_ChangeParty()
        {
            // パーティ初回チュートリアルチェック
            if(!CpGameEventFlagAccessor.GetFlag(kVisitedPartyEventFlagSearchKey))
            {
                CpGameEventFlagAccessor.SetFlag(kVisitedPartyEventFlagSearchKey, true);
                var parameter = new PartyScene.SceneStartParameter();
                parameter.sub_tutorial = true;
                game_main_.PushScene("Party", parameter, false);
            }

            ChangeChatCategory(CpChatRoom.Type.Party, true, null);
        }

        public void OnClick_ChangeGuild()
        {
            ChangeChatCategory(CpChatRoom.Type.Guild, true, null);
        }

        public void OnClick_ChangeDirect()
        {
            ChangeChatCategory(CpChatRoom.Type.Direct, true, null);
        }
        /// <summary>
        /// チャットボタン群のマーキング
        /// </summary>
        private void ChatButtonOnMark(CpChatRoom.Type target) {
            foreach (CpChatRoom.Type type in Enum.GetValues(typeof(CpChatRoom.Type)))
            {
                if (target == type)
                {
                    chat_area_script_.Category.SetImageOn(type, true);
                }
                else
                {
                    chat_area_script_.Category.SetImageOn(type, false);
                }
            }
        }

        public void OnClick_StandardComment(int index)
        {
            // The index selects an entry of the chat message table, and that entry's text is sent
            // as a remark.
            ChatMessageTable.ChatMessageData data = GetStandardCommentAtIndex(index);
            RemarkToChatRoom(data.ChatMessagName);
        }

        public void OnClick_EmotionIcon(int index)
        {
        }

        public void ApplyLatestRemark()
        {
            if (null == chat_area_script_) {
                return;
            }
            if (null == chat_area_script_.ActiveChatController) {
                return;
            }

            string user_name = chat_area_script_.ActiveChatController.GetLatestChatName();
            string remark = chat_area_script_.ActiveChatController.GetLatestChatBody();
        }

        //------------------------------------------------------------------
        // ICpChatClientFsmListener
        //------------------------------------------------------------------
        void ICpChatClientFsmListener.OnChatUpdate(string room_id)
        {
            // Updates for room ids that the client does not know are ignored.
            CpChatRoom room = chatclient_fsm_.GetRoom(room_id);
            if (room == null) {
                return;
            }

            chat_area_script_.UpdateOrInsertRemark(room, ApplyLatestRemark);
        }

        void ICpChatClientFsmListener.OnUpdateUserDetailInfo(CpSimpleUserInfoLiteFsm.UserInfoLite uil)
        {
            // The active controller is refreshed only when the chat area reports that the user
            // info changed something.
            if (chat_area_script_.UpdateUserInfo(uil))
            {
                chat_area_script_.ActiveChatController.UpdateUserInfo();
                chat_area_script_.ActiveChatController.AdjustNamePosition();
                ApplyLatestRemark();
            }
        }

        protected void OnReceiveRoomList(List<CpChatRoom> chat_room_list)
        {
            foreach (CpChatRoom room in chat_room_list)
            {
                chat_area_script_.AddChatRoom(room);
            }

            // With no active room, the view falls back to Global unless Party is already showing.
            // The Party view is kept even without a room.
            if (chatclient_fsm_.GetActiveRoom() == null
               && chat_area_script_.ActiveRoomType != CpChatRoom.Type.Party)
            {
                RequestChangeGlobalChat();
            }

            // Runs after the rooms are added, so the button states match the list just received.
            UpdateChatAreaButton();
        }

        public CpChatAreaArrow GetChatAreaArrow()
        {
            return chat_area_arrow;
        }

        //------------------------------------------------------------------
        // Private methods
        //------------------------------------------------------------------
        private ChatMessageTable.ChatMessageData GetStandardCommentAtIndex(int index)
        {
            return game_main_.MasterData.ChatMessageTable.GetAllData[index];
        }

        private ChatEmoTable.ChatEmoData GetEmotionAtIndex(int index)
        {
            return game_main_.MasterData.ChatEmoTable.GetAllData[index];
        }

        /// <summary>
        /// Looks up the chat client state machine on first use when it is not set in the Inspector,
        /// and caches it.
        /// </summary>
        protected CpChatClientFsm GetChatClientFsm()
        {
            if(null == chatclient_fsm_)
            {
                chatclient_fsm_ = GameObject.FindObjectOfType<CpChatClientFsm>();
            }
            return chatclient_fsm_;
        }

        protected void Update_Chat()
        {
            chat_area_script_.Update_RemarkCount();
            chat_area_script_.Update_EmotionCountDown();
        }

        public void SendFaithMessage(long user_faith_id, int faith_id, string message, bool is_guest = false)
        {
            // The message is added in every case. The view is refreshed only when it was added and
            // the Area channel is visible.
            if (this.chat_area_script_.AddFaithMessage(user_faith_id, faith_id, message, is_guest)
                && this.chat_area_script_.ActiveRoomType == CpChatRoom.Type.Area)
            {
                chat_area_script_.ApplyChatView(true);
                ApplyLatestRemark();
            }
        }

        /// <summary>
        /// // UIリソースから読み込んだチャットエモをドラッグ中に
        /// 移動させたチャットエモ(127)を送らないと、
        /// ドラッグ中に他シーンに移動したとき残り続けて、
        /// 画面を横切る騒音バグを起こすため画面遷移時に（エモボタンをタッチして離した時に）呼ぶ
        /// FindObjectsOfTypeAllはシーンにない所からも拾ってくるので、シーン遷移アニメーション時に目視で確認
        /// </summary>
        public void ClearEmoDraggingObject()
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects and ones outside the
            // loaded scenes, so every drag component is reached.
            ChatEmoDragComponent[] pieces = Resources.FindObjectsOfTypeAll(typeof(ChatEmoDragComponent)) as ChatEmoDragComponent[];
            foreach (ChatEmoDragComponent eo_piece in pieces)
            {
                eo_piece.DestoryDraggingObject();
            }
        }

        /// <summary>
        /// タッチスク リーンキーボードが開いていたら閉じる
        /// </summary>
        public void CloseTouchScreenKeyboard()
        {
            if (null != keyboard_)
            {
                // Hides the keyboard and drops its text. keyboard_ is cleared later, when
                // InputWaitRoutine ends.
                keyboard_.active = false;
                this.remark_ = string.Empty;
            }
        }

        private static void EmptyAction(int n)
        {
            // Do nothing
        }

        public void SetOnClickEmotion(System.Action<int> action)
        {
            // A null action is replaced by EmptyAction, so this method never leaves the chat
            // area's emotion handler null.
            if (null == action)
            {
                this.chat_area_script_.on_click_emotion_ = EmptyAction;
            }
            else
            {
                // チュートリアル向けのエモの設定
                this.chat_area_script_.on_click_emotion_ = action;
            }
        }
        #endregion Public
    }
}
