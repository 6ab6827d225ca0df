/*
 * Keeps a pool of damage-number UI objects as children of this object, filled in Start and handed
 * out by SetDamageUI and SetMiss. Each request takes the first hidden number, or instantiates a
 * new one when all are showing. It then sets the number's world target to the ShowData position
 * plus a random offset, scales it and tells it to show. LateUpdate projects each shown number's
 * world target through the battle camera into this RectTransform's local space every frame. Start
 * must run before any request, because the pool list is null until then.
 */
using System;
using PseudoRandom;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIDamageContainer : CpBattleUIBase
    {
        /*
		 *	extend class
		 */
		public class ShowData
		{
			/// <summary>
			/// Starts at the world origin, and only SetPosition changes it, so data that skips
			/// SetPosition places the number at the origin plus the random offset.
			/// </summary>
			private Vector3 position_ = new Vector3 ();
			private long damage_;
			private Color color_;
			private bool critical_;
			private int type_;
			private string action_name_;
			private bool self_;
			/// <summary>
			/// Records the locator's world position at the moment of the call, so the number does
			/// not follow the character if it moves later. CpUtility.FindTransform searches under
			/// the model root, and a missing locator falls back to the root itself.
			/// </summary>
			public void SetPosition(CpBattleCharaAccessor target,string locator_name)
			{
				CpBattleCharaModelControl model_control = target.GetModelControl ();
				Transform transform = CpUtility.FindTransform (model_control.GetModel().transform,locator_name);
				if(transform == null)
				{
					transform = model_control.GetModel().transform;
				}
				position_ = transform.position;
			}
			public Vector3 Position{
				get{ return position_; }
			}
			public long Damage{
				// Stored as an absolute value, so healing or negative amounts show without a sign.
				set{ damage_ = System.Math.Abs(value);}
				get{ return damage_;}
			}

			public Color NameColor{
				set{ color_ = value; }
				get{ return color_; }
			}
			public bool Critical{
				set{ critical_ = value; }
				get{ return critical_; }
			}
			/// <summary>
			/// SetDamageUI passes this value to GetDamageNumericalScale as the element mode;
			/// SetMiss ignores it.
			/// </summary>
			public int Type{
				set{type_ = value;}
				get{ return type_;}
			}

			public string ActionName{
				set{ action_name_ = value; }
				get{ return action_name_; }
			}

			public bool Self{
				set{ self_ = value; }
				get{ return self_; }
			}
		}
        [SerializeField]
        private CpBattleUIDamageNumber original_prefab_;        // 生成するダメージ数字プレハブ

        [Tooltip("自身が発生源の時の発生位置Yオフセット")]
        [SerializeField]
        private float self_damage_y_offset_ = 0.0f;

        [SerializeField]
        private int reserve_num_ = 3;                          // 事前に生成しておく数字インスタンス数
        
        /// <summary>
        /// Filled on first use by the rectTransform property and reused after that.
        /// </summary>
        private RectTransform rect_trans_;                      // 生成元オブジェクトのRectTransform
        /// <summary>
        /// Null before Start and after OnDestroy, yet SetDamageUI, SetMiss, LateUpdate and Reset
        /// all read Count from it.
        /// </summary>
        private List<CpBattleUIDamageNumber> damage_ui_list_ = null; // 生成した数字群
        private CpUICamera ui_camera_ = null;

        [SerializeField]
        private RandomOffset random_offset_ = new RandomOffset();

        [Serializable]
        private class RandomOffset
        {
            [Serializable]
            public class Range
            {
                public float min_ = 0.0f;
                public float max_ = 0.0f;
            }

            [SerializeField]
            private Range width_range_ = new Range();

            [SerializeField]
            private Range height_range_ = new Range();

            /// <summary>
            /// Draws come from this generator's sequence, so offsets depend on how many numbers
            /// have been shown since it was last seeded.
            /// </summary>
            private MersenneTwister randomizer_ = new MersenneTwister();

            public void SetDefaultRandomSeed()
            {
                if(null == randomizer_ ) { return; }
                // The seed is the frame number, so offsets repeat for the same frame count.
                randomizer_.init_genrand((ulong)Time.frameCount);
            }

            public Vector3 CalcOffset()
            {
                return CalcOffset(width_range_, height_range_);
            }

            public Vector3 CalcOffset(Range width_range, Range height_range)
            {
                Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
                pos.x = GetRandomRangeFloat(width_range.min_, width_range.max_);
                pos.y = GetRandomRangeFloat(height_range.min_, height_range.max_);
                return pos;
            }

            private float GetRandomRangeFloat(float min, float max)
            {
                if(null == randomizer_) { return 0.0f; }
                // genrand_real1 is in [0,1] closed, so both min and max can come out; min above
                // max still works and just reverses the range.
                float r = (float)randomizer_.genrand_real1();

                // Linear interpolation from min toward max: with min -0.5, max 0.5 and r 0.25, dis
                // is 1.0, dis_rand is 0.25 and the result is -0.25.
                float dis = max - min;
                float dis_rand = dis * r;
                float pos = min + dis_rand;
                return pos;
            }
        }

        [Serializable]
        private class DamageNumericalScale
        {
            [Tooltip("クリティカル時のダメージ値のスケール値")]
            [SerializeField]
            private float critical_ = 1.0f;

            [Tooltip("弱点時のダメージ値のスケール値")]
            [SerializeField]
            private float weak_ = 1.25f;

            [Tooltip("レジスト時のダメージ値のスケール値")]
            [SerializeField]
            private float regist_ = 0.80f;
            public float GetDamageNumericalScale(bool critical_hit, int element_mode)
            {
                // A critical hit takes priority over element scaling.
                if (critical_hit) { return critical_; }

                switch (element_mode)
                {
                //弱点
                case 1:
                    return weak_;
                //無効
                case 3:
                    return regist_;
                default:
                    break;
                }

                return 1.0f;
            }
        }

        [Tooltip("ダメージ数字のスケール値")]
        [SerializeField]
        private DamageNumericalScale damage_numerical_scales_ = new DamageNumericalScale();

        [Tooltip("他人が発生源の時のスケールオフセット")]
        [SerializeField]
        private float another_damage_scale_ = 1.0f;


        /*
         *	function
         */

        //=====================================================================
        /// <summary>
        /// RectTransformの取得
        /// </summary>
        public RectTransform rectTransform
        //=====================================================================
        {
            get
            {
                if (rect_trans_ != null)
                    return rect_trans_;

                // Plain GetComponent: on an object without a RectTransform this stays null and is
                // looked up again on each access.
                rect_trans_ = gameObject.GetComponent<RectTransform>();

                return rect_trans_;
            }
        }

        //=====================================================================
        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        //=====================================================================
        {
            // 事前生成
            damage_ui_list_ = new List<CpBattleUIDamageNumber>(reserve_num_);
            // CreateNumber parents each clone and adds it to the list itself, so the returned
            // reference is not needed here. The list must already exist, because CreateNumber adds
            // only when it is non-null.
            for (var i = 0; i < reserve_num_; ++i)
            {
                var clone = CreateNumber();
            }
        }

        /*	<Summary>
        *   LateUpdate
        *	</Summary>
        */
        public void LateUpdate()
        {
            // Damage numbers follow their world target every frame after camera movement; without
            // a battle camera they stay where they were.
            if(Parent.BattleCamera == null) { return; }

            // Positions are recomputed from the world target every frame, so a number stays over
            // its hit point while the battle camera moves.
            var camera = Parent.BattleCamera.GetCamera();

            if (ui_camera_ == null) {
                // Looked up once and cached; a missing CpUICamera would fail in the conversion
                // below.
                ui_camera_ = FindObjectOfType<CpUICamera>();
            }
            //====================================================================					   
            var target_position = Vector2.zero;
            var ui_position = (Vector2)Vector3.zero;
            RectTransform rect = null; ;

            for (var i = 0; i < damage_ui_list_.Count; ++i)
            {
                // Hidden numbers are skipped and keep their last local position until they are
                // reused.
                if (damage_ui_list_[i].IsShow())
                {
                    rect = damage_ui_list_[i].GetComponent<RectTransform>();
                    if (rect == null) { continue; }

                    // 3Dキャラクターの画面上の位置を取得
                    target_position = RectTransformUtility.WorldToScreenPoint(
                        camera, damage_ui_list_[i].TargetWorldPosition);

                    // 画面上の位置をRectTransformの位置に変換
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(
                        rectTransform, target_position, ui_camera_.UICamera, out ui_position);

                    // 変換した座標を設定する
                    rect.localPosition = ui_position;
                }
            }
        }


        /// <summary>
        /// CpBattleUIDamageNumber生成
        /// </summary>
        /// <returns>The number.</returns>
        private CpBattleUIDamageNumber CreateNumber()
        {
            CpBattleUIDamageNumber num = null;

            // A fresh instance of the prefab. It starts hidden only if the prefab itself does;
            // otherwise it counts as shown in IsShow checks.
            num = Instantiate(original_prefab_);

            RectTransform rect = num.GetComponent<RectTransform>();
            if (rect != null) {
                rect.SetParent(transform);
                // Every pooled number gets the same sibling index from the base class, so later
                // numbers are inserted at that index rather than appended.
                rect.SetSiblingIndex(siblingindex_);
            }
            
            // Overwrites the "(Clone)" suffix Unity adds, so pooled instances share the prefab's
            // name.
            num.name = original_prefab_.name;
            // Resets the local transform after parenting, so the prefab's own values do not carry
            // over. The scale is overwritten again when the number is shown.
            num.transform.localPosition = Vector3.zero;
            num.transform.localScale = Vector3.one;
            num.transform.localRotation = Quaternion.identity;

            if (damage_ui_list_ != null)
            {
                damage_ui_list_.Add(num);
            }

            return num;
        }

        /// <summary>
        /// Resolves the world target, picks a scale and hands the data to the number, which shows
        /// the damage itself. The Self Y offset and the scale rules apply here; SetMiss has no Y
        /// offset.
        /// </summary>
        public void SetDamageUI(ShowData show_data)
        {
			CpBattleUIDamageNumber num = null;

            // Reuses the first hidden number; the pool grows when all of them are shown and never
            // shrinks.
            for (var i = 0; i < damage_ui_list_.Count; ++i)
            {
                if (!damage_ui_list_[i].IsShow())
                {
                    num = damage_ui_list_[i];
                    break;
                }
            }

			if (num == null)
            {
                num = CreateNumber();
            }
			Vector3 temp_pos = show_data.Position;
			if(show_data.Self)
			{
				// Applied in world units before the random offset. With an offset of 0.5 and a
				// position Y of 1.2, the target Y is 1.7 plus the random Y.
				temp_pos.y += self_damage_y_offset_;
			}
			// Element mode 1 scales up and 3 scales down; anything else gives 1.
			float value = damage_numerical_scales_.GetDamageNumericalScale(show_data.Critical, show_data.Type);

			// 味方側にかかるダメージ表示をちょっと小さくする為
			if(!show_data.Self)
			{
				value = value * another_damage_scale_;
			}
			if(num != null)
			{
				// ランダムなオフセットを加算
                num.TargetWorldPosition = temp_pos + random_offset_.CalcOffset(); 
                // LateUpdate changes only localPosition, so this scale stays until the number is
                // reused.
                num.transform.localScale = new Vector3(value,value,value);
				num.ShowDamage(show_data);
			}
        }

        /// <summary>
        /// Shares the pool lookup with SetDamageUI but passes only the action name to the number,
        /// and applies no Self Y offset.
        /// </summary>
        public void SetMiss(ShowData show_data)
        {
            CpBattleUIDamageNumber num = null;

            for (var i = 0; i < damage_ui_list_.Count; ++i)
            {
                if (!damage_ui_list_[i].IsShow())
                {
                    num = damage_ui_list_[i];
                    break;
                }
            }

            if (num == null)
            {
                num = CreateNumber();
            }

            // Misses never use critical or element scaling, only the scale for other sources.
            float value = 1.0f;

            // 味方側にかかるダメージ表示をちょっと小さくする
            if (!show_data.Self)
            {
                value = value * another_damage_scale_;
            }

            if (num != null)
            {
                // 発生位置を変更してダメージ表示
                num.TargetWorldPosition = show_data.Position + random_offset_.CalcOffset();
                num.transform.localScale = new Vector3(value, value, value);
                num.ShowMiss(show_data.ActionName);
            }
        }

        /// <summary>
        /// 後片付け
        /// </summary>
        private void OnDestroy()
        {
            // Runs only if Start ran, since it reads Count from the list.
            for (var i = 0; i < damage_ui_list_.Count; ++i)
            {
                // Destroys the number components, not their GameObjects.
                Destroy(damage_ui_list_[i]);
            }

            damage_ui_list_.Clear();
            damage_ui_list_ = new List<CpBattleUIDamageNumber>(reserve_num_);

            damage_ui_list_ = null;

            original_prefab_ = null;
        }

		/// <summary>
		/// Hides every pooled number so that each becomes free for the next request. The pool keeps
		/// its size, and no instances are destroyed.
		/// </summary>
		public override void Reset() {
			for(int i = 0; i < damage_ui_list_.Count; i++) {
				damage_ui_list_ [i].Hide ();
			}
		}
    }

}
