/*
 * Drives the adventure-scene message window. It holds the inspector-assigned text, buttons, images
 * and helper controllers, exposes the helpers through read-only properties, and sets the body
 * text, the speaker name and the visibility of window parts. Button presses arrive at
 * OnClickSkipBtn and OnClickTapBtn, which forward them to the single callback registered through
 * SetSkipBtnCallback or SetTapBtnCallback. Open and Close switch the whole GameObject on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// アドベンチャー形式シーンの上画面アイテムクラス
    /// </summary>
    public class CpMessageWindowItem : ICpUIBase {
        /// @note 話者名
        [Tooltip("発言者名")]
        [SerializeField]
        private Text adv_3300_message_box_02_txt_var;

        /// @note 台詞
        [Tooltip("本文")]
        [SerializeField]
        private Text adv_3300_message_box_01_txt_var;

        /// @note スキップボタン
        [Tooltip("スキップボタン")]
        [SerializeField]
        private Button adv_3300_but_skip;

        /// @note 文章送りようのタッチエリア
        [Tooltip("会話送り用のタッチエリア")]
        [SerializeField]
        private Button adv_3300_but_tap_area;

        /// @note メッセージ窓
        [Tooltip("メッセージ窓")]
        [SerializeField]
        private Image adv_3300_message_box_01;

        /// @note ページ送り装飾
        [Tooltip("ページ送り装飾")]
        [SerializeField]
        private Image adv_3300_page;

        /// @note エモーションコントローラー
        [Tooltip("エモーション制御")]
        [SerializeField]
        private CpEmotionController emotion_controller_;

        /// @note フェード用コントローラー
        [Tooltip("アドベンチャー演出用フェード制御")]
        [SerializeField]
        private CpAdventureFade adv_fade_;

        /// @note フェード用コントローラー（下のレイヤー）
        [Tooltip("アドベンチャー演出用フェード制御（下のレイヤー）")]
        [SerializeField]
        private CpAdventureFade adv_fade_under_layer;

        /// @note 画像管理コントローラー
        [Tooltip("画像制御用")]
        [SerializeField]
        private CpAdventureImageController adv_imgage_controller_;

        /// @note 独り言
        [Tooltip("モノローグ")]
        [SerializeField]
        private CpAdventureMonologue adv_monologue_;

        /// @note エリア名表示用テキスト
        [Tooltip("エリア名表示用テキスト")]
        [SerializeField]
        private CpAdventureAreaText adv_area_txt_;

        /// @note 話者エリア
        [Tooltip("発言者名エリア")]
        [SerializeField]
        private GameObject adv_speaker_name_;

        /// <summary>
        /// スキップボタンが押された時のコールバック
        /// </summary>
        private System.Action skip_btn_callback_;

        /// <summary>
        /// タップボタンが押されたときのコールバック
        /// </summary>
        private System.Action tap_btn_callback_;

        /// <summary>
        /// フェードプロパティ
        /// </summary>
        public CpAdventureFade AdvFade {
            // These getters return the serialized references as assigned in the inspector; nothing
            // checks them here, so an unassigned field comes back as null.
            get { return adv_fade_; }
        }

        /// <summary>
        /// フェードプロパティ(下レイヤー）
        /// </summary>
        public CpAdventureFade AdvFadeUnderLayer {
            get { return adv_fade_under_layer; }
        }

        /// <summary>
        /// エモーションコントローラー
        /// </summary>
        public CpEmotionController EmotionController {
            get { return emotion_controller_; }
        }

        /// <summary>
        /// 画像コントローラープロパティ
        /// </summary>
        public CpAdventureImageController ImageController {
            get { return adv_imgage_controller_; }
        }

        /// <summary>
        /// 独り言プロパティ
        /// </summary>
        public CpAdventureMonologue Monologue {
            get { return adv_monologue_; }
        }

        /// <summary>
        /// エリア名表示
        /// </summary>
        public CpAdventureAreaText AdvAreaText {
            get { return adv_area_txt_; }
        }

        /// <summary>
        /// ページ送りプロパティ
        /// </summary>
        public Image AdvPage {
            get { return adv_3300_page; }
        }

        /// <summary>
        /// スキップボタン
        /// </summary>
        public Button SkipBtn {
            get { return adv_3300_but_skip; }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        void Start() {
        }

        void Update() {
        }

        /// <summary>
        /// 本文設定
        /// </summary>
        /// <param name="msg">台詞</param>
        public void SetMessage(string msg) {
            adv_3300_message_box_01_txt_var.text = msg;
        }

        /// <summary>
        /// 話者名設定
        /// </summary>
        /// <param name="name">話者名</param>
        public void SetSpeakerName(string name) {
            adv_3300_message_box_02_txt_var.text = name;
        }

        /// <summary>
        /// アクティブ制御
        /// </summary>
        /// <param name="flg"></param>
        public void SetSpeakerNameActive(bool flg) {
            // Toggles the whole speaker name area independently of the text set by SetSpeakerName,
            // so a name can stay stored while its area is hidden.
            adv_speaker_name_.SetActive(flg);
        }

        /// <summary>
        /// スキップボタンが押された時の処理
        /// </summary>
        public void OnClickSkipBtn() {
            // Does nothing when no callback is set, so a press before SetSkipBtnCallback does not
            // throw.
            if (skip_btn_callback_ != null) {
                skip_btn_callback_();
            }
        }

        /// <summary>
        /// メッセージ窓以外のタップエリア
        /// </summary>
        public void OnClickTapBtn() {
            // Same null guard as the skip handler; presses on the tap area are ignored until
            // SetTapBtnCallback is called.
            if (tap_btn_callback_ != null) {
                tap_btn_callback_();
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        new void OnDestroy() {
            // RemoveAllListeners clears listeners added from code on the skip button; persistent
            // listeners wired in the inspector are not removed by it. The new modifier hides the
            // base OnDestroy rather than overriding it.
            adv_3300_but_skip.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// スキップボタンのコールバック設定
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void SetSkipBtnCallback(System.Action callback) {
            // Replaces any earlier callback rather than adding to it; passing null turns the skip
            // press into a no-op.
            skip_btn_callback_ = callback;
        }

        /// <summary>
        /// タップボタンのコールバック設定
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void SetTapBtnCallback(System.Action callback) {
            // Follows the same replacement rule as the skip callback.
            tap_btn_callback_ = callback;
        }

        /// <summary>
        /// UI表示
        /// </summary>
        public override void Open() {
            // Shows the item by activating its GameObject, which also reactivates every child
            // whose own active flag is still set; Close reverses this.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// UI非表示
        /// </summary>
        public override void Close() {
            // 非アクティブにする
            gameObject.SetActive(false);
        }

        /// <summary>
        /// AREA0400 メッセージ窓非表示
        /// </summary>
        public void SetMessageWindowActive(bool is_active) {
            // Toggles the body text, the tap area, the window image and the page decoration
            // together. The speaker name area and the skip button keep their state, so hiding the
            // window does not hide the name area.
            adv_3300_message_box_01_txt_var.gameObject.SetActive(is_active);
            adv_3300_but_tap_area.gameObject.SetActive(is_active);
            adv_3300_message_box_01.gameObject.SetActive(is_active);
            adv_3300_page.gameObject.SetActive(is_active);
        }
    }
}
