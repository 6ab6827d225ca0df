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
		public static class User
		{
			public const int TYPE_PLAYER = 0;  // CpCharacterModelContainer.USER_TYPE_USER
			public const int TYPE_FAITH = 1;   // CpCharacterModelContainer.USER_TYPE_FAITH
		}

		private CpBattleCharaParameter base_parameter_;

		private long current_hp_;

		private float atb_value_;

		private long current_max_hp_;

		private int element_;

		private float cast_value_;

        private int user_type_;

        public Action<CpBattleCharaCurrentParameter> OnChange;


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
	}
}
