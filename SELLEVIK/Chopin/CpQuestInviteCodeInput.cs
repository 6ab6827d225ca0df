/*
 * A numeric keypad dialog for typing an invite code. Awake hides the object and caches every
 * Button under the keypad root, and SetUp must then run to store the digit limit, seed the code
 * and attach the button listeners. Each key press appends the digit taken from its button's name,
 * up to the limit, and passes that digit to subscribers. Clear empties the code, while enter and
 * close only raise their events. InputedCode and the confirmation text are kept identical after
 * each change, and Open and CompleteCloseAnimation switch the object's active state around the
 * base class's animations.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

namespace SELLEVIK.Chopin
{
    public class CpQuestInviteCodeInput : CpApplicationAnimatorUIBase
    {
        [SerializeField, Tooltip("招待コード確認テキスト")]
        private Text input_confirm_txt_;

        [SerializeField, Tooltip("数字入力ボタンのルート")]
        private GameObject number_input_btn_root_;

        [SerializeField, Tooltip("ヘルプボタン")]
        private Button help_btn_;

        [SerializeField, Tooltip("消去ボタン")]
        private Button input_clear_btn_;

        [SerializeField, Tooltip("入室ボタン")]
        private Button quest_enter_btn_;

        [SerializeField, Tooltip("閉じるボタン")]
        private Button close_btn_;

        /// <summary>
        /// Filled once in Awake with inactive children included, so keys hidden at startup still
        /// get listeners; OnDestroy walks it without a null check, so Awake must have run first.
        /// </summary>
        private Button[] number_input_button_array_;
        /// <summary>
        /// Maximum code length, compared with InputedCode.Length; it stays 0 until SetUp assigns
        /// it.
        /// </summary>
        private int number_input_limit_;
        /// <summary>
        /// Stripped from a key's GameObject name to get its digit, for example "qpi_num_btn_7"
        /// gives 7.
        /// </summary>
        private readonly string kNumberInputButtonName = "qpi_num_btn_";

        // 入力された招待コード
        public string InputedCode { get; private set; }

        // 数字入力クリック
        public event Action<int> OnClickNumberInputButtonEvent;

        // 難関への入室ボタンクリック
        public event Action<string> OnClickQuestEnterButtonEvent;

        // ヘルプボタンクリック
        public event Action OnClickHelpButtonEvent;

        // 消去ボタンクリック
        public event Action<string> OnClickInputClearButtonEvent;

        // 閉じるボタンクリック
        public event Action OnClickCloseButtonEvent;

        /// <summary>
        /// Awake reads this before SetUp can change it, so the close button starts out visible.
        /// </summary>
        private bool enable_close_button_ = true;
        // 閉じるボタン　表示
        public bool EnableCloseButton
        {
            get { return enable_close_button_; }
            set { enable_close_button_ = value; }
        }

        void Awake()
        {
            // 初期化時に非表示にする
            gameObject.SetActive(false);

            // 事前に数字入力ボタンを取得しておく
            number_input_button_array_ = number_input_btn_root_.GetComponentsInChildren<Button>(true);

            // SetUp applies the flag again with the caller's value.
            close_btn_.gameObject.SetActive(EnableCloseButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            input_confirm_txt_ = null;
            number_input_btn_root_ = null;

            if (help_btn_ != null)
            {
                help_btn_.onClick.RemoveAllListeners();
            }
            help_btn_ = null;

            if (input_clear_btn_ != null)
            {
                input_clear_btn_.onClick.RemoveAllListeners();
            }
            input_clear_btn_ = null;

            if (quest_enter_btn_ != null)
            {
                quest_enter_btn_.onClick.RemoveAllListeners();
            }
            quest_enter_btn_ = null;

            var button_count = number_input_button_array_.Length;
            for (var i = 0; i < button_count; ++i)
            {
                var button = number_input_button_array_[i];
                button.onClick.RemoveAllListeners();
            }
            number_input_button_array_ = null;
        }

        /// <summary>
        /// Awake deactivated the object, so it is activated before the base opening logic runs.
        /// </summary>
        public void Open(Action callback)
        {
            gameObject.SetActive(true);
            base.Open(callback);
        }

        /// <summary>
        /// Returns to the hidden state Awake set up once the close animation has ended.
        /// </summary>
        public override void CompleteCloseAnimation()
        {
            gameObject.SetActive(false);
            base.CompleteCloseAnimation();
        }

        /// <summary>
        /// ボタンに処理を登録する
        /// </summary>
        /// <param name="number_input_limit">招待コード入力文字数</param>
        /// <param name="default_invite_code">デフォルトの招待コード文字列</param>
        public void SetUp(int number_input_limit, bool enable_close_button, string default_invite_code = "")
        {
            number_input_limit_ = number_input_limit;
            EnableCloseButton = enable_close_button;
            // The default code is not checked against the limit, so one already at or over it
            // blocks every further digit.
            InputedCode = default_invite_code;
            input_confirm_txt_.text = default_invite_code;

            // 数字入力ボタン
            var button_count = number_input_button_array_.Length;
            for (var i = 0; i < button_count; ++i)
            {
                var number_input_button = number_input_button_array_[i];
                // Clearing first keeps repeated SetUp calls from stacking duplicate handlers.
                number_input_button.onClick.RemoveAllListeners();
                // The lambda captures a fresh local on each pass, so each key reports its own
                // name.
                number_input_button.onClick.AddListener(() => { OnClick_NumberInputButton(number_input_button.name); });
            }

            // ヘルプボタン
            help_btn_.onClick.RemoveAllListeners();
            help_btn_.onClick.AddListener(OnClick_HelpButton);

            // 消去ボタン
            input_clear_btn_.onClick.RemoveAllListeners();
            input_clear_btn_.onClick.AddListener(OnClick_InputClearButton);

            // 入室ボタン
            quest_enter_btn_.onClick.RemoveAllListeners();
            quest_enter_btn_.onClick.AddListener(OnClick_QuestEnterButton);

            // 閉じるボタン
            close_btn_.gameObject.SetActive(EnableCloseButton);
            // When disabled, the button is only hidden and its existing listeners are left in
            // place.
            if (EnableCloseButton)
            {
                close_btn_.onClick.RemoveAllListeners();
                close_btn_.onClick.AddListener(OnClick_CloseButton);
            }
        }

        /// <summary>
        /// 数値入力ボタン押下時
        /// </summary>
        /// <param name="button_name"></param>
        private void OnClick_NumberInputButton(string button_name)
        {   
            // int.Parse throws if the remaining name is not an integer; "qpi_num_btn_12" would
            // append "12", two characters.
            var number = int.Parse(button_name.Replace(kNumberInputButtonName, string.Empty));

            // 項目表示の更新
            if (InputedCode.Length < number_input_limit_)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(InputedCode).Append(number);
                InputedCode = sb.ToString();

                input_confirm_txt_.text = InputedCode;
            }

            // ダイアログマネージャーにイベント通知
            if (OnClickNumberInputButtonEvent != null)
            {
                OnClickNumberInputButtonEvent(number);
            }
        }

        /// <summary>
        /// ヘルプボタン押下時
        /// </summary>
        private void OnClick_HelpButton()
        {
            // 現状ダイアログマネージャーにイベント通知するのみ
            if (OnClickHelpButtonEvent != null)
            {
                OnClickHelpButtonEvent();
            }
        }

        /// <summary>
        /// 消去ボタン押下時
        /// </summary>
        private void OnClick_InputClearButton()
        {
            // 入力中の数値削除
            InputedCode = string.Empty;

            input_confirm_txt_.text = string.Empty;

            // ダイアログマネージャーにイベント通知
            if (OnClickInputClearButtonEvent != null)
            {
                // InputedCode was just cleared, so subscribers always receive an empty string
                // here.
                OnClickInputClearButtonEvent(InputedCode);
            }
        }

        /// <summary>
        /// 入室ボタン押下時
        /// </summary>
        private void OnClick_QuestEnterButton()
        {
            // ダイアログマネージャーにイベント通知
            if (OnClickQuestEnterButtonEvent != null)
            {
                // The code is sent as typed, even when it is shorter than the limit.
                OnClickQuestEnterButtonEvent(InputedCode);
            }
        }

        /// <summary>
        /// 閉じるボタンクリック時
        /// </summary>
        private void OnClick_CloseButton()
        {
            // ダイアログマネージャーにイベント通知
            if (OnClickCloseButtonEvent != null)
            {
                OnClickCloseButtonEvent();
            }
        }
    }
}
