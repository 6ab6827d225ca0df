/*
 * Implements a plus/minus number widget built from a prefab. Create instantiates it, binds the
 * child Text and Buttons, and stores the scene FSM used for click sounds. SetUp must run next,
 * because it sets the range and wires LongPressHandler callbacks on both buttons. A tap steps the
 * count once by count_rate. A long press sets flags that make Update step every frame until
 * release, a limit or the add border. Every step clamps to min/max, disables the button at a
 * reached limit, refreshes the label and raises OnUpdateCount, while OnButtonUp fires at the end
 * of a tap or when a limit stops counting.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Cp UI number counter.
    /// </summary>
    public class CpUINumberCounter : CpApplicationUIBase
    {

        /// <summary> カウントタイプ </summary>
        private enum COUNT_TYPE
        {
            /// <summary>
            /// NONE makes UpdateCount return without changing anything.
            /// </summary>
            NONE,
            ADD,
            SUBTRACT
        }

        /// <summary>
        /// コンポーネント.D&D用
        /// </summary>
        class Components : ITransformToClassBinder
        {
            /// <summary>
            /// These fields are filled by UnityExtensionMethod.Bind from the instance's transform
            /// hierarchy.
            /// </summary>
            public Text number_text;
            public Button add_button;
            public Button subtract_button;
        }
        private readonly Components ui_ = new Components();

        /// <summary>
        /// Prefab Path
        /// </summary>
        static string kPrefabPath = "UI/Common/NumberCounter";

        /// <summary>表示更新コールバック</summary>
        public Action<int> OnUpdateCount = CpChopinGameUtility.DummyFunction;

        /// <summary>ボタン離したか</summary>
        public Action<int> OnButtonUp = CpChopinGameUtility.DummyFunction;

		/// <summary>画面遷移コントローラー</summary>
		private CpSceneBaseFsm fsm_;

        /// <summary>Add連続操作用</summary>
        private LongPressHandler add_buttonlongtap_;

        /// <summary>Subtract連続操作用</summary>
        private LongPressHandler subtract_buttonlongtap_;

        /// <summary>最大値</summary>
        private int max_count_;

        /// <summary>最小値</summary>
        private int min_count_;

        /// <summary>今のカウントタイプ</summary>
        private COUNT_TYPE count_type_;

        /// <summary>自動で動くかどうか</summary>
        private bool is_auto_count_;

        /// <summary>ロングタップしてるかどうか</summary>
        private bool is_longtap_;

        /// <summary>加算カウントレート</summary>
        private int count_rate_ = 1;

        /// <summary>加算境界</summary>
        private long add_border_count_;

        /// <summary>
        /// 数値
        /// </summary>
        /// <value>The count.</value>
        public int Count { get; set; }

        /// <summary>
        /// 生成
        /// </summary>
		/// <param name="fsm">Fsm.</param>
        /// <returns>The create.</returns>
        public static CpUINumberCounter Create(GameObject parent, CpSceneBaseFsm fsm)
        {
            // Assumes the prefab exists at kPrefabPath under a Resources folder.
            var prefab = Resources.Load<GameObject>(kPrefabPath);
            var new_go = GameObject.Instantiate<GameObject>(prefab);
            new_go.name = prefab.name;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            new_go.transform.SetParent(parent.transform, false);
            var component = new_go.AddComponent<CpUINumberCounter>();
			// fsm_ must be non-null, because both click handlers play a sound through it.
			component.fsm_ = fsm;

			// D&D
			UnityExtensionMethod.Bind(component.ui_, new_go.transform);
            // The caller must call SetUp before the buttons respond.
            return component;
        }

        /// <summary>Update is called once per frame.</summary>
        private void Update()
        {
            // Auto counting steps once per frame, so at 60 frames per second with count_rate 1 it
            // adds 60 each second.
            if (this.is_longtap_ && this.is_auto_count_)
            {
                this.UpdateCount(this.count_type_);
                // The border is checked in either direction and only on exact equality. Example:
                // border 10, rate 1, start 5 stops at 10, but rate 3 from 5 passes 8 and 11 and
                // keeps going.
                if (this.add_border_count_ > 0 && this.add_border_count_ == this.Count)
                {
                    // Only auto counting stops here; is_longtap_ stays true, so the next click
                    // handler call skips its own step.
                    this.is_auto_count_ = false;
                }
            }
        }

		/// <summary>
		/// Close.
		/// </summary>
		public override void Close()
		{
			base.Close();
			// Clearing both flags stops Update from counting after the widget closes.
			is_auto_count_ = is_longtap_ = false;
		}

        /// <summary>Sets up.</summary>
        /// <param name="default_number">Default number.</param>
        /// <param name="max_number">Max number.</param>
        /// <param name="min_number">Min number.</param>
        public void SetUp(int default_number, int max_number, int min_number, int add_border_number = 0, int count_rate = 1)
        {
            this.Count = default_number;
            this.max_count_ = max_number;
            this.min_count_ = min_number;
            // A value of 0 disables the border check in Update.
            this.add_border_count_ = add_border_number;
            this.count_rate_ = count_rate;
            // The label shows the default directly, so it is not clamped to the range.
            this.ui_.number_text.text = default_number.ToString();

            this.add_buttonlongtap_ = this.ui_.add_button.gameObject.GetComponent<LongPressHandler>();
            // An existing handler is reused, so calling SetUp again does not stack components.
            if (null == this.add_buttonlongtap_)
            {
                this.add_buttonlongtap_ = this.ui_.add_button.gameObject.AddComponent<LongPressHandler>();
            }
            this.add_buttonlongtap_.SetUp(this.OnLongTap_AddButton, this.OnClick_AddButton, 0.5f);

            // Add starts disabled when the default is already at or above max, for example default
            // 5 with max 5.
            this.add_buttonlongtap_.enabled = this.ui_.add_button.interactable = default_number < max_number;

            this.subtract_buttonlongtap_ = this.ui_.subtract_button.gameObject.GetComponent<LongPressHandler>();
            if (null == this.subtract_buttonlongtap_)
            {
                this.subtract_buttonlongtap_ = this.ui_.subtract_button.gameObject.AddComponent<LongPressHandler>();
            }
            this.subtract_buttonlongtap_.SetUp(this.OnLongTap_SubtractButton, this.OnClick_SubtractButton, 0.5f);
            // Subtract starts disabled when the default is at or below min.
            this.subtract_buttonlongtap_.enabled = this.ui_.subtract_button.interactable = default_number > min_number;
            // SetUp also reactivates the object in case SetEnable(false) hid it.
            SetEnable(true);
        }

        /// <summary>
        /// 判定有無切り替え.
        /// </summary>
        /// <param name="is_enable">If set to <c>true</c> is enable.</param>
        public void SetEnable(bool is_enable)
        {
            // This toggles the whole GameObject, so Update and input both stop while it is
            // disabled.
            this.gameObject.SetActive(is_enable);
        }

        /// <summary>
        /// カウントの更新
        /// </summary>
        private void UpdateCount(COUNT_TYPE count_type)
        {
            if (count_type == COUNT_TYPE.NONE)
            {
                return;
            }
            // Both buttons are re-enabled first, so moving away from a limit unlocks the button
            // that limit had disabled.
            this.add_buttonlongtap_.enabled = this.ui_.add_button.interactable = true;
            this.subtract_buttonlongtap_.enabled = this.ui_.subtract_button.interactable = true;

            if (count_type == COUNT_TYPE.ADD)
            {
                int now_count;
                // Example: Count 8, rate 5, max 10 gives 13, which the check below clamps to 10.
                this.Count = now_count = this.Count + this.count_rate_;
                if (now_count >= this.max_count_)
                {
                    this.Count = this.max_count_;
                    // The limit stops both auto and long-press counting and reports the final
                    // value through OnButtonUp.
                    this.add_buttonlongtap_.enabled = this.ui_.add_button.interactable = false;
                    this.is_auto_count_ = this.is_longtap_ = false;
                    // On a tap that reaches the limit, the click handler calls OnButtonUp again,
                    // so it fires twice.
                    OnButtonUp(this.Count);
                }
            }
            else if (count_type == COUNT_TYPE.SUBTRACT)
            {
                int now_count;
                // Example: Count 2, rate 5, min 0 gives -3, which is clamped to 0.
                this.Count = now_count = this.Count - this.count_rate_;
                if (now_count <= this.min_count_)
                {
                    this.Count = this.min_count_;
                    this.subtract_buttonlongtap_.enabled = this.ui_.subtract_button.interactable = false;
                    this.is_auto_count_ = this.is_longtap_ = false;
                    OnButtonUp(this.Count);
                }
            }
            // The label is refreshed after clamping, so it never shows an out-of-range step.
            this.ui_.number_text.text = this.Count.ToString();

            // The field is initialised to a dummy function, but a caller may assign null, hence
            // the check.
            if (null != this.OnUpdateCount)
            {
                this.OnUpdateCount(this.Count);
            }
        }

        /// <summary>
        /// 数字ラベル表示切り替え.
        /// </summary>
        /// <param name="flg">If set to <c>true</c> flg.</param>
        public void ShowNumberLabel(bool flg)
        {
            this.ui_.number_text.gameObject.SetActive(flg);
        }

        /// <summary>
        /// Raises the click_ add button event.
        /// </summary>
        /// <param name="target">Target.</param>
        private void OnClick_AddButton(GameObject target)
        {
            // The sound plays on every click, including the one that ends a long press.
            this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);            
            // After a long press, the click that ends it does not add an extra step.
            if (!this.is_longtap_)
            {
                this.count_type_ = COUNT_TYPE.ADD;
                this.UpdateCount(this.count_type_);
                OnButtonUp(this.Count);
            }
            // Both flags are cleared here, which is what stops Update counting once the press
            // ends.
            this.is_auto_count_ = this.is_longtap_ = false;
        }

        /// <summary>
        /// Raises the long tap_ add button event.
        /// </summary>
        /// <param name="target">Target.</param>
        private void OnLongTap_AddButton(GameObject target)
        {
            // This only sets flags; counting itself happens in Update on the following frames.
            this.is_auto_count_ = this.is_longtap_ = true;
            this.count_type_ = COUNT_TYPE.ADD;
        }

        /// <summary>
        /// Raises the click_ subtract button event.
        /// </summary>
        /// <param name="target">Target.</param>
        private void OnClick_SubtractButton(GameObject target)
        {
            this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            if (!this.is_longtap_)
            {
                this.count_type_ = COUNT_TYPE.SUBTRACT;
                this.UpdateCount(this.count_type_);
                OnButtonUp(this.Count);
            }
            // Mirrors the add handler: a click after a long press only ends auto counting.
            this.is_auto_count_ = this.is_longtap_ = false;
        }

        /// <summary>
        /// Raises the long tap_ subtract button event.
        /// </summary>
        /// <param name="target">Target.</param>
        private void OnLongTap_SubtractButton(GameObject target)
        {
            this.is_auto_count_ = this.is_longtap_ = true;
            // The direction is stored for Update, which steps by count_rate every frame while both
            // flags hold.
            this.count_type_ = COUNT_TYPE.SUBTRACT;
        }
    }
}
