/*
 * Holds six per-element resistance values. Each has a plain getter and setter with no dirty
 * tracking and no range check. They are serialized with ordered indices 0 to 5 and short keys.
 * Because this is a struct, assigning it copies all six values.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 各属性の耐性情報
	/// </summary>
	public struct ResistInfo
	{
		/// <summary>
		/// 炎耐性
		/// </summary>
		[Core.CpSerializeField(0, "rf")]
		int resist_fire_;
		/// <summary>
		/// Any int is accepted and stored as is.
		/// </summary>
		public int ResistFire
		{
			get { return resist_fire_; }
			set { resist_fire_ = value; }
		}

		/// <summary>
		/// 氷耐性
		/// </summary>
		[Core.CpSerializeField(1, "ri")]
		int resist_ice_;
		public int ResistIce
		{
			get { return resist_ice_; }
			set { resist_ice_ = value; }
		}

		/// <summary>
		/// 風耐性
		/// </summary>
		[Core.CpSerializeField(2, "rw")]
		int resist_wind_;
		public int ResistWind
		{
			get { return resist_wind_; }
			set { resist_wind_ = value; }
		}
	
		/// <summary>
		/// 雷耐性
		/// </summary>
		[Core.CpSerializeField(3, "rt")]
		int resist_thunder_;
		public int ResistThunder
		{
			get { return resist_thunder_; }
			set { resist_thunder_ = value; }
		}

		/// <summary>
		/// 光耐性
		/// </summary>
		[Core.CpSerializeField(4, "rl")]
		int resist_light_;
		public int ResistLight
		{
			get { return resist_light_; }
			set { resist_light_ = value; }
		}
	
		/// <summary>
		/// 闇耐性
		/// </summary>
		[Core.CpSerializeField(5, "rd")]
		int resist_dark_;
		public int ResistDark
		{
			get { return resist_dark_; }
			set { resist_dark_ = value; }
		}
	}
}
