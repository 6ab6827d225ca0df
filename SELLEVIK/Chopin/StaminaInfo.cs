using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// プレイヤーのアセット情報：スタミナ情報
	/// </summary>
	public class StaminaInfo
	{
		/// <summary>
		/// No initialiser, so this is 0.
		/// </summary>
		public static readonly int kInitialMaxStamina;
		/// <summary>
		/// Doubles as the floor: stamina is never left below this value by subtract or set.
		/// </summary>
		public static readonly int kInitialStamina = 0;

		public StaminaInfo()
		{
			this.Stamina = new ReactiveProperty<int> { Value = kInitialStamina };
			this.MaxStamina = kInitialMaxStamina;
		}

		public StaminaInfo( int count, int count_max )
			: this()
		{
			this.SetInfo( count, count_max );
		}

		/// <summary>
		/// 現在のスタミナ
		/// </summary>
		public ReactiveProperty<int> Stamina { get; private set; }
		/// <summary>
		/// 最大スタミナ
		/// </summary>
		public int MaxStamina { get; private set; }

		/// <summary>
		/// スタミナ情報をセット
		/// </summary>
		/// <param name="count">カウント.</param>
		/// <param name="count_max">カウント最大値.</param>
		public void SetInfo( int count, int count_max )
		{
			// SetInfo and AddStamina do not clamp, so either may leave stamina negative or above
			// MaxStamina.
			this.Stamina.Value = count;
			this.MaxStamina = count_max;
		}

		/// <summary>
		/// スタミナ増加
		/// </summary>
		/// <param name="count">増減値.</param>
		public void AddStamina( int count )
		{
			this.Stamina.Value = this.Stamina.Value + count;
		}

		/// <summary>
		/// スタミナ減少
		/// </summary>
		/// <param name="count">増減値.</param>
		public void SubtractStamina( int count )
		{
			// The value goes through the negative result before the clamp, so subscribers may see
			// it briefly.
			this.Stamina.Value = this.Stamina.Value - count;
			if ( this.Stamina.Value < kInitialStamina )
				this.Stamina.Value = kInitialStamina;
		}
		/// <summary>
		/// スタミナセット
		/// </summary>
		/// <param name="count">増減値.</param>
		public void SetStamina( int count )
		{
			this.Stamina.Value = count;
			if ( this.Stamina.Value < kInitialStamina )
				this.Stamina.Value = kInitialStamina;
		}

	}
}
