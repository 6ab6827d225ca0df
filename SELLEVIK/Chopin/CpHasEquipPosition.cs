/*
 * Holds the state of one owned equipment entry: its id, the character index it is attached to,
 * level, experience, skill level and plus points; only the character index, experience and plus
 * points can change after construction.
 */
namespace SELLEVIK.Chopin
{
	public class CpHasEquipPosition
	{
		private int equipment_id_;
		private int equipment_chara_index_;
		private int	level_;
		private int	exp_;
		private int skill_level_;
		private CpChopinEquipPlus plus_point_;
		
		/// <summary>
		/// The default entry has id 0 and character index -1, and each constructor creates its own
		/// plus-point object.
		/// </summary>
		public CpHasEquipPosition()
		{
			this.equipment_id_ = 0;
			this.equipment_chara_index_ = -1;
			this.skill_level_ = 0;
			this.plus_point_ = new CpChopinEquipPlus();
		}
		public CpHasEquipPosition( int id, int chara )
		{
			this.equipment_id_ = id;
			this.equipment_chara_index_ = chara;
			this.skill_level_ = 0;
			this.plus_point_ = new CpChopinEquipPlus();
		}
		public int EquipmentId{ get{ return this.equipment_id_; } }
		public int EquipmentCharaIndex{
			get{ return this.equipment_chara_index_; }
			set{ this.equipment_chara_index_ = value; }
		}
		/// <summary>
		/// Level reads 0 until CalculateLevel runs.
		/// </summary>
		public int Level{ get{ return this.level_; } }
		public int Exp{
			get{ return this.exp_; }
			set{ this.exp_ = value; }
		}
		public int SkillLevel{ get{ return this.skill_level_; } }
		public CpChopinEquipPlus PlusPoint{
			get{ return this.plus_point_; }
			set{ this.plus_point_ = value; }
		}
		public bool Favorite{ get{ return false; } }
		/// <summary>
		/// Sets level to 1 whatever Exp holds.
		/// </summary>
		public void CalculateLevel()
		{
			this.level_ = 1;
		}
	}
}
