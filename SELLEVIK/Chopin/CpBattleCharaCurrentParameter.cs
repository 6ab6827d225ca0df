/*
 * Holds one fighter's changing battle state (HP, max HP, two float gauges, element and user type)
 * on top of a base parameter object, and reports changes through a single OnChange delegate.
 * SetBaseParameter is meant to run first: it seeds HP and max HP from the base data and clears the
 * gauge without notifying. SetCurrentMaxHp also clamps HP, so both values change under one
 * notification. A nested StatusTable keeps ailment resistances as a base and an added part, which
 * its getters sum.
 */
using System;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Live, per-battle values for one fighter. Every setter that raises OnChange does so only when
	/// the value differs, so repeated writes of the same value stay silent.
	/// </summary>
	[CpLuaClass]
	public class CpBattleCharaCurrentParameter
	{
		/// <summary>
		/// Plain int values for SetUserType, which accepts any int without checking it against
		/// these.
		/// </summary>
		public static class User
		{
			public const int TYPE_PLAYER = 0;  // CpCharacterModelContainer.USER_TYPE_USER
			public const int TYPE_FAITH = 1;   // CpCharacterModelContainer.USER_TYPE_FAITH
		}

		/// <summary>
		/// Null until SetBaseParameter runs, so GetBaseParameter returns null before then.
		/// </summary>
		private CpBattleCharaParameter base_parameter_;

		private long current_hp_;

		private float atb_value_;

		/// <summary>
		/// Starts at 0, so GetHpPer reports 1.0 before any base parameter is set.
		/// </summary>
		private long current_max_hp_;

		private int element_;

		private float cast_value_;

        private int user_type_;

        /// <summary>
        /// A public multicast delegate field: assigning with = replaces every earlier subscriber,
        /// and any holder can invoke it.
        /// </summary>
        public Action<CpBattleCharaCurrentParameter> OnChange;


        /// <summary>
        /// Element, cast value, user type and max HP keep their default of 0 here.
        /// </summary>
        public CpBattleCharaCurrentParameter()
		{
			current_hp_ = 0;
			atb_value_ = 0.0f;
			base_parameter_ = null;
		}

		/// <summary>
		/// Resets HP and max HP to the base HP and clears the gauge, without raising OnChange.
		/// Throws if param or its PersonalData is null.
		/// </summary>
		[CpLuaIgnoreBind]
		public void SetBaseParameter(CpBattleCharaParameter param)
		{
			base_parameter_ = param;
			current_hp_ = base_parameter_.PersonalData.GetHp();
			// Max HP starts equal to base HP, so a base HP of 500 gives GetHpPer 500/500 = 1.0.
			current_max_hp_ = current_hp_;
			atb_value_ = 0;
		}

		[CpLuaIgnoreBind]
		public CpBattleCharaParameter GetBaseParameter()
		{
			return base_parameter_;
		}

		public long GetCurrentHp()
		{
			return current_hp_;
		}

		[CpLuaIgnoreBind]
		public void SetCurrentHp(long hp)
		{
			// HP is neither clamped to max nor floored at zero. For example, 120 with max 100 is
			// stored as is, and GetHpPer then returns 1.2.
			if (current_hp_ != hp)
			{
				current_hp_ = hp;
				if (OnChange != null)
				{
					OnChange(this);
				}
			}
		}

		[CpLuaIgnoreBind]
		public long GetCurrentMaxHp()
		{
			return current_max_hp_;
		}

		[CpLuaIgnoreBind]
		public void SetCurrentMaxHp(long max)
		{
			if (current_max_hp_ != max)
			{
				current_max_hp_ = max;
				// Lowering max pulls HP down, so HP 80 with a new max of 50 becomes 50. Raising
				// max leaves HP alone, so HP 80 with a max of 200 stays 80. The clamp happens
				// before the single notification, so listeners already see both values updated.
				if (current_hp_ >= current_max_hp_)
				{
					current_hp_ = current_max_hp_;
				}

				if (OnChange != null)
				{
					OnChange(this);
				}
			}
		}

		/// <summary>
		/// A zero max reports full (1.0) instead of dividing by zero. For example, 25 of 100 gives
		/// 0.25.
		/// </summary>
		[CpLuaIgnoreBind]
		public float GetHpPer()
		{
			if (current_max_hp_ == 0)
			{
                return 1.0f;
			}
			// Both operands are cast to float so that 25/100 gives 0.25 rather than integer 0.
			return (((float)current_hp_) / ((float)current_max_hp_));
		}

		[CpLuaIgnoreBind]
		public float GetAtbValue()
		{
			return atb_value_;
		}

		[CpLuaIgnoreBind]
		public void SetAtbValue(float value)
		{
			// The float comparison is exact, so even a tiny difference raises OnChange.
			if (atb_value_ != value)
			{
				atb_value_ = value;
				if (OnChange != null)
				{
					OnChange(this);
				}
			}
		}

		[CpLuaIgnoreBind]
		public float GetCastValue()
		{
			return cast_value_;
		}

		[CpLuaIgnoreBind]
		public void SetCastValue(float value)
		{
			if (cast_value_ != value)
			{
				cast_value_ = value;
				if (OnChange != null)
				{
					OnChange(this);
				}
			}
		}

		[CpLuaIgnoreBind]
		public int GetElement()
		{
			return element_;
		}

		[CpLuaIgnoreBind]
		public void SetElement(int id)
		{
			if (element_ != id)
			{
				element_ = id;
				if (OnChange != null)
				{
					OnChange(this);
				}
			}
		}

		[CpLuaIgnoreBind]
		public int GetUserType()
		{
			return user_type_;
		}

		/// <summary>
		/// Unlike the other setters, this one never raises OnChange.
		/// </summary>
		[CpLuaIgnoreBind]
		public void SetUserType(int t)
		{
			user_type_ = t;
		}

		/// <summary>
		/// 状態異常耐性の表: a base and an added resistance per ailment; each Get is their sum.
		/// </summary>
		public class StatusTable
		{
			/// <summary>
			/// Fresh instances let the getters and adders work even if Init is never called.
			/// </summary>
			private CpBattleCharaParameter.STATUS_STATE_RESIST base_ = new CpBattleCharaParameter.STATUS_STATE_RESIST();
			private CpBattleCharaParameter.STATUS_STATE_RESIST add_ = new CpBattleCharaParameter.STATUS_STATE_RESIST();

			public void Init(CpBattleCharaParameter.STATUS_STATE_RESIST base_resist, CpBattleCharaParameter.STATUS_STATE_RESIST add_resist)
			{
				// Each Init replaces both parts with what Clone returns, discarding earlier Add
				// changes.
				base_ = base_resist.Clone();
				add_ = add_resist.Clone();
			}

			/// <summary>
			/// The sum is not clamped. For example, base 20 and added 15 give 35.
			/// </summary>
			public int GetPoison() { return base_.resist_poison_ + add_.resist_poison_; }
			public int GetBlind() { return base_.resist_blind_ + add_.resist_blind_; }
			public int GetSlow() { return base_.resist_slow_ + add_.resist_slow_; }
			public int GetParalysis() { return base_.resist_paralysis_ + add_.resist_paralysis_; }
			public int GetSilence() { return base_.resist_silence_ + add_.resist_silence_; }
			public int GetMute() { return base_.resist_mute_ + add_.resist_mute_; }
			public int GetConfusion() { return base_.resist_confusion_ + add_.resist_confusion_; }
			public int GetSleep() { return base_.resist_sleep_ + add_.resist_sleep_; }
			public int GetPetrification() { return base_.resist_petrification_ + add_.resist_petrification_; }
			public int GetStun() { return base_.resist_stun_ + add_.resist_stun_; }

			/// <summary>
			/// Each Add adjusts both parts, and negative values subtract. For example, AddPoison(5,
			/// -10) on 20/15 leaves 25/5, so GetPoison returns 30.
			/// </summary>
			public void AddPoison(int base_value, int add_value) { base_.resist_poison_ += base_value; add_.resist_poison_ += add_value; }
			public void AddBlind(int base_value, int add_value) { base_.resist_blind_ += base_value; add_.resist_blind_ += add_value; }
			public void AddSlow(int base_value, int add_value) { base_.resist_slow_ += base_value; add_.resist_slow_ += add_value; }
			public void AddParalysis(int base_value, int add_value) { base_.resist_paralysis_ += base_value; add_.resist_paralysis_ += add_value; }
			public void AddSilence(int base_value, int add_value) { base_.resist_silence_ += base_value; add_.resist_silence_ += add_value; }
			public void AddMute(int base_value, int add_value) { base_.resist_mute_ += base_value; add_.resist_mute_ += add_value; }
			public void AddConfusion(int base_value, int add_value) { base_.resist_confusion_ += base_value; add_.resist_confusion_ += add_value; }
			public void AddSleep(int base_value, int add_value) { base_.resist_sleep_ += base_value; add_.resist_sleep_ += add_value; }
			public void AddPetrification(int base_value, int add_value) { base_.resist_petrification_ += base_value; add_.resist_petrification_ += add_value; }
			public void AddStun(int base_value, int add_value) { base_.resist_stun_ += base_value; add_.resist_stun_ += add_value; }
		}
	}
}

