/*
 * Shows one floating damage or miss readout in battle. ShowDamage and ShowMiss turn on the root
 * object, write the action name, show the one state image that matches the hit, fill either the
 * critical or the normal digit row, and restart the animator's "open" state with IsShow set. The
 * nested ActionName and DamageNumber classes hold the serialized UI references. DamageNumber turns
 * a long into digit sprites, right-aligned across a fixed number of slots. IsShow stays true until
 * CpBattleUIDamageNumber_OpenState clears it on state exit, so callers can poll IsShow() to learn
 * when the readout has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バトルシーンで使用するダメージ数値を表示するUIコンポーネント
    /// </summary>
    [Serializable]
    public class CpBattleUIDamageNumber : ICpUIBase
    {
        /// <summary>
        /// 攻撃結果の種類
        /// </summary>
        public enum HitType
        {
            /// <summary>
            /// MAX equals the count of the four values before it.
            /// </summary>
            NORMAL = 0,
            MISS   = 1,
            WEAK   = 2,    // 弱点
            REGIST = 3,    // 耐性
            MAX    = 4
        }

        [System.Serializable]
        public class StateImage
        {
            /// <summary>
            /// EnableStateImage matches this against the requested element mode; only the first
            /// entry with a given mode is ever turned on.
            /// </summary>
            public CpBattleCharaUpdater.ElementMode     element_;       //該当エレメント
			public GameObject                           image_;         //該当イメージ
        }
      
        /// <summary>
        /// Root object that SetActive and GetActive toggle and test; Awake hides it, and ShowDamage
        /// and ShowMiss turn it back on before filling in the content.
        /// </summary>
        [SerializeField, Tooltip("バトルダメージ本体のゲームオブジェクト")]
        private GameObject battle_damege_root_;
        /// <summary>
        /// ターゲットのワールド位置
        /// </summary>
        private Vector3 target_world_position_ = Vector3.zero;
        public Vector3 TargetWorldPosition
        {
            get { return this.target_world_position_; }
            set { this.target_world_position_ = value; }
        }

        [SerializeField, Tooltip("アクション名")]
        private ActionName action_name_;
        /// <summary>
        /// Digit row for non-critical hits, and the only row that is tinted with the caller's
        /// color.
        /// </summary>
        [SerializeField, Tooltip("通常ダメージ用表示オブジェクト")]
        private DamageNumber normal_damage_number_;
        /// <summary>
        /// Digit row used only when critical_hit is true; when both rows are assigned,
        /// SetDamageValue activates exactly one of this row and normal_damage_number_.
        /// </summary>
        [SerializeField, Tooltip("通常ダメージ用表示オブジェクト")]
        private DamageNumber critical_damage_number_;

        /// <summary>
        /// アニメータ
        /// </summary>
        private Animator animator_;

        /// <summary>
        /// Each entry pairs an element mode with an image; calling DisableAllStateImage and then
        /// EnableStateImage leaves at most one image switched on by this list.
        /// </summary>
        [SerializeField]
		private List<StateImage>        state_image_list_           = new List<StateImage>();  //状態イメージリスト

        /// <summary>
        /// 起動時に呼ばれます。
        /// </summary>
        private void Awake()
        {
            // The animator is looked up once here; if none is found, ShowDamage and ShowMiss do
            // nothing and IsShow returns false for the life of the object.
            this.animator_ = GetComponent<Animator>();

            // Starts hidden; unlike SetActive, this line has no null check, so the root must be
            // assigned.
            this.battle_damege_root_.SetActive(false);
        }

        private void OnDestroy()
        {
            this.animator_ = null;
        }

        /// <summary>
        /// このゲームオブジェクトのアクティブ状態を設定します。
        /// </summary>
        /// <param name="active">アクティブ状態</param>
        public void SetActive(bool active)
        {
            if (this.battle_damege_root_ == null)
            {
                return;
            }

            this.battle_damege_root_.SetActive(active);
        }

        /// <summary>
        /// アクティブ判定
        /// </summary>
        public bool GetActive()
        {
            if (this.battle_damege_root_ == null)
            {
                return false;
            }

            return this.battle_damege_root_.activeSelf;
        }

        /// <summary>
        /// ダメージを出します
        /// </summary>
        /// <param name="show_data">表示データ</param>
        public void ShowDamage(CpBattleUIDamageContainer.ShowData show_data)
        {
            // Without an animator nothing is shown, not even the root object.
            if (this.animator_ == null)
            {
                return;
            }

            this.SetActive(true);
            this.SetActionName(show_data.ActionName);
            // Clearing every state image first keeps the image from a previous hit from staying
            // visible next to the new one.
            this.DisableAllStateImage();
            // Type is cast straight to ElementMode, so its numeric value must match an element
            // mode configured in state_image_list_; if none matches, no state image appears.
            this.EnableStateImage((CpBattleCharaUpdater.ElementMode)show_data.Type);
            // Shows either the critical row or the normal row, never both, and only the normal row
            // takes NameColor.
            this.SetDamageValue(show_data.Damage, show_data.Critical, show_data.NameColor);

            this.PlayAnimation();
        }

        /// <summary>
        /// 攻撃をミスしたときに呼び出します。
        /// </summary>
        /// <param name="action_name">アクション名</param>
        public void ShowMiss(string action_name)
        {
            if (this.animator_ == null)
            {
                return;
            }

            this.SetActive(true);
            this.SetActionName(action_name);
            // Both digit rows are hidden, so a miss shows only the action name and the Miss state
            // image.
            this.SetVisibleOfDamage(false);
            this.DisableAllStateImage();
            this.EnableStateImage(CpBattleCharaUpdater.ElementMode.Miss);

            this.PlayAnimation();
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            this.SetActive(false);
        }

        /// <summary>
        /// 表示中かどうか取る
        /// </summary>
        public bool IsShow()
        {
            if (this.animator_ == null)
            {
                return false;
            }

            // True from PlayAnimation until the state machine behaviour
            // CpBattleUIDamageNumber_OpenState clears it on state exit.
            return this.animator_.GetBool("IsShow");
        }

        /// <summary>
        /// アクション名を設定する。
        /// </summary>
        /// <param name="action_name">アクション名</param>
        public void SetActionName(string action_name)
        {
            // If the ActionName reference is missing, the previous label is left unchanged.
            if (this.action_name_ == null)
            {
                return;
            }
            this.action_name_.SetActionName(action_name);
        }

        /// <summary>
        /// ダメージの値を設定する
        /// </summary>
        /// <param name="src_damage_value">ダメージ値</param>
        /// <param name="critical_hit">クリティカル判定</param>
        /// <param name="src_damage_value_color">通常ダメージの色</param>
        public void SetDamageValue(long src_damage_value, bool critical_hit, Color src_damage_value_color)
        {
            // Each row is switched independently, so a missing reference does not reroute the
            // value. For example, with critical_hit false and only critical_damage_number_
            // assigned, nothing is shown.
            if (this.critical_damage_number_ != null)
            {
                this.critical_damage_number_.SetActive(critical_hit);
                if (critical_hit)
                {
                    // Critical digits use the single-argument constructor, so UseColor is false
                    // and the images keep whatever color they already have.
                    this.critical_damage_number_.SetDamageValue(new DamageNumber.DamageValueArgument(src_damage_value));
                }
            }

            if (this.normal_damage_number_ != null)
            {
                this.normal_damage_number_.SetActive(!critical_hit);
                if (critical_hit == false)
                {
                    this.normal_damage_number_.SetDamageValue(new DamageNumber.DamageValueArgument(src_damage_value, src_damage_value_color));
                }
            }
        }

        /// <summary>
        /// ダメージ表示を設定する
        /// </summary>
        /// <param name="visible">表示のフラグ</param>
        public void SetVisibleOfDamage(bool visible)
        {
            if (this.critical_damage_number_ != null)
            {
                this.critical_damage_number_.SetActive(visible);
            }

            if (this.normal_damage_number_ != null)
            {
                this.normal_damage_number_.SetActive(visible);
            }
        }

        /// <summary>
        /// アニメーションを再生する
        /// </summary>
        private void PlayAnimation()
        {
            if (this.animator_ == null)
            {
                return;
            }

            // Plays on layer 0 from normalized time 0, so a number that is already animating
            // restarts from the beginning of "open" instead of continuing.
            this.animator_.Play("open", 0, 0.0f);
            // Read back by IsShow and cleared by CpBattleUIDamageNumber_OpenState when the
            // animator leaves the state.
            this.animator_.SetBool("IsShow", true);
        }

        /// <summary>
        /// 全状態イメージの無効化
        /// </summary>
        public void DisableAllStateImage()
        {
            // Null entries, or entries without an image, are skipped rather than treated as
            // errors.
            for(int i=0;i<this.state_image_list_.Count;i++)
            {
                if(this.state_image_list_[i] == null)
                {
                    continue;
                }

                if(this.state_image_list_[i].image_ == null)
                {
                    continue;
                }

                this.state_image_list_[i].image_.SetActive(false);
            }
        }

        /// <summary>
        /// 状態イメージの有効化
        /// </summary>
        public void EnableStateImage(CpBattleCharaUpdater.ElementMode mode)
        {
			// List.Find returns the first entry whose element_ equals mode, or null when none
			// does; later duplicates are never used.
			StateImage si = this.state_image_list_.Find(x => x.element_ == mode);
			if(si == null)
			{
				return;
			}

			if(si.image_ == null)
			{
				return;
			}
			si.image_.SetActive(true);
        }

        /// <summary>
        /// アクション名の設定用
        /// </summary>
        [Serializable]
        class ActionName
        {
            [SerializeField, Tooltip("アクション名オブジェクト")]
            private GameObject action_name_object_;
            [SerializeField, Tooltip("アクション名ラベル")]
            private Text action_name_label_;

            /// <summary>
            /// アクション名を設定する
            /// </summary>
            /// <param name="action_name">アクション名</param>
            public void SetActionName(string action_name)
            {
                if (this.action_name_label_ == null)
                {
                    return;
                }

                this.action_name_label_.text = action_name;

                // An empty name still writes the empty text but hides the whole action name
                // object.
                this.SetVisible(0 < action_name.Length);
            }

            /// <summary>
            /// 指定のアクション名に合わせてオブジェクトの表示非表示を決める
            /// </summary>
            /// <param name="visible">表示非表示判定</param>
            private void SetVisible(bool visible)
            {
                if (this.action_name_object_ == null)
                {
                    return;
                }

                this.action_name_object_.SetActive(visible);
            }
        }

        /// <summary>
        /// ダメージ数字の設定用
        /// </summary>
        [Serializable]
        class DamageNumber
        {
            /// <summary>
            /// ダメージの特別にアップデートする情報
            /// このダメージのみ特別な色にしたいときなどの情報
            /// </summary>
            public class DamageValueArgument
            {
                /// <summary>
                /// ダメージの数値
                /// </summary>
                public long Damage
                {
                    get { return damage_; }
                }
                private long damage_ = 0;

                /// <summary>
                /// 色使用判定
                /// </summary>
                public bool UseColor
                {
                    get { return use_color_; }
                }
                private bool use_color_ = false;

                /// <summary>
                /// ダメージの色取得
                /// </summary>
                public Color NumberColor
                {
                    get { return color_; }
                }
                private Color color_ = Color.white;

                /// <summary>
                /// 色指定なしで初期化するコンストラクタ
                /// </summary>
                public DamageValueArgument(long damage)
                {
                    // The color stays white and UseColor stays false, so SetDamageValue will not
                    // recolor the digits.
                    this.damage_ = damage;
                }

                /// <summary>
                /// 色指定ありで初期化するコンストラクタ
                /// </summary>
                public DamageValueArgument(long damage, Color color)
                    : this(damage)
                {
                    this.color_ = color;
                    this.use_color_ = true;
                }
            }

            /// <summary>
            /// 数値の順番を定義するためのクラス
            /// </summary>
            [Serializable]
            class NumericalObject
            {
                /// <summary>
                /// One digit slot: the object toggled to show or hide the slot, plus the Image that
                /// receives the digit sprite.
                /// </summary>
                [SerializeField, Tooltip("数値イメージのオブジェクト")]
                private GameObject numerical_object_;
                public GameObject gameObject
                {
                    get { return this.numerical_object_; }
                }

                [SerializeField, Tooltip("数値イメージ指定")]
                private Image numerical_image_;
                public Image NumericalImage
                {
                    get { return this.numerical_image_; }
                }
            }

            [SerializeField, Tooltip("数値ダメージ本体のゲームオブジェクト")]
            private GameObject damege_number_root_;
            /// <summary>
            /// Indexed directly by digit value, so element 0 must be the sprite for 0 and the array
            /// needs at least ten entries.
            /// </summary>
            [SerializeField, Tooltip("数値スプライト指定(0~9)")]
            private Sprite[] numerical_sprites;                         //0 ~ 9 の順序に合わせる
            /// <summary>
            /// Slots run from left to right; their count is the maximum number of digits shown, and
            /// larger values are capped to all nines.
            /// </summary>
            [SerializeField, Tooltip("数オブジェクト指定(桁数分)")]
            private NumericalObject[] numerical_objects_;                //前から

            /// <summary>
            /// このゲームオブジェクトのアクティブ状態を設定します。
            /// </summary>
            /// <param name="active">アクティブ状態</param>
            public void SetActive(bool active)
            {
                if (this.damege_number_root_ == null)
                {
                    return;
                }

                this.damege_number_root_.SetActive(active);
            }

            /// <summary>
            /// アクティブ判定
            /// </summary>
            public bool GetActive()
            {
                if (this.damege_number_root_ == null)
                {
                    return false;
                }

                return this.damege_number_root_.activeSelf;
            }

            /// <summary>
            /// ダメージ値を設定する
            /// </summary>
            /// <param name="src">ダメージ情報</param>
            public void SetDamageValue(DamageValueArgument src)
            {
                if (this.damege_number_root_ == null)
                {
                    return;
                }

                // The sign is dropped, so -250 is displayed as 250.
                long damage = System.Math.Abs(src.Damage);
                {
                    // Caps the value at the largest number the slots can hold: with 3 slots, 10^3
                    // - 1 = 999, so 1234 becomes 999.
                    damage = System.Math.Min(damage, (long)(Math.Pow(10.0d, this.numerical_objects_.Length)) - 1);
                }

                System.Char[] chars = damage.ToString().ToCharArray();
                // After the cap, the digit count cannot exceed the slot count; this min keeps the
                // slot indexing in range.
                int result_length = System.Math.Min(chars.Length, this.numerical_objects_.Length);
                int i = 0;

                int read_value = 0;
                int numerical_idx = 0;
                int result_num_max = this.numerical_objects_.Length;
                // Digits fill the rightmost slots: with 3 slots and a value of 45, result_length
                // is 2, so '4' goes to slot 1 and '5' to slot 2.
                for (i = 0; i < result_length; ++i)
                {
                    // 後ろ詰めで表示する
                    numerical_idx = result_num_max - result_length + i;
                    if (numerical_idx < 0)
                    {
                        continue;
                    }
                    // Parsing the single character yields its digit; any character that is not a
                    // digit hides its slot instead.
                    if (int.TryParse(chars[i].ToString(), out read_value))
                    {
                        this.ApplyDamageValueToNumericalImage(this.numerical_objects_[numerical_idx].NumericalImage, read_value);

                        // Tinting happens only when a color was passed; otherwise the image keeps
                        // its current color.
                        if (src.UseColor)
                        {
                            this.numerical_objects_[numerical_idx].NumericalImage.color = src.NumberColor;
                        }

                        this.numerical_objects_[numerical_idx].gameObject.SetActive(true);
                    }
                    else
                    {
                        this.numerical_objects_[numerical_idx].gameObject.SetActive(false);
                    }
                }

                // 値がないもの
                for (i = result_num_max - result_length - 1; 0 <= i; --i)
                {
                    // Hides the empty leading slots, walking from the slot just before the first
                    // digit down to 0. With 3 slots and 45 only slot 0 is hidden; with 999 the
                    // loop starts at -1 and does nothing.
                    this.numerical_objects_[i].gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// 数値イメージにダメージを反映する
            /// </summary>
            /// <param name="image">数値イメージ</param>
            /// <param name="src_value">ダメージ数値</param>
            private void ApplyDamageValueToNumericalImage(Image image, int src_value)
            {
                if (this.numerical_sprites == null)
                {
                    return;
                }

                // Clamps the value to 0..9 so the lookup stays within the ten digit sprites.
                int index = System.Math.Max(0, System.Math.Min(9, src_value));
                image.sprite = this.numerical_sprites[index];
            }
        }
    }
}
