/*
 * Holds nine bonus-point counters, one per stat, that equipment intensification grants, and keeps
 * a dirty flag so the save layer can tell when they changed. The property setters raise the flag
 * only when a value actually differs. Import and AddPlusPoint write the fields directly and always
 * raise the flag. AddPlusPoint adds another instance's points and then clamps each stat to a
 * per-stat ceiling. Each field is serialized under a short key through CpSerializeField.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 装備強化ポイント
	/// </summary>
	[Script.CpLuaClass("ChopinEquipmentIntensificationPoint")]
	public class CpEquipmentIntensificationPoint : CpSaveData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpEquipmentIntensificationPoint()
		{
			// Every counter starts at zero. The constructor does not touch is_dirty_, so a new
			// instance is not marked changed by this code.
			plus_hp_ = 0;
			plus_str_ = 0;
			plus_int_ = 0;
			plus_vit_ = 0;
			plus_mnd_ = 0;
			plus_agi_ = 0;
			plus_hit_ = 0;
			plus_dodge_ = 0;
			plus_cri_ = 0;
		}

		//------------------------------------------------------------
		// Properties	
		//------------------------------------------------------------
		/// <summary>
		/// HPボーナスポイント
		/// </summary>
		public int PlusHP
		{
			get { return plus_hp_; }
			set
			{
				// The value is compared before it is stored, so assigning the current value leaves
				// the flag as it was. The setter only ever raises the flag and never clears it.
				if(plus_hp_ != value)
				{
					is_dirty_ = true;
				}
				plus_hp_ = value;
			}
		}
		/// <summary>
		/// STRボーナスポイント
		/// </summary>
		public int PlusStr
		{
			get { return plus_str_; }
			set
			{
				if(plus_str_ != value)
				{
					is_dirty_ = true;
				}
				plus_str_ = value;
			}
		}
		/// <summary>
		/// INTボーナスポイント
		/// </summary>
		public int PlusInt
		{
			get { return plus_int_; }
			set
			{
				if(plus_int_ != value)
				{
					is_dirty_ = true;
				}
				plus_int_ = value;
			}
		}
		/// <summary>
		/// VITボーナスポイント
		/// </summary>
		public int PlusVit
		{
			get { return plus_vit_; }
			set
			{
				if(plus_vit_ != value)
				{
					is_dirty_ = true;
				}
				plus_vit_ = value;
			}
		}
		/// <summary>
		/// MNDボーナスポイント
		/// </summary>
		public int PlusMnd
		{
			get { return plus_mnd_; }
			set
			{
				if(plus_mnd_ != value)
				{
					is_dirty_ = true;
				}
				plus_mnd_ = value;
			}
		}
		/// <summary>
		/// AGIボーナスポイント
		/// </summary>
		public int PlusAgi
		{
			get { return plus_agi_; }
			set
			{
				if(plus_agi_ != value)
				{
					is_dirty_ = true;
				}
				plus_agi_ = value;
			}
		}
		/// <summary>
		/// 命中ポイント
		/// </summary>
		public int PlusHit
		{
			get { return plus_hit_; }
			set
			{
				if(plus_hit_ != value)
				{
					is_dirty_ = true;
				}
				plus_hit_ = value;
			}
		}
		/// <summary>
		/// 回避ポイント
		/// </summary>
		public int PlusDodge
		{
			get { return plus_dodge_; }
			set
			{
				if(plus_dodge_ != value)
				{
					is_dirty_ = true;
				}
				plus_dodge_ = value;
			}
		}
		/// <summary>
		/// クリティカルポイント
		/// </summary>
		public int PlusCri
		{
			get { return plus_cri_; }
			set
			{
				if(plus_cri_ != value)
				{
					is_dirty_ = true;
				}
				plus_cri_ = value;
			}
		}

		/// <summary>
		/// インポート
		/// </summary>
		[Script.CpLuaIgnoreBind]
		public void Import( CpEquipmentIntensificationPoint rhs )
		{
			// The fields are written directly rather than through the setters, so there is no
			// per-field change check. The object is then marked dirty even when every value was
			// already equal. A null rhs throws on the first read.
			plus_hp_ = rhs.PlusHP;
			plus_str_ = rhs.PlusStr;
			plus_int_ = rhs.PlusInt;
			plus_vit_ = rhs.PlusVit;
			plus_mnd_ = rhs.PlusMnd;
			plus_agi_ = rhs.PlusAgi;
			plus_hit_ = rhs.PlusHit;
			plus_dodge_ = rhs.PlusDodge;
			plus_cri_ = rhs.PlusCri;
			is_dirty_ = true;
		}

		/// <summary>
		/// プラスポイントを追加する
		/// </summary>
		public void AddPlusPoint( CpEquipmentIntensificationPoint rhs, CpEquipmentIntensificationPoint max )
		{
			// All nine sums are formed first and clamped afterwards, so a stat can hold its
			// unclamped value for a moment. Nothing here sets a lower bound, so a negative rhs
			// lowers a stat.
			plus_hp_ += rhs.PlusHP;
			plus_str_ += rhs.PlusStr;
			plus_int_ += rhs.PlusInt;
			plus_vit_ += rhs.PlusVit;
			plus_mnd_ += rhs.PlusMnd;
			plus_agi_ += rhs.PlusAgi;
			plus_hit_ += rhs.PlusHit;
			plus_dodge_ += rhs.PlusDodge;
			plus_cri_ += rhs.PlusCri;
			
			// Each stat is clamped from above only. Example: plus_hp_ 8 + rhs 5 = 13, max 10,
			// result 10. A stat already above its max drops to the max even when rhs adds 0.
			if(plus_hp_ > max.PlusHP) plus_hp_ = max.PlusHP;
			if(plus_str_ > max.PlusStr) plus_str_ = max.PlusStr;
			if(plus_int_ > max.PlusInt) plus_int_ = max.PlusInt;
			if(plus_vit_ > max.PlusVit) plus_vit_ = max.PlusVit;
			if(plus_mnd_ > max.PlusMnd) plus_mnd_ = max.PlusMnd;
			if(plus_agi_ > max.PlusAgi) plus_agi_ = max.PlusAgi;
			if(plus_hit_ > max.PlusHit) plus_hit_ = max.PlusHit;
			if(plus_dodge_ > max.PlusDodge) plus_dodge_ = max.PlusDodge;
			if(plus_cri_ > max.PlusCri) plus_cri_ = max.PlusCri;

			// The object is marked dirty even when the additions and clamps changed nothing.
			is_dirty_ = true;
		}
		
		//------------------------------------------------------------
		// Serialize fields	
		//------------------------------------------------------------
		/// <summary>
		/// HPボーナスポイント
		/// </summary>
		[Core.CpSerializeField("ph")]
		private int plus_hp_;
		/// <summary>
		/// STRボーナスポイント
		/// </summary>
		[Core.CpSerializeField("ps")]
		private int plus_str_;
		/// <summary>
		/// INTボーナスポイント
		/// </summary>
		[Core.CpSerializeField("pi")]
		private int plus_int_;
		/// <summary>
		/// VITボーナスポイント
		/// </summary>
		[Core.CpSerializeField("pv")]
		private int plus_vit_;
		/// <summary>
		/// MNDボーナスポイント
		/// </summary>
		[Core.CpSerializeField("pm")]
		private int plus_mnd_;
		/// <summary>
		/// AGIボーナスポイント
		/// </summary>
		[Core.CpSerializeField("pa")]
		private int plus_agi_;
		/// <summary>
		/// 命中ポイント
		/// </summary>
		[Core.CpSerializeField("pt")]
		private int plus_hit_;
		/// <summary>
		/// 回避ポイント
		/// </summary>
		[Core.CpSerializeField("pd")]
		private int plus_dodge_;
		/// <summary>
		/// クリティカルポイント
		/// </summary>
		[Core.CpSerializeField("pc")]
		private int plus_cri_;
	}
}
