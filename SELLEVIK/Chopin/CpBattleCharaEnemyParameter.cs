/*
 * Holds the extra per-enemy data on top of the shared character parameters: monster and AI ids,
 * element, rank, boss and dead flags, and drop, experience and gil rewards.
 */
namespace SELLEVIK.Chopin
{
	public class CpBattleCharaEnemyParameter : CpBattleCharaParameter
	{
		/// <summary>
		/// MonsterID and ElementKind start at -1 until assigned, while AIID, MonsterRank and
		/// BossFlg start at 0.
		/// </summary>
		private int monster_id_ = -1;

		private int ai_id_;
		private int element_kind_ = -1;

		private int monster_rank_;
		private int boss_flg_;

		public int EnemyCharacterId = 0;
		/// <summary>
		/// DeadFlg reads and writes this public field, so both refer to the same storage.
		/// </summary>
		public int dead_flg_ = 0;

		public int DropTableID { get; set; }
		public int Exp { get; set; }
		public int JobExp { get; set; }
		public int Gil { get; set; }

		public int AIID
		{
			get { return ai_id_; }
			set { ai_id_ = value; }
		}

		public int MonsterID
		{
			get { return monster_id_; }
			set { monster_id_ = value; }
		}

		public int ElementKind
		{
			get { return element_kind_; }
			set { element_kind_ = value; }
		}

		public CpBattleCharaParameter GetParameter()
		{
			// Returns this same object typed as the base parameter class, not a copy.
			return this;
		}

		public int MonsterRank
		{
			get { return monster_rank_; }
			set { monster_rank_ = value; }
		}

		/// <summary>
		/// Any non-zero value is a boss (IsBoss).
		/// </summary>
		public int BossFlg
		{
			get { return boss_flg_; }

			set { boss_flg_ = value; }
		}

		public bool IsBoss
		{
			get { return boss_flg_ != 0; }
		}

		public int DeadFlg
		{
			get { return dead_flg_; }
			set { dead_flg_ = value; }
		}

		
	}
}
